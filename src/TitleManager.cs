using UnityEngine;

/// <summary>
/// タイトル画面管理クラス
/// </summary>
public class TitleManager : ManagerBase
{
    private void Awake()
    {
        AwakeBase();
    }

    private void Start()
    {
        StartBase();

        PlayBGM(CommonFunction.BgmNo.title);

        EndLoad(true);
    }

    /// <summary>
    /// 画面タップ：名前が未登録ならオープニングへ、登録済みならホームへ
    /// </summary>
    public void OnTitleTap_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        CommonManager.IsBusy = true;
        PlaySE(CommonFunction.EffectNo.kettei);

        // The opening is where the name is given, so a player without one starts there.
        ESTATUS status = myDBManager.SelectEStatus();
        if (string.IsNullOrEmpty(status.CharaName))
        {
            ChangeScene(CommonFunction.C_SceneName_Title, CommonFunction.C_SceneName_Opening);
        }
        else
        {
            ChangeScene(CommonFunction.C_SceneName_Title, CommonFunction.C_SceneName_Home);
        }
    }
}
