/// <summary>
/// シナリオ履歴テーブル
/// </summary>
public class ESENARIO
{
    /// <summary>
    /// シナリオコード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int SenarioCd { get; set; }
}
