/*
 * Fills one ranking row from either a PvP ranking entry or a raid ranking entry. Both set
 * overloads drive the same nested Ranking and Troops helpers, which pick the rank badge sprite and
 * the troop icons. The selectMe flag marks the viewer's own row by swapping the row's sprite and
 * showing a highlight background.
 */
using System;
using Gui;
using UnityEngine;

public class GUI_TownB_PvpRankingData : MonoBehaviour
{
	[Serializable]
	class Ranking
	{
		public UISprite _bg;
		public UILabel	_rankingLabel;

		int m_Ranking;
		/// <summary>
		/// Ranks 1 to 3 get their own badges, "Ranking_01" to "Ranking_03". Any other value,
		/// including 0 or 4 and above, falls to "Ranking_04". The label appends "位" to the number,
		/// so 2 shows "2位".
		/// </summary>
		public int ranking { get { return m_Ranking; } set { m_Ranking = value; _rankingLabel.text = m_Ranking.ToString() + "位"; string name = "Ranking_"; switch (m_Ranking) {case 1:  _bg.spriteName = name + "01"; break; case 2:  _bg.spriteName = name + "02"; break; case 3:  _bg.spriteName = name + "03"; break; default:  _bg.spriteName = name + "04"; break;} } }
	}
	[Serializable]
	class Troops
	{
		public UISprite _icon;
		public UISprite _attack;
		public UISprite _element;
		public UISprite _friend;

		bool _friendFlag;
		public bool friend { get { return _friendFlag; } set { _friendFlag = value; _friend.gameObject.SetActive(_friendFlag); } }

		public void set(Share.TroopsInformation info, bool friend)
		{
			// A null entry only blanks the icon and returns early, so the attack, element and
			// friend sprites keep whatever the previous set left.
			if (info == null) { _icon.spriteName = "none"; return; }
			GUI_SpriteName s = GUI_SpriteName.Instance;
			_icon.setTroopsIcon(info.PLVMaster.TroopsID);
			_attack.spriteName	= s.GetAttackType(info.PLVMaster.AttackType);
			_element.spriteName	= s.GetElementType(info.PLVMaster.ElementType);
			this.friend			= friend;
		}
	}

	[SerializeField] UISprite _bg;
	[SerializeField] Ranking _ranking;
	[SerializeField] Troops _troops;
	[SerializeField] UILabel _nameLabel;
	[SerializeField] UILabel _ratingLabel;

	[SerializeField] UILabel _ratingDataLabel;

	[SerializeField] UILabel _damageLabel;

	UISprite _uiSprite;
	/// <summary>
	/// The sprite is looked up on first access and then cached.
	/// </summary>
	public UISprite mainSprite { get { if (_uiSprite == null) { _uiSprite = GetComponent<UISprite>(); } return _uiSprite; } }

	bool m_SelectMe;
	/// <summary>
	/// The own row uses "SliceWindow_30" and every other row uses "SliceWindow_13". The highlight
	/// background shows only on the own row.
	/// </summary>
	public bool selectMe { get { return m_SelectMe; } set { m_SelectMe = value; string name = "SliceWindow_"; mainSprite.spriteName = name + ((m_SelectMe) ? ("30") : ("13")); _bg.gameObject.SetActive(m_SelectMe); } }

	public void set(Share.PvpRankingData info)
	{
		selectMe			= info.IsOwn;
		_ranking.ranking	= info.ranking;
		_troops.set(info.pvp, ShareFriendDB.Instance.IsFriend(info.userId));
		_nameLabel.text		= info.name.ToString();
		_ratingLabel.text	= info.battleRating1;
		_damageLabel.text	= info.score.ToString();
		_ratingDataLabel.text= "対戦ポイント";
	}

	public void set(Share.RaidRankingInfo info, Share.RAID_MODE mode)
	{
		selectMe			= info.IsSelf;
		_ranking.ranking	= info.Rank;
		// The user id is cast to int before the friend lookup.
		_troops.set(info.TroopsInfo, ShareFriendDB.Instance.IsFriend((int)info.UserId));
		_nameLabel.text		= info.UserName.ToString();
		_ratingLabel.text	= info.tag;
		// In NORMAL mode Score is divided by 1000 and shown with three decimals and the 秒 suffix,
		// so 83456 shows "83.456秒". Other modes show Score with thousands separators, so 83456
		// shows "83,456".
		if (mode == Share.RAID_MODE.NORMAL) {
			_damageLabel.text	= (info.Score/1000f).ToString("#0.000") + "秒";
		} else {
			_damageLabel.text	= info.Score.ToString("#,###0");
		}
		_ratingDataLabel.text= (mode == Share.RAID_MODE.NORMAL) ? ("討伐タイム") : ("最高ダメージ");
	}

	void Start () { }

	void Update () { }
}
