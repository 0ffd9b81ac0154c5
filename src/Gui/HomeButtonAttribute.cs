/*
 * Declares the home button types and an attribute that can give an enum field a display name and a
 * vertical label scale. GetAttr reads the attribute by reflection and falls back to the member's
 * own name with YScale 1.
 */
using System;
using System.Reflection;

//ホームボタン
public enum HomeButtonType{
	training,
	produce,
	battle,
	manual,
	story,
	grow,
	download,
	multiLinkEvt,
	alchemy,
	productExchange,
	explore,
	challenge,
	huntingMonth,
	productGuardian,
	productGuardian10,
	linkMenu,
    ticketProcess,
	achievement,
	backup,
	castleInfo,
	confirmJewel,
	contact,
	copyright,
	credit,
	crystalPlant,
	defenseEdit,
	editParty,
	friend,
	gacha,
	guardianView,
	help,
	inbox,
	information,
	itemView,
	option,
	other,
	plantInfo,
	productWeaponMaterial,
	pvpHistory,
	pvpRanking,
	pvpReward,
	quest,
	raid,
	recommend,
	sell,
	shop,
	terms,
	troops,
	troopsCombine,
	troopsView,
	versus,
	viewPostedMovies,
	weaponCombine,
}

namespace Gui
{
[AttributeUsage (AttributeTargets.Field)]
public class HomeButtonAttribute : Attribute
{
	/// <summary>
	/// YScale defaults to 1, which leaves the label unscaled when the button shows its plain name.
	/// </summary>
	public HomeButtonAttribute ( string Name, float YScale = 1f ) {
		this.Name = Name;
		this.YScale = YScale;
	}

	private string _Name;
	public string Name {
		get { return _Name; }
		private set { _Name = value; }
	}

	private float _YScale;
	public float YScale {
		get { return _YScale; }
		private set { _YScale = value; }
	}

	/// <summary>
	/// Reads the HomeButtonAttribute on the enum field. No member carries a display name: the
	/// member's own name stands in for it.
	/// </summary>
	public static HomeButtonAttribute GetAttr ( HomeButtonType type ) {
		var t = typeof ( HomeButtonType );
		var name = Enum.GetName ( t, type );

		// GetCustomAttribute returns null when the field has no such attribute, so ?? builds a
		// fallback; for example, HomeButtonType.raid yields Name "raid" and YScale 1.
		return Attribute.GetCustomAttribute (
			t.GetField ( name ),
			typeof ( HomeButtonAttribute ) ) as HomeButtonAttribute ?? new HomeButtonAttribute ( name );
	}
}
}
