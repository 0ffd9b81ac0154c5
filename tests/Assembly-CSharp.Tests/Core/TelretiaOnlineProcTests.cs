using Xunit;

public class TelretiaOnlineProcTests
{
	// The uId tables map a server's unique ids to small local indices that the lists and icons use.
	[Fact]
	public void RefIndexGivesEachNewUidTheNextFreeIndexAndTheSameIndexAgainAndMapsBack()
	{
		long a = 7100000001L, b = 7100000002L;
		int ia = TelretiaOnlineProc.GetRefIndex(a, TelretiaOnlineProc.uIdxType.TROOPS);
		int ib = TelretiaOnlineProc.GetRefIndex(b, TelretiaOnlineProc.uIdxType.TROOPS);

		Assert.True(ia > 0);
		Assert.True(ib > ia);
		Assert.Equal(ia, TelretiaOnlineProc.GetRefIndex(a, TelretiaOnlineProc.uIdxType.TROOPS));
		Assert.Equal(b, TelretiaOnlineProc.GetuIdx(ib, TelretiaOnlineProc.uIdxType.TROOPS));

		// The tables are kept per kind: the same uId is unknown as a guardian until it is registered.
		int local;
		Assert.False(TelretiaOnlineProc.GetLocalIndex(a, out local, TelretiaOnlineProc.uIdxType.GUARDIAN));
		Assert.True(TelretiaOnlineProc.GetLocalIndex(a, out local, TelretiaOnlineProc.uIdxType.TROOPS));
		Assert.Equal(ia, local);
	}
}
