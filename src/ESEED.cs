/// <summary>
/// シードテーブル
/// </summary>
public class ESEED
{
    /// <summary>
    /// フィールド番号
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int FieldNo { get; set; }

    /// <summary>
    /// 奇数秒
    /// </summary>
    public int OddSec { get; set; }
    /// <summary>
    /// 成長時間(分)
    /// </summary>
    public int Minute { get; set; }
    /// <summary>
    /// シード品目コード
    /// </summary>
    public int SeedItemCd { get; set; }
    /// <summary>
    /// 次回品目コード
    /// </summary>
    public int NextItemCd { get; set; }
}
