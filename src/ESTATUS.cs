/// <summary>
/// ステータステーブル
/// </summary>
public class ESTATUS
{
    /// <summary>
    /// ステータスコード
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int StatusCd { get; set; }

    /// <summary>
    /// 金貨
    /// </summary>
    public long Money { get; set; }
    /// <summary>
    /// シード
    /// </summary>
    public long Seed { get; set; }

    /// <summary>
    /// ストーリー№
    /// </summary>
    public int StoryNo { get; set; }

    /// <summary>
    /// 主人公の名前
    /// </summary>
    public string CharaName { get; set; }

    /// <summary>
    /// BGM音量
    /// </summary>
    public float BgmVolume { get; set; }

    /// <summary>
    /// SE音量
    /// </summary>
    public float SeVolume { get; set; }

    /// <summary>
    /// ラッキー演出・エンド強制演出スキップフラグ
    /// </summary>
    public int IsSkipEffect { get; set; }

    /// <summary>
    /// 動画・DL忘れ防止フラグ
    /// </summary>
    public int IsSkipAd { get; set; }

    /// <summary>
    /// エンディング終了フラグ
    /// </summary>
    public int IsCleared { get; set; }

    /// <summary>
    /// システム独自区分
    /// </summary>
    public int SystemKbn { get; set; }

    /// <summary>
    /// システム独自共通値
    /// </summary>
    public int CommonVal { get; set; }

    /// <summary>
    /// ボイス適正
    /// </summary>
    public int VoiceAbility { get; set; }
    
    /// <summary>
    /// ビジュアル適正
    /// </summary>
    public int VisualAbility { get; set; }

    /// <summary>
    /// ダンス適正
    /// </summary>
    public int DanceAbility { get; set; }

    /// <summary>
    /// ボイス加算回数
    /// </summary>
    public int VoiceAbilityCnt { get; set; }

    /// <summary>
    /// ビジュアル加算回数
    /// </summary>
    public int VisualAbilityCnt { get; set; }

    /// <summary>
    /// ダンス加算回数
    /// </summary>
    public int DanceAbilityCnt { get; set; }

    /// <summary>
    /// あんのん～さんふらわーID
    /// </summary>
    public int ItemCd1 { get; set; }

    /// <summary>
    /// ここあ
    /// </summary>
    public int ItemCd2 { get; set; }

    /// <summary>
    /// あやの
    /// </summary>
    public int ItemCd3 { get; set; }

    /// <summary>
    /// こはる
    /// </summary>
    public int ItemCd4 { get; set; }

    /// <summary>
    /// れん少年ID
    /// </summary>
    public int ItemCd5 { get; set; }

    /// <summary>
    /// ちっき
    /// </summary>
    public int ItemCd6 { get; set; }

    /// <summary>
    /// 初Open時のセットで使うよ
    /// </summary>
    public void SetInitialValue()
    {
        StatusCd = 0;
        Money = 1000;
        Seed = 0;
        StoryNo = 0;
        BgmVolume = 1.0f;
        SeVolume = 0.9f;
        IsSkipAd = 0;
    }
}
