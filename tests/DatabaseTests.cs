/*
 * Checks the save database through Play.Db after a fresh Play.Boot: the schema check that builds
 * and repairs tables, writes to the player's tables followed by reads, and reads of the master
 * tables loaded from the script.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

public class DatabaseTests
{
    [Fact]
    public void CheckerCreatesTheTablesAndAddsAMissingColumnKeepingRows()
    {
        string folder = Play.Boot();
        var db = Play.Db;
        Assert.Equal(new[] { "EACCEPT", "EHIRYO", "EITEM", "EITEM_HISTORY", "ESEED", "ESHOP", "ESTATUS", "ETUTORIAL", "EUSING" },
            db.SelectStringList("select tbl_name from sqlite_master where type='table'").OrderBy(n => n, System.StringComparer.Ordinal));

        // With Pooling=False, disposing the connection really closes it, so no pooled handle stays
        // open on save.db once the raw schema change is made.
        using (var old = new SqliteConnection("Data Source=" + Path.Combine(folder, "save.db") + ";Pooling=False"))
        {
            old.Open();
            var cmd = old.CreateCommand();
            cmd.CommandText = "drop table EHIRYO; create table EHIRYO (HiryoCd INTEGER, PRIMARY KEY(HiryoCd)); insert into EHIRYO values (@cd);";
            cmd.Parameters.AddWithValue("@cd", 1);
            cmd.ExecuteNonQuery();
        }
        // The rebuilt EHIRYO lacks the Hiryo column, so the checker has to add it with 0 while
        // keeping the one row with HiryoCd 1.
        DBChecker.Execute(db.GetDynamicManager());

        Assert.Equal(1, db.SelectInt("select count(*) from EHIRYO where Hiryo = 0"));
        Assert.Equal(1, db.SelectEHiryo().HiryoCd);
    }

    [Fact]
    public void WritesChangeWhatALaterSelectReads()
    {
        Play.Boot();
        var db = Play.Db;

        db.UpdateRecord(new EITEM { ItemCd = 1001, SeqNo = 1 });
        // Updating an EITEM is expected to leave an item history entry for its code as well.
        Assert.Equal(1001, db.SelectEItemHistory(1001).ItemCd);

        ESTATUS status = db.SelectEStatus();
        status.Money = -5;
        db.UpdateRecord(status);
        Assert.Equal(long.MaxValue, db.SelectEStatus().Money);

        db.InsertRecord(new EITEM { ItemCd = 1002, SeqNo = 1 });
        db.InsertAll(new List<ESEED> { new ESEED { FieldNo = 1, OddSec = 60 }, new ESEED { FieldNo = 2, OddSec = 30 } });
        db.DeleteRecord(new ESEED { FieldNo = 1 });
        Assert.Equal(new[] { 2 }, db.SelectESeedList().Select(s => s.FieldNo));
        Assert.Equal(2, db.SelectEItemList(" where ItemCd < 2000 ", "ItemCd").Count);
        Assert.Equal(2, db.SelectEItemSimpleList(" where ItemCd = 1001 or ItemCd = 2000 ").Sum(i => i.SeqNo));

        // With the status row deleted, SelectEStatus is expected to give a new default status with
        // StatusCd 0 and 1000 money.
        db.ExexuteNonQuery("delete from ESTATUS");
        ESTATUS fresh = db.SelectEStatus();
        Assert.Equal(0, fresh.StatusCd);
        Assert.Equal(1000, fresh.Money);
    }

    [Fact]
    public void MasterTablesAreReadFromTheScript()
    {
        Play.Boot();
        var db = Play.Db;

        // Master items of ItemKbn 1 are exactly codes 1, 2 and 3, read back in descending order.
        Assert.Equal(new[] { 3, 2, 1 }, db.SelectRItemList(" where ItemKbn = 1 ", "ItemCd desc").Select(i => i.ItemCd));
        // Item 1's NextItemCd of 1001 is the vegetable the farm tests harvest from seed 1.
        Assert.Equal(1001, db.SelectRItem(1).NextItemCd);
        Assert.StartsWith("https://example.com/", db.SelectRSetting().AppListUrl_Android);
        Assert.Equal(new long[] { 1, 2 }, db.SelectRQuestionList().Select(q => q.QuestionNo));
    }
}
