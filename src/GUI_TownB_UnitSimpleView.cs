/*
 * Shows one troop as a compact cell: parameter icon, element, attack type, rarity, and a text
 * label under it whose layout depends on Type. setDataFromTroopsInfo stores the troop in userdata,
 * sets the sprites through setTroopsParameter, and then calls setLevelAndCost. setLevelAndCost
 * ends in updateUnderLabel, which rebuilds the text. Setting Type or Handle also rebuilds that
 * text from the cached level and cost. The remaining properties and methods adjust the cell's look
 * from outside: tint (DispLayer_), depth, selection and emphasis sprites, the info label, and the
 * rarity/parameter toggle.
 */
using System;
using System.Text;

using UnityEngine;
using GUIEnum;
using ShareTime = Share.ShareTime;
using evrovel.unity;
using GUIUnit = Share.TroopsData;

public class GUI_TownB_UnitSimpleView : GUI_TownB_SimpleView
{
	#region - インスペクタ -
	/// <summary>
	/// Made visible only by AddDispOfficerIcon when the slot type is LEADER.
	/// </summary>
	[SerializeField]
	private UISprite leader;
	[SerializeField] private UISprite param;		// パラメータ
	[SerializeField] private UISprite element;		// 属性
	[SerializeField] private UISprite attackType;	// 攻撃
	[SerializeField]
	private UISprite att;
	[SerializeField]
	private UISprite mark;
	[SerializeField]
	private UILabel cost;
	[SerializeField]
	private UILabel par;
	[SerializeField]
	private InfoText info;
	[SerializeField]
	private UISprite select;
	[SerializeField]
	private UIWidget combineIcon;	// 合成アイコン (GUI_TownB_ConfirmTroopsCombine moves it under a two-line label)
	#endregion

	public UIWidget combineIconView { get { return combineIcon; } }

	/// <summary>
	/// Chooses which layout updateUnderLabel writes into the cost label.
	/// </summary>
	private UnitSimpleViewType	_type;

	/// <summary>
	/// 何かを表示する際の、表示レイヤー (0 : 通常  1 : パーティ編成で他の場所に配置済み)
	/// </summary>
	public int DispLayer;			// 表示レイヤー

	/// <summary>
	/// These fields are public, so assigning them directly skips the sprite toggles that _Selected
	/// and _Emphasis perform.
	/// </summary>
	public bool _selected;
	public bool _emphasis;
	/// <summary>エボルブかどうか (the friend views set it; nothing reads it)</summary>
	public bool isEvolved { get; set; }

	private int		nLevel;
	private bool	bLevelMax;
	/// <summary>
	/// nLevel and nCost are cached by setLevelAndCost so later Type or Handle changes can rebuild
	/// the label without new arguments.
	/// </summary>
	private int		nCost;
	/// <summary>
	/// Taken from the troop's Lead flag; it gives the level the leader colour when the troop is not
	/// at max level.
	/// </summary>
	private bool	bLeader;
	/// <summary>
	/// Backs Handle, which picks the skill lookup variant and the skill highlighting in
	/// updateUnderLabel.
	/// </summary>
	private bool	_handl;

	#region AddDispOfficerIcon 管理指揮官用アイコン表示追加
	public Share.UNIT_SLOT_TYPE AddDispOfficerIcon
	{
		// Write-only: the leader icon is active for LEADER and hidden for every other value,
		// including NONE.
		set
		{
			leader.gameObject.SetActive(value == Share.UNIT_SLOT_TYPE.LEADER);
		}
	}
	#endregion

	public UnitSimpleViewType Type
	{
		get { return _type; }
		set
		{ 
			// Rebuilds the label at once; with no troop data yet, updateUnderLabel returns early
			// and the text is built when data arrives.
			_type = value;

			updateUnderLabel();
		}
	}

	public int DispLayer_
	{
		get
		{
			return DispLayer;
		}

		set
		{
			DispLayer = value;

			Color color;

			// Layer 1 tints gray, layer 2 a dark gray (64,64,64), and any other value white;
			// writing the DispLayer field directly stores the layer without tinting.
			switch (DispLayer)
			{
				case 1	: color = Color.gray;										break;
				case 2	: color = new Color32(64, 64, 64, 255);						break;
				default: color = Color.white; break;	// 通常
			}

			treeView.color = color;
			mark.color = color;
			param.color = color;
			element.color = color;
			attackType.color = color;
			cost.color = color;

			
			// par and att may be left unassigned in the prefab, so they are null-checked here.
			if (par != null) { par.color = color; }		
			
			if (att != null) { att.color = color; }
		}
	}

	public bool _Selected
	{
		get
		{
			return _selected;
		}
		set
		{
			_selected = value;
			select.gameObject.SetActive(_selected);
		}
	}

	public bool _Emphasis
	{
		get
		{
			return _emphasis;
		}
		set
		{
			_emphasis = value;

			// Emphasis shows the att sprite only when that sprite exists.
			if (att != null) { att.gameObject.SetActive(_emphasis); }
		}
	}

	public bool Handle
	{
		get
		{
			return _handl;
		}

		set
		{
			_handl = value;
			// The party, defense and PvP layouts choose and colour their skill by this flag, so
			// the label is rebuilt.
			updateUnderLabel();
		} 
	}

	public UILabel InfoLabel
	{
		get
		{
			return info._label;
		}
	}

	// NEW と保護のマーク (GUI_TownB_TroopsListView が設定する). A cell without the mark keeps only the value.
	[SerializeField]
	private UISprite newMark;
	[SerializeField]
	private UISprite protectMark;
	private bool _isNew;
	private bool _isProtected;

	public bool isNew
	{
		get { return _isNew; }
		set
		{
			_isNew = value;
			if (newMark != null) { newMark.gameObject.SetActive(value); }
		}
	}

	public bool isProtected
	{
		get { return _isProtected; }
		set
		{
			_isProtected = value;
			if (protectMark != null) { protectMark.gameObject.SetActive(value); }
		}
	}

	#region - Information acquisition -
	/// <summary>
	/// 渡されたデータから、ユニットが持つべき情報だけを表示する
	/// </summary>
	/// <param name="a_data">conmmon pram data</param>
	/// <param name="isNull"></param>
	public void setDataFromTroopsInfo(Share.TroopsData a_data, bool isNull = false)
	{
		// isNull is stored as the handle flag before the null test, so it is set even when a_data
		// is null.
		_handl = isNull;

		// Assigned before the null test, so a null troop also clears the data that
		// updateUnderLabel reads.
		userdata = a_data;

		if (a_data == null)
		{
			// Null data hides the leader icon and the parameter images, including the cost label,
			// and leaves the text itself untouched.
			AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.NONE;
			showInImage(false);

			return;
		}

		// Must be set before setLevelAndCost, because the level colour is chosen from it.
		bLeader = a_data.Lead;

		showInImage();

		setTroopsParameter(a_data.PLVMaster);
		// Cost comes from the parameter master; this call ends in updateUnderLabel, which uses the
		// data just assigned.
		setLevelAndCost(a_data.Level, a_data.PLVMaster.Cost);

	}

	/// <summary>
	/// 渡されたデータから、ユニットが持つべき情報だけを表示する
	/// </summary>
	/// <param name="a_data">commmon pram data</param>
	/// <param name="a_slot_type">slot type</param>
	public void setDataFromTroopsInfo(Share.TroopsData a_data, Share.UNIT_SLOT_TYPE a_slot_type)
	{
		_handl = (a_slot_type == Share.UNIT_SLOT_TYPE.LEADER);

		setDataFromTroopsInfo(a_data, false);
		// Applied after the data call, so it overrides the icon state that the null branch sets.
		AddDispOfficerIcon = a_slot_type;

		if (a_data == null) { return; }
	}

	/// <summary>
	/// set troops information
	/// </summary>
	/// <param name="info">info</param>
	private void setTroopsParameter(Share.TroopsParameterInformation info)
	{
		var sprite_name = GUI_SpriteName.Instance;

		// Each sprite name is looked up from the parameter values through the GUI_SpriteName
		// singleton.
		param.setTroopsIcon(info.TroopsID);		// 枠
		element.spriteName = sprite_name.GetElementType(info.ElementType);			// 属性
		attackType.spriteName = sprite_name.GetAttackType(info.AttackType);		// 攻撃
		mark.spriteName = sprite_name.GetUnitRarityNumber(info.Rarity);			// レア
	}

	/// <summary>
	/// 渡されたデータからユニットが持つべき情報だけを表示する
	/// </summary>
	/// <param name="a_data">コマンドへ渡すデータ</param>
	/// <param name="isNull">空欄データかどうか</param>
	public void setTroopsData(Share.TroopsData a_data, bool isNull)
	{
		setDataFromTroopsInfo(a_data, false);		//setTroopsParameterのための呼び出し

		if (a_data != null)
		{
			// An empty slot that still has data gets its troops icon reset with -1 and its rarity,
			// attack type and element hidden; null data was already hidden by
			// setDataFromTroopsInfo.
			if(isNull)
			{
				param.setTroopsIcon(-1);
			}

			mark.enabled = !isNull;
			attackType.enabled = !isNull;
			element.enabled = !isNull;
		}
	}

	/// <summary>
	/// レベルとコストを表示する
	/// </summary>
	/// <param name="a_level"></param>
	/// <param name="a_cost"></param>
	public void setLevelAndCost(int a_level, int a_cost)
	{
		nLevel = a_level;
		nCost = a_cost;

		updateUnderLabel();
	}
	#endregion

	public override void addDepth(int depth)
	{
		// Shifts the base widgets first, then every sprite owned here; cost, par, the info label
		// and att move only through the isChild overload.
		base.addDepth(depth);
		leader.depth += depth;
		param.depth += depth;
		element.depth += depth;
		attackType.depth += depth;
		mark.depth += depth;
		select.depth += depth;
	}

	public void addDepth(int depth, bool isChild)
	{
		addDepth(depth);

		if (isChild)
		{
			// Passing true includes inactive children, so hidden labels keep their relative depth
			// as well.
			foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
			{
				label.depth += depth;

			}
		}
	}

	public override void setDepth(int depth)
	{
		// Turns an absolute depth into a delta against treeView: with treeView at 10, depth 15
		// shifts every widget by +5 and keeps their spacing.
		int add = depth - treeView.depth;
		addDepth(add);
	}

	public void setDepth(int depth, bool isLabel)
	{
		int add = depth - treeView.depth;
		addDepth(add, isLabel);
	}

	public void showInfoLabel(string Text)
	{
		showInfoLabel(Text, Color.white);
	}

	public void showInfoLabel(string Text, Color color)
	{
		// The plain variant hides the background frame; the label shrinks its text to fit and is
		// placed at local y 1.5.
		info._bg.enabled = false;
		info._label.text = Text;
		info._label.color = color;
		info._label.gameObject.SetActive(true);

		InfoLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

		var localPosition = InfoLabel.transform.localPosition;
		localPosition.y = 1.5f;
		InfoLabel.transform.localPosition = localPosition;
	}

	public void hideInfoLabel()
	{
		info._bg.enabled = false;
		info._label.gameObject.SetActive(false);
	}

	public void showInfoLabelWithFrame(string Text, int Width = 46)
	{
		showInfoLabelWithFrame(Text, Color.white, Width);
	}

	public void showInfoLabelWithFrame(string Text, Color color, int Width = 46)
	{
		// The framed variant shows the background and sizes it to Width, which defaults to 46.
		info._bg.enabled = true;
		info._bg.width = Width;
		info._label.text = Text;
		info._label.color = color;
		info._label.gameObject.SetActive(true);

		InfoLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

		var localPosition = InfoLabel.transform.localPosition;
		localPosition.y = 1.5f;
		InfoLabel.transform.localPosition = localPosition;
	}


	public void showRarity()
	{
		// The rarity mark and the parameter label share one spot, and these methods keep only one
		// of them active.
		mark.gameObject.SetActive(true);
		par.gameObject.SetActive(false);
	}

	public void showParameter(int num)
	{
		mark.gameObject.SetActive(false);
		par.gameObject.SetActive(true);
		par.text = num.ToString();

	}

	public void showParameter(string text)
	{
		mark.gameObject.SetActive(false);
		par.gameObject.SetActive(true);
		par.text = text;

	}

	#region - 表示切替 -
	/// <summary>
	/// 内部メンバを表示・非表示に切り替える
	/// </summary>
	/// <param name="isVissible"></param>
	private void showInImage(bool isVissible = true)
	{
		// Toggles each widget's enabled flag rather than its GameObject, so the active-state
		// toggles in showRarity and showParameter stay independent.
		param.enabled = isVissible;
		mark.enabled = isVissible;
		attackType.enabled = isVissible;
		element.enabled = isVissible;
		cost.enabled = isVissible;
	}
	
	/// <summary>
	/// 内部メンバを非表示にする
	/// </summary>
	private void hideInImage()
	{
		showInImage(false);
	}
	#endregion

	/// <summary>/ 
	/// レベルとコストを適切な場所に表示する
	/// </summary>
	private void updateUnderLabel()
	{
		// Returns early when there is no cost label or userdata is not a TroopsData, and the old
		// text stays.
		var data = userdata as Share.TroopsData;
		if (cost == null || data == null) { return; }

		#region - レベル -
		string level_string;

		// At max level a fixed max text replaces the level number.
		if (data.IsMaxLevel)
		{
			level_string = "最大";
		}
		else
		{
			level_string = nLevel.ToString();
		}

		Color color = Color.white;
		// The max-level colour takes priority over the leader colour; a leader below max gets the
		// leader colour, and every other troop stays white.
		if (data.IsMaxLevel)
		{
			color = Gui.Pallet.LightMaxLevelColor;
		}
		else if (bLeader) 
		{
			color = Gui.Pallet.LightTeamLeaderColor;
		}

		// Wraps the level in the colour prefix; [-] ends that colour in NGUI label markup.
		level_string = string.Format("{0}{1}[-]", Utils.UILabelColorText(color), level_string);
		#endregion - レベル -

		// Each type picks a layout for the cost label; any type not handled below leaves the text
		// unchanged.
		if (Type == UnitSimpleViewType.lvOnly)
		{
			cost.text = "レベル：" + level_string;
		}

		#region - コスト -
		else if (Type == UnitSimpleViewType.NONE)
		{
			// レベルとコストを共に表示する時
			var sb = new StringBuilder();

			// レベルを表示
			sb.AppendLine("レベル：" + level_string);

			// コストを表示
			sb.Append("コスト：" + nCost);
			// Two lines, level then cost; for example, level 12 and cost 8 give the level line
			// followed by the cost line with 8.
			cost.text = sb.ToString();
		}

		else if (Type == UnitSimpleViewType.helper || Type == UnitSimpleViewType.withWeapon)
		{
			// 装備情報を表示する時
			var sb = new StringBuilder();

			// レベルを表示
			sb.AppendLine("レベル：" + level_string);

			// 装備情報を表示
			if (data== null || data.WeaponPara == null)
			{
				// The second line is the weapon name, or the no-equipment text when WeaponPara is
				// null.
				sb.Append("装備なし");
			}
			else
			{
				sb.Append(data.WeaponPara.Name);
			}

			cost.text = sb.ToString();
		}
		#endregion

		// パーティ画面から作るので使用する場合はちゃんとコントロールすること.
		else if (Type == UnitSimpleViewType.party)
		{
			// コストを表示
			var sb = new StringBuilder();
			sb.AppendLine("レベル：" + level_string);
			sb.AppendLine("コスト：" + nCost);

			// Party layout: level, cost and the offense skill name; the name is coloured active
			// only when Handle is on and SkillNo is not 9999.
			var sd = data.GetOffenseSkill(Handle);

			Color color2;
			// A troop with no offense skill (sd null) is never highlighted either.
			if (Handle && sd != null && sd.SkillNo != 9999)
			{
				color2 = Gui.Pallet.LightSkillActiveColor;
			}
			else
			{
				color2 = Color.white;
			}

			string _c = Utils.UILabelColorText(color2);
			// A missing skill still appends an empty coloured span as the third line.
			sb.AppendFormat("{0}{1}[-]", _c, sd != null ? sd.name : string.Empty);
			cost.text = sb.ToString();
		}

		// 簡易編成パーティ画面から作る
		else if (Type == UnitSimpleViewType.defense)
		{
			// コストを表示
			var sb = new StringBuilder();
			sb.AppendLine("レベル：" + level_string);
			sb.AppendLine("コスト：" + nCost);

			// Unlike party, the skill colour here depends on Handle alone, with no SkillNo or null
			// test.
			var sd = data.GetDefenseSkill(Handle);

			Color color2;
			if (Handle)
			{
				color2 = Gui.Pallet.LightSkillActiveColor;
			}
			else
			{
				color2 = Color.white;
			}

			string _c = Utils.UILabelColorText(color2);
			sb.AppendFormat("{0}{1}[-]", _c, sd != null ? sd.name : string.Empty);
			cost.text = sb.ToString();
		}

		// PvP 攻撃でのユニット表示に使用
		else if (Type == UnitSimpleViewType.pvpAttack)
		{
			// コストを表示
			var sb = new StringBuilder();
			sb.AppendLine("レベル：" + level_string);

			// Follows the same skill rule as party, but without the cost line.
			var sd = data.GetOffenseSkill(Handle);

			Color color2;
			if (Handle && sd != null && sd.SkillNo != 9999)
			{
				color2 = Gui.Pallet.LightSkillActiveColor;
			}
			else
			{
				color2 = Color.white;
			}

			string _c = Utils.UILabelColorText(color2);
			sb.AppendFormat("{0}{1}[-]", _c, sd != null ? sd.name : string.Empty);
			cost.text = sb.ToString();
		}

		// PvP 防御でのユニット表示に使用
		else if (Type == UnitSimpleViewType.pvpDefense)
		{
			// コストを表示
			var sb = new StringBuilder();
			sb.AppendLine("レベル：" + level_string);

			// Same as the defense layout, without the cost line.
			var sd = data.GetDefenseSkill(Handle);

			Color color2;
			if (Handle)
			{
				color2 = Gui.Pallet.LightSkillActiveColor;
			}
			else
			{
				color2 = Color.white;
			}
			string _c = Utils.UILabelColorText(color2);
			sb.AppendFormat("{0}{1}[-]", _c, sd != null ? sd.name : string.Empty);
			cost.text = sb.ToString();
		}
	}

    #region -inner class-
	/// <summary>
	/// セルの説明文などを表示する場所
	/// </summary>
	[Serializable]
	private class InfoText
	{
		/// <summary>
		/// Serializable so the Inspector can assign the frame sprite and label of the info area.
		/// </summary>
		public	UISprite _bg;
		public	UILabel		_label;
	}
	#endregion

}
