using System;
using UnityEngine;

namespace Share
{
	// ステージクリア報酬
	// シリアライザ対応
	[Serializable]
	public class StageClearReward
	{
		/// <summary>
		/// Private serialized fields with getter-only properties mean amounts come only from the
		/// constructor or Unity deserialization. A different reward needs a new instance.
		/// </summary>
		[SerializeField] private int gold;					// ハツコイ報酬
		[SerializeField] private int piece;					// リボルトチケット報酬
		[SerializeField] private int medal;					// ヒミツノトビラ報酬
		[SerializeField] private int guardianPiece;			// ガーディアン覚醒素材
		[SerializeField] private int expPearl;				// エクスパーツセット報酬
		[SerializeField] private int skillPearl;			// 熟練度セット報酬

		// コンストラクタ
		public StageClearReward(
			int gold,
			int piece,
			int medal,
			int guardianPiece,
			int expPearl,
			int skillPearl
		)
		{
			// Parameters share the field names, so the this. qualifier is required.
			this.gold = gold;
			this.piece = piece;
			this.medal = medal;
			this.guardianPiece = guardianPiece;
			this.expPearl = expPearl;
			this.skillPearl = skillPearl;
		}

		// ハツコイ報酬
		public int Gold
		{
			get { return gold; }
		}

		// リボルトチケット報酬
		public int Piece
		{
			get { return piece; }
		}

		// ヒミツノトビラ報酬
		public int Medal
		{
			get { return medal; }
		}

		// ガーディアン覚醒素材
		public int GuardianPiece
		{
			get { return guardianPiece; }
		}

		// エクスパーツセット報酬
		public int ExpPearl
		{
			get { return expPearl; }
		}

		// 熟練度セット報酬
		public int SkillPearl
		{
			get { return skillPearl; }
		}

		/// <summary>Stamina given on clear (0: none) and the raid party quest it opens (0: none); the master data sets them.</summary>
		public int StaminaQuantity { get; set; }
		public int RaidPartyQuestParameterNo { get; set; }
	}
}
