using System.Linq;
using UnityEngine;
using Xunit;

public class FarmTests
{
    [Fact]
    public void PlantingASeedFromTheSeedWindowSetsThePlotsTime()
    {
        HomeManager home = Farm.Arrive(null, 1);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Seed);
        Host.Advance(1);

        SeedItem plot = Farm.Plot(0);
        Farm.DragOnto(Farm.ListedItem(1), plot);

        ESEED planted = Play.Db.SelectESeedList().Single();
        Assert.Equal(plot.GetItem().FieldNo, planted.FieldNo);
        Assert.Equal((1, 60), (planted.SeedItemCd, planted.OddSec));
        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 1 ", "SeqNo"));
        Play.NoErrors();
    }
}
