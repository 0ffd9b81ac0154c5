/*
 * Checks the order ReceivedItemInformation.Sort gives, that a server time offset set through
 * ShareTime moves every period check, and the remaining-time texts of ExploreListData. The offset
 * is static, so the test that moves it restores the device clock in a finally block.
 */
using System;
using System.Linq;
using Share;
using Xunit;

namespace Data
{
	public class SortAndTimeTests
	{
		[Fact]
		public void ReceivedItemsSortByKindKeyThenNumberThenCount()
		{
			ReceivedItemInformation[] items =
			{
				new ReceivedItemInformation(RECEIVED_ITEM_TYPE.TICKET, 1, 1, 1),
				new ReceivedItemInformation(RECEIVED_ITEM_TYPE.TROOPS, 9, 1, 1),
				new ReceivedItemInformation(RECEIVED_ITEM_TYPE.JEWEL, 1, 5, 5),
				new ReceivedItemInformation(RECEIVED_ITEM_TYPE.TROOPS, 3, 2, 2),
				new ReceivedItemInformation(RECEIVED_ITEM_TYPE.TROOPS, 3, 7, 7),
			};

			// Ties on the kind key fall to the item number (3 before 9). Ties on that fall to the
			// count (2 before 7).
			ReceivedItemInformation[] sorted = ReceivedItemInformation.Sort(items);

			// OrderVal keys: TICKET 10, TROOPS 1, JEWEL 0; every key is taken with the
			// descending flag false, so lowest first.
			Assert.Equal(
				new[] { "JEWEL 1 5", "TROOPS 3 2", "TROOPS 3 7", "TROOPS 9 1", "TICKET 1 1" },
				sorted.Select(i => i.Kind + " " + i.ItemNo + " " + i.ItemCnt).ToArray());
		}

		[Fact]
		public void ServerTimeOffsetMovesEveryWindowCheck()
		{
			// The server clock is three days behind the device. The raid and banner windows built
			// from it therefore lie wholly in the device's past.
			DateTime serverNow = DateTime.Now.AddDays(-3);
			try
			{
				ShareTime.SetSvTimeSpan(serverNow);
				Assert.InRange((ShareTime.Now - serverNow).TotalSeconds, 0, 5);

				// Seen from the device clock this raid is over; by the server's clock it runs.
				RaidHomeInformation raid = new RaidHomeInformation(serverNow.AddHours(-1), serverNow, serverNow.AddDays(1));
				Assert.True(raid.isInPeriodTime);
				Assert.False(raid.isAfterTime);

				// The banner opens one hour after the server's now, so it is neither active yet
				// nor expired.
				HomeBannerInformation banner = new HomeBannerInformation(1, HomeBannerType.GACHA, serverNow.AddHours(1), serverNow.AddDays(1), 0, "b", 0);
				Assert.False(banner.isActive);
				Assert.False(banner.isExpired);
			}
			finally
			{
				ShareTime.SetSvTimeSpan(DateTime.Now);
			}
		}

		[Fact]
		public void ExploreTimeTextsPickTheFormatByTheLargestUnitLeft()
		{
			DateTime now = ShareTime.Now;

			// Two days and three hours shows days only. Three hours, twenty minutes and thirty
			// seconds drops the seconds. A past return time shows 0 minutes.
			Assert.Equal("あと 2 日", Explore(now.AddDays(2).AddHours(3)).scheduleText);
			Assert.Equal("あと 3 時間 20 分", Explore(now.AddHours(3).AddMinutes(20).AddSeconds(30)).scheduleText);
			Assert.Equal("あと 5 分", Explore(now.AddMinutes(5).AddSeconds(30)).scheduleText);
			Assert.Equal("あと 0 分", Explore(now.AddMinutes(-1)).scheduleText);
			// The limit text counts to the completion time and shows under a minute as "1 分".
			Assert.Equal("あと 1 分", Explore(now.AddDays(9), now.AddSeconds(40)).limitText);
		}

		static ExploreListData Explore(DateTime returnTime)
		{
			return Explore(returnTime, returnTime);
		}

		static ExploreListData Explore(DateTime returnTime, DateTime compAt)
		{
			// Every other argument is fixed. returnTime feeds the schedule text and compAt the
			// limit text.
			return new ExploreListData(1, 1, 1L, 0, EXPLORE_STATUS.EXPLORING, returnTime, "n", "d", 1f, 1f, false, 0, false, ShareTime.Now, compAt, false, 0);
		}
	}
}
