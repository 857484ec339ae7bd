/// <summary>
/// お手伝い任務テーブル
/// </summary>
public class RACCEPT
{
    /// <summary>
    /// 任務管理コード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int AcceptCd { get; set; }
    /// <summary>
    /// 任務番号
    /// </summary>
    public string AcceptNo { get; set; }
}
