/// <summary>
/// チュートリアルテーブル
/// </summary>
public class ETUTORIAL
{
    /// <summary>
    /// 連番
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public long SeqNo { get; set; }
    /// <summary>
    /// チュートリアル情報コード
    /// </summary>
    public long TutorialCd { get; set; }
}
