/*
 * Sample driver for the town screen. On start it fills GUI_TownB_Properties with fixed sample
 * values. Each frame it tracks a single touch and turns a short tap on a named 3D building into an
 * OnClickBackground3D call. A tap counts only if it began off the GUI layer, gathered under 0.2
 * seconds of move time, and the main screen accepts input at release. The button handlers only
 * log.
 */
using UnityEngine;
using System.Collections.Generic;

//===================================================
/// <summary>
/// GUIサンプルスクリプト
/// </summary>
public class GUI_TownB_SampleScript : MonoBehaviour
{
	/// <summary>レイ処理スキップ</summary>
	[SerializeField] bool isSkipRayCast = false;
	/// <summary>レイキャストを行うカメラ</summary>
	[SerializeField] Camera rayCastCamera;
	/// <summary>街３Dプロパティ</summary>
	[SerializeField] GUI_TownB_Properties properties;
	/// <summary>タップを有効にするflag</summary>
	[SerializeField] private bool isEnableTap = false;
	//動かしている時間
	float touchTime = 0f;
	//ボタンを押したか
	bool isPush = false;

	//=== DEBUG機能用 ===
	void Awake()
	{
		// Sets the frame rate for the whole application, not just this object.
		Application.targetFrameRate = 30;

		if(null != SoundPlayer.Instance)
			SoundPlayer.Instance.Init(SoundPlayer.VOLUME_TYPE.CITY, false);
	}
	void Start()
	{
		properties.QuestName = "れっくす";
		properties.challengeQuestType = Share.QUEST_TYPE.NORMAL;
		properties.LpHealSecondLeft = 0;
		properties.headline = new string[5]{
			"新クラス[FF0000]「侍」[-]のヒーロー「土方歳三」が登場",
			"ヒーロー「[00FF00]カグツチ[-]」などが手に入るイベントを実施",
			"飛び加藤の異名を持つ忍者「加藤段蔵」現る",
			"服部半蔵が出現するイベントを4月27日まで開催",
			"レア度★5のドラゴン5体が本日登場"
		};
	}

	void Update()
	{
		TapUpdate();
	}

	//=====================================
	/// <summary>
	/// タップ処理処理
	/// </summary>
	void TapUpdate()
	{
		// With zero or several fingers down nothing is processed, so multi-touch gestures never
		// produce a tap.
		if(Input.touchCount != 1) return;

		Touch touch = Input.touches[0];
		if(touch.phase == TouchPhase.Began) OnBeganTouch(touch.position);
		if(touch.phase == TouchPhase.Moved) OnMoveTouch(touch.position);
		if(touch.phase == TouchPhase.Ended) OnEndTouch(touch.position);
	}

	/// <summary>タップ開始時</summary>
	void OnBeganTouch(Vector2 p)
	{
		touchTime = 0f;
		// isPush is true only when the ray from the touch point hits nothing on the GUI layer
		// within 100 units, so touches that start on a GUI element are not treated as building
		// taps.
		isPush = !Physics.Raycast(rayCastCamera.ScreenPointToRay(p), 100f, 1 << LayerMask.NameToLayer("GUI"));
	}

	/// <summary>指を動かした時</summary>
	void OnMoveTouch(Vector2 p)
	{
		// Time accrues only on Moved frames; a finger held still adds nothing, so a long
		// stationary press can still count as a tap.
		touchTime += Time.deltaTime;

		if(!isPush)			return;
	}
	
	/// <summary>タップ終了時</summary>
	void OnEndTouch(Vector2 p)
	{
		if(!GUI_TownB_Properties.Instance.isMainScreenInputable) return;
		
		RaycastHit hit;
		// For example, a touch that moved for 0.15 s passes and one that moved for 0.25 s is
		// ignored. This raycast uses Camera.main, not rayCastCamera.
		if (isPush && touchTime < 0.2f &&
		    Physics.Raycast(Camera.main.ScreenPointToRay(p), out hit))
		{
			string colname = hit.collider.gameObject.name;
			if(null != colname)
			{
				// The name-to-type map is static: it is built on the first qualifying tap and then
				// shared by all instances.
				if(null == colNameTypeDic)
				{
					colNameTypeDic = new Dictionary<string, int>(){
						{"Castle3D",0}, 	//キングキャッスル
						{"Barracks3D",1}, 	//訓練所
						{"Factory3D",2}, 	//工場
						{"Defense3D",3} 	//砲台
					};
				}

				int type;
				// Colliders whose object names are not in the map are ignored.
				if(colNameTypeDic.TryGetValue(colname, out type)) {
					switch(type) {
					case 0:	properties.OnClickBackground3D(Share.FACTORY_TYPE.KING_CASTLE);	break;
					case 1:	properties.OnClickBackground3D(Share.FACTORY_TYPE.BARRACKS);	break;
					case 2:	properties.OnClickBackground3D(Share.FACTORY_TYPE.PLANT);		break;
					case 3:	properties.OnClickBackground3D(Share.FACTORY_TYPE.DEFENSE);		break;
					}
				}
			}
		}
		// When the main screen is not inputable, the early return skips this reset, and isPush
		// keeps its value until the next Began overwrites it.
		isPush = false;
	}

	static Dictionary<string, int> colNameTypeDic;

	//=============================================================
	// ボタンタップ
	//=============================================================
	/// <summary>クエストボタン押下</summary>
	public void OnClickQuestButton()
	{
		Debug.Log("クエストボタン押下");
	}
	/// <summary>クエストバトル開始確認ボタン押下</summary>
	public void OnClickQuestBattleStartConfirmButton()
	{
		Debug.Log("クエストバトル開始確認ボタン押下");
	}

	/// <summary>対人バトル開始確認ボタン押下</summary>
	public void OnClickVersusBattleStartConfirmButton()
	{
		Debug.Log("対人バトル開始確認ボタン押下");
	}
}
