/*
 * Slider that snaps to step+1 evenly spaced values from 0 to maxVal. stepVals and stepPoses are
 * parallel lists: the same index pairs a value with a handle x position. The value setter clamps,
 * snaps, updates the fill and handle, and raises onChanged. Buttons move one step and a click on
 * the bar jumps to the nearest position. A drag moves only the visuals, and releasing it sets
 * value from the handle's x.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

//スライダークラス
public class kgSlider : MonoBehaviour {

	[SerializeField]
	private int    step = 10;
	[SerializeField]
	private float  maxVal = 1f;

	[SerializeField]
    private UISprite    onBGsprite;
	[SerializeField]
    private UISprite    onSprite;
	[SerializeField]
    private UISprite    dragSprite;
	[SerializeField]
    private UIButton    incBtn;
	[SerializeField]
    private UIButton    decBtn;

	private float            val;
	private Transform        onTransform;
	private Transform        dragTransform;

	//ステップ用リスト
	private List<float>      stepVals;		// valを含んでいる
	private List<float>      stepPoses;		// 表示用

	//　イベント
	public event Action<float> onChanged = delegate {};
	
	public float value
	{
		get { return val; }
		set
		{
			// Clamps to 0..maxVal before snapping; with maxVal 1, setting 1.4 gives 1.
			if(value > maxVal){
				value = maxVal;
			}
			if(value < 0f) value = 0f;
			
			//最も近いステップ値
			var v = getNearestVal(value, stepVals);

			//表示更新
			//sprite
			onBGsprite.fillAmount = v / maxVal;

			//doten
			var x = (int)stepPoses[stepVals.IndexOf(v)];
			// x was truncated to an int before being placed.
			var pos = dragTransform.localPosition;
			dragTransform.localPosition = new Vector3(x, pos.y, pos.z);

			val = v;

			onChanged(val);
		}
	}
	
	void Awake(){
		onTransform = onSprite.transform;
		dragTransform = dragSprite.transform;

		stepVals = new List<float>();
		stepPoses = new List<float>();

		//ステップ、最大値追加
		foreach(var i in Enumerable.Range(0, step))
		{
			// With step 10 and maxVal 1 the values are 0, 0.1 … 0.9; the end value is added after
			// the loop, giving 11 entries.
			stepVals.Add(maxVal/step*i);
			stepPoses.Add(onBGsprite.width/step*i);
		}
		stepVals.Add(maxVal);
		stepPoses.Add(onBGsprite.width);
		
		//イベント監視
		observeEvt();
	}

	private void observeEvt(){
		/// ShareObject ボタンクリックサウンド再生用
		ShareAction		act = ShareAction.instance;
		
		//スライダーボタン
		{
			if(incBtn != null)
			{
				UIEventListener.Get(incBtn.gameObject).onClick += (obj) =>{
					/// ボタンクリックサウンド再生
					act.GameAction(Share.ACTION.TAP);
					//最大値に対しての次のステップ値から取得
					var i = stepVals.IndexOf(val) + 1;
				
					var max = stepVals.Count -1;
					if(i > max) i = max;
					value = stepVals[i];
				};
			}
			
			if (decBtn != null)
			{
				UIEventListener.Get(decBtn.gameObject).onClick += (obj) =>{
					/// ボタンクリックサウンド再生
					act.GameAction(Share.ACTION.TAP);
					//前のステップ値
					var i = stepVals.IndexOf(val) - 1;
				
					if(i < 0) i = 0;
					value = stepVals[i];
				};
			}
		}

		//スライダー
		{
			UIEventListener.Get(onSprite.gameObject).onClick += (obj) =>{
				//UIの場合はUICamera
				/// ボタンクリックサウンド再生
				act.GameAction(Share.ACTION.TAP);
				// The hit point is brought into the bar's local space so its x compares directly
				// with stepPoses.
				var pos = obj.transform.InverseTransformPoint(UICamera.lastHit.point);
				
				var v = getNearestVal(pos.x, stepPoses);
				value = stepVals[stepPoses.IndexOf(v)];
			};
			
			// Shared by the drag and press handlers, this records that a drag happened, so
			// releasing without dragging does not reset value.
			bool bNotify = false;
			UIEventListener eventListener = UIEventListener.Get(dragSprite.gameObject);
			eventListener.onDrag += (go, delta) =>{
				
				bNotify = true;

				//UIの場合はUICamera
				var mousePos = Vector3.zero;

				if (Input.touchCount == 0) {
					mousePos = Input.mousePosition;
				}
				else {
					mousePos = Input.GetTouch(0).position;
				}
				
				var drugPos = UICamera.mainCamera.ScreenToWorldPoint (mousePos);
				
				//ドラッグのローカル座標系に変換
				var pos = onTransform.InverseTransformPoint(drugPos);

				//最も近いステップ値から
				var x = (int)getNearestVal (pos.x, stepPoses);
				// While dragging, only the fill and handle change; val and onChanged wait for the
				// release.
				var v = stepVals[stepPoses.IndexOf((float)x)];
				
				//表示更新 sprite/doten
				onBGsprite.fillAmount = v / maxVal;
				var cur_pos = dragTransform.localPosition;
                dragTransform.localPosition = new Vector3(x, cur_pos.y, cur_pos.z);
			};
			
			eventListener.onPress += (obj, pressed) =>{	
				// Only the release matters, and value is then read back from the x where the drag
				// left the handle.
				if(pressed)return;
				
				//mouse has left
				if(!bNotify) return;
				bNotify = false;
				
				//dragが終わったらイベント実行
				value = stepVals[stepPoses.IndexOf(dragTransform.localPosition.x)];
			};
		}
	}
	
	private float getNearestVal(float val, List<float> lis){
		var res = 0f;
		var diff = float.MaxValue;
		foreach(var i in lis)
		{
			var d = Mathf.Abs(val-i);
			// Using <= lets the later item win a tie: 15 against [10, 20] returns 20. An empty
			// list returns 0.
			if(d<=diff){
				diff = d;
				res = i;
			}
		}
		return res;
	}
}
