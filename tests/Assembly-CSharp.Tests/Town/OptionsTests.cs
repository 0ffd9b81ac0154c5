using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	// Options and profile for a logged-in player against the game-server stand-in, through the calls the screens make:
	// the kingdom profile's name and areas (GUI_TownB_KingdomInfo -> ShareFactoryDB.UpdateCastleDataAsync ->
	// setUserProfile), the option screen's Lobi name switch (GUI_TownB_Option -> ShareFactoryDB.
	// UpdateLobiRecPlayerNameSettingAsync) and the Lobi recording status the town sends (TelretiaOnlineProc.LobiRec_Status).
	public sealed class OptionsTests : LoggedInTest
	{
		private const string Letters = "Information/AvailableLetters";

		public OptionsTests()
		{
			// Master data: the letters a name may hold (ServerTest puts the builders back).
			StandIn.ResourceBuilders[Letters] = () => new TextAsset("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz");
			ForgetLoadedLetters();
		}

		// The asset loader keeps what it loaded by path (its stay table): the letters an earlier test loaded are dropped.
		private static void ForgetLoadedLetters()
		{
			var loaded = (System.Collections.Generic.Dictionary<string, Object>)typeof(TelretiaAssetBundle).GetField("m_kObjectStayTable", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			if (loaded != null)
			{
				loaded.Remove(Letters);
			}
		}

		public override void Dispose()
		{
			ForgetLoadedLetters();
			base.Dispose();
		}

		private static SERVER_TITLE_CODE SetProfile(string name, int living, int home)
		{
			return Answer<SERVER_TITLE_CODE>(done => ShareFactoryDB.Instance.UpdateCastleDataAsync(name, (AREA)living, (AREA)home, (title, code) => done(title)));
		}

		[Fact]
		public void ANewNameAndAreasReachTheServerAndANameWithAnNgWordIsRefusedThere()
		{
			Assert.Equal(SERVER_TITLE_CODE.OK, SetProfile("Aldric", 13, 27));
			Assert.Equal("Aldric", m_Me.UserName);
			Assert.Equal(13, m_Me.LivingAreaNo);
			Assert.Equal(27, m_Me.HomeTownAreaNo);
			Assert.Equal("Aldric", ShareFactoryDB.Instance.GetCastleData().CF_NAME);

			Assert.Equal(SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_WORD_IN_USER_NAME, SetProfile("Badname", 13, 27));
			Assert.Equal("Aldric", m_Me.UserName);
			Assert.Equal("Aldric", ShareFactoryDB.Instance.GetCastleData().CF_NAME);
		}

		[Fact]
		public void HidingTheNameInLobiRecordingsIsKeptByTheServerAndTheOptionsThroughAProfileSaveAndTheRecordingStatusIsSent()
		{
			// A player in the town has a name (the setting sends the whole profile).
			SetProfile("Aldric", 13, 27);
			OptionData.SetLobiPlayerNameShow(true);
			Assert.Equal(SERVER_CODE.OK, Answer<SERVER_CODE>(done => ShareFactoryDB.Instance.UpdateLobiRecPlayerNameSettingAsync(false, done)));
			Assert.Equal(1, m_Me.IsNgRecUserName);
			Assert.False(OptionData.IsLobiPlayerNameShow());

			// Saving a new name sends the setting the other way round (1: shown): the server keeps it as it is.
			Assert.Equal(SERVER_TITLE_CODE.OK, SetProfile("Brand", 13, 27));
			Assert.Equal(1, m_Me.IsNgRecUserName);
			Assert.Equal(SERVER_CODE.OK, Answer<SERVER_CODE>(done => ShareFactoryDB.Instance.UpdateLobiRecPlayerNameSettingAsync(true, done)));
			Assert.Equal(SERVER_TITLE_CODE.OK, SetProfile("Aldric", 13, 27));
			Assert.Equal(0, m_Me.IsNgRecUserName);
			Assert.True(OptionData.IsLobiPlayerNameShow());

			Assert.Equal(SERVER_CODE.OK, Answer<SERVER_CODE>(done => m_Online.StartCoroutine(TelretiaOnlineProc.LobiRec_Status(3, done))));
			Assert.Equal(3, m_Me.LobirecStatus);
		}
	}
}
