using System;
using Share;
using Xunit;

namespace Data
{
	public class FactoryLevelTests
	{
		[Fact]
		public void PlantTakesItsCountFromItsLevelRowAndTheNextFromTheRowAbove()
		{
			ShareFactoryDB.RemoveInstance();
			// The town and facilities job's plant level master data, in its plainest form: three rows.
			ShareFactoryDB.Instance.plantLevelInformations = new[]
			{
				new PlantLevelInformation(1, 10, 100, TimeSpan.FromMinutes(5), 1, 2),
				new PlantLevelInformation(2, 20, 200, TimeSpan.FromMinutes(10), 2, 3),
				new PlantLevelInformation(3, 30, 300, TimeSpan.FromMinutes(20), 3, 5),
			};

			PlantData plant = new PlantData(1);
			Assert.Equal(1, plant.CurrentLevel);
			Assert.Equal(2, plant.AvailableCount);
			Assert.Equal(3, plant.NextAvailableCount);
			Assert.False(plant.IsMaximumLevel);

			// The top row has no row above: the plant reads as at its highest level.
			PlantData top = new PlantData(3);
			Assert.Equal(5, top.AvailableCount);
			Assert.True(top.IsMaximumLevel);

			// A level with no row (the master data missing) is refused before anything changes.
			Assert.Throws<ArgumentException>(() => new PlantData(9));
			ShareFactoryDB.RemoveInstance();
		}
	}
}
