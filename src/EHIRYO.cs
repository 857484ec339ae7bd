/// <summary>
/// 肥料テーブル
/// </summary>
public class EHIRYO
{
    /// <summary>
    /// 肥料コード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int HiryoCd { get; set; }
    /// <summary>
    /// 肥料
    /// </summary>
    public float Hiryo { get; set; }
}
