using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Boots the game the way the example host does, on a fresh data folder.</summary>
static class Play
{
    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("farm").FullName;
    }

    public static string Boot(string folder = null)
    {
        folder = folder ?? NewFolder();
        Host.Boot(folder);
        Host.Advance(3);
        return folder;
    }

    public static DBManager Db { get { return DBManager.GetInstance(); } }

    public static Text Text(string name)
    {
        return Host.FindAll(typeof(Text)).Cast<Text>().FirstOrDefault(t => t.gameObject.ToString() == name);
    }

    public static void NoErrors()
    {
        Assert.Empty(Host.Errors);
    }

    /// <summary>From the title into the opening, as a new player.</summary>
    public static OpeningManager ToOpening()
    {
        Boot();
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(12);
        return Host.Find<OpeningManager>();
    }

    /// <summary>A tap, then the time a player takes before the next one.</summary>
    public static void Tap(System.Action tap)
    {
        tap();
        Host.Advance(0.2f);
    }
}
