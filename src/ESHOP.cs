/// <summary>
/// ショップテーブル(トレード専用)
/// </summary>
public class ESHOP
{
    /// <summary>
    /// 連番
    /// 同じコードを２つ持ってるとき区別できるように入れておきます
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public long SeqNo { get; set; }

    /// <summary>
    /// ショップ区分(固定)
    /// </summary>
    [EasySQLiteManager.PrimaryKey2]
    public int ShopKbn { get; set; }
    /// <summary>
    /// ショップ番号
    /// </summary>
    public int ShopNo { get; set; }
    /// <summary>
    /// 変更日時
    /// </summary>
    public string ChangeDate { get; set; }
    /// <summary>
    /// アイテムコード
    /// </summary>
    public int ItemCd { get; set; }
    /// <summary>
    /// 並び順
    /// </summary>
    public int OrderNo { get; set; }
}
