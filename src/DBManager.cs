/*
 * Unity component that gives the rest of the game access to two SQLite databases through
 * EasySQLiteManager instances. One holds the read-only master tables (the R-named types plus
 * GetCount and SelectIntStatic); the other holds the player's E-named tables and takes every
 * write. Awake stores the instance for GetInstance. Most typed selects go through SelectOne and
 * SelectList, which assemble plain SQL text from a table name, a WHERE clause and an ORDER BY
 * list. Each write method brackets its work by setting CommonManager.IsBeginDBUpdate before and
 * IsEndDBUpdate after. SelectRExp is the exception among selects: it computes level stats from a
 * formula instead of querying.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// DB管理クラス
/// </summary>
public class DBManager : MonoBehaviour
{


    /// <summary>
    /// Set in Awake. GetInstance returns null until some DBManager has woken, and the last one to
    /// wake replaces any earlier one.
    /// </summary>
    private static DBManager _DBC;

    /* 静的マスターテーブル用SQL管理 */
    public EasySQLiteManager sqliteStaticManager;

    /* 動的テーブル用SQL管理 */
    public EasySQLiteManager sqliteDynamicManager;

    /// <summary>
    /// Unityが起動すると毎回よびだされる
    /// </summary>
    void Awake()
    {
        _DBC = this;
    }

    /// <summary>
    /// 初回一回だけ呼び出される
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// 毎フレーム呼び出される
    /// </summary>
    void Update()
    {

    }


    public static DBManager GetInstance()
    {
        return _DBC;
    }

    /** 
     * 動的テーブル用SQL管理の取得
     */
    public EasySQLiteManager GetDynamicManager()
    {
        return sqliteDynamicManager;
    }

    /**
		 * レコード件数を取得
		 */
    public int GetCount<T>(string condition = "")
    {
        // Counts against the static master database, not the dynamic one.
        return sqliteStaticManager.Count<T>(condition);
    }

    /**
     * SELECT SQLの実行
     * クラスパラメータ、テーブル名、条件文を指定して、
     * 先頭1件を返却する
     */
    private T SelectOne<T>(EasySQLiteManager sqliteManager, string tblName, string condition = "") where T : new()
    {

        // Fetches the full match set and keeps only the first row. Returns default(T) when nothing
        // matches, which callers such as SelectEStatus test for.
        string conditionPlus = condition;
        if (!string.IsNullOrEmpty(conditionPlus))
            conditionPlus = " " + conditionPlus + " ";

        List<T> resList = this.SelectList<T>(sqliteManager, tblName, string.Empty, conditionPlus);
        if (resList != null && resList.Count > 0)
            return resList[0];

        return default(T);
    }

    /**
     * SELECT SQLの実行
     * クラスパラメータ、テーブル名、条件文、順序を指定して、
     * 配列で返却する
     */
    private List<T> SelectList<T>(EasySQLiteManager sqliteManager, string tblName, string orderItem, string condition = "") where T : new()
    {

        string conditionPlus = condition;
        if (!string.IsNullOrEmpty(conditionPlus))
            conditionPlus = " " + conditionPlus + " ";

        // Produces " select * from <tbl> <condition> order by <orderItem> ; ". The condition
        // therefore has to be a bare WHERE clause with no ORDER BY of its own. An empty condition
        // or order is simply left out. SelectESeedList, for example, yields " select * from ESEED
        // order by FieldNo ; ".
        StringBuilder sb = new StringBuilder();
        sb.Append(" select * from " + tblName + " ");

        if (!string.IsNullOrEmpty(condition))
            sb.Append(conditionPlus);

        if (!string.IsNullOrEmpty(orderItem))
            sb.Append("order by " + orderItem + " ");

        sb.Append("; ");

        return sqliteManager.Select<T>(sb.ToString());
    }

    /** 
     * SELECT SQLの実行
     * 整数値の単一項目条件一致のみ
     */
    public int SelectInt(string sql)
    {
        // Reads from the dynamic database; SelectIntStatic runs the same call on the static one.
        return sqliteDynamicManager.ExecuteSelectIntSingle(sql);
    }

    /** 
     * SELECT SQLの実行
     * 整数値の単一項目条件一致のみ
     */
    public int SelectIntStatic(string sql)
    {
        return sqliteStaticManager.ExecuteSelectIntSingle(sql);
    }

    /** 
     * SELECT SQLの実行
     * 整数値のリスト
     */
    public List<int> SelectIntList(string sql)
    {
        return sqliteDynamicManager.ExecuteSelectInt(sql);
    }

    /** 
     * SELECT SQLの実行
     * 文字列のリスト
     */
    public List<string> SelectStringList(string sql)
    {
        return sqliteDynamicManager.ExecuteSelectString(sql);
    }

    /**
     * 一括INSERT
     */
    public void InsertAll<T>(List<T> list)
    {
        // The two flags are set in this order around the write; neither is cleared here.
        CommonManager.IsBeginDBUpdate = true;
        this.sqliteDynamicManager.InsertAll<T>(list);
        CommonManager.IsEndDBUpdate = true;
    }

    /*** INSERT or UPDATE SQL 実行
    ***/
    public void UpdateRecord(object val)
    {
        CommonManager.IsBeginDBUpdate = true;
        // Records that a type branch has already written the record, so the closing generic Put is
        // skipped. An ESTATUS whose Money is zero or more does not set it and is saved by that
        // Put.
        bool isUpdateByClassOK = false;

        //所持金がマイナスだとエラーが起きて動かないため。
        if (val is ESTATUS)
        {
            ESTATUS record = (ESTATUS)val;
            if (record.Money < 0)
            {
                record.Money = long.MaxValue;
                this.sqliteDynamicManager.Put(record);
                isUpdateByClassOK = true;
            }
        }

        if (val is EITEM)
        {
            EITEM record = (EITEM)val;
            // A missing timestamp of zero or less becomes the current local time as a 14-digit
            // yyyyMMddHHmmss number.
            if (record.GetDateTime <= 0)
                record.GetDateTime = CommonFunction.ToLong(DateTime.Now.ToString("yyyyMMddHHmmss"));

            this.sqliteDynamicManager.Put(record);
            // Every saved EITEM also writes an EITEM_HISTORY row holding only its ItemCd.
            // DBChecker keys that table by ItemCd alone, so it keeps one row per item code ever
            // saved; SelectEItemHistory reads it.
            EITEM_HISTORY recHis = new EITEM_HISTORY();
            recHis.ItemCd = record.ItemCd;
            this.sqliteDynamicManager.Put(recHis);
            isUpdateByClassOK = true;
        }

        if (val is ECHARA)
        {
            ECHARA record = (ECHARA)val;
            // A negative Level is set to int.MaxValue, as is one already at it. Atk, Spd and Rate
            // follow the same rule against long.MaxValue.
            if (record.Level < 0 || record.Level >= int.MaxValue)
                record.Level = int.MaxValue;

            if (record.Atk < 0 || record.Atk >= long.MaxValue)
                record.Atk = long.MaxValue;

            if (record.Spd < 0 || record.Spd >= long.MaxValue)
                record.Spd = long.MaxValue;

            if (record.Rate < 0 || record.Rate >= long.MaxValue)
                record.Rate = long.MaxValue;

            this.sqliteDynamicManager.Put(record);
            isUpdateByClassOK = true;
        }


        if (!isUpdateByClassOK)
            this.sqliteDynamicManager.Put(val);

        CommonManager.IsEndDBUpdate = true;
    }

    /*** INSERT SQL 実行
     ***/
    public void InsertRecord(object val)
    {
        CommonManager.IsBeginDBUpdate = true;
        bool isUpdateByClassOK = false;

        // Applies the same timestamp default as UpdateRecord, but only inserts and writes no
        // history row.
        if (val is EITEM)
        {
            EITEM record = (EITEM)val;
            if (record.GetDateTime <= 0)
                record.GetDateTime = CommonFunction.ToLong(DateTime.Now.ToString("yyyyMMddHHmmss"));

            this.sqliteDynamicManager.Insert<EITEM>(record);

            isUpdateByClassOK = true;
        }

        if (!isUpdateByClassOK)
            this.sqliteDynamicManager.Insert<object>(val);

        CommonManager.IsEndDBUpdate = true;
    }

    /*** INSERT or UPDATE SQL 実行 （Recordチェックなしでそのままupdate 該当なし時はInsert）
     ***/
    public void UpdateRecordNaked(object val)
    {
        CommonManager.IsBeginDBUpdate = true;
        // Writes the object exactly as given, skipping UpdateRecord's per-type defaults, limits
        // and history row.
        this.sqliteDynamicManager.Put(val);
        CommonManager.IsEndDBUpdate = true;
    }

    /*** DELETE SQL 実行
     */
    public void DeleteRecord(object val)
    {
        CommonManager.IsBeginDBUpdate = true;
        this.sqliteDynamicManager.Delete<object>(val);
        CommonManager.IsEndDBUpdate = true;
    }

    /*** SELECT SQL 実行
     */
    public bool HasRecord(object val)
    {
        return this.sqliteDynamicManager.HasRecord(val);
    }

    /*** 汎用SQL
     ***/
    public void ExexuteNonQuery(string sql)
    {
        CommonManager.IsBeginDBUpdate = true;
        this.sqliteDynamicManager.ExecuteNonQuery(sql);
        CommonManager.IsEndDBUpdate = true;
    }

    /*** アプリケーション固有SQL取得結果
     ***/
    public ESTATUS SelectEStatus()
    {
        // Only the row with StatusCd 1 is read. A missing row, or one with StatusCd 0, is replaced
        // by a new ESTATUS filled by SetInitialValue, so this method always returns an object.
        ESTATUS res = SelectOne<ESTATUS>(sqliteDynamicManager, "ESTATUS", "where StatusCd = 1");

        //ステータスが取得できなかったら初期値を設定
        if (res == null || res.StatusCd == 0)
        {
            res = new ESTATUS();
            res.SetInitialValue();
        }

        return res;
    }

    public EHIRYO SelectEHiryo()
    {
        // Like the other single-row selects, this hands back SelectOne's default(T) when the row
        // is absent.
        return SelectOne<EHIRYO>(sqliteDynamicManager, "EHIRYO", "where HiryoCd = 1");
    }

    public EACCEPT SelectEAccept()
    {
        EACCEPT res = SelectOne<EACCEPT>(sqliteDynamicManager, "EACCEPT", " where AcceptCd = 1 ");
        return res;
    }

    public ECHARA SelectEChara()
    {
        ECHARA res = SelectOne<ECHARA>(sqliteDynamicManager, "ECHARA", " where CharaCd = 1 ");
        return res;
    }

    public List<EITEM> SelectEItemList(string condition, string order)
    {
        return SelectList<EITEM>(sqliteDynamicManager, "EITEM", order, condition);
    }

    public List<EITEM> SelectEItemSimpleList(string condition = "")
    {
        // Returns one row per ItemCd. SeqNo is reused to carry the number of rows for that code,
        // and every other field takes the group's maximum. For example, three EITEM rows with
        // ItemCd 5 come back as one object with ItemCd 5 and SeqNo 3. The condition is inserted as
        // is between "from EITEM" and "group by", so it must be a WHERE clause with a leading
        // space. Groups are sorted by their latest GetDateTime, then by ItemCd.
        StringBuilder sb = new StringBuilder();
        sb.Append(" select ");
        sb.Append("     ItemCd, ");
        sb.Append("     count(SeqNo) as SeqNo, ");
        sb.Append("     max(AbilityKbn) as AbilityKbn, ");
        sb.Append("     max(Ability) as Ability, ");
        sb.Append("     max(GetDateTime) as GetDateTime, ");
        sb.Append("     max(Voice) as Voice, ");
        sb.Append("     max(Visual) as Visual, ");
        sb.Append("     max(Dance) as Dance ");
        sb.Append(" from ");
        sb.Append("     EITEM ");
        if (!string.IsNullOrEmpty(condition))
            sb.Append(condition);

        sb.Append(" group by ");
        sb.Append("     ItemCd ");

        sb.Append(" order by ");
        sb.Append("     max(GetDateTime), ");
        sb.Append("     ItemCd ");

        return sqliteDynamicManager.Select<EITEM>(sb.ToString());

    }

    public List<EUSING> SelectEUsingList(string condition)
    {
        return SelectList<EUSING>(sqliteDynamicManager, "EUSING", "ItemCd", condition);
    }

    public EITEM_HISTORY SelectEItemHistory(int itemCd)
    {
        // Produces the clause "where ItemCd = n " from the integer argument.
        return SelectOne<EITEM_HISTORY>(sqliteDynamicManager, "EITEM_HISTORY", "where ItemCd = " + itemCd + " ");
    }

    public List<EITEM_HISTORY> SelectEItemHistoryList(string condition = "")
    {
        return SelectList<EITEM_HISTORY>(sqliteDynamicManager, "EITEM_HISTORY", "ItemCd", condition);
    }

    public List<ESHOP> SelectEShopList(string condition, string order)
    {
        return SelectList<ESHOP>(sqliteDynamicManager, "ESHOP", order, condition);
    }

    public List<ESEED> SelectESeedList()
    {
        return SelectList<ESEED>(sqliteDynamicManager, "ESEED", "FieldNo", string.Empty);
    }

    public ETUTORIAL SelectETutorial()
    {
        // Rows are sorted by TutorialCd and the lowest is returned. An empty table gives a new
        // ETUTORIAL, so the result is never null.
        List<ETUTORIAL> list = SelectList<ETUTORIAL>(sqliteDynamicManager, "ETUTORIAL", "TutorialCd", string.Empty);
        if (list == null || list.Count == 0)
            return new ETUTORIAL();

        return list[0];
    }

    //--------------規定外静的データ取得

    /*** アプリケーション固有SQL取得結果
     ***/
    public RACCEPT SelectRAccept()
    {
        RACCEPT res = SelectOne<RACCEPT>(sqliteStaticManager, "RACCEPT", " where AcceptCd = 1 ");
        return res;
    }

    public RSETTING SelectRSetting()
    {
        RSETTING res = SelectOne<RSETTING>(sqliteStaticManager, "RSETTING", " where SettingCd = 1 ");
        return res;
    }

    public RITEM SelectRItem(int itemCd)
    {
        RITEM res = SelectOne<RITEM>(sqliteStaticManager, "RITEM", " where ItemCd = " + itemCd.ToString());
        return res;
    }

    public REXP SelectRExp(int level)
    {
        // Starts from level 1 values and applies the growth step once for each level above 1. Rate
        // is 0 for odd levels and 1 for even ones. Level 1 gives Exp 100, ATK 2, SPD 1, RATE 0.
        // Level 2 gives exp 100*1.0027+2*5+40 = 150.27, atk 2/9+0.3+2/1.558 ≈ 1.81 and spd 1.001,
        // which round to Exp 150, ATK 2, SPD 1, RATE 1. A level of 0 or below skips the loop.
        double exp = 100;
        double atk = 2;
        double spd = 1;
        double rate = 1;
        if ((level % 2) != 0)
            rate = 0;

        for (int i = 1; i < level; i++)
        {
            double lvNext = i + 1;
            exp = exp * 1.0027 + lvNext * 5 + 40;
            atk = (lvNext / 9) + 0.3 + atk / 1.558;
            spd = spd * 1.001;
        }

        REXP res = new REXP();
        res.Level = level;
        // Rounds half away from zero, so 150.5 would become 151.
        res.Exp = (long)Math.Round(exp, MidpointRounding.AwayFromZero);
        res.ATK = (long)Math.Round(atk, MidpointRounding.AwayFromZero);
        res.SPD = (long)Math.Round(spd, MidpointRounding.AwayFromZero);
        res.RATE = (long)Math.Round(rate, MidpointRounding.AwayFromZero);

        // A value that comes out negative or reaches long.MaxValue is pinned at long.MaxValue.
        if (res.Exp < 0 || res.Exp >= long.MaxValue)
            res.Exp = long.MaxValue;

        if (res.ATK < 0 || res.ATK >= long.MaxValue)
            res.ATK = long.MaxValue;

        if (res.SPD < 0 || res.SPD >= long.MaxValue)
            res.SPD = long.MaxValue;

        if (res.RATE < 0 || res.RATE >= long.MaxValue)
            res.RATE = long.MaxValue;

        return res;
    }

    public List<RITEM> SelectRItemList(string condition = "")
    {
        return SelectList<RITEM>(sqliteStaticManager, "RITEM", "ItemCd", condition);
    }

    public List<RITEM> SelectRItemList(string condition, string order)
    {
        return SelectList<RITEM>(sqliteStaticManager, "RITEM", order, condition);
    }

    public List<RSENARIO> SelectRSenarioList(string condition = "")
    {
        return SelectList<RSENARIO>(sqliteStaticManager, "RSENARIO", "SenarioCd,SeqNo", condition);
    }

    public List<RSENARIO_LIST> SelectRSenario_ListList(string condition = "")
    {
        return SelectList<RSENARIO_LIST>(sqliteStaticManager, "RSENARIO_LIST", "SenarioNo,SenarioCd", condition);
    }

    public List<RQUESTION> SelectRQuestionList(string condition = "")
    {
        return SelectList<RQUESTION>(sqliteStaticManager, "RQUESTION", "QuestionNo,QuestionCd", condition);
    }

    //--------------開発用

    public void BeginDebugMode()
    {
        // Debug mode is switched on both managers together, and EndDebugMode clears both.
        sqliteDynamicManager.isDebug = true;
        sqliteStaticManager.isDebug = true;
    }

    public void EndDebugMode()
    {
        sqliteDynamicManager.isDebug = false;
        sqliteStaticManager.isDebug = false;

    }

}
