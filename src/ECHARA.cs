/// <summary>
/// キャラクターテーブル
/// </summary>
public class ECHARA
{
    /// <summary>
    /// キャラコード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int CharaCd { get; set; }

    /// <summary>
    /// レベル
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// 攻撃力
    /// </summary>
    public long Atk { get; set; }

    /// <summary>
    /// 速度
    /// </summary>
    public long Spd { get; set; }

    /// <summary>
    /// 確率
    /// </summary>
    public long Rate { get; set; }

    /// <summary>
    /// 経験値
    /// </summary>
    public long Exp { get; set; }

    /// <summary>
    /// 転生回数
    /// </summary>
    public int TenseiCnt { get; set; }
}
