/*
 * Builds a RaidCounterB by hand and reads back the digits its reels show. Set fills private fields
 * by reflection, Reel makes a digit prefab of a texture with a framed sprite child, and Digit
 * turns a reel's texture offset back into its digit. The object stays inactive until every field
 * is set, because Unity defers a component's Awake on an inactive object until it is activated.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaidCounterTests
{
	static void Set(object target, string name, object value)
	{
		// GetField gives null for a name the type does not declare as a private instance field, so
		// a misspelt field fails here with a null reference.
		target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	static GameObject Reel(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.AddComponent<UITexture>().width = 100;
		new GameObject("frame").transform.parent = prefab.transform;
		prefab.transform.GetChild(0).gameObject.AddComponent<UISprite>();
		return prefab;
	}

	/// <summary>
	/// For example a uvRect.y of 0.392 gives (0.392 + 0.01) / 0.1005 = 4, and the rounding absorbs
	/// small float error.
	/// </summary>
	static float Digit(UITexture reel)
	{
		// The reel texture holds 0-9 from the bottom, each 0.1005 high, shifted down by 0.01.
		return Mathf.Round((reel.uvRect.y + 0.01f) / 0.1005f);
	}

	[Fact]
	public void DamageCounterShowsTheDigitsFromTheRightPaddedWithZerosAndTheTrillionsDenominator()
	{
		StandIn.Reset();
		GameObject go = new GameObject("RaidCounterB");
		go.SetActive(false);
		new GameObject("Numbers").transform.parent = go.transform;
		new GameObject("Denominator").transform.parent = go.transform;
		Gui.RaidCounterB counter = go.AddComponent<Gui.RaidCounterB>();
		counter.numberOfLength = 6;
		Texture numbers = new Texture2D(2, 2);
		Set(counter, "numberPrefab_", Reel("number"));
		GameObject separator = new GameObject("separator");
		separator.AddComponent<UISprite>().width = 20;
		Set(counter, "sumolatorPrefab_", separator);
		Set(counter, "numberTexture_", numbers);
		Set(counter, "noiseTexture_", new Texture2D(2, 2));
		Set(counter, "depthWidgets", new UIWidget[0]);
		go.SetActive(true);

		// Both values are read straight after these calls, with no frames run in between.
		counter.SetNumeratorForce(1234);
		counter.SetDenominatorForce(5000000000000L);

		// Reels are laid out from the right: the first child is the last digit.
		Transform reels = go.transform.Find("Numbers");
		UITexture[] digits = reels.GetComponentsInChildren<UITexture>();
		Assert.Equal(6, digits.Length);
		// 1234 in six reels fills from the last digit and pads with zeros: 4, 3, 2, 1, 0, 0.
		Assert.Equal(new float[] { 4, 3, 2, 1, 0, 0 }, System.Array.ConvertAll(digits, Digit));
		Assert.All(digits, d => Assert.Same(numbers, d.mainTexture));
		// The first child lies furthest right.
		Assert.True(digits[0].transform.localPosition.x > digits[5].transform.localPosition.x);
		// A separator stands before the fifth digit only (every fourth).
		Assert.Equal(new[] { "Reel_02_denA" }, System.Array.ConvertAll(reels.GetComponentsInChildren<UISprite>(), s => s.spriteName).Where(n => n != null && n.StartsWith("Reel")));

		// The denominator's reels, in child order, read 5, 0, 0.
		UITexture[] denominator = go.transform.Find("Denominator").GetComponentsInChildren<UITexture>();
		Assert.Equal(new float[] { 5, 0, 0 }, System.Array.ConvertAll(denominator, Digit));
	}
}
