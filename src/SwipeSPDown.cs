/*
 * Implements a fixed-position trap that an enemy team sets off by touching it. Once triggered, it
 * waits mRecastPrepareTime, then lowers the special-attack gauge by mDownValue for each enemy unit
 * in range. It then re-arms after mDispTime. HitTeamTriggerEnter starts the delay and sets
 * IsReboot to block further triggers. UpdateExplosion counts the delay down while battle time runs
 * and applies the effect, and UpdateReboot clears IsReboot when the re-arm countdown ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スワイプ爆弾の実体
/// </summary>
public partial class SwipeSPDown : SwipeCharBase
{
	public const string PATH_SWIPE_SPDOWN	= "GamePrefab/Trap/SwipeSPDown_Obj";		// スワイプ爆弾のファイルパス	
	public const string PATH_TRAPBOMB		= "Effects/Misc/E_TrapBomb01";	// 設置時の爆発エフェクトファイル

	/// <summary>
	/// Copied into mBombStart after each blast; a value of 0 means the trap never re-arms.
	/// </summary>
	public float mDispTime;	// 再設置までの時間

	// スワイプ爆弾の爆発エフェクト関連
	GameObject mTrapBomb = null;			// 爆弾リソース
	float mExplosionTime;		// 爆発までの遅延時間

	float mBombStart;	// 再設置までのカウントダウン
	public int mDownValue = 1000;				// 減少させる値
	public float mDownArea = 10f;			// 範囲
	public float mRecastPrepareTime = 1.0f;			// 再設置開始までにタメが有る時間

	// 再設置が可能かどうか
	bool mIsReboot = false;
	public bool IsReboot{
		get { return mIsReboot; }
		private set { mIsReboot = value; }
	}
	
	// Use this for initialization
	protected override void ChildAwake ()
	{
		base.ChildAwake ();

		// 再設置を有効にしておく
		IsReboot = false;

		this.UnitType = Share.UNIT_TYPE.SP_DOWN;
	}
	protected override void StartAfter ()
	{
		CharStart();
	}
	
	// Update is called once per frame
	void Update ()
	{
		CharUpdate();
		UpdateExplosion();
		UpdateReboot();
	}
	
	/// <summary>
	/// 爆発処理の開始
	/// </summary>
	void StartExplosion()
	{
		// ちょっとタメをつくる
		mExplosionTime = mRecastPrepareTime;
	}
	
	/// <summary>
	/// 爆発の更新
	/// </summary>
	void UpdateExplosion()
	{
		// 操作中は更新しない
		if( this.SwipeBattleScript.IsTimeProgress() == false ) return;

		// Zero or less means no explosion is pending; StartExplosion is the only place that makes
		// it positive.
		if(mExplosionTime > 0.0f)
		{
			//--- 爆発生成 ---
			if(mTrapBomb == null)
			{
				// 爆発生成
				mTrapBomb = Instantiate( TelretiaAssetBundle.Load( PATH_TRAPBOMB ) ) as GameObject;
				mTrapBomb.transform.position = this.transform.position;
			}

			// 爆発開始
			mExplosionTime -= Time.deltaTime;
			if( mExplosionTime <= 0.0f )
			{
				float mRange = mDownArea;
				// The range checks take a squared radius, so the default 10 passes 100.
				float mSqrRange = mRange * mRange;

				// SP値を減らす
				List<UnitBase> unitBaseList = SwipeBattleScript.GetUnitList((UnitBase u) => u.IsAliveEnemy( PlayerNumber ) && (SwipeBattleScript.isFlyingBombedTrap || !u.IsIgnoreBombTrap()));
				foreach (UnitBase u in unitBaseList)
				{
					bool mIsAttackSuccess = false;
					if(u.IsBoxCollider())
					{
						mIsAttackSuccess = u.BoxHitCheck(this.transform.position, mSqrRange);
					}
					else
					{
						mIsAttackSuccess = u.CheckRangeAttackArea(this.transform.position, mSqrRange, u);
					}

					// 攻撃当たり判定
					if (mIsAttackSuccess)
					{
                        // Every unit hit counts separately, so three units hit lower the gauge by
                        // 3000 at the default value. Entry index 5 charges the second gauge
                        // argument instead of the first.
                        if (u.PlayerEntryIndex != 5)
                        {
						    // SP増加・減少
						    SwipeBattleScript.UpdateSpecialAttackRecast( -mDownValue, 0 );
                        }
                        else
                        {
                            SwipeBattleScript.UpdateSpecialAttackRecast( 0, -mDownValue );
                        }
					}
				}
				
				// Particleの設定
				ParticleSystem particle = SwipeBattleScript.Explosion01Effect;
				particle.Emit(this.transform.position, Vector3.zero, particle.startSize, particle.startLifetime, particle.startColor);
				
				// 爆発削除
				Destroy(mTrapBomb);
				mTrapBomb = null;
				mExplosionTime = 0.0f;
				
				// The blast ends here, and the re-arm countdown starts from mDispTime.
				SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_156", false, true, false);

				//　爆破終了。再設置へのカウントダウンを開始する
				mBombStart = mDispTime;
			}
		}
	}

	/// <summary>
	/// 再設置のカウントダウンを進めて、0になったら再設置
	/// </summary>
	void UpdateReboot()
	{
		// Zero means no countdown is running, which is also the state after StartObstacleInvalid.
		if( mBombStart <= 0f ) return;

		mBombStart -= Time.deltaTime;
		
		if( mBombStart <= 0f )
		{
			IsReboot = false;

			// カウントダウンを0にする
			mBombStart = 0f;
		}
	}

	/// <summary>
	/// 固定位置かどうか
	/// </summary>
	public override bool IsFixPosition()
	{
		return true;
	}

	/// <summary>
	/// 設置場所が障害物の上で有効じゃない場合に呼ばれる
	/// 自然消滅
	/// </summary>
	public override void StartObstacleInvalid ()
	{
		// Zeroing both timers stops any re-arm. A trap that has not been triggered is removed at
		// once; one already triggered stays with IsReboot set, though any pending blast still goes
		// off.
		mDispTime = 0f;
		mBombStart = 0f;

		if (!this.IsReboot) {
			SwipeBattleScript.DestroyUnit (this);
		}
	}

	// 当たり判定
	public override void HitTeamTriggerEnter(SwipeTeam team)
	{
		// Ignores the owner's own team and teams that ignore bomb traps, as well as touches while
		// IsReboot is set.
		if( !IsReboot && PlayerNumber != team.PlayerNumber && team.IsIgnoreBombTrap() == false )
		{
			StartExplosion();

			// 爆発したら再設置できない状態にする
			IsReboot = true;
		}
	}

	/// <summary>
	/// 削除
	/// </summary>
	private void OnDestroy()
	{
		// Removes the warning effect if the trap is destroyed during the delay before the blast.
		if ( mTrapBomb != null ) {
			Destroy( mTrapBomb );
			mTrapBomb = null;
		}
	}
}
