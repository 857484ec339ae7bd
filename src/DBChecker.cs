using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// DBチェッククラス.
/// DB作成/データチェック/データ修復を行うCLASS
/// </summary>
public class DBChecker
{

    /// <summary>
    /// One table's definition: its name plus its columns in the order CreateAddDtl was called,
    /// which becomes the column order of the CREATE TABLE statement.
    /// </summary>
    private class DBDefineHdr
    {
        public DBDefineHdr(string tblName)
        {
            this.TableName = tblName;
            this.Dtls = new List<DBDefineDtl>();
        }

        public string TableName { get; set; }
        public List<DBDefineDtl> Dtls { get; set; }

        public void CreateAddDtl(string colName, int colType, string colComment)
        {
            CreateAddDtl(colName, colType, colComment, false);
        }

        /// <summary>
        /// Type codes map as 0 to INTEGER, 1 to TEXT and 2 to REAL; any other code leaves
        /// ColumnType null. isPk puts the column into the PRIMARY KEY clause built by GetPkValues.
        /// </summary>
        public void CreateAddDtl(string colName, int colType, string colComment, bool isPk)
        {
            DBDefineDtl dtl = new DBDefineDtl();
            dtl.ColumnName = colName;
            if (colType == 0)
                dtl.ColumnType = "INTEGER";
            if (colType == 1)
                dtl.ColumnType = "TEXT";
            if (colType == 2)
                dtl.ColumnType = "REAL";

            dtl.Comment = colComment;
            dtl.PK = isPk;

            Dtls.Add(dtl);
        }

        /// <summary>
        /// Joins key column names in declaration order, adding a comma only once the builder
        /// already holds a name; ESHOP gives "SeqNo,ShopKbn". Returns an empty string if no column
        /// is a key, but every table in GetDefineList marks at least one.
        /// </summary>
        public string GetPkValues()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Dtls.Count; i++)
            {
                DBDefineDtl dtl = Dtls[i];
                if (Dtls[i].PK)
                {
                    if (!string.IsNullOrEmpty(sb.ToString()))
                        sb.Append(",");

                    sb.Append(Dtls[i].ColumnName);
                }
            }

            return sb.ToString();
        }
    }

    private class DBDefineDtl
    {

        public DBDefineDtl()
        {

        }

        public string ColumnName { get; set; }
        public string ColumnType { get; set; }
        public string Comment { get; set; }
        public bool PK { get; set; }
    }

    /**
     * 定義リストの取得
     */
    private static List<DBDefineHdr> GetDefineList()
    {
        // Table order here is the order in which Execute checks and creates them.
        List<DBDefineHdr> resList = new List<DBDefineHdr>();

        //●ステータスマスタ
        DBDefineHdr RSTATUS = new DBDefineHdr("ESTATUS");
        RSTATUS.CreateAddDtl("StatusCd", 0, "ステータスコード", true);
        RSTATUS.CreateAddDtl("Money", 0, "所持金");
        RSTATUS.CreateAddDtl("Seed", 0, "不思議な種");
        RSTATUS.CreateAddDtl("StoryNo", 0, "ストーリーNO");
        RSTATUS.CreateAddDtl("CharaName", 1, "キャラクター名");
        RSTATUS.CreateAddDtl("BgmVolume", 2, "BGM音量");
        RSTATUS.CreateAddDtl("SeVolume", 2, "SE音量");
        RSTATUS.CreateAddDtl("IsSkipEffect", 0, "エフェクト簡略化フラグ");
        RSTATUS.CreateAddDtl("IsSkipAd", 0, "広告カットフラグ");
        RSTATUS.CreateAddDtl("IsCleared", 0, "クリア済区分");
        RSTATUS.CreateAddDtl("SystemKbn", 0, "システム区分");
        RSTATUS.CreateAddDtl("CommonVal", 0, "汎用共通値");
        RSTATUS.CreateAddDtl("VoiceAbility", 0, "歌唱力");
        RSTATUS.CreateAddDtl("VisualAbility", 0, "ビジュアル力");
        RSTATUS.CreateAddDtl("DanceAbility", 0, "ダンス力");
        RSTATUS.CreateAddDtl("VoiceAbilityCnt", 0, "歌唱力アップ回数");
        RSTATUS.CreateAddDtl("VisualAbilityCnt", 0, "ビジュアル力アップ回数");
        RSTATUS.CreateAddDtl("DanceAbilityCnt", 0, "ダンス力アップ回数");
        RSTATUS.CreateAddDtl("ItemCd1", 0, "装備中アイテムコード1");
        RSTATUS.CreateAddDtl("ItemCd2", 0, "装備中アイテムコード2");
        RSTATUS.CreateAddDtl("ItemCd3", 0, "装備中アイテムコード3");
        RSTATUS.CreateAddDtl("ItemCd4", 0, "装備中アイテムコード4");
        RSTATUS.CreateAddDtl("ItemCd5", 0, "装備中アイテムコード5");
        RSTATUS.CreateAddDtl("ItemCd6", 0, "装備中アイテムコード6");
        resList.Add(RSTATUS);

        //●規約マスタ
        DBDefineHdr REGULAION_ACCEPT = new DBDefineHdr("EACCEPT");
        REGULAION_ACCEPT.CreateAddDtl("AcceptCd", 0, "アクセプトコード", true);
        REGULAION_ACCEPT.CreateAddDtl("AcceptNo", 0, "規約NO");
        resList.Add(REGULAION_ACCEPT);

        //●ショップ管理
        DBDefineHdr RSHOP = new DBDefineHdr("ESHOP");
        // Composite key: the same SeqNo can exist once per ShopKbn.
        RSHOP.CreateAddDtl("SeqNo", 0, "シーケンスNo", true);
        RSHOP.CreateAddDtl("ShopKbn", 0, "ショップ区分", true);
        RSHOP.CreateAddDtl("ShopNo", 0, "ショップNo");
        RSHOP.CreateAddDtl("ChangeDate", 1, "次回切替時刻");
        RSHOP.CreateAddDtl("ItemCd", 0, "アイテムコード");
        RSHOP.CreateAddDtl("OrderNo", 0, "表示順");
        resList.Add(RSHOP);

        //●アイテム管理
        DBDefineHdr REGULAION_ITEM = new DBDefineHdr("EITEM");
        // Keyed by ItemCd plus SeqNo, so one item code can have several rows;
        // DBManager.SelectEItemSimpleList groups them back by ItemCd.
        REGULAION_ITEM.CreateAddDtl("ItemCd", 0, "アイテムコード", true);
        REGULAION_ITEM.CreateAddDtl("SeqNo", 0, "アイテム連番", true);
        REGULAION_ITEM.CreateAddDtl("AbilityKbn", 0, "性能区分");
        REGULAION_ITEM.CreateAddDtl("Ability", 0, "性能");
        REGULAION_ITEM.CreateAddDtl("GetDateTime", 0, "入手年月日時分秒");
        REGULAION_ITEM.CreateAddDtl("Voice", 0, "歌唱力");
        REGULAION_ITEM.CreateAddDtl("Visual", 0, "ビジュアル");
        REGULAION_ITEM.CreateAddDtl("Dance", 0, "ダンス");
        resList.Add(REGULAION_ITEM);

        //●アイテム管理（履歴）
        DBDefineHdr TBITEM_HISTORY = new DBDefineHdr("EITEM_HISTORY");
        TBITEM_HISTORY.CreateAddDtl("ItemCd", 0, "アイテムコード", true);
        resList.Add(TBITEM_HISTORY);

        //●育成中アイテム
        DBDefineHdr ESPROUT = new DBDefineHdr("ESEED");
        ESPROUT.CreateAddDtl("FieldNo", 0, "植えた場所NO", true);
        ESPROUT.CreateAddDtl("OddSec", 0, "残り時間");
        ESPROUT.CreateAddDtl("Minute", 0, "必要成長分");
        ESPROUT.CreateAddDtl("SeedItemCd", 0, "タネアイテムコード");
        ESPROUT.CreateAddDtl("NextItemCd", 0, "進化後アイテムコード");
        resList.Add(ESPROUT);

        //●肥料所持一覧
        DBDefineHdr EHIRYO = new DBDefineHdr("EHIRYO");
        EHIRYO.CreateAddDtl("HiryoCd", 0, "肥料コード", true);
        EHIRYO.CreateAddDtl("Hiryo", 2, "肥料量");
        resList.Add(EHIRYO);

        //●リセット用
        DBDefineHdr TBTUTORIAL = new DBDefineHdr("ETUTORIAL");
        TBTUTORIAL.CreateAddDtl("SeqNo", 0, "シーケンスNO", true);
        TBTUTORIAL.CreateAddDtl("TutorialCd", 0, "チュートリアルコード");
        resList.Add(TBTUTORIAL);

        //●使用済みアイテム
        DBDefineHdr ITEM_USING = new DBDefineHdr("EUSING");
        ITEM_USING.CreateAddDtl("ItemCd", 0, "アイテムコード", true);
        ITEM_USING.CreateAddDtl("OddSec", 0, "残り時間");
        resList.Add(ITEM_USING);

        return resList;
    }

    /**
     * DBの定義をチェックし、必要があればAlter
     */
    public static void Execute(EasySQLiteManager myManager)
    {
        //定義リストの取得
        List<DBDefineHdr> defList = GetDefineList();

        //既存のテーブル名一覧を取得する
        string sqlSelectName = "select tbl_name from sqlite_master where type='table'";
        List<string> existsNameList = myManager.ExecuteSelectString(sqlSelectName);

        foreach (DBDefineHdr hdr in defList)
        {
            //テーブルが存在しない場合は、Create文を生成
            if (!IsExist(existsNameList, hdr.TableName))
            {
                // Each column line ends with ", --comment". AppendLine matters because an SQL "--"
                // comment runs to the end of its line, so without the break the next column would
                // be commented out. The comma before the comment lets the PRIMARY KEY clause
                // follow. For EACCEPT this gives [AcceptCd] INTEGER and [AcceptNo] INTEGER, then
                // PRIMARY KEY(AcceptCd).
                StringBuilder sbCreate = new StringBuilder();
                sbCreate.AppendLine(" CREATE TABLE [" + hdr.TableName + "] (");
                foreach (DBDefineDtl col in hdr.Dtls)
                    sbCreate.AppendLine("     [" + col.ColumnName + "] " + col.ColumnType + ", --" + col.Comment);

                sbCreate.AppendLine("     PRIMARY KEY(" + hdr.GetPkValues() + ")");
                sbCreate.AppendLine(" );");

                //Create文の発行
                myManager.ExecuteNonQuery(sbCreate.ToString());
                Debug.Log("■Insert Table : " + hdr.TableName);
            }

            // Runs for new and existing tables alike; a table created just above already has every
            // defined column, so nothing is added to it.
            List<string> existsColList = GetColumnList(myManager, hdr.TableName);
            foreach (DBDefineDtl dtl in hdr.Dtls)
            {
                if (!IsExist(existsColList, dtl.ColumnName))
                {
                    // SQLite appends the new column with NULL in every existing row. The statement
                    // carries no key clause, so a key flag on a column added this way has no
                    // effect.
                    string alterSql = "alter table " + hdr.TableName + " add column " + dtl.ColumnName + " " + dtl.ColumnType + ";";
                    myManager.ExecuteNonQuery(alterSql);

                    // Numeric columns are backfilled with 0 so existing rows do not keep NULL; a
                    // new TEXT column stays NULL.
                    if (dtl.ColumnType == "INTEGER" || dtl.ColumnType == "REAL")
                    {
                        string updateSql = "update " + hdr.TableName + " set " + dtl.ColumnName + " = 0 where " + dtl.ColumnName + " is null;";
                        myManager.ExecuteNonQuery(updateSql);
                    }
                    Debug.Log("■Insert Column : " + hdr.TableName + "/" + dtl.ColumnName);
                }

                existsColList.Remove(dtl.ColumnName);
            }

            //処理済みテーブルを削除
            existsNameList.Remove(hdr.TableName);
        }
    }

    /**
     * 全テーブル削除
     */
    public static void DeleteAll(EasySQLiteManager myManager)
    {
        //既存のテーブル名一覧を取得する
        string sqlSelectName = "select tbl_name from sqlite_master where type='table'";
        // Drops every table sqlite_master lists, defined or not. A null or empty list returns
        // without running anything.
        List<string> existsList = myManager.ExecuteSelectString(sqlSelectName);

        if (existsList == null || existsList.Count == 0)
            return;

        foreach (string tblName in existsList)
            myManager.ExecuteNonQuery(" drop table " + tblName + ";");
    }

    private class PragmaInfo
    {
        public string name { get; set; }
        public string type { get; set; }
        public string cid { get; set; }
        public string notnull { get; set; }
        public string dflt_value { get; set; }
        public string pk { get; set; }

    }

    /**
		 * 指定した文字列が存在するか
		 */
    private static bool IsExist(List<string> strList, string val)
    {
        // Exact, case-sensitive match; a null or empty list counts as not containing the value.
        if (strList == null || strList.Count == 0)
            return false;

        foreach (string str in strList)
        {
            if (str.Equals(val))
                return true;
        }

        return false;
    }

    /**
     * テーブルの情報を取得する
     */
    private static List<string> GetColumnList(EasySQLiteManager myManager, string tblName)
    {
        string sql = "PRAGMA table_info(" + tblName + ")";
        var list = myManager.Select<PragmaInfo>(sql);

        List<string> resList = new List<string>();
        if (list == null || list.Count == 0)
            return resList;

        foreach (PragmaInfo info in list)
            resList.Add(info.name);

        return resList;
    }

}
