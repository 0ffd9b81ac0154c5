using Share;
using Xunit;

namespace Town
{
	// The jewel check screen's call (GUI_TownB_JewelCheck over ShareShop.GetJewelDetailAsync): the player's jewels as the
	// game server holds them, split into paid and free.
	public sealed class JewelDetailTests : LoggedInTest
	{
		[Fact]
		public void TheJewelsLeftAreSplitIntoThePaidOnesTheServerNamesAndTheRest()
		{
			m_Me.Jewel = 10;
			m_Me.PaidJewel = 3;
			var (paid, free, charge, code) = Answer<(int, int, SERVER_CHARGE_CODE, SERVER_CODE)>(done => ShareShop.Instance.GetJewelDetailAsync((p, f, c, s) => done((p, f, c, s))));
			Assert.Equal(SERVER_CODE.OK, code);
			Assert.Equal(SERVER_CHARGE_CODE.OK, charge);
			Assert.Equal(3, paid);
			Assert.Equal(7, free);
		}
	}
}
