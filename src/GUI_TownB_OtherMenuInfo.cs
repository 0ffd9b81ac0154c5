using UnityEngine;

public class GUI_TownB_OtherMenuInfo : MonoBehaviour
{
	private enum ContentType
	{
		none,
		message,
		oprion,
		jewel,
		/// <summary>
		/// dataMove has a fixed far-off value and maps to no screen; callers test it through
		/// messageMove.
		/// </summary>
		dataMove = 9999
	}

	[SerializeField]
	private ContentType content_type;

	[SerializeField]
	private string text;

	[SerializeField]
	private string addURL;

	[SerializeField]
	private string soundCue;

	[SerializeField]
	private bool isNoviceMenu;

	[SerializeField]
	private int badgeNum;

	[SerializeField]
	private bool unavailable;

	[SerializeField]
	private bool notExternalSite;

	[SerializeField]
	private string siteKeyword;

	/// <summary>
	/// Screen opened by this entry; none and dataMove give None.
	/// </summary>
	public GUIEnum.MainContents timeLimitContent
	{
		get
		{
			switch (content_type)
			{
			case ContentType.message:
				return GUIEnum.MainContents.Inbox;
			case ContentType.oprion:
				return GUIEnum.MainContents.Option;
			case ContentType.jewel:
				return GUIEnum.MainContents.JewelCheck;
			default:
				return GUIEnum.MainContents.None;
			}
		}
	}

	public string message
	{
		get
		{
			return text;
		}
	}

	public string url
	{
		get
		{
			// An empty inspector URL falls back to the title URL only while TelretiaOnlineProc is
			// enabled; otherwise the empty string is returned.
			if (addURL == string.Empty && TelretiaOnlineProc.IsEnabled())
			{
				return TelretiaOnlineProc.URL_HOWTO_NEWS;
			}
			return addURL;
		}
	}

	public string cueID
	{
		get
		{
			return soundCue;
		}
	}

	public bool noviceMenu
	{
		get
		{
			return isNoviceMenu;
		}
	}

	public int badge
	{
		get
		{
			return badgeNum;
		}
		set
		{
			badgeNum = value;
		}
	}

	/// <summary>Position of this entry in the sub menu's list (GUI_TownB_OtherSubMenu.setMenu).</summary>
	public int Index { get; set; }

	/// <summary>An entry that ignores clicks.</summary>
	public bool isUnavailable
	{
		get
		{
			return unavailable;
		}
	}

	/// <summary>The URL is opened after a confirm dialog instead of straight in the HTML window.</summary>
	public bool isNotExternalSite
	{
		get
		{
			return notExternalSite;
		}
	}

	/// <summary>Keyword ("inquiry"...) choosing the confirm dialog's message.</summary>
	public string siteKeywordText
	{
		get
		{
			return siteKeyword;
		}
	}

	public bool messageMove
	{
		get
		{
			return content_type == ContentType.dataMove;
		}
	}
}
