/// <summary>
/// 使用中プランテーブル
/// </summary>
public class EUSING
{
    /// <summary>
    /// アイテムコード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int ItemCd { get; set; }
    /// <summary>
    /// 使用する奇数秒
    /// </summary>
    public int OddSec { get; set; }
}
