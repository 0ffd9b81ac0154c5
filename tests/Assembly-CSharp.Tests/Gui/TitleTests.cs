using System.Reflection;
using SELDANOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's agreement, login bridge, new version and data repair screens as the program runs them (Player.Boot on the engine
/// stand-in's loop, against the game-server stand-in): a person's taps on GUI_TitleB_ConfirmAgree,
/// GUI_TitleB_ConfirmLoginBridge, GUI_TitleB_NewVersion and GUI_TitleB_Title, handled by GameTitle.
/// </summary>
public sealed class TitleTests : BootTest
{
	private Gui.Title m_Title;

	// The boot to the title, where the game waits for a person.
	private void Start()
	{
		m_Boot.Load();
		StepUntilAPersonIsAwaited();
		m_Title = SingletonMonoBehaviour<Gui.Title>.instance;
	}

	private static GameObject Part(object owner, string field)
	{
		object part = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		return part as GameObject ?? ((Component)part).gameObject;
	}

	// Past the terms (agreed) to the title, and a tap on it: a device with no account is asked new game or continue.
	private void ToNewGameOrContinue()
	{
		Start();
		Tap(Part(m_Title.confirmAgree, "_btAgree"));
		StepUntilAPersonIsAwaited();
		Tap(m_Title.title.gameObject);
		StepUntilAPersonIsAwaited();
		Assert.True(m_Title.selectPlay.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheTermsLinkAndTheParentsNoticeAskFirstAndCloseWithoutAgreeing()
	{
		Start();
		GUI_TitleB_ConfirmAgree agree = m_Title.confirmAgree;
		object confirm = agree.GetType().GetField("_confirm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(agree);
		GameObject confirmRoot = Part(confirm, "_root");

		Tap(Part(agree, "_btAgreement"));
		StepUntilAPersonIsAwaited();
		Assert.True(confirmRoot.activeSelf);
		Tap(Part(confirm, "_btCancel"));
		StepUntilAPersonIsAwaited();
		Assert.False(confirmRoot.activeSelf);

		GameObject parents = Part(agree, "_confirmAgreeAlert");
		Tap(Part(agree, "_btAgreeUnderForParent"));
		StepUntilAPersonIsAwaited();
		Assert.True(parents.activeSelf);
		Tap(Part(parents.GetComponent<GUI_TitleB_ConfirmAgreeAlert>(), "_btOK"));
		StepUntilAPersonIsAwaited();
		Assert.False(parents.activeSelf);

		Assert.True(agree.gameObject.activeInHierarchy);
		Assert.Equal(0, PlayerPrefs.GetInt("Terms"));
	}

	[Fact]
	public void ATouchOnTheTermsScreenShowsTheTapEffectUnderTheFinger()
	{
		Start();
		StandIn.MoveMouse(new Vector3(100f, 200f, 0f));
		StandIn.PressMouseButton(0);
		StepUntilAPersonIsAwaited();
		// The UI root fills the screen's height with its 720 units: a touch at (100, 200) px is there in UI units.
		Assert.Equal(new Vector3(100f, 200f, 0f) * 720f / Screen.height, Gui.TapEffect.Instance.transform.localPosition);
	}

	[Fact]
	public void ContinueAsksForTheLoginBridgeWhoseBackReturnsAndWhoseLoginOpensTheServersTransferPage()
	{
		ToNewGameOrContinue();
		GUI_TitleB_ConfirmLoginBridge bridge = m_Title.widget;

		Tap(Part(m_Title.selectPlay, "_btContinue"));
		StepUntilAPersonIsAwaited();
		Assert.True(bridge.gameObject.activeInHierarchy);
		Tap(Part(bridge, "_btBack"));
		StepUntilAPersonIsAwaited();
		Assert.False(bridge.gameObject.activeInHierarchy);
		Assert.True(m_Title.selectPlay.gameObject.activeInHierarchy);

		// Login: getTransferInfo's page opens in the browser and the title shows again.
		Tap(Part(m_Title.selectPlay, "_btContinue"));
		StepUntilAPersonIsAwaited();
		Tap(Part(bridge, "_btLogin"));
		StepUntilAPersonIsAwaited();
		Assert.Matches("Application.OpenURL: https?://[^ ]+/transfer\\?psession=", m_Out.ToString());
		Assert.True(Save.chkKV("UserTransfer"));
		Assert.True(m_Title.title.gameObject.activeInHierarchy);
		Assert.Empty(m_Server.World.PlayersByUuid);
	}

	[Fact]
	public void AServerThatAsksForANewerAppShowsTheUpdateWhoseTapOpensTheStoreAndReloadsTheTitle()
	{
		m_Server.World.AppVersion = "99.0.0";
		ToNewGameOrContinue();

		Tap(Part(m_Title.selectPlay, "_btNewGame"));
		StepUntilAPersonIsAwaited();
		GUI_TitleB_NewVersion update = m_Title.newVersion;
		Assert.True(update.gameObject.activeInHierarchy);
		Assert.Empty(m_Server.World.PlayersByUuid);

		UIEventListener.Get(Part(update, "_btUpdate")).onClick(null);
		Assert.Contains("Application.OpenURL: " + TelretiaOnlineProc.storeUrl, m_Out.ToString());
		// The title is loaded again (through the loading scene).
		m_Boot.Step(Player.Boot.DefaultFrames, () => Application.loadedLevelName == "DummyScene");
		Assert.Equal("DummyScene", Application.loadedLevelName);
	}

	[Fact]
	public void DataRepairDownloadsTheResourceFilesAndGoesOnToThePrologueWithoutALogin()
	{
		// A device past the tutorial, the terms agreed: its title shows the data repair button (hidden at step 0).
		PlayerPrefs.SetInt("Terms", 1);
		PlayerPrefs.SetInt("TutorialStep", 11);
		// a new process: no login has made the user known yet
		TelretiaOnlineProc.isUserExist = false;
		Start();
		Tap(Part(m_Title.caution, "_btNextWindow"));
		StepUntilAPersonIsAwaited();

		Tap(Part(m_Title.title, "_btDataRepair"));
		Tap(Part(Field<object>(m_Title.title, "_dataRepairConfirmWindow"), "_btRepair"));
		StepUntilAPersonIsAwaited();
		Assert.True(System.IO.File.Exists(Common.DocumentsPath + "/data/notice.txt"));
		Assert.Equal("Prologue", Application.loadedLevelName);
	}
}
