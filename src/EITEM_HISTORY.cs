/// <summary>
/// お道具取得履歴テーブル
/// </summary>
public class EITEM_HISTORY
{
    /// <summary>
    /// アイテムコード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int ItemCd { get; set; }
}
