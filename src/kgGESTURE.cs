/*
 * Turns drags of mouse button 0 into a list of directions and fires handlers when the button is
 * released. Update drives everything: a press resets the state, each frame while pressed
 * observeGesture samples the pointer, and running past the time limit cancels. On release,
 * swipeEvt fires if exactly one direction was recorded, and every registered action whose sequence
 * equals the whole list is called. OnEnable recreates the listener list, so registrations must
 * come after it.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

// ジェスチャー操作用
// 登録するジェスチャーはaddListenerメソッドにて登録する
public class kgGesture : MonoBehaviour 
{
	public enum Direction 
	{
		up,
		right,
		down,
		left
	}

	// definition for move
	[SerializeField][Range(10f, 500f)]
	private    float               threshold = 80f;    // pix		閾値
	/// <summary>
	/// Seconds a press may last before cancel drops it; zero or less disables the limit.
	/// </summary>
	[SerializeField]
	private    float               timeLimit = 3f;     // 秒		制限時間   
	/// <summary>
	/// When true, Update never starts a press, so a gesture begins only through an outside call to
	/// notifyPress.
	/// </summary>
	[SerializeField]
	private    bool                isCancelableTap;
	private    bool                isPressed;
	/// <summary>
	/// Never holds two equal neighbours, because an entry is added only when it differs from the
	/// last one.
	/// </summary>
	private    List<Direction>     currentDirs;		// ugokashita houkou wo tameru  
	private    float               gestureTime;
	protected  Vector3             startPos;
	/// <summary>
	/// Duplicates are allowed, and a registered action with several matching entries runs once per
	/// entry.
	/// </summary>
	private    List<evrovel.Pair<Direction[], Action>>    actionList;
	private    Action<Direction>   swipeHandler = delegate {};
	// ジェスチャーをしたら呼ばれるイベント(1つの方向指定)
	public  event Action<Direction>	swipeEvt
	{
		add     { swipeHandler += value; }
		remove  { swipeHandler -= value; }
	}

	
	///<summary>
	/// 方向の組み合わせaに対するメソッドiaをリストに登録する
	/// </summary>
	public evrovel.Pair<Direction[], Action> addListener(Action ia, params Direction[] a)
	{
		if (a == null || a.Length == 0) 
		{
			throw new ArgumentException("ジェスチャーが指定されていません。");
		}

		var pair = evrovel.Pair.New(a, ia);

		actionList.Add(pair);

		return pair;
	}

	///<summary>
	/// 方向の組み合わせaに対するメソッドiaをリストから解除する
	///</summary>
	public void removeListener(Action ia, params Direction[] a)
	{
		var _ia = ia;
		var _a = a;
		// Both the delegate and the exact sequence must match, and only the first such entry is
		// removed.
		var i = actionList.FindIndex(p => p.second == _ia && sameGesture(p.first, _a));
		if (i < 0)
		{
			return;
		}

		actionList.RemoveAt(i);
	}
	
	///<summary>
	///登録したペアをリストから解除する
	///addListenerの返り値を入れて使用する
	///</summary>
	public void removeListener(evrovel.Pair<Direction[], Action> pair)
	{
		actionList.Remove(pair);
	}
	
	public void removeListener(params Direction[] a)
	{
		var _a = a;
		// Drops every entry with this sequence, whatever its action.
		actionList = actionList
			.Where(p => !sameGesture(p.first, _a)).ToList();
	}

	public void cancel() 
	{
		isPressed = false;
		currentDirs.Clear();
	}

	public void notifyPress()
	{
		currentDirs.Clear();
		isPressed = true;

		// Starting at minus this frame's delta lets the same frame's Update add it back, leaving
		// exactly zero.
		gestureTime = -Time.deltaTime;
		startPos = Input.mousePosition;
	}

	void OnEnable()
	{
		currentDirs = new List<Direction>();
		actionList = new List<evrovel.Pair<Direction[], Action>>();
	}
	
	void Update()
	{
		// on Mouse down
		if (!isCancelableTap && Input.GetMouseButtonDown(0))
		{
			notifyPress();
		}
		else if (Input.GetMouseButtonUp(0))	// on Mouse up
		{
			// After a cancel the list is empty, so nothing fires; addListener forbids empty
			// sequences, so none can match one.
			isPressed = false;
		
			notifyGesture();
			
			currentDirs.Clear();		//　ジェスチャー終わったのでリストクリア
		}

		// Mouse状態監視
		if (isPressed)
		{
			gestureTime += Time.deltaTime;

			if (timeLimit <= 0f || gestureTime < timeLimit)
			{
				//キー押してて制限時間内だったら
				observeGesture();
			}
			else
			{
				//制限時間オーバーで中止
				cancel();
			}
		}
	}
	
	private void observeGesture()
	{
		// startPos moves to the pointer whenever a direction is recorded, so each segment needs
		// its own threshold distance: with threshold 80, going 100 px right and then 90 px up
		// gives [right, up].
		Vector3 d = Input.mousePosition - startPos;
		bool  isLRmove = false;

		if (Mathf.Abs(d.x) > threshold)
		{
			var dir = (d.x > 0) ? Direction.right : Direction.left;
			if (currentDirs.Count == 0 || currentDirs.Last() != dir)
			{
				//　左右方向移動中
				currentDirs.Add(dir);	// add cur direction
				startPos = Input.mousePosition;
				isLRmove = true;
			}
		}

		// Horizontal wins only when it adds a new entry; repeating the last horizontal direction
		// still lets vertical movement be checked.
		if(!isLRmove && Mathf.Abs(d.y) > threshold)
		{
			var dir = (d.y > 0) ? Direction.up : Direction.down;
			if (currentDirs.Count == 0 || currentDirs.Last() != dir)
			{
				//　上下方向移動中
				currentDirs.Add(dir);
				startPos = Input.mousePosition;
			}
		}
	}

	private void notifyGesture() 
	{
		//　１方向
		if (currentDirs.Count == 1)
		{
			swipeHandler(currentDirs[0]);
		}

		// 指定方向の組み合わせ
		// listenerから外される可能性があるので、複製しておく
		var temp = new List<evrovel.Pair<Direction[], Action>>(actionList);

		// リストと一致したらイベント起動
		var dirs = currentDirs.ToArray();

		foreach (var pair in temp)
		{
			if (sameGesture(pair.first, dirs))
			{
				pair.second();
			}
		}

	}

	// 指定したジェスチャーかどうかを判定
	private bool sameGesture(Direction[] a, Direction[] b){
		// Matching is exact and order-sensitive; the same reference, including two nulls, counts
		// as equal.
		if (a == b)
		{
			return true;
		}
		if (a == null || b == null)
		{
			return false;
		}
		int la = a.Length;
		int lb = b.Length;
		if (la != lb)
		{
			return false;
		}
		for (int i = 0; i < la; i++)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}
		
		return true;
	}
}
