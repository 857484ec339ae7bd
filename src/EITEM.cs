/// <summary>
/// お道具テーブル
/// </summary>
public class EITEM
{
    /// <summary>
    /// アイテムコード
    /// </summary>
     [EasySQLiteManager.PrimaryKey]
    public int ItemCd { get; set; }

    /// <summary>
    /// 連番
    /// 同じアイテムを重複して持つ場合の区別用
    /// </summary>
    [EasySQLiteManager.PrimaryKey2]
    public long SeqNo { get; set; }

    /// <summary>
    /// 能力区分
    /// </summary>
    public int AbilityKbn { get; set; }

    /// <summary>
    /// 能力値
    /// </summary>
    public long Ability { get; set; }

    /// <summary>
    /// 取得日時
    /// </summary>
    public long GetDateTime { get; set; }

    /// <summary>
    /// ボイス用上昇ステータス
    /// </summary>
    public long Voice { get; set; }

    /// <summary>
    /// ビジュアル用上昇ステータス
    /// </summary>
    public long Visual { get; set; }

    /// <summary>
    /// ダンス用上昇ステータス
    /// </summary>
    public long Dance { get; set; }

}
