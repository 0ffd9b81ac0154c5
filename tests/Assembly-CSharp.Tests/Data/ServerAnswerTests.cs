/*
 * Builds server-answer wrappers from JSON parsed by MiniJSON and checks both what they read and
 * what they write back.
 */
using System.Collections.Generic;
using MiniJSON;
using SELDANOR;
using Xunit;

namespace Data
{
	public class ServerAnswerTests
	{
		static Dictionary<string, object> Answer(string json)
		{
			return (Dictionary<string, object>)Json.Deserialize(json);
		}

		[Fact]
		public void DefensePartyFromTheDataBaseKeepsThreeWavesAndOtherwiseBecomesThreeEmptyOnes()
		{
			WaveList three = new WaveList(new GenericDefenseParty(Answer(
				"{\"listCnt\":3,\"list\":[{\"type\":1,\"uIdx1\":5},{\"type\":2},{\"type\":3}]}")));
			Assert.Equal(3, three.waveListCnt);
			Assert.Equal(1, three.waveList(0).type);
			// The uIdx fields come back as long, hence 5L.
			Assert.Equal(5L, three.waveList(0).uIdx1);
			Assert.Equal(3, three.waveList(2).type);

			// A listCnt other than 3 is padded out to three waves. The added waves read type 0 and
			// uIdx1 0.
			WaveList waves = new WaveList(new GenericDefenseParty(Answer(
				"{\"listCnt\":1,\"list\":[{\"type\":2,\"uIdx1\":5,\"uIdx2\":6,\"leaderPos\":1}]}")));
			Assert.Equal(3, waves.waveListCnt);
			Assert.Equal(3, waves.getList().Count);
			Assert.Equal(0, waves.waveList(2).type);
			Assert.Equal(0L, waves.waveList(2).uIdx1);

			// A slot set to 0 is sent as empty.
			WaveListItem wave = waves.waveList(0);
			wave.uIdx1 = 7;
			wave.uIdx2 = 0;
			Assert.Equal(7L, wave.uIdx1);
			Assert.Null(wave.getDictionary()["uIdx2"]);
		}

		[Fact]
		public void ExploreHelperListMakesItsListOnTheFirstAddAndSendsPlainDictionaries()
		{
			// Built on an empty dictionary, the helper list stays null until the first addHelper.
			// deleteHelper(0) then drops the first of the two, leaving the one named b.
			ExploreHelperListParam param = new ExploreHelperListParam(new Dictionary<string, object>());
			Assert.Null(param.getHelperList());

			param.addHelper(new ExploreHelperListParamItem(11, 22L, 3, 40, 5, 6, 1, "a", 9));
			param.addHelper(new ExploreHelperListParamItem(12, 23L, 4, 41, 5, 6, 0, "b", 9));
			param.deleteHelper(0);

			Assert.Single(param.getHelperList());
			Assert.IsType<Dictionary<string, object>>(param.getHelperList()[0]);
			Assert.Equal(12, param.helperList(0).publicUserId);
			Assert.Equal(23L, param.helperList(0).uTroopsIdx);
			Assert.Equal("b", param.helperList(0).userName);
		}
	}
}
