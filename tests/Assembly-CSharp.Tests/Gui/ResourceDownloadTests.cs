using UnityEngine;
using Xunit;

/// <summary>
/// The loading screen (Gui.Load) that the resource download, the login and the scene changes show, on the booted title.
/// </summary>
public sealed class ResourceDownloadTests : BootTest
{
	[Fact]
	public void AHideBeforeTheLoadingScreenHasShownCancelsThatShowAndTheNextShowStillEnds()
	{
		m_Boot.Load();
		StepUntilAPersonIsAwaited();
		Gui.Load load = Gui.SingletonBase<Gui.Load>.Instance;

		bool shown = false;
		load.show(Gui.LOAD_TYPE.LOADING, () => shown = true);
		load.hide();
		StepUntilAPersonIsAwaited();
		Assert.False(load.IsShow);
		Assert.False(shown);

		// The login's loading screen goes on once its own showing has ended.
		bool loginShown = false;
		load.show(Gui.LOAD_TYPE.LOGIN, () => loginShown = true);
		StepUntilAPersonIsAwaited();
		Assert.True(loginShown);
	}
}
