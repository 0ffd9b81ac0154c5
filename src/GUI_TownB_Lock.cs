/*
 * A lock icon with a temporary status message. A click does not change the state; it plays the tap
 * action and raises onClickedEvt with the opposite state. updateLockState sets the state and
 * sprite, then starts a message coroutine that Update steps by hand through kgCoroutineDelay. The
 * message is shown and then faded out, and hideLabel hides it and drops the coroutine.
 */
using UnityEngine;
using System.Collections;

/**
	ロック表示と操作

	*イベント*
	onClickedEvt: クリック時に次のロック状態を通知

	*関数*
	updateLockState: ロック状態を更新してメッセージを表示
	hideLabel: メッセージを非表示
*/

public class GUI_TownB_Lock : MonoBehaviour {

	[SerializeField] float showTime = 2.0f;
	
	[SerializeField] GUI_TownB_Lock.Text texts_Lock;
	
	[SerializeField] GUI_TownB_Lock.Text texts_Unlock;
	
	/// <summary>The number of the thing this lock is bound to (GUI_TownB_TroopsStatus sets the troops' abstractNo).</summary>
	public int targetNo { get; set; }

	// ロック状態
	[SerializeField] bool m_state;
	public bool state{
		get{ return m_state;}
		set {
			m_state = value;
			
			spriterenderer_Lock.spriteName = m_state ? "Lock_01" : "Lock_02";
		}
	}

	[SerializeField] UISprite spriterenderer_Lock;
	[SerializeField] UILabel label_Message;
	
	// メッセージ表示用コルーチン
	evrovel.unity.kgCoroutineDelay m_LabelCoroutine;
	
	public void hideLabel()
	{
		label_Message.gameObject.SetActive( false );
		// Clearing the reference stops Update from stepping the coroutine, so the fade doesn't
		// resume.
		m_LabelCoroutine = null;
	}
	
	// ロック状態更新
	public void updateLockState( bool isLock )
	{
		state = isLock;
		
		// 表示する
		m_LabelCoroutine = new evrovel.unity.kgCoroutineDelay( showLabelCoroutine, true );
	}
	
	void Start()
	{
		observeEvt();
	}
	
	void Update()
	{
		// When next() returns false the coroutine has ended, and the reference is released.
		if( m_LabelCoroutine != null && !m_LabelCoroutine.next() )
		{
			m_LabelCoroutine = null;
		}
	}
	
	void observeEvt()
	{
		UIEventListener.Get( spriterenderer_Lock.gameObject ).onClick += ( go ) => {
			ShareAction.instance.GameAction( Share.ACTION.TAP, null );
			
			// The opposite of the current state is only reported here; state stays unchanged.
			m_onClickedEvt( !state );
		};
	}
	
	// クリックイベント通知先
	System.Action<bool> m_onClickedEvt = ( obj ) => {};
	
	public event System.Action<bool> onClickedEvt
	{
		add{
			m_onClickedEvt += value;
		}
		remove{
			m_onClickedEvt -= value;
		}
	}
	
	IEnumerator showLabelCoroutine()
	{
		var texts = state ? texts_Lock : texts_Unlock;
		label_Message.text = texts.str;
		label_Message.color = texts.color;
		label_Message.alpha = 1.0f;
		
		NGUITools.SetActive( label_Message.gameObject, true );

		yield return showTime;
		
		const float MaxTime = 0.5f;
		
		// Alpha falls linearly over MaxTime; at time 0.25 it is 1 - 0.25/0.5 = 0.5.
		for( float time = 0.0f ; time < MaxTime ; time += Time.deltaTime )
		{
			float a = 1.0f - time/MaxTime;
			label_Message.alpha = a;
			yield return null;
		}
		
		NGUITools.SetActive( label_Message.gameObject, false );
		
		// Alpha is restored after the label is hidden, so the label is no longer left faded.
		label_Message.alpha = 1.0f;
	}
	
	[System.Serializable]
	class Text
	{
		public Color color = Color.green;
		public string str = "保護しました";
	}
}
