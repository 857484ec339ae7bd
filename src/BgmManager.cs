using UnityEngine;

/// <summary>
/// BGM管理クラス
/// </summary>
public class BgmManager : MonoBehaviour
{

    static BgmManager main;

    /// <summary>
    /// The AudioSource on this object plays every BGM; a new BGM replaces the one playing.
    /// </summary>
    private AudioSource bgmSource;

    /// <summary>
    /// Clips in CommonFunction.BgmNo order.
    /// </summary>
    public AudioClip[] bgmFiles;

    /// <summary>
    /// Unityが起動すると毎回よびだされる
    /// </summary>
    void Awake()
    {
        main = this;

        bgmSource = GetComponent<AudioSource>();
    }

    public static BgmManager GetInstance()
    {
        return main;
    }

    /// <summary>
    /// ボリュームを設定する
    /// </summary>
    public void SetVolume(float value)
    {
        bgmSource.volume = value;
    }

    /// <summary>
    /// BGMの読込（再生はしない）
    /// </summary>
    /// <returns>An index past the clips, or BgmNo.none, loads nothing and returns false.</returns>
    private bool SetClip(CommonFunction.BgmNo bgmNo)
    {
        int bgmIdx = (int)bgmNo;

        if (bgmFiles == null || bgmIdx < 0 || bgmIdx >= bgmFiles.Length)
            return false;

        bgmSource.clip = bgmFiles[bgmIdx];
        return true;
    }

    public void LoadFile(CommonFunction.BgmNo bgmNo)
    {
        SetClip(bgmNo);
    }

    /// <summary>
    /// BGMの再生（ループ）
    /// </summary>
    public void Play(CommonFunction.BgmNo bgmNo)
    {
        if (!SetClip(bgmNo))
            return;

        bgmSource.loop = true;
        bgmSource.Play();
    }

    /// <summary>
    /// BGMの再生（１回のみ）
    /// </summary>
    public void PlayNoLoop(CommonFunction.BgmNo bgmNo)
    {
        if (!SetClip(bgmNo))
            return;

        bgmSource.loop = false;
        bgmSource.Play();
    }

    public void Stop()
    {
        bgmSource.Stop();
    }

    public void Pause()
    {
        bgmSource.Pause();
    }

    public void UnPause()
    {
        bgmSource.UnPause();
    }
}
