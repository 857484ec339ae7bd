/*
 * Drives the home screen's help, options and shared confirmation dialog, and fills the item list.
 * The window coroutines wait one frame, size the shared sub-window parent, fill their controls and
 * then set CommonManager.IsReadyDisplay. Every confirmation goes through ShowConfirmWindow, which
 * records cMode and starts a coroutine. That coroutine waits until IsBusy and IsUpdatingData are
 * both clear, claims both flags, and picks the text and buttons for the mode. The OK, Yes and No
 * handlers then act on cMode and release the flags, either at once or just before starting another
 * coroutine or dialog. Sharing is limited to one per calendar day by a timestamp kept in
 * PlayerPrefs.
 */
using SocialConnector;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class HomeManager : ManagerBase
{
    /* ==========================
	 * 初期画面
	 * ==========================*/

    #region ヘルプ画面表示

    /// <summary>
    /// ヘルプ画面を表示
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowHelpWindow()
    {
        // Waits one frame so the layout copy and the prefab instantiation happen on the frame
        // after the coroutine starts.
        yield return null;
        // Gives the shared sub-window parent the size of the help position object; the options
        // window reuses the same parent with its own position object.
        CommonFunction.CopySize(objSubWindowControls.objSubWindowPos_Help, objSubWindowControls.objSubWindow_Parent);
        // Clears help prefab references and destroys any menu, first-boot or common window left
        // from an earlier opening, so reopening help does not stack a second menu.
        DestoyHelpComponents(false);
        objHelpControls.objSubWindow_Help.SetActive(true);
        // Loaded on demand from Resources. The previous step has just cleared the reference, so
        // the prefab is loaded again on each opening.
        if (objHelpControls.objPrefab_Menu == null)
        {
            objHelpControls.objPrefab_Menu = Resources.Load<GameObject>("control/HelpWindow");
        }
        if (objHelpControls.objPrefab_Menu != null)
        {
            // The menu is created under the help sub-window, so hiding that sub-window hides the
            // menu too.
            objHelpControls.objMenu = Instantiate(objHelpControls.objPrefab_Menu, objHelpControls.objSubWindow_Help.transform);
        }
        if (objHelpControls.objMenu != null)
        {
            // Hands the effect manager to the menu when it has a HelpMenuWindow component; without
            // one, the menu is still shown.
            HelpMenuWindow help = objHelpControls.objMenu.GetComponent<HelpMenuWindow>();
            if (help != null)
            {
                help.myEffectManager = myEffectManager;
            }
        }
        objSubWindowControls.txtSubWindowTitle.text = "ヘルプをみる";
        // Tells the common manager that the window can now be displayed.
        CommonManager.IsReadyDisplay = true;
    }

    /// <summary>
    /// 初回ヘルプ画面を表示
    /// </summary>
    void ShowFirstWindow()
    {
        // Turns on the confirmation sub-window while the first-boot help is open;
        // CloseInstantWindow turns it off again.
        objConfirmControls.objSubWindow_Confirm.SetActive(true);
        if (objHelpControls.objPrefab_First == null)
        {
            objHelpControls.objPrefab_First = Resources.Load<GameObject>("control/HelpWindow_First");
        }
        if (objHelpControls.objPrefab_First != null)
        {
            // Unlike the help menu, this window is placed under the last canvas. It gets a
            // reference to this manager so that closing it can call CloseInstantWindow.
            objHelpControls.objFirst = Instantiate(objHelpControls.objPrefab_First, objCommonControls.tranLastCanvas);
        }
        if (objHelpControls.objFirst != null)
        {
            InstantWindow help = objHelpControls.objFirst.GetComponent<InstantWindow>();
            help.myHomeManager = this;
        }
    }

    /// <summary>
    /// ヘルプを閉じる
    /// </summary>
    /// <param name="obj"></param>
    public void CloseInstantWindow(GameObject obj)
    {
        PlaySE(CommonFunction.EffectNo.cancel);
        // Keeping the passed object in objCommon lets the parameterless DestoyHelpComponents
        // destroy it together with the other help objects.
        objHelpControls.objCommon = obj;
        DestoyHelpComponents();
        // IsReadyPlay is false only until this branch first runs. That first close starts the
        // dialogue coroutine, records the FirstBoot tutorial as viewed and shows the tutorial
        // message; later closes only hide the confirmation sub-window.
        if (!CommonManager.IsReadyPlay)
        {
            objConfirmControls.objSubWindow_Confirm.SetActive(false);
            // The coroutine handle is kept in crnSerif.
            crnSerif = StartCoroutine(BeginSerif());
            myCommonManager.ViewedTutorial(CommonFunction.TutorialCd.FirstBoot);
            ShowConfirmWindow("チュートリアルが始まりました。\r\n画面中央にいる女の子のお話を聞いて、\r\nゲームを進めてみましょう！");
            CommonManager.IsReadyPlay = true;
        }
        else
        {
            objConfirmControls.objSubWindow_Confirm.SetActive(false);
        }
    }

    /// <summary>
    /// ヘルプオブジェクトを破棄する
    /// </summary>
    private void DestoyHelpComponents()
    {
        DestoyHelpComponents(true);
    }

    /// <summary>
    /// ヘルプオブジェクトを破棄する
    /// </summary>
    /// <param name="isBreakPrefab"></param>
    private void DestoyHelpComponents(bool isBreakPrefab)
    {
        // isUnload becomes true only when at least one reference was cleared, so the costly
        // Resources.UnloadUnusedAssets call is skipped when there was nothing to release.
        bool isUnload = false;
        if (objHelpControls.objPrefab_Menu != null)
        {
            // Prefab assets are only dereferenced. Only the instances below are passed to Destroy.
            objHelpControls.objPrefab_Menu = null;
            isUnload = true;
        }
        if (objHelpControls.objPrefab_First != null)
        {
            objHelpControls.objPrefab_First = null;
            isUnload = true;
        }
        if (objHelpControls.objMenu != null)
        {
            Destroy(objHelpControls.objMenu);
            objHelpControls.objMenu = null;
            isUnload = true;
        }
        if (objHelpControls.objFirst != null)
        {
            Destroy(objHelpControls.objFirst);
            objHelpControls.objFirst = null;
            isUnload = true;
        }
        if (objHelpControls.objCommon != null)
        {
            Destroy(objHelpControls.objCommon);
            objHelpControls.objCommon = null;
            isUnload = true;
        }
        if (isUnload)
        {
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region オプション画面

    /// <summary>
    /// オプション画面を表示
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowOptionWindow()
    {
        yield return null;
        // Reuses the shared parent frame and sizes it to the options position object, in the same
        // way the help window does.
        CommonFunction.CopySize(objSubWindowControls.objSubWindowPos_Option, objSubWindowControls.objSubWindow_Parent);
        objOptionControls.objSubWindow_Option.SetActive(true);
        // Setting Slider.value and Toggle.isOn raises their change events. While this flag is true
        // the handlers below return at once, so loading the saved values does not change volumes
        // or effects a second time.
        isOptionDataSetting = true;
        objSubWindowControls.txtSubWindowTitle.text = "オプション";
        objOptionControls.slBgm.value = myCommonManager.myStatus.BgmVolume;
        objOptionControls.slEffect.value = myCommonManager.myStatus.SeVolume;
        // IsSkipEffect is stored as an int: 0 turns the toggle off and any other value turns it
        // on.
        if (myCommonManager.myStatus.IsSkipEffect == 0)
        {
            objOptionControls.tglEffect.isOn = false;
        }
        else
        {
            objOptionControls.tglEffect.isOn = true;
        }
        isOptionDataSetting = false;
        CommonManager.IsReadyDisplay = true;
    }

    /// <summary>
    /// オプション情報を保存
    /// </summary>
    private void SaveOption()
    {
        // Copies the slider and toggle values into the status, with the toggle written as 1 or 0,
        // and mirrors the toggle into the static flag. It then reapplies the home effects and
        // passes the status to UpdateData.
        myCommonManager.myStatus.BgmVolume = objOptionControls.slBgm.value;
        myCommonManager.myStatus.SeVolume = objOptionControls.slEffect.value;
        if (objOptionControls.tglEffect.isOn)
        {
            myCommonManager.myStatus.IsSkipEffect = 1;
            CommonManager.IsSkipEffect = true;
        }
        else
        {
            myCommonManager.myStatus.IsSkipEffect = 0;
            CommonManager.IsSkipEffect = false;
        }
        // Effects are reapplied before the save, so the home screen matches the stored setting
        // right away.
        SetHomeEffect();
        UpdateData(myCommonManager.myStatus);
    }

    /// <summary>
    /// ホーム画面のエフェクト設定切替
    /// </summary>
    private void SetHomeEffect()
    {
        // When effects are skipped, both the cloud particles and the fog are hidden; otherwise
        // both are shown.
        if (CommonManager.IsSkipEffect)
        {
            objCommonControls.pclCloud.SetActive(false);
            objCommonControls.objFog.SetActive(false);
        }
        else
        {
            objCommonControls.pclCloud.SetActive(true);
            objCommonControls.objFog.SetActive(true);
        }
    }

    /// <summary>
    /// オプション画面のボリュームスライダー操作でBGM調整
    /// </summary>
    public void OnOptionSlider_BgmVolumeChanged()
    {
        // The volume is applied live while the slider is dragged but is not stored here. It
        // reaches the status only through SaveOption.
        if (CommonManager.IsBusy)
        {
            return;
        }
        if (isOptionDataSetting)
        {
            return;
        }
        // Applies the slider value directly as the BGM manager's volume.
        myBgmManager.SetVolume(objOptionControls.slBgm.value);
    }
    /// <summary>
    /// オプション画面のボリュームスライダー操作で演出音再生
    /// </summary>
    public void OnOptionSlider_EffectVolumeChanged()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        if (isOptionDataSetting)
        {
            return;
        }
        myEffectManager.SetVolume(objOptionControls.slEffect.value);
    }
    /// <summary>
    /// オプション画面のエフェクトON・OFFトグルスイッチ操作演出音再生
    /// </summary>
    /// <param name="value"></param>
    public void OnOptionToggle_EffectChanged(bool value)
    {
        // Toggle events are also ignored while the options window is inactive. Only the static
        // flag and the visible effects change here; the stored int is written by SaveOption.
        if (!objOptionControls.objSubWindow_Option.activeSelf)
        {
            return;
        }
        if (CommonManager.IsBusy)
        {
            return;
        }
        if (isOptionDataSetting)
        {
            return;
        }
        // The handler reads the toggle's current isOn instead of the value argument.
        CommonManager.IsSkipEffect = objOptionControls.tglEffect.isOn;
        SetHomeEffect();
    }
    /// <summary>
    /// オプション画面のヘルプボタンを押下
    /// </summary>
    public void OnOption_HelpButtonClicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        PlaySE(CommonFunction.EffectNo.button, 1);
    }
    /// <summary>
    /// オプション画面のシェアボタンを押下
    /// </summary>
    public void OnOption_SnsButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        PlaySE(CommonFunction.EffectNo.button, 1);
        var now = CommonFunction.GetNowDate();
        // A current date whose year equals DateTime.MinValue's is taken to mean the time could not
        // be fetched, and sharing is refused with a message.
        if (now.Year == System.DateTime.MinValue.Year)
        {
            ShowConfirmWindow("ネットワークが見つからないため、\r\nシェア機能は使用できません。");
        }
        else
        {
            // Sharing is allowed when no earlier share is stored, or when its year, month or day
            // differs from today's.
            bool isEnable = false;
            var sharedDate = GetSharedDate();
            if (sharedDate.Year == System.DateTime.MinValue.Year)
            {
                isEnable = true;
            }
            else
            {
                // Compares calendar days, not elapsed hours. For example, a share at 23:50 allows
                // another at 00:10 the next day, while a share at 09:00 blocks all others until
                // midnight.
                if (sharedDate.Year != now.Year || sharedDate.Month != now.Month || sharedDate.Day != now.Day)
                {
                    isEnable = true;
                }
            }
            if (isEnable)
            {
                // Asks for confirmation first; a Yes in SnsShare mode starts SnsShareRoutine.
                ShowConfirmWindow(CommonFunction.ConfirmMode.SnsShare);
            }
            else
            {
                ShowConfirmWindow("シェア機能は1日に1回のみ\r\nご利用できます。");
            }
        }
    }

    IEnumerator SnsShareRoutine()
    {
        if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
        {
            yield return null;
        }
        // Holds both flags for the whole share so other confirmation dialogs wait;
        // SnsSharedRoutine releases them.
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;
        string streamAssetsImagePath = Application.streamingAssetsPath + "/srcimage.png";
        string JapaneseTitle = "メークインガール";
        string Body = "おいしい野菜とアイドルの卵を育てています!! #" + JapaneseTitle;
        // Adds 3 to the seed count and writes the record before the share sheet opens. The share
        // time is stored next, so the daily limit counts from this point whether or not the user
        // finishes sharing.
        myCommonManager.myStatus.Seed = myCommonManager.myStatus.Seed + 3;
        myDBManager.UpdateRecord(myCommonManager.myStatus);

        var nowDt = CommonFunction.GetNowDate();
        string strNowTime = nowDt.ToString("yyyy-MM-dd-HH-mm-ss");
        // GetSharedDate reads the same key. The format yyyy-MM-dd-HH-mm-ss is parsed back by
        // GetSavedDate.
        PlayerPrefs.SetString(CommonFunction.C_SaveKey_SnsDt, strNowTime);
        PlayerPrefs.Save();
        // Streaming assets are read through WWW because on Android they sit inside the package,
        // where plain file APIs cannot open them.
        WWW www = new WWW(streamAssetsImagePath);
        yield return www;
        // The image bytes are copied to the temporary cache so the share call gets an ordinary
        // file path.
        string imagePath = Application.temporaryCachePath + "/shareimage.png";
        System.IO.File.WriteAllBytes(imagePath, www.bytes);
        // Passes the message text, a store link and the copied image path to SocialConnector's
        // share call.
        SocialConnector.SocialConnector.Share(Body, "https://play.google.com/store/apps/details?id=com.lanvaro.TheMayQueenGirl", imagePath);

        // The rest of the flow runs in a separate coroutine after a short delay.
        StartCoroutine(SnsSharedRoutine());
    }

    IEnumerator SnsSharedRoutine()
    {
        // Waits one second, then refreshes the money display and resets the dialog.
        yield return new WaitForSeconds(1.0f);
        ChangedMoney();
        InitializeConfirmControls();
        // The flags are cleared before the reward message is requested, because
        // ShowConfirmWindowRoutine waits for both of them.
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
        PlaySE(CommonFunction.EffectNo.shop);
        ShowConfirmWindow("不思議なタネ3個を入手しました。");
    }

    private System.DateTime GetSharedDate()
    {
        // Returns DateTime.MinValue when no share time is stored.
        string strNowTime = PlayerPrefs.GetString(CommonFunction.C_SaveKey_SnsDt);
        if (string.IsNullOrEmpty(strNowTime))
        {
            return System.DateTime.MinValue;
        }
        var saveDt = GetSavedDate(strNowTime);
        // Any parsed result whose year equals MinValue's is returned as MinValue itself, so
        // callers can test the year alone.
        if (saveDt.Year == System.DateTime.MinValue.Year)
        {
            return System.DateTime.MinValue;
        }
        else
        {
            return saveDt;
        }
    }

    /// <summary>
    /// オプション画面のアプリケーションホームページボタン押下
    /// </summary>
    public void OnOption_HpButtonClicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        // The database manager is fetched on demand when it has not been set yet. With no settings
        // row or an empty URL, the button does nothing.
        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }
        RSETTING setting = myDBManager.SelectRSetting();
        // The company page opens only when a settings row exists and its CompanyUrl is not empty.
        if (setting != null)
        {
            if (!string.IsNullOrEmpty(setting.CompanyUrl))
            {
                OpenWebPage(setting.CompanyUrl);
            }
        }
    }
    /// <summary>
    /// オプション画面のアプリ一覧ボタン押下
    /// </summary>
    public void OnOption_AppListButtonClicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }
        RSETTING setting = myDBManager.SelectRSetting();
        if (setting == null)
        {
            return;
        }
        string url = string.Empty;
        // Only the Android list URL is read from the settings row.
        url = setting.AppListUrl_Android;
        if (!string.IsNullOrEmpty(url))
        {
            OpenWebPage(url);
        }
    }
    /// <summary>
    /// URLでWEBページを開く
    /// </summary>
    /// <param name="url"></param>
    void OpenWebPage(string url)
    {
        Application.OpenURL(url);
    }
    /// <summary>
    /// オプション画面のゲーム終了ボタン押下
    /// </summary>
    public void OnOption_QuitButtonClicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }
        // The options are saved before quitting, so the slider and toggle values are kept. The
        // status is also written at once: the quit dialog holds IsUpdatingData until the quit, so
        // SaveOption's own update would never run.
        SaveOption();
        myDBManager.UpdateRecord(myCommonManager.myStatus);
        PlaySE(CommonFunction.EffectNo.button);
        ShowConfirmWindow(CommonFunction.ConfirmMode.AppilicationQuit);
    }
    #endregion

    #region 共通（確認画面）

    /// <summary>
    /// 確認画面の表示
    /// </summary>
    public void ShowConfirmWindow(string msg)
    {
        // Message-only requests use MessageOnly mode, which shows just an OK button; the mode-only
        // overload passes an empty message.
        ShowConfirmWindow(CommonFunction.ConfirmMode.MessageOnly, msg);
    }
    public void ShowConfirmWindow(CommonFunction.ConfirmMode mode)
    {
        ShowConfirmWindow(mode, string.Empty);
    }
    public void ShowConfirmWindow(CommonFunction.ConfirmMode mode, string msg)
    {
        // Resetting the controls sets cMode to None, so the mode is assigned after the reset and
        // is what the coroutine reads. The window is shown at once, but its text and buttons are
        // filled in later by the coroutine.
        InitializeConfirmControls();
        objConfirmControls.objSubWindow_Confirm.SetActive(true);
        cMode = mode;
        StartCoroutine(ShowConfirmWindowRoutine(msg));
    }

    /// <summary>
    /// 確認画面の初期化
    /// </summary>
    public void InitializeConfirmControls()
    {
        // Resets only the controls and cMode; callers clear IsBusy and IsUpdatingData themselves.
        cMode = CommonFunction.ConfirmMode.None;
        objConfirmControls.objSubWindow_Confirm.SetActive(false);
        objConfirmControls.objSubWindow_ConfirmSub.SetActive(false);
        objConfirmControls.objMessageWindow.SetActive(false);
        objConfirmControls.btnYes.gameObject.SetActive(false);
        objConfirmControls.btnNo.gameObject.SetActive(false);
        objConfirmControls.btnOk.gameObject.SetActive(false);
        objConfirmControls.txtMessage.text = string.Empty;
    }
    IEnumerator ShowConfirmWindowRoutine(string msg)
    {
        // Waits while another dialog or data update holds either flag, then claims both. They stay
        // set until a button handler releases them.
        while (CommonManager.IsBusy)
        {
            yield return null;
        }
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }
        // Buttons are made clickable again because the Hiryo and Sale cases disable Yes and No
        // while their work runs.
        objConfirmControls.btnYes.interactable = true;
        objConfirmControls.btnNo.interactable = true;
        objConfirmControls.btnOk.interactable = true;
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        // Chooses a single OK button or a Yes and No pair. Modes not listed below get Yes and No,
        // with the text left empty by the reset.
        bool isOkOnly = false;
        switch (cMode)
        {
            case CommonFunction.ConfirmMode.AppilicationQuit:
                objConfirmControls.txtMessage.text = "ゲームをおわりますか？";
                break;
            case CommonFunction.ConfirmMode.MessageOnly:
                objConfirmControls.txtMessage.text = msg;
                isOkOnly = true;
                break;
            case CommonFunction.ConfirmMode.Live:
                objConfirmControls.txtMessage.text = "ライブをしますか？";
                break;
            case CommonFunction.ConfirmMode.AlreadySeed:
                objConfirmControls.txtMessage.text = "育てているタネがあります。\r\n新しいタネを植えますか？\r\n※育てているタネは破棄されます。";
                break;
            case CommonFunction.ConfirmMode.Hiryo:
                objConfirmControls.txtMessage.text = "アイテムを消費して\r\n肥料を作りますか？";
                break;
            case CommonFunction.ConfirmMode.Sale:
                objConfirmControls.txtMessage.text = "アイテムを出荷しますか？";
                break;
            case CommonFunction.ConfirmMode.UseVoiceItem:
                objConfirmControls.txtMessage.text = "歌唱力の染料を使いますか？";
                break;
            case CommonFunction.ConfirmMode.UseVisualItem:
                objConfirmControls.txtMessage.text = "ビジュアルの染料を使いますか？";
                break;
            case CommonFunction.ConfirmMode.UseDanceItem:
                objConfirmControls.txtMessage.text = "ダンスの染料を使いますか？";
                break;
            case CommonFunction.ConfirmMode.StatusUp:
                objConfirmControls.txtMessage.text = msg;
                break;
            case CommonFunction.ConfirmMode.GrowPlusItem:
                // For the three item modes, the caller's message is appended after the fixed
                // question.
                objConfirmControls.txtMessage.text = "愛情玉手箱を使いますか？" + msg;
                break;
            case CommonFunction.ConfirmMode.GrowUpItem:
                objConfirmControls.txtMessage.text = "栄養玉手箱を使いますか？" + msg;
                break;
            case CommonFunction.ConfirmMode.PriceUpItem:
                objConfirmControls.txtMessage.text = "プレミアム玉手箱を使いますか？" + msg;
                break;
            case CommonFunction.ConfirmMode.SnsShare:
                objConfirmControls.txtMessage.text = "SNSでシェアをして頂いた方へ、\r\nお礼として不思議なタネを3個お贈り致します。\r\n※各種SNSのアカウントとアプリが必要です。\r\nアプリケーションを開きますか？";
                break;
            case CommonFunction.ConfirmMode.GrowSeed_1:
                objConfirmControls.txtMessage.text = "不思議なタネを1個消費して、\r\n作物の成長をうながしますか？";
                break;
            case CommonFunction.ConfirmMode.GrowSeed_2:
                objConfirmControls.txtMessage.text = "不思議なタネを2個消費して、\r\n作物の成長をうながしますか？";
                break;
            case CommonFunction.ConfirmMode.GrowSeed_3:
                objConfirmControls.txtMessage.text = "不思議なタネを3個消費して、\r\n作物の成長をうながしますか？";
                break;
            case CommonFunction.ConfirmMode.GrowSeed_4:
                // The GrowSeed_4 text mentions the seed cost only once the Serif4 tutorial has
                // been viewed.
                if (myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif4))
                {
                    objConfirmControls.txtMessage.text = "不思議なタネを4個消費して、\r\n作物の成長をうながしますか？";
                }
                else
                {
                    objConfirmControls.txtMessage.text = "作物の成長をうながしますか？";
                }
                break;
            case CommonFunction.ConfirmMode.RankUp:
                objConfirmControls.txtMessage.text = "新しいステージレベルが\r\n解放されました！";
                isOkOnly = true;
                break;
            case CommonFunction.ConfirmMode.ReviewQuestion:
                objConfirmControls.txtMessage.text = "メークインガールをプレイして頂き、\r\n誠にありがとうございます！\r\nゲームは楽しんで頂けていますか？";
                break;
            case CommonFunction.ConfirmMode.DoReview:
                objConfirmControls.txtMessage.text = "ありがとうございます！\r\n励みにさせて頂きますので、\r\nレビューをして頂けないでしょうか？";
                break;
            case CommonFunction.ConfirmMode.DoReport:
                objConfirmControls.txtMessage.text = "より良いゲームにしたいと\r\n考えておりますので、\r\nご意見をお聞かせ頂けませんか？";
                break;
            case CommonFunction.ConfirmMode.MovieAd:
                objConfirmControls.txtMessage.text = "動画広告を視聴すると、\r\n不思議なタネが１個入手できます。\r\n視聴可能な動画を確認しています？";
                // There are three outcomes. If an ad is ready, Yes and No are shown. If ads are
                // unsupported, only OK is shown and the mode stays MovieAd, so OK grants the bonus
                // directly.
                bool isReady = UnityEngine.Advertisements.Advertisement.IsReady(CommonFunction.PlacementId);
                if (isReady)
                {
                    objConfirmControls.txtMessage.text = "動画広告を視聴すると、\r\n不思議なタネが１個入手できます。\r\n視聴しますか？";
                }
                else if (!UnityEngine.Advertisements.Advertisement.isSupported)
                {
                    objConfirmControls.txtMessage.text = "ご利用の端末では広告会社側で\r\n動画広告のサポートが終了した為、\r\nOKボタン押下後に\r\n魔法のリンゴ１個をお贈り致します。";
                    isOkOnly = true;
                }
                else
                {
                    objConfirmControls.txtMessage.text = "動画広告を視聴すると、\r\n不思議なタネが１個入手できます。\r\n再生の準備が完了していないか、\r\n視聴可能な動画広告がありません。";
                    // Otherwise the mode switches to ShowAds_Failed, so OK only closes the dialog.
                    cMode = CommonFunction.ConfirmMode.ShowAds_Failed;
                    isOkOnly = true;
                }
                break;
            default:
                break;
        }
        // Only the chosen buttons are turned on; the reset has hidden all three.
        if (isOkOnly)
        {
            objConfirmControls.btnOk.gameObject.SetActive(true);
        }
        else
        {
            objConfirmControls.btnYes.gameObject.SetActive(true);
            objConfirmControls.btnNo.gameObject.SetActive(true);
        }
        // The message window and both sub-window layers are turned on last, after the text and
        // buttons are set.
        objConfirmControls.objMessageWindow.SetActive(true);
        objConfirmControls.objSubWindow_ConfirmSub.SetActive(true);
        objConfirmControls.objSubWindow_Confirm.SetActive(true);
    }

    /// <summary>
    /// 確認画面のOKボタン押下
    /// </summary>
    public void OnConfirm_OkButton_Clicked()
    {
        // OK and Yes share one dispatcher; forOK changes only the closing sound for modes that
        // fall through.
        ConfirmButton_ValidClicked(true);
    }
    /// <summary>
    /// 確認画面のYesボタン押下
    /// </summary>
    public void OnConfirm_YesButton_Clicked()
    {
        ConfirmButton_ValidClicked(false);
    }
    /// <summary>
    /// 確認画面のNoボタン押下
    /// </summary>
    public void OnConfirm_NoButton_Clicked()
    {
        // For ReviewQuestion, the flags are released before DoReport is requested so its routine
        // is not blocked. Every other mode plays the cancel sound and closes.
        if (cMode == CommonFunction.ConfirmMode.ReviewQuestion)
        {
            CommonManager.IsBusy = false;
            CommonManager.IsUpdatingData = false;
            PlaySE(CommonFunction.EffectNo.button, 1);
            ShowConfirmWindow(CommonFunction.ConfirmMode.DoReport);
        }
        else
        {
            PlaySE(CommonFunction.EffectNo.cancel, 1);
            InitializeConfirmControls();
            CommonManager.IsUpdatingData = false;
            CommonManager.IsBusy = false;
        }
    }

    /// <summary>
    /// 確認画面にてボタン押下
    /// </summary>
    /// <param name="forOK">OKボタン押下時はTrue</param>
    void ConfirmButton_ValidClicked(bool forOK)
    {
        // playseCd is used only by modes that break out of the switch; cases that return handle
        // their own sound and cleanup. For example, Yes on GrowSeed_2 gives 2, starts
        // DoGrowSeed(2), plays the button sound, then closes.
        int playseCd = 1; //0=なし/1=Cancel/2=Button
        if (!forOK)
        {
            playseCd = 2;
        }
        switch (cMode)
        {
            // Releases only IsBusy and hands control to the ApplicationQuit action mode.
            // IsUpdatingData stays set, so no other dialog can open.
            case CommonFunction.ConfirmMode.AppilicationQuit:
                CommonManager.IsBusy = false;
                CommonManager.NowActionMode = CommonFunction.ActionMode.ApplicationQuit;
                return;
            case CommonFunction.ConfirmMode.Live:
                // When money is below the stage's cost, a message dialog replaces this one. For
                // example, money 80 and cost 100 is refused, while money 150 goes on and leaves
                // 50.
                long liveCost = GetLiveCost(objLiveControls.StageNo);
                if (myCommonManager.myStatus.Money < liveCost)
                {
                    CommonManager.IsBusy = false;
                    CommonManager.IsUpdatingData = false;
                    PlaySE(CommonFunction.EffectNo.button, 1);
                    ShowConfirmWindow("オルが足りません。");
                    return;
                }

                //時間の保存
                if (CommonManager.myRealTime.Year != System.DateTime.MinValue.Year)
                {
                    // The leaving time is stored in the same text format as the share time, and
                    // the farm state is saved. This is done only when the real time is known,
                    // meaning its year is not MinValue's.
                    string now = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
                    PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, now);
                    PlayerPrefs.Save();
                    SaveFarmState();
                }

                // The stage number and rehearsal choice are copied to static fields, which keep
                // their values across the scene change.
                CommonManager.LiveStageNo = objLiveControls.StageNo;
                CommonManager.IsRihearsalMode = objLiveControls.tglRehearsal.isOn;

                // Money is deducted and saved before the scene change. IsBusy stays set while the
                // scene switches.
                myCommonManager.myStatus.Money = myCommonManager.myStatus.Money - liveCost;
                myDBManager.UpdateRecord(myCommonManager.myStatus);
                myBgmManager.Stop();
                CommonManager.IsUpdatingData = false;
                PlaySE(CommonFunction.EffectNo.kettei, 1);
                ChangeScene(CommonFunction.C_SceneName_Home, CommonFunction.C_SceneName_Live);
                return;
            case CommonFunction.ConfirmMode.AlreadySeed:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(PutNewSeed());
                return;
            case CommonFunction.ConfirmMode.Hiryo:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                // Unlike the other cases, the dialog stays open, showing a progress message with
                // Yes and No disabled while the routine runs.
                objConfirmControls.txtMessage.text = "肥料を作っています…";
                objConfirmControls.btnYes.interactable = false;
                objConfirmControls.btnNo.interactable = false;
                StartCoroutine(ToHiryoRoutine());
                return;
            case CommonFunction.ConfirmMode.Sale:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                objConfirmControls.txtMessage.text = "出荷しています…";
                objConfirmControls.btnYes.interactable = false;
                objConfirmControls.btnNo.interactable = false;
                StartCoroutine(ToSaleRoutine());
                return;
            case CommonFunction.ConfirmMode.UseVoiceItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                // The argument 1, 2 or 3 selects the stat for the voice, visual or dance dye mode.
                StartCoroutine(DoSeedStatusUp(1));
                return;
            case CommonFunction.ConfirmMode.UseVisualItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoSeedStatusUp(2));
                return;
            case CommonFunction.ConfirmMode.UseDanceItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoSeedStatusUp(3));
                return;
            case CommonFunction.ConfirmMode.StatusUp:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoStatusUp());
                return;
            case CommonFunction.ConfirmMode.GrowPlusItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoUseItem((int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst));
                return;
            case CommonFunction.ConfirmMode.GrowUpItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoUseItem((int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst));
                return;
            case CommonFunction.ConfirmMode.PriceUpItem:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoUseItem((int)CommonFunction.ItemCdEnum.PriceUp_Inst));
                return;
            case CommonFunction.ConfirmMode.SnsShare:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(SnsShareRoutine());
                return;
            case CommonFunction.ConfirmMode.GrowSeed_1:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoGrowSeed(1));
                break;
            case CommonFunction.ConfirmMode.GrowSeed_2:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoGrowSeed(2));
                break;
            case CommonFunction.ConfirmMode.GrowSeed_3:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoGrowSeed(3));
                break;
            case CommonFunction.ConfirmMode.GrowSeed_4:
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                StartCoroutine(DoGrowSeed(4));
                break;
            case CommonFunction.ConfirmMode.RankUp:
                // At StoryNo 3, a rank-up chains into the review question; at any other story
                // number it falls through and closes.
                if (myCommonManager.myStatus.StoryNo == 3)
                {
                    CommonManager.IsBusy = false;
                    CommonManager.IsUpdatingData = false;
                    PlaySE(CommonFunction.EffectNo.button, 1);
                    ShowConfirmWindow(CommonFunction.ConfirmMode.ReviewQuestion);
                    return;
                }
                break;
            case CommonFunction.ConfirmMode.ReviewQuestion:
                CommonManager.IsBusy = false;
                CommonManager.IsUpdatingData = false;
                PlaySE(CommonFunction.EffectNo.button, 1);
                ShowConfirmWindow(CommonFunction.ConfirmMode.DoReview);
                return;
            case CommonFunction.ConfirmMode.DoReview:
                // Closes the dialog and releases the flags before opening the store review page.
                InitializeConfirmControls();
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                //レビュー
                Application.OpenURL("market://details?id=com.lanvaro.TheMayQueenGirl");
                return;
            case CommonFunction.ConfirmMode.DoReport:
                InitializeConfirmControls();
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                OpenWebPage("http://feedback.example/");
                return;
            case CommonFunction.ConfirmMode.MovieAd:
                // When ads are supported, ShowAds takes over and this dialog is not closed here.
                // Otherwise the dialog closes and GetAdsBonus(true) grants the replacement reward.
                if (UnityEngine.Advertisements.Advertisement.isSupported)
                {
                    ShowAds();
                }
                else
                {
                    InitializeConfirmControls();
                    CommonManager.IsUpdatingData = false;
                    CommonManager.IsBusy = false;
                    StartCoroutine(GetAdsBonus(true));
                }
                return;
            case CommonFunction.ConfirmMode.ShowAds_Failed:
                // Forces the cancel sound for the failed-ad notice.
                playseCd = 1;
                break;
            default:
                break;
        }
        // Plays the closing sound, then closes the dialog and releases both flags for every mode
        // that reached this point.
        switch (playseCd)
        {
            case 1:
                PlaySE(CommonFunction.EffectNo.cancel);
                break;
            case 2:
                PlaySE(CommonFunction.EffectNo.button);
                break;
            default:
                break;
        }
        InitializeConfirmControls();
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
    }

    #endregion

    #region アイテムリスト

    /// <summary>
    /// アイテムリストの情報設定と表示
    /// </summary>
    IEnumerator SetAndDisplayItemListData(ItemListShowMode mode, ItemListDisplayMode dispMode, ItemListOrderMode orderMode,
        int ctrlCount, bool isPlaySe)
    {
        // The loading indicator is turned on first, and the coroutine waits one frame so it can
        // appear before the list is rebuilt.
        objItemListControls.objLoading.SetActive(true);
        if (isPlaySe)
        {
            PlaySE(CommonFunction.EffectNo.button, 1);
        }
        // The new show mode is recorded only after the frame wait.
        yield return null;
        objItemListControls.showMode = mode;

        // All tab buttons in the group are switched off, then the one matching the mode is
        // switched on. Modes outside both groups leave the buttons unchanged.
        switch (mode)
        {
            case ItemListShowMode.Costume:
            case ItemListShowMode.Seed:
            case ItemListShowMode.Yasai:
            case ItemListShowMode.Item:
                objHomeControls.btnCostume.SetNonActive();
                objHomeControls.btnSeed.SetNonActive();
                objHomeControls.btnYasai.SetNonActive();
                objHomeControls.btnItem.SetNonActive();
                if (mode == ItemListShowMode.Costume)
                {
                    objHomeControls.btnCostume.SetActive();
                }
                if (mode == ItemListShowMode.Seed)
                {
                    objHomeControls.btnSeed.SetActive();
                }
                if (mode == ItemListShowMode.Yasai)
                {
                    objHomeControls.btnYasai.SetActive();
                }
                if (mode == ItemListShowMode.Item)
                {
                    objHomeControls.btnItem.SetActive();
                }
                break;
            case ItemListShowMode.Library_Seed:
            case ItemListShowMode.Library_Yasai:
            case ItemListShowMode.Library_Item:
            case ItemListShowMode.Library_Wig:
            case ItemListShowMode.Library_Eye:
            case ItemListShowMode.Library_Wear:
            case ItemListShowMode.Library_Bottoms:
            case ItemListShowMode.Library_Shoes:
                objLibraryControls.btnWig.SetNonActive();
                objLibraryControls.btnEye.SetNonActive();
                objLibraryControls.btnWear.SetNonActive();
                objLibraryControls.btnBottoms.SetNonActive();
                objLibraryControls.btnShoes.SetNonActive();
                objLibraryControls.btnSeed.SetNonActive();
                objLibraryControls.btnYasai.SetNonActive();
                objLibraryControls.btnOther.SetNonActive();
                if (mode == ItemListShowMode.Library_Wig)
                {
                    objLibraryControls.btnWig.SetActive();
                }
                if (mode == ItemListShowMode.Library_Eye)
                {
                    objLibraryControls.btnEye.SetActive();
                }
                if (mode == ItemListShowMode.Library_Wear)
                {
                    objLibraryControls.btnWear.SetActive();
                }
                if (mode == ItemListShowMode.Library_Bottoms)
                {
                    objLibraryControls.btnBottoms.SetActive();
                }
                if (mode == ItemListShowMode.Library_Shoes)
                {
                    objLibraryControls.btnShoes.SetActive();
                }
                if (mode == ItemListShowMode.Library_Seed)
                {
                    objLibraryControls.btnSeed.SetActive();
                }
                if (mode == ItemListShowMode.Library_Yasai)
                {
                    objLibraryControls.btnYasai.SetActive();
                }
                if (mode == ItemListShowMode.Library_Item)
                {
                    objLibraryControls.btnOther.SetActive();
                }
                break;
        }

        // The window is cleared before rows are enabled and data is loaded.
        ClearItemListWindow();
        // ctrlCount is split evenly across the two line arrays and capped at each array's length.
        // For example, 10 or 11 gives 5 rows in each array; if objItemLines1 holds only 4, only 4
        // of its rows turn on.
        int releaseCount = ctrlCount / 2;
        for (int i = 0; i < releaseCount; i++)
        {
            if (i < objItemListControls.objItemLines1.Length)
            {
                objItemListControls.objItemLines1[i].SetActive(true);
            }
            if (i < objItemListControls.objItemLines2.Length)
            {
                objItemListControls.objItemLines2[i].SetActive(true);
            }
        }
        //コンテンツ情報設定処理を同期する
        isProcessing_SetItemListDatas = true;
        // Polls every 0.01 s until SetItemListDatas clears the flag, so the first page below is
        // drawn from filled data.
        StartCoroutine(SetItemListDatas(mode));
        while (isProcessing_SetItemListDatas)
        {
            yield return new WaitForSeconds(0.01f);
        }

        // The page is reset to 1 and the first page is drawn from itemList1 using the given
        // display and order modes.
        objItemListControls.nowPage = 1;
        //表示モードの指定
        ShowItemListData_OnePage(ctrlCount, objItemListControls.itemList1, dispMode, orderMode);
        objItemListControls.objLoading.SetActive(false);
        // Clears the processing flag for this whole load after the indicator is hidden.
        isProcessing_SetAndDisplayItemListData = false;
    }

    #endregion

}
