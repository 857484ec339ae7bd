/*
 * Boots the game through Play.Boot, which returns the save folder, and checks the first-run seed
 * data, the title tap's choice of next scene and what quitting writes to PlayerPrefs.json. Passing
 * a returned folder back into Play.Boot starts again on the same save.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartCreatesTheSaveAndShowsTheTitleAndASecondStartKeepsIt()
    {
        string folder = Play.Boot();
        var db = Play.Db;

        ESTATUS status = db.SelectEStatus();
        // A tuple lets one assertion compare all three status fields and report them together.
        Assert.Equal((1, 1000L, 1), (status.StatusCd, status.Money, status.StoryNo));
        Assert.Equal(new[] { 2000, 3000, 4000, 5000, 6000 }, new[] { status.ItemCd1, status.ItemCd2, status.ItemCd3, status.ItemCd4, status.ItemCd5 });
        Assert.Equal(5, db.SelectInt("select count(*) from EITEM"));
        Assert.Equal(5, db.SelectEItemHistoryList().Count);
        Assert.Equal(1, PlayerPrefs.GetInt("MayQueenGirl1_init"));
        Assert.NotNull(Host.Find<TitleManager>());

        // Money is changed and saved before the reboot, so reading 777 back proves a second start
        // keeps the save instead of seeding it again.
        status.Money = 777;
        db.UpdateRecord(status);
        Play.Boot(folder);
        Assert.Equal(777, Play.Db.SelectEStatus().Money);
        Assert.Equal(5, Play.Db.SelectInt("select count(*) from EITEM"));
        Play.NoErrors();
    }

    [Fact]
    public void TitleLeadsANewPlayerToTheOpening()
    {
        Play.Boot();
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        // Two seconds of simulated time let the scene change finish before the managers are
        // checked.
        Host.Advance(2);

        Assert.NotNull(Host.Find<OpeningManager>());
        Assert.Null(Host.Find<TitleManager>());
        Play.NoErrors();
    }

    [Fact]
    public void TitleLeadsANamedPlayerToTheFarm()
    {
        Play.Boot();
        ESTATUS status = Play.Db.SelectEStatus();
        // A non-empty character name is the only difference from the previous test, and it sends
        // the title tap to HomeManager.
        status.CharaName = "はなこ";
        Play.Db.UpdateRecord(status);

        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(2);

        Assert.NotNull(Host.Find<HomeManager>());
        Assert.Null(Host.Find<OpeningManager>());
    }

    [Fact]
    public void QuitSavesTheDateOnlyWhenThereIsAStory()
    {
        string folder = Play.Boot();
        Host.Quit();
        // The raw file text is searched, so the key must have been written to disk by the quit.
        Assert.Contains("MayQueenGirl1_date", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));

        folder = Play.Boot();
        ESTATUS status = Play.Db.SelectEStatus();
        // With StoryNo at 0, the same quit must leave the date key out of the file.
        status.StoryNo = 0;
        Play.Db.UpdateRecord(status);
        Host.Quit();
        Assert.DoesNotContain("MayQueenGirl1_date", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
    }
}
