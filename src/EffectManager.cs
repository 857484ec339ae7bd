/*
 * Sound-effect player with one overlapping source plus three fixed channels. Awake takes the
 * GameObject's existing AudioSource as the default and adds three more as channels 0 to 2. Start
 * sets all of them to 0.9 volume. Play picks a clip by the enum's numeric value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 効果音管理クラス
/// </summary>
public class EffectManager : MonoBehaviour
{

    static EffectManager main;

    private AudioSource defaultSource;

    private List<AudioSource> sourceList;
    private const int Channel_Num = 3;

    public AudioClip[] effectFiles;

    /// <summary>
    /// Unityが起動すると毎回よびだされる
    /// </summary>
    void Awake()
    {
        main = this;

        // An AudioSource must already sit on the GameObject for defaultSource to be set.
        defaultSource = GetComponent<AudioSource>();

        sourceList = new List<AudioSource>();
        for (int i = 0; i < Channel_Num; i++)
            sourceList.Add(gameObject.AddComponent<AudioSource>());
    }

    /// <summary>
    /// 初回一回だけ呼び出される
    /// </summary>
    void Start()
    {
        SetVolume(0.9f);
    }

    public static EffectManager GetInstance()
    {
        return main;
    }

    /// <summary>
    /// ボリュームを設定する
    /// </summary>
    public void SetVolume(float value)
    {
        defaultSource.volume = value;

        if (sourceList != null && sourceList.Count > 0)
        {
            foreach (AudioSource _source in sourceList)
            {
                _source.volume = value;
            }
        }

    }

    /// <summary>
    /// 効果音の再生
    /// </summary>
    /// <param name="effectNo">効果音番号</param>
    /// <param name="channel">再生チャンネル（マイナスは重ね再生）</param>
    public void Play(CommonFunction.EffectNo effectNo, int channel = -1)
    {
        int effectIdx = (int)effectNo;

        if (effectFiles == null || effectFiles.Length == 0 || effectIdx >= effectFiles.Length)
            return;

        // A negative channel uses PlayOneShot, so effects overlap on the default source. Channels
        // 0 to 2 swap in the clip and restart, cutting off what was playing. Channel 3 or higher
        // does nothing.
        if (channel < 0)
            defaultSource.PlayOneShot(effectFiles[effectIdx], defaultSource.volume);
        else if (channel < sourceList.Count)
        {
            sourceList[channel].clip = effectFiles[effectIdx];
            sourceList[channel].Play();
        }
    }

    /// <summary>
    /// 効果音の停止
    /// </summary>
    public void Stop()
    {
        defaultSource.Stop();
        if (sourceList != null && sourceList.Count > 0)
        {
            foreach (AudioSource _source in sourceList)
            {
                _source.Stop();
            }
        }
    }
}
