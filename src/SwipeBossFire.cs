/*
 * Moves a fire hit volume in a straight line from a start point to a target over a given time. It
 * updates in LateUpdate and holds still while its pause flag is set.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////
/// <summary>
/// 火炎攻撃対応
/// </summary>
public class SwipeBossFire : SwipeBossHit
{

	//終着点
	Vector3 FinalPos;

	//初期位置
	Vector3 InitialPos;

	//移動にかかる時間
	float MoveTime;
	//移動経過時間
	float MoveEllapse;

	//永続エフェクトについて考慮している
	Vector3 ShotPos;

	//移動中
	bool IsShooting;

	Transform TransCache;

	/// <summary>
	/// 行動Awake時点で呼ばれる
	/// </summary>
	protected override void AwakeInhert()
	{
		MoveTime = 0.0f;
		IsShooting = false;
		// The original parent is cached as the launch origin, because ShotToTarget unparents this
		// object.
		TransCache = transform.parent;
	}


	void LateUpdate()
	{
		if (IsShooting && !IsPaused())
		{

			//指定座標を結ぶ一時線上に配置
			transform.position = Vector3.Lerp(InitialPos, FinalPos, MoveEllapse / MoveTime);

			if ((MoveEllapse += Time.deltaTime) >= MoveTime)
			{
				transform.position = FinalPos;	//終了位置に強引につけておく
				IsShooting = false;
			}
		}
	}

	public void ShotToTarget(Vector3 TargetPoint, float Limit)
	{

		//指定座標へ持っていく
		transform.parent = null;
		transform.position = TransCache.position;

		//移動にかかる時間
		MoveTime = Limit;
		//移動経過時間
		MoveEllapse = 0.0f;

		//初期位置
		InitialPos = transform.position;

		//終着点
		FinalPos = TargetPoint;

		//移動開始
		IsShooting = true;


	}

	public void ShotFromToTarget(Vector3 TargetPoint, float Limit, Vector3 StartPoint)
	{
		//指定座標へ持っていく
		transform.parent = null;
		transform.position = StartPoint;

		//移動にかかる時間
		MoveTime = Limit;
		//移動経過時間
		MoveEllapse = 0.0f;

		//初期位置
		InitialPos = transform.position;

		//終着点
		FinalPos = TargetPoint;

		//移動開始
		IsShooting = true;

	}





}
