using UnityEngine;
using Xunit;

namespace Town
{
	// A facility's level-up effect (CityFactoryLevelUpEffect) on the engine stand-in's loop.
	public class FactoryLevelUpEffectTests
	{
		[Fact]
		public void OneShotEffectSpawnsUnderTheFacilityOnStartAndGoesWhenItsParticlesEnd()
		{
			StandIn.Reset();
			StandIn.ResourceBuilders["Effect/LvUp"] = () =>
			{
				var prefab = new GameObject("LvUp");
				var particle = prefab.AddComponent<ParticleSystem>();
				particle.duration = 0.1f;
				particle.Play();
				return prefab;
			};
			var sound = new GameObject("SoundPlayer").AddComponent<SoundPlayer>();
			sound.SEAudioClips = new SoundPlayer.AudioClipInfo[0];

			var effect = new GameObject("LevelUp").AddComponent<CityFactoryLevelUpEffect>();
			effect.SetEffectPath("Effect/LvUp");
			effect.IsPlayOneShot = true;
			StandIn.Frame();
			// Start leaves it idle: nothing is spawned until the level-up starts.
			Assert.Equal(0, effect.transform.childCount);

			effect.StartEffect();
			StandIn.Frame();
			Assert.Equal(1, effect.transform.childCount);
			var spawned = effect.transform.GetChild(0).GetComponent<ParticleSystem>();
			Assert.Equal("LvUp(Clone)", spawned.gameObject.name);

			// The one-shot keeps the instance while its particles live and removes it once they are done.
			StandIn.Frame();
			Assert.Equal(1, effect.transform.childCount);
			Assert.True(StandIn.RunUntil(() => effect.transform.childCount == 0, 60));
			Assert.True(spawned == null);
		}
	}
}
