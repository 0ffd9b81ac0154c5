using UnityEngine;
using Xunit;

public class LetterCheckTests
{
	[Fact]
	public void NameIsNgWhenAnyLetterIsMissingFromTheAllowedLetters()
	{
		StandIn.Reset();
		StandIn.ResourceBuilders["Information/AvailableLetters"] = () => new TextAsset("あいうえおカタナABC123");

		Assert.False(LetterCheck.IsNG("あおい"));
		Assert.False(LetterCheck.IsNG("カタナ1"));
		Assert.True(LetterCheck.IsNG("あい!"));
		Assert.True(LetterCheck.IsNG("abc"));
		// An empty name has no letter to miss; the caller checks emptiness itself.
		Assert.False(LetterCheck.IsNG(""));
	}
}
