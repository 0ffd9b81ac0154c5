/*
 * Plays a timed start effect. The back sprite opens from a flat scale, particles fly in and out,
 * and everything then closes and hides. Play starts a coroutine that waits until OnEnable has
 * allowed playback. It runs about 4.5 seconds of tweens, then calls the end callback.
 */
using UnityEngine;
using System.Collections;

namespace Gui
{
	public class ExploreStartAnimation : MonoBehaviour {

		[SerializeField] UIPanel panel;
		[SerializeField] GameObject effectParent;
		[SerializeField] UISprite backBt;
		[SerializeField] Transform particleIn;
		[SerializeField] Transform particleOut;
		[SerializeField] UISpriteAnimation[] particles;

		bool playable = false;
		float particleSide;
		System.Action onEnd;
		IEnumerator coroutine;

		void OnEnable()
		{
			playable = true;
		}

		void Awake()
		{
			effectParent.SetActive( false );
		}

		void Init()
		{
			float width = panel.width;

			// サイズ
			backBt.transform.localScale = Vector3.one - Vector3.up;

			// この辺は全てハードコーディング
			// パーティクルの初期位置
			particleIn.transform.localPosition = Vector3.right * -width * 0.6f * particleSide;
			// With particleSide 1 and panel width 1000, particleIn starts at x -600 and
			// particleOut at x 700.
			particleOut.transform.localPosition = Vector3.right * width * 0.7f * particleSide;
			particles[3].transform.localPosition = Vector3.zero;
		}

		public void Play( System.Action onEnd )
		{
			this.onEnd = onEnd;
			this.coroutine = PlayCoroutine();
			StartCoroutine( coroutine );
		}

		IEnumerator PlayCoroutine()
		{
			effectParent.SetActive( false );
			particleSide = 1f;
			// Waits each frame until OnEnable has run at least once.
			while( playable == false ){ yield return null; }

			// 初期位置設定
			Init();
			effectParent.SetActive( true );

			// 星？の発生箇所を隠す
			StartCoroutine( DelayUISpriteAnim( particles[1], 2 ) );
			StartCoroutine( DelayUISpriteAnim( particles[2], 7 ) );
			StartCoroutine( DelayUISpriteAnim( particles[3], 10));

			// ボタン拡大
			TweenScale tweenScale = TweenScale.Begin( backBt.gameObject, 0.4f, Vector3.one );
			tweenScale.method = UITweener.Method.EaseOutCubic;

			// ボタン拡大時間
			yield return new WaitForSeconds( 0.4f );
			// パーティクル飛散
			TweenPosition.Begin( particleIn.gameObject, 4.0f, Vector3.right * panel.width * particleSide );
			TweenPosition tweenPosition = TweenPosition.Begin( particleOut.gameObject, 0.5f, Vector3.zero );
			tweenPosition.method = UITweener.Method.EaseOutCubic;
			// 隠していた星？を見せる
			TweenPosition.Begin( particles[3].gameObject, 4.0f, Vector3.right * -400.0f );

			// 見せてから消すまで
			yield return new WaitForSeconds( 3 );

			// パーティクル戻し
			tweenPosition = TweenPosition.Begin( particleOut.gameObject, 0.5f, Vector3.left * panel.width * 0.7f * particleSide );
			tweenPosition.method = UITweener.Method.EaseInCubic;

			// ボタン戻し
			yield return new WaitForSeconds( 0.1f );
			tweenScale = TweenScale.Begin( backBt.gameObject, 0.4f, Vector3.one - Vector3.up );
			tweenScale.method = UITweener.Method.EaseInCubic;

			// ボタン戻し配置
			yield return new WaitForSeconds( 1.0f );

			// Stops this same coroutine through the stored enumerator.
			StopCoroutine( coroutine );
			effectParent.SetActive( false );

			if( onEnd != null ){
				onEnd();
			}
		}

		IEnumerator DelayUISpriteAnim( UISpriteAnimation anim, int frame )
		{
			anim.Pause();
			for( int i=0; i<frame; ++i ){
				yield return null;
			}
			anim.Play();
		}
	}
}
