using UnityEngine;

/// <summary>
/// The layout's anchor points under the names the screens anchor their widgets to (each screen's
/// setupLayout sets its anchors' target to one of them). Written from those callers: the prefab
/// holds three frames, so the points on the left stand on the side frame, the bottom ones on the
/// navigation frame and the rest on the main frame.
/// </summary>
public partial class GUI_TownB_ContentsLayout
{
	public Transform AnchorBase { get { return MainFrame; } }
	public Transform ContentsAnchor { get { return MainFrame; } }
	public Transform Screen { get { return MainFrame; } }
	public Transform ScreenFromTop { get { return MainFrame; } }
	public Transform _bgHeader { get { return MainFrame; } }
	public Transform _bgSideLeft { get { return SideFrame; } }
	public Transform _centerLeft { get { return SideFrame; } }
	public Transform _mBg { get { return MainFrame; } }
	public Transform _mMain { get { return MainFrame; } }
	public Transform _right { get { return MainFrame; } }
	public Transform areaBack { get { return MainFrame; } }
	public Transform areaBaseLeft { get { return SideFrame; } }
	public Transform areaCloseLeft { get { return SideFrame; } }
	public Transform baseLeftAnchor { get { return SideFrame; } }
	public Transform basic { get { return MainFrame; } }
	public Transform bodyLayer { get { return MainFrame; } }
	public Transform bottomPanelBtnTop { get { return NavigateFrame; } }
	public Transform center { get { return MainFrame; } }
	public Transform centerGroup { get { return MainFrame; } }
	public Transform centerTransform { get { return MainFrame; } }
	public Transform contensBottom { get { return NavigateFrame; } }
	public Transform contensTop { get { return MainFrame; } }
	public Transform contentsAnchor { get { return MainFrame; } }
	public Transform contentsRoot { get { return MainFrame; } }
	public Transform contents_BGR { get { return MainFrame; } }
	public Transform kgLineuper { get { return MainFrame; } }
	public Transform kgLineuper2Serait { get { return MainFrame; } }
	public Transform leftAnchrPanel { get { return SideFrame; } }
	public Transform mainCenter { get { return MainFrame; } }
	public Transform middlePanelTop { get { return MainFrame; } }
	public Transform panel { get { return MainFrame; } }
	public Transform panelContentsAlign { get { return MainFrame; } }
	public Transform panelDummy { get { return MainFrame; } }
	public Transform panelWindow { get { return MainFrame; } }
	public Transform qou { get { return MainFrame; } }
	public Transform qov { get { return MainFrame; } }
	public Transform rightBasePoint { get { return MainFrame; } }
	public Transform rightTopPoint { get { return MainFrame; } }
	public Transform scaleHalfX { get { return MainFrame; } }
	public Transform screenCenter { get { return MainFrame; } }
	public Transform sideAnchor { get { return SideFrame; } }
	public Transform subCenter { get { return MainFrame; } }
	public Transform summary_left { get { return SideFrame; } }
	public Transform transformForContents { get { return MainFrame; } }
	public Transform upAnchorTransform { get { return MainFrame; } }
	public Transform up_left { get { return SideFrame; } }
	public Transform windowBounds { get { return MainFrame; } }
}
