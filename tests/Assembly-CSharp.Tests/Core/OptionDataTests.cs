using UnityEngine;
using Xunit;

namespace Core
{
	public class OptionDataTests : FreshStartTest
	{
		// The option screen's volumes: a volume set is saved and handed to the sound player; a first read saves the
		// default 0.5, and a saved volume outside 0..1 reads as the default, which is saved again.
		[Fact]
		public void VolumesAreSavedAndGivenToTheSoundPlayerAndAnOutOfRangeOneReadsAsTheDefault()
		{
			SoundPlayer player = new GameObject("SoundPlayer").AddComponent<SoundPlayer>();
			player.SEAudioClips = new SoundPlayer.AudioClipInfo[0];

			Assert.Equal(0.5f, OptionData.GetBGMVol());
			Assert.True(PlayerPrefs.HasKey("BGMVol"));

			OptionData.SetBGMVol(0.8f);
			Assert.Equal(0.8f, OptionData.GetBGMVol());
			Assert.Equal(0.8f, player.BGMMasterVolume);

			PlayerPrefs.SetFloat("SEVol", 1.5f);
			Assert.Equal(0.5f, OptionData.GetSEVol());
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("SEVol"));
			Assert.Equal(0.5f, player.SEMasterVolume);
		}
	}
}
