/// <summary>
/// お手伝い完了テーブル
/// </summary>
public class EACCEPT
{
    /// <summary>
    /// 完了管理コード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int AcceptCd { get; set; }

    /// <summary>
    /// 任務番号
    /// </summary>
    public string AcceptNo { get; set; }
}
