/*
 * Drives a three-strand rope effect that a SwipeTeam shows while it attacks, stepping through a
 * small state machine once per frame. SetRope looks up the child renderers and shot objects,
 * stores three target transforms and enters Start. RopeTeamProc then advances by watching the
 * team's IsAuto flag. RopeUpdate fires each shot in turn and draws a bone-following rope until the
 * shot animation ends, then a straight rope to the target. RopeBreak arms a short timer that hides
 * that straight rope, and StopRope hides everything and returns the team to Standby.
 */
using UnityEngine;

public class SwipeRope : MonoBehaviour {

	private enum RopeTeamStat
	{
		None,
		Start,
		Wait,
		End,
		Finished,
	}
	
	/// <summary>
	/// None and Finished are idle; only Start, Wait and End do work in RopeTeamProc.
	/// </summary>
	RopeTeamStat mRopeTeamStat = RopeTeamStat.None;
	float mTimer = 0f;
	SwipeTeam mSwipeTeam = null;

	// ロープ
	LineRenderer[] mRopeLineRenderer = new LineRenderer[3];
	/// <summary>
	/// Two-point rope shown after the shot animation ends; only point 1 is moved, to the target in
	/// this object's local space.
	/// </summary>
	LineRenderer[] mRopeLineRenderer02 = new LineRenderer[3];
	Transform[] mTargetTransform = new Transform[3];
	GameObject[] mShotObject = new GameObject[3];
	/// <summary>
	/// SetRope overwrites these with 0.1, 0.2 and 0.3 before they are read.
	/// </summary>
	float[] mStartTime = new float[3]{0.0f, 0.1f, 0.2f};
	/// <summary>
	/// Zero or less means no break is pending for that rope.
	/// </summary>
	float[] mFinishTime = new float[3];	//!< 折れるまでの時間
	/// <summary>
	/// Effects returned by the battle script at launch; StopRope destroys them.
	/// </summary>
	GameObject[] mThroughRopeEffect = new GameObject[3];

	// Use this for initialization
	void Start()
	{
		mSwipeTeam = gameObject.GetComponent<SwipeTeam>();
	}

	// Update is called once per frame
	void Update()
	{
		RopeTeamProc();
	}

	/// <summary>
	/// ロープ表示の設定のセットを行う
	/// </summary>
	public void SetRope(Transform _target01, Transform _target02, Transform _target03)
	{
		Color mDefaultCol = new Color(0f, 0f, 0f, 1f);
		
		for(int i=0; i<3; ++i)
		{
			// Children named e.g. Eff_Rope01/Rope01_Shot01 and Eff_Rope01/Rope01 must exist under
			// this transform, or GetComponent is called on a missing child.
			mRopeLineRenderer[i] = transform.FindChild("Eff_Rope01/Rope"+(i+1).ToString("00")+"_Shot"+(i+1).ToString("00")).GetComponent<LineRenderer>();
			mRopeLineRenderer02[i] = transform.FindChild("Eff_Rope01/Rope"+(i+1).ToString("00")).GetComponent<LineRenderer>();
			
			mRopeLineRenderer02[i].material.SetColor("_FillCol", mDefaultCol);	// ロープ線色初期化処理
			mRopeLineRenderer02[i].SetPosition(1, Vector3.zero);				// ロープ伸びを初期化位置で上書きしておき見えなくする
			mRopeLineRenderer02[i].enabled = false; 
			mRopeLineRenderer[i].enabled = false; 
			mFinishTime[i] = 0f;
			mShotObject[i] = transform.FindChild("Eff_Rope01/Rope@Shot"+(i+1).ToString("00")).gameObject;

			// 発射開始まで時間差をつける
			mStartTime[i] = (float)( i * 0.1f ) + 0.1f;
		}
		// 目標位置の設定
		mTargetTransform[0] = _target01;
		mTargetTransform[1] = _target02;
		mTargetTransform[2] = _target03;

		// Must follow the setup above, because RopeUpdate dereferences every array filled here.
		mRopeTeamStat = RopeTeamStat.Start;
		mTimer = 0.0f;
	}

	/// <summary>
	/// ロープ表示を停止する
	/// </summary>
	public void StopRope()
	{
		for(int i=0; i<3; ++i)
		{
			mShotObject[i].animation.Stop();
			mRopeLineRenderer[i].enabled = false;
			mRopeLineRenderer02[i].enabled = false;
			// With the target null, RopeUpdate skips this rope entirely.
			mTargetTransform[i] = null;	// 追跡をやめる
			mShotObject[i].SetActive(false);
			Destroy(mThroughRopeEffect[i]);
			mThroughRopeEffect[i] = null;
		}

		// 停止
		mSwipeTeam.IsAuto = false;
		// Leaving None makes Update do nothing until SetRope is called again.
		mRopeTeamStat = RopeTeamStat.None;
		mSwipeTeam.ChangeStat(SwipeTeam.TeamStat.Standby, false);
	}
	
	/// <summary>
	/// ロープ処理
	/// </summary>
	private void RopeTeamProc()
	{
		switch(mRopeTeamStat)
		{
		case RopeTeamStat.Start:
			mTimer += Time.deltaTime;
			// Start only waits for IsAuto to be false; nothing is drawn until the state reaches
			// Wait.
			if(mSwipeTeam.IsAuto == false)
			{
				mRopeTeamStat = RopeTeamStat.Wait;

				// 攻撃開始
				mSwipeTeam.ChangeMemberStat(SwipeTeam.TeamStat.Attack);
			}
			break;
		case RopeTeamStat.Wait:
			RopeUpdate();
			if(mSwipeTeam.IsAuto == true)
			{
				mRopeTeamStat = RopeTeamStat.End;

				// ロープを折る
				for(int i=0; i < 3; ++i)
				{
					// Only ropes already in their straight phase are broken; a rope still being
					// fired is not.
					if(mRopeLineRenderer02[i] && mRopeLineRenderer02[i].enabled )
					{
						RopeBreak(i);
					}
				}
			}
			break;
		case RopeTeamStat.End:
			RopeUpdate();
			if(mSwipeTeam.IsAuto == false)
			{
				mRopeTeamStat = RopeTeamStat.Finished;
			}
			break;
		default: break;
		}
	}

	private void RopeUpdate()
	{
		for(int i=0; i<3; ++i)
		{
			if(mTargetTransform[i])
			{
				// The break stops the loop, so later ropes neither count down nor draw until this
				// one fires. A rope that fires falls through, letting the next rope count down in
				// the same pass. With 0.1, 0.2 and 0.3, shots fire about 0.1s, 0.3s and 0.6s after
				// Wait begins.
				if(mStartTime[i] > 0f)
				{
					mStartTime[i] -= Time.deltaTime;
					if(mStartTime[i] <= 0f)
					{
						mShotObject[i].SetActive(true);
						mShotObject[i].animation.Stop();
						mShotObject[i].animation.Play("Shot01");

						Vector3 vDiff = mTargetTransform[i].position - mShotObject[i].transform.position;
						Quaternion q = Quaternion.LookRotation(vDiff);
						mThroughRopeEffect[i] = mSwipeTeam.SwipeBattleScript.ViewRopeShotEffect(mShotObject[i].transform.position, q);
						mRopeLineRenderer[i].enabled = true;
						mShotObject[i].transform.localScale = Vector3.zero;
					}
					// まだロープ発射中の為に、次の描画処理に進ませない
					else break;
				}
				else
				{
					if(mFinishTime[i] > 0f)
					{
						mFinishTime[i] -= Time.deltaTime;
						// When the break timer runs out, the straight rope collapses, the 21 bone
						// points are zeroed and a break effect plays at the target.
						if(mFinishTime[i] <= 0f)
						{
							mRopeLineRenderer02[i].SetPosition(1, Vector3.zero);

							// ロープヒビ位置のリセット
							for(int j=0; j<=20; ++j)
							{
								mRopeLineRenderer[i].SetPosition(j, Vector3.zero);
							}

							mRopeLineRenderer02[i].enabled = false;
							mSwipeTeam.SwipeBattleScript.ViewRopeBreakEffect( mTargetTransform[i].position );
						}
					}
					// The bone rope hands over to the straight rope once the shot animation stops.
					// The check that the straight rope is off keeps a broken rope from being shown
					// again.
					if( mRopeLineRenderer[i].enabled == true && mShotObject[i].animation.IsPlaying("Shot01") == false && mRopeLineRenderer02[i].enabled == false )
					{
						mRopeLineRenderer02[i].enabled = true; 
						mRopeLineRenderer[i].enabled = false;
						mShotObject[i].SetActive(false);
					}
				}

				if(mRopeLineRenderer[i].enabled == true)
				{
					// ロープのポジション更新
					for(int j=0; j<=20; ++j)
					{
						// Reads bones Bone000 to Bone020, matching the 21 points set on the
						// renderer, and converts them into this object's local space.
						Transform bone = mShotObject[i].transform.FindChild("Bone_Root/Bone"+(j.ToString("000")));
						mRopeLineRenderer[i].SetPosition(j, transform.worldToLocalMatrix.MultiplyPoint3x4(bone.transform.position));
					}

					// 先端位置のポジション更新
					Vector3 vDiff = mTargetTransform[i].position - mShotObject[i].transform.position;
					Quaternion q = Quaternion.LookRotation(vDiff);
					float fDistance = vDiff.magnitude;
					mShotObject[i].transform.rotation = q;
					// The shot model turns toward the target and is scaled uniformly by the
					// distance, so a target 4 units away gives scale (4,4,4).
					mShotObject[i].transform.localScale = new Vector3(fDistance, fDistance, fDistance);
				}
				else if( mRopeLineRenderer02[i].enabled == true )
				{
					// ロープのポジション更新
					mRopeLineRenderer02[i].SetPosition(1, transform.worldToLocalMatrix.MultiplyPoint3x4(mTargetTransform[i].position));
				}
			}
		}
	}
	
	public void RopeBreak(int _no)
	{
		// Ignored while a break is already counting down, so repeated calls do not restart the
		// 0.1s timer.
		if( mTargetTransform[_no] && mRopeLineRenderer02[_no] && mRopeLineRenderer02[_no].enabled == true &&
		    mFinishTime[_no] <= 0f)
		{
			mFinishTime[_no] = 0.1f;
			
			// ロープ線色変更
			Color col = new Color(1f, 1f, 1f, 0f);
			mRopeLineRenderer02[_no].material.SetColor("_FillCol", col);
		}
	}
}
