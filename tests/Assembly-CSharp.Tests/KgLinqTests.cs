using evrovel.unity.linq;
using Xunit;

public class KgLinqTests
{
	[Fact]
	public void NullableSumSkipsNullsAndNeverGivesNull()
	{
		Assert.Equal(3, new int?[] { 1, null, 2 }.kgSum());
		Assert.Equal(0, new int?[] { null, null }.kgSum());
		Assert.Equal(0, new int?[0].kgSum());
	}
}
