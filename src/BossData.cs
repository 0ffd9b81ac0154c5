/*
 * Inspector-filled tables of boss parameters, attack sets, action routines and guardian skills.
 * Lookups by ID scan the tables and return the first match or null.
 * GetGuardianAdjustmentInfoFromSkills resolves skill numbers through GetGuardianSkillParametar and
 * sums their effects into one adjustment record.
 */
using UnityEngine;

public class BossData : MonoBehaviour {

	public BossParam[] BossParamData;
	public AttackParamList[] BossAttackParams;
	public RoutineList[] RoutineParams;
	public GuardianSkillParametar[] GuardianSkillParams;

	/// <summary>
	/// A linear scan, so with duplicate IDs the earlier entry wins.
	/// </summary>
	public BossParam GetBossParam(int id) {
		foreach(var boss in BossParamData){
			if(boss.BossID == id){
				return boss;
			}
		}
		return null;
	}

	public GuardianSkillParametar GetGuardianSkillParametar(int no) {
		foreach(var skillParam in GuardianSkillParams){
			if(skillParam.No == no){
				return skillParam;
			}
		}
		return null;
	}

	/// <summary>
	/// Zero and unknown skill numbers are skipped, and null or empty input gives an all-zero
	/// record; e.g. {3, 0, 3} with skill 3 as ATTACK value 10 gives attack 20.
	/// </summary>
	public Share.GuardianAdjustmentInformation GetGuardianAdjustmentInfoFromSkills(int[] skills){
		var hp = 0;
		var attack = 0;
		var speed = 0;
		var bearing = 0;
		var guard = 0;
		var recoverInterval = 0;
		var recoverRate = 0;
		var interceptRange = 0;
		var interceptReverseTime = 0;
		var luck = 0;
		var coercion = 0;
		var enhancement = 0;
		if(skills == null || skills.Length <= 0){
		} else {
			foreach(var skillNo in skills) {
				if(skillNo == 0){
					continue;
				}
				var skillParam = GetGuardianSkillParametar(skillNo);
				if(skillParam == null){
					continue;
				}
				switch(skillParam.Type) {
				case Share.GUARDIAN_SKILL_TYPE.HP                 : hp          += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.ATTACK             : attack      += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.SPEED              : speed       += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.BEARING            : bearing     += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.GUARD              : guard       += skillParam.SkillValue0; break;
				// The interval is assigned, not summed, so the last RECOVER skill in array order
				// sets it, while rates add up.
				case Share.GUARDIAN_SKILL_TYPE.RECOVER            : recoverInterval = skillParam.SkillValue0; recoverRate += skillParam.SkillValue1; break;
				case Share.GUARDIAN_SKILL_TYPE.INTERCEPT          : interceptRange  += skillParam.SkillValue0;  interceptReverseTime += skillParam.SkillValue1; break;
				case Share.GUARDIAN_SKILL_TYPE.LUCK     			: luck += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.COERCION  			: coercion += skillParam.SkillValue0; break;
				case Share.GUARDIAN_SKILL_TYPE.ENHANCEMENT  		: enhancement += skillParam.SkillValue0; break;
				}
			}
		}
		return new Share.GuardianAdjustmentInformation(hp, attack, speed, bearing, guard, recoverInterval, recoverRate, interceptRange, interceptReverseTime, luck, coercion, enhancement);
	}

	/// <summary>
	/// Returns the first AttackParamList whose AttackParamID matches; BossParam.AttackParamID is
	/// the key used here.
	/// </summary>
	public AttackParamList GetAttacParam(int id) {
		for(int i = 0; i < BossAttackParams.Length;i++){
			if(BossAttackParams[i].AttackParamID == id ){
				return BossAttackParams[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the Routine array of the first RoutineList with that ID, matched against
	/// BossParam.RoutineID.
	/// </summary>
	public BossParam.BossRoutineStruct[] GetRoutine(int id) {
		for(int i = 0; i < RoutineParams.Length ; i++) {
			if(RoutineParams[i].RoutineID == id) {
				return RoutineParams[i].Routine;
			}
		}
		return null;
	}
			
	[System.Serializable]
	public class GuardianSkillParametar {
		public string Name;
		public int    No;
		public Share.GUARDIAN_SKILL_TYPE Type;
		public int    SkillValue0;
		public int    SkillValue1;
		public string SkillInformation;
	}

	[System.Serializable]
	public class BossParam {

		public int BossID ;
		public string BossName = "グレートワイバーン";
		public string Model ;
		public int Variation ;
		public Share.ELEMENT_TYPE ElementType ;
		public float MaxVitality ;
		public float AttackPower = 500.0f;
		public float AttackRadius ;
		public float UnitRadius ;
		public float MoveVelocity = 1.0f;
		public float MaxMoveSpeed = 3.0f;
		public float RotationSpeed = 2.0f;
		public float MoveTime = 3.0f;
		
		public float MoveSpeedPenalty ;
		public float JumpBackDist = 5.0f;
		public int StunComboCount = 2000;
		public float ForbiddenRange = 29.0f;
		public float ChanceTime = 8.0f;

		public int AttackParamID ;
		public int RoutineID ;
		
		public BurstAttackStruct BurstAttack ;
		
		public TargetAttackParam TargetAttack ;
		
		public GuardianAttackCharacterType GuardianAttackCharacter ;

		public BossWeakDir WeakDir ;
		public Share.UNIT_TYPE WeakUnit1 ;
		public Share.UNIT_TYPE WeakUnit2 ;
		public float WeakTime ;
		public float WeakDamage ;
		
		public float PowerUpTime;
		public BossPowerUpType PowerUpType;
		public float PowerUpValue1 ;
		public float PowerUpValue2 ;

		public float BreakTime ;

		public BOSS_SIZE BossSize ;
		
		[System.Serializable]
		public enum BossWeakDir {
			NONE = 0,
			FRONT = 1,
			RIGHT = 2,
			BACK = 3,
			LEFT = 4,
		}
		
		public enum BOSS_SIZE {
			S = 0 ,
			M ,
			L ,
			XL
		}
		
		[System.Serializable]
		public enum BossPowerUpType {
			NONE = 0,
			ATTACK_UP,
			DAMAGE_REDUCTION,
			DAMAGE_FIELD,
		}
		
		[System.Serializable]
		public enum GuardianAttackCharacterType {
			None = 0,
			Aggressive = 1,
			Careful    = 2,
			Cowardice  = 3,
			Rough      = 4,
		}

		[System.Serializable]
		public enum GuardianSkillType {
			None = 0,
			VitalityUp       = 1,
			AttackUp         = 2,
			MoveSpeedUp      = 3,
			Endurance        = 4,
			DamageReduction  = 5,
			Recovery         = 6,
			RangeDamage      = 7,
			RewardUp         = 8,
			SortieLimit      = 9,
			GateUp           = 10,	
		}
		
		
		[System.Serializable]
		public enum BossRoutineType {
			HP_Percent = 0,
			TimeLimitRemain = 1,
			Damaged = 2 ,
		}
		
		[System.Serializable]
		public class BossRoutineTypeParam {
			public BossRoutineType Type;
			public float TypeValue;
		}
		
		[System.Serializable]
		public enum AttackCancelType {
			None = 0,
			Damage = 1,
			Combo = 2,
			WeakPoint = 3,
		};
		[System.Serializable]
		public class AttackCancelData {
			public AttackCancelType Type;
			public float Value;
		};
		

		[System.Serializable]
		public enum BossActionType {
			None = 0,
			Move = 1,
			Standby = 2,
			JumpBack = 3,
			Attack01 = 4,
			Attack02 = 5,
			Attack03 = 6,
			Attack04 = 7,
			Attack05 = 8,
			Attack06 = 9,
			Attack07 = 10,
			Attack08 = 11,
			Attack09 = 12,
			Attack10 = 13,
			Attack11 = 14,
			Attack12 = 15,
			Attack13 = 16,
			Attack14 = 17,
			Attack15 = 18,
			Attack16 = 19,
		}
		
		[System.Serializable]
		public enum ESubActionType {
			None = 0,
			Rotation = 1,
			Move = 2,
		}

		[System.Serializable]
		public class ActionSubParam {
			public bool WithAttack ;
			public ESubActionType SubActionType ;
			public float Delay ;
			public float Time ;
			public float Value0 ;
			public float Value1 ;
			
		}
		
		[System.Serializable]
		public class AttackBaseParamStruct {
			public ActionSubParam SubParam ;
			
			public int ActionIndex ;

			public float AttackTime = 3.0f;
			public bool UseFire ;
			public float FireShotTime ;

			public float HitStartTime ;
			public float HitEndTime = 1.0f;

			//ノックバック
			public float Knockback = 5.0f;
		}

		[System.Serializable]
		public class AttackParamStruct {
			
			public bool UseIntroAnimations = true ;
			public int IntroActionIndex ;
			public float WaitIntroTime = 1.0f;
			public AttackCancelData Cancel;
			public AttackBaseParamStruct[] AttackBaseParam ;
		}

		[System.Serializable]
		public class BossActionStructItem {
			public BossActionType AttackType;
			public int Percent;
		}

		[System.Serializable]
		public class BossActionStruct {
			public float ActionTime;
			public BossActionStructItem[] ActionPattern;
		}
		
		[System.Serializable]
		public class BossJumpbackDamage {
			public float Percent;
			public float Damage;
		}
		
		[System.Serializable]
		public class BurstAttackStruct {
			public float BurstAttackHPPercent = 5.0f;
			public float BurstAttackWaitTime = 0.5f;
			public bool EnableAttack01 = true;
			public bool EnableAttack02 = true;
			public bool EnableAttack03 = true;
			public bool EnableAttack04 = true;
			public bool EnableAttack05 = true;
			public bool EnableAttack06 = true;
			public bool EnableAttack07 = true;
			public bool EnableAttack08 = true;
			public bool EnableAttack09 = true;
			public bool EnableAttack10 = true;
			public bool EnableAttack11 = true;
			public bool EnableAttack12 = true;
			public bool EnableAttack13 = true;
			public bool EnableAttack14 = true;
			public bool EnableAttack15 = true;
			public bool EnableAttack16 = true;
		}
		
		[System.Serializable]
		public class BossRoutineStruct {
			public BossRoutineTypeParam[] RoutineType;
			public float CycleTime ;
			public BossActionStruct[] ActionList;
			public BossJumpbackDamage[] JumpbackDamageList;
		}
		
		[System.Serializable]
		public class TargetAttackParam {
			public float Distance;
			public float WaitMin;
			public float WaitMax;
			
			public float Attack01Rate;
			public float Attack02Rate;
			public float Attack03Rate;
			public float Attack04Rate;
			public float Attack05Rate;
			public float Attack06Rate;
			public float Attack07Rate;
			public float Attack08Rate;
			public float Attack09Rate;
			public float Attack10Rate;
			public float Attack11Rate;
			public float Attack12Rate;
			public float Attack13Rate;
			public float Attack14Rate;
			public float Attack15Rate;
			public float Attack16Rate;
		}
	}

	[System.Serializable]
	public class AttackParamList {
		public int AttackParamID;

		public BossParam.AttackParamStruct Attack01Param;
		public BossParam.AttackParamStruct Attack02Param;
		public BossParam.AttackParamStruct Attack03Param;
		public BossParam.AttackParamStruct Attack04Param;
		public BossParam.AttackParamStruct Attack05Param;
		public BossParam.AttackParamStruct Attack06Param;
		public BossParam.AttackParamStruct Attack07Param;
		public BossParam.AttackParamStruct Attack08Param;
		public BossParam.AttackParamStruct Attack09Param;
		public BossParam.AttackParamStruct Attack10Param;
		public BossParam.AttackParamStruct Attack11Param;
		public BossParam.AttackParamStruct Attack12Param;
		public BossParam.AttackParamStruct Attack13Param;
		public BossParam.AttackParamStruct Attack14Param;
		public BossParam.AttackParamStruct Attack15Param;
		public BossParam.AttackParamStruct Attack16Param;
	}

	[System.Serializable]
	public class RoutineList{
		public int RoutineID;
		public BossParam.BossRoutineStruct[] Routine;
	}

}
