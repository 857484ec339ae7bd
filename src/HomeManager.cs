/*
 * Drives the home (farm) screen of a Unity game. On startup it loads the player's status,
 * equipped, in-use and held items and tutorial progress from the database into the shared
 * CommonManager, computes derived stats, shows the character and currency counts, and opens the
 * farm panel. All sub-panels are closed through one reset routine that also clears drag, tween,
 * selection and tutorial state, and the bottom button bar opens panels unless a shared busy flag
 * is set. Pausing stores a quit timestamp in PlayerPrefs and saves the farm; a coroutine waits for
 * readiness and a real clock, reads that timestamp back and recomputes farm growth. Bulk item
 * deletion runs as a coroutine that spreads its database work over frames in batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// TOP画面制御クラス
/// </summary>
public partial class HomeManager : ManagerBase
{
    #region メンバー変数

    /// <summary>
    /// 共通部品
    /// </summary>
    public CommonControl objCommonControls = null;

    /// <summary>
    /// サブパネル共通部品制御
    /// </summary>
    public SubWindowControl objSubWindowControls = null;

    /// <summary>
    /// 畑部品制御
    /// </summary>
    public FarmControl objFarmControls = null;

    /// <summary>
    /// ホーム部品制御
    /// </summary>
    public HomeControl objHomeControls = null;

    /// <summary>
    /// 種部品制御
    /// </summary>
    public SeedControl objSeedControls = null;

    /// <summary>
    /// 肥料部品制御
    /// </summary>
    public HiryoControl objHiryoControls = null;

    /// <summary>
    /// 出荷部品制御
    /// </summary>
    public SaleControl objSaleControls = null;

    /// <summary>
    /// 設定部品制御
    /// </summary>
    public OptionControl objOptionControls = null;

    /// <summary>
    /// 図鑑部品制御
    /// </summary>
    public LibraryControl objLibraryControls = null;

    /// <summary>
    /// マイ郵便受け部品制御
    /// </summary>
    public LiveControl objLiveControls = null;

    /// <summary>
    /// 育成ボード部品
    /// </summary>
    public GrowControl objGrowControls = null;

    /// <summary>
    /// ヘルプ部品
    /// </summary>
    public HelpControl objHelpControls = null;

    /// <summary>
    /// 確認パネル部品
    /// </summary>
    public ConfirmControl objConfirmControls = null;

    /// <summary>
    /// アイテムリストパネル部品
    /// </summary>
    public ItemListControl objItemListControls = null;

    /// <summary>
    /// 背景処理Coroutineオブジェクト
    /// </summary>
    private Coroutine crtnAutoSum = null;

    /// <summary>
    /// 育成ボード開始済みフラグ
    /// </summary>
    bool isStartedGrowTimer = false;

    /// <summary>
    /// データ削除処理中フラグ
    /// </summary>
    bool isProcessingDeleteDatas = false; 

    /// <summary>
    /// 愛情玉手箱使用状態本文
    /// </summary>
    const string UsingFormat1 = "愛情玉手箱\r\nあと{0}:{1}";

    /// <summary>
    /// 栄養玉手箱使用状態本文
    /// </summary>
    const string UsingFormat2 = "栄養玉手箱\r\nあと{0}:{1}";

    /// <summary>
    /// プレミアム玉手箱使用状態本文
    /// </summary>
    const string UsingFormat3 = "プレミアム玉手箱\r\nあと{0}:{1}";

    /// <summary>
    /// 選択中の種
    /// </summary>
    private SeedItem tmpSeedItem = null;

    /// <summary>
    /// 選択中のアイテム
    /// </summary>
    private TITEM tmpTItem = null;

    /// <summary>
    /// 変化後の値
    /// </summary>
    private float afterVal = 0f;

    /// <summary>
    /// ステータス上昇モード区分
    /// </summary>
    private int statusUpModeKbn = 0;

    /// <summary>
    /// ステータス上昇表示オブジェクト
    /// </summary>
    private LiveCounter stsUpObj = null;

    /// <summary>
    /// 出荷金額
    /// </summary>
    private long salePrice = 0;

    /// <summary>
    /// 設定データ反映中フラグ
    /// </summary>
    private bool isOptionDataSetting = false;

    /// <summary>
    /// 確認パネルのモード
    /// </summary>
    private CommonFunction.ConfirmMode cMode;

    /// <summary>
    /// アイテムリスト設定・表示処理中フラグ
    /// </summary>
    private bool isProcessing_SetAndDisplayItemListData = false;

    /// <summary>
    /// アイテムリスト設定処理中フラグ
    /// </summary>
    private bool isProcessing_SetItemListDatas = false;

    /// <summary>
    /// 選択中のアイテム情報
    /// </summary>
    private HomeItem selectionItem = null;

    /// <summary>
    /// セリフ処理Coroutineオブジェクト
    /// </summary>
    private Coroutine crnSerif = null;

    /// <summary>
    /// セリフ本文
    /// </summary>
    private string serifMsg = null;

    /// <summary>
    /// 広告処理Coroutineオブジェクト
    /// </summary>
    private Coroutine crtnAds = null;

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    private static HomeManager main = null;

    /// <summary>
    /// システム情報の種類（SetInformationStateで使用）
    /// </summary>
    private const int Information_Hiryo = 1;
    private const int Information_Yasai = 2;
    private const int Information_Bonus = 3;

    #endregion

    /// <summary>
    /// アプリ最終操作日
    /// </summary>
    public DateTime OutDate { get; set; }

    /// <summary>
    /// ドラッグ中の種
    /// </summary>
    public GameObject objDraggingSeed { get; set; }

    #region 初期化処理

    /// <summary>
    /// Runs before any Start, so GetInstance returns this object from then on; if a second instance
    /// ever woke up, it would replace the stored reference.
    /// </summary>
    void Awake()
    {
        this.AwakeBase();
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first for the 30
        // fps cap to apply.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        main = this;

    }

    // Use this for initialization
    void Start()
    {
        this.StartBase();
        Resources.UnloadUnusedAssets();
        PlayBGM(CommonFunction.BgmNo.home);
        // Must be assigned before HideAllWindows and SetInitialData below, which both read it.
        myCommonManager = CommonManager.GetInstance();
        HideAllWindows();

        // HideAllWindows ends by disabling every bottom-bar button, so the bar is switched back on
        // right after it.
        SetButtonBarEnable(true);

        //ステータスの参照渡し
        SetInitialData();

        //エフェクトの表示
        SetHomeEffect();

        bool beginTutorial = false;

        // The first-boot check is read before the farm panel opens and loading ends, and it picks
        // between the intro window and the normal dialogue below.
        if (!myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.FirstBoot))
        {
            beginTutorial = true;
        }

        //畑部品を表示する
        ShowFarmWindow(true);
        // Clearing the busy flag lets OnButtonBar_Clicked accept presses from this point on.
        CommonManager.IsBusy = false;
        myCommonManager.EndLoad(true);
        //広告の事前ロード/初期化実行する
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

        //初回起動の場合
        if (beginTutorial)
        {
            //初訪チュートリアルを表示する

            ShowFirstWindow();
        }
        else
        {
            // Only set on the non-tutorial path; OnApplicationBegin keeps polling this flag each
            // second until it becomes true, so on first boot the recount waits.
            CommonManager.IsReadyPlay = true;

            //セリフ開始
            crnSerif = this.StartCoroutine(this.BeginSerif());
        }
        // Set last, after the screen is built; OnApplicationPause turns it off when the app goes
        // to the background and back on when it resumes.
        CommonManager.IsBeginAutoSum = true;
    }

    /// <summary>
    /// 初期データの設定を行う
    /// </summary>
    private void SetInitialData()
    {
        //状態モードの初期化
        CommonManager.PrevActionMode = CommonFunction.ActionMode.Farm;
        // Previous and current mode both start as Farm, matching the farm panel that Start opens.
        CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;

        //自身の参照を設定
        myCommonManager.SetHomeManager(this);

        //ユーザー状態を取得
        myCommonManager.myStatus = myDBManager.SelectEStatus();

        //ユーザー状態（モード）を取得
        myCommonManager.myTStatus = new TSTATUS();

        //ステータスに使用中データを反映
        SetUsingItem();

        // Equipment and tutorial loads write into the TSTATUS created just above, so they must
        // follow it; RecalcStatus then loads held items, which SetBoxImage searches, so that order
        // must stay.
        this.SetEquipItems();
        this.SetTutorialState();

        //ユーザー状態を計算
        RecalcStatus();

        //収穫箱を出す
        SetBoxImage();

        //キャラクター吹き出し
        //吹き出しを非表示にする
        objCommonControls.objSerif.SetActive(false);
        //テキストを空白化
        objCommonControls.txtSerif.text = string.Empty;

        //ユーザー状態から計算したキャラクター表示
        ShowCharacter(gameObject.transform, objFarmControls.tranChara.position, 300, 0.45f);

        //キャラクター名
        objCommonControls.txtCharaName.text = myCommonManager.myStatus.CharaName;

        //現金の表示
        ChangedMoney();

        //お知らせ情報の取得
        InitializeInformation();
    }
    /// <summary>
    /// 装備取得
    /// </summary>
    private void SetEquipItems() 
    {
        // All twelve slots are cleared first so a slot emptied since the last call cannot keep its
        // old record.
        myCommonManager.myTStatus.recEquipR1 = null;
        myCommonManager.myTStatus.recEquipR2 = null;
        myCommonManager.myTStatus.recEquipR3 = null;
        myCommonManager.myTStatus.recEquipR4 = null;
        myCommonManager.myTStatus.recEquipR5 = null;
        myCommonManager.myTStatus.recEquipR6 = null;

        myCommonManager.myTStatus.recEquipE1 = null;
        myCommonManager.myTStatus.recEquipE2 = null;
        myCommonManager.myTStatus.recEquipE3 = null;
        myCommonManager.myTStatus.recEquipE4 = null;
        myCommonManager.myTStatus.recEquipE5 = null;
        myCommonManager.myTStatus.recEquipE6 = null;

        // Only non-zero codes are queried, because 0 marks an empty slot; with ItemCd1 = 5 and the
        // rest 0, the list is just [5].
        List<int> itemCds = new List<int>();
        if (myCommonManager.myStatus.ItemCd1 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd1);
        if (myCommonManager.myStatus.ItemCd2 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd2);
        if (myCommonManager.myStatus.ItemCd3 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd3);
        if (myCommonManager.myStatus.ItemCd4 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd4);
        if (myCommonManager.myStatus.ItemCd5 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd5);
        if (myCommonManager.myStatus.ItemCd6 != 0) itemCds.Add(myCommonManager.myStatus.ItemCd6);

        // With nothing equipped, both queries are skipped and every slot falls through to an empty
        // record below.
        if (itemCds.Count > 0)
        {
            // One WHERE clause built from the collected codes serves both the R and E item
            // queries.
            string strWhere = CommonFunction.CreateSql_Where(itemCds, "ItemCd");
            List<RITEM> recRItems = myDBManager.SelectRItemList(strWhere);
            if (recRItems != null && recRItems.Count > 0)
            {
                // List.Find returns null when no fetched row has the slot's code, which is the
                // case for empty slots whose code is 0.
                myCommonManager.myTStatus.recEquipR1 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd1);
                myCommonManager.myTStatus.recEquipR2 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd2);
                myCommonManager.myTStatus.recEquipR3 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd3);
                myCommonManager.myTStatus.recEquipR4 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd4);
                myCommonManager.myTStatus.recEquipR5 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd5);
                myCommonManager.myTStatus.recEquipR6 = recRItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd6);
            }
            List<EITEM> recEItems = myDBManager.SelectEItemList(strWhere, "ItemCd");
            if (recEItems != null && recEItems.Count > 0)
            {
                myCommonManager.myTStatus.recEquipE1 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd1);
                myCommonManager.myTStatus.recEquipE2 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd2);
                myCommonManager.myTStatus.recEquipE3 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd3);
                myCommonManager.myTStatus.recEquipE4 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd4);
                myCommonManager.myTStatus.recEquipE5 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd5);
                myCommonManager.myTStatus.recEquipE6 = recEItems.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd6);
            }
        }
        // After these lines no slot is ever null: a missing record becomes a default instance, so
        // readers of the twelve slots need no null check.
        if (myCommonManager.myTStatus.recEquipR1 == null) { myCommonManager.myTStatus.recEquipR1 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipR2 == null) { myCommonManager.myTStatus.recEquipR2 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipR3 == null) { myCommonManager.myTStatus.recEquipR3 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipR4 == null) { myCommonManager.myTStatus.recEquipR4 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipR5 == null) { myCommonManager.myTStatus.recEquipR5 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipR6 == null) { myCommonManager.myTStatus.recEquipR6 = new RITEM(); }
        if (myCommonManager.myTStatus.recEquipE1 == null) { myCommonManager.myTStatus.recEquipE1 = new EITEM(); }
        if (myCommonManager.myTStatus.recEquipE2 == null) { myCommonManager.myTStatus.recEquipE2 = new EITEM(); }
        if (myCommonManager.myTStatus.recEquipE3 == null) { myCommonManager.myTStatus.recEquipE3 = new EITEM(); }
        if (myCommonManager.myTStatus.recEquipE4 == null) { myCommonManager.myTStatus.recEquipE4 = new EITEM(); }
        if (myCommonManager.myTStatus.recEquipE5 == null) { myCommonManager.myTStatus.recEquipE5 = new EITEM(); }
        if (myCommonManager.myTStatus.recEquipE6 == null) { myCommonManager.myTStatus.recEquipE6 = new EITEM(); }
    }

    /// <summary>
    /// 使用中アイテムを参照渡し
    /// </summary>
    private void SetUsingItem()
    {
        // Only these three in-use item codes are loaded into the usage list.
        List<int> using_itemNos = new List<int>();
        using_itemNos.Add((int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst);
        using_itemNos.Add((int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst);
        using_itemNos.Add((int)CommonFunction.ItemCdEnum.PriceUp_Inst);
        //使用中アイテムを参照渡し
        string strWhere = CommonFunction.CreateSql_Where(using_itemNos, "ItemCd");
        myCommonManager.myTStatus.usingItem = myDBManager.SelectEUsingList(strWhere);

        //null禁止
        if (myCommonManager.myTStatus.usingItem == null)
        {
            // An empty list replaces a null result so callers can iterate or search usingItem
            // without a null check.
            myCommonManager.myTStatus.usingItem = new List<EUSING>();
        }
    }

    /// <summary>
    /// チュートリアル進行度を取得
    /// </summary>
    private void SetTutorialState()
    {
        myCommonManager.myTStatus.tutorialState = myDBManager.SelectETutorial();

        //null禁止
        if (myCommonManager.myTStatus.tutorialState == null)
        {
            // A default record stands in when no tutorial row exists, so tutorialState is never
            // null after this call.
            myCommonManager.myTStatus.tutorialState = new ETUTORIAL();
        }
    }

    /// <summary>
    /// 全てのサブウィンドウを非表示にする
    /// </summary>
    private void HideAllWindows()
    {
        // The asset unload is only run when the item list panel was open, since that is when
        // closing a panel can leave loaded assets unreferenced.
        if (objSubWindowControls.objSubWindow_ItemList.activeInHierarchy)
        {
            //未使用リソースを解放する
            Resources.UnloadUnusedAssets();
        }
        objSubWindowControls.objSubWindow_ItemList.SetActive(false);
        //選択中のアイテム情報を破棄
        selectionItem = null;

        objSubWindowControls.objSubWindow.SetActive(false);
        objSubWindowControls.objSubWindow_Parent.SetActive(false);
        objHomeControls.objSubWindow_Home.SetActive(false);
        objSeedControls.objSubWindow_Seed.SetActive(false);
        objHiryoControls.objSubWindow_Hiryo.SetActive(false);
        objSaleControls.objSubWindow_Sale.SetActive(false);
        objOptionControls.objSubWindow_Option.SetActive(false);
        objConfirmControls.objSubWindow_Confirm.SetActive(false);
        objLibraryControls.objSubWindow_Library.SetActive(false);
        objGrowControls.objSubWindow_Grow.SetActive(false);
        objLiveControls.objSubWindow_Live.SetActive(false);
        
        // Help components are torn down only when the help panel was actually showing, before it
        // is deactivated.
        if (objHelpControls.objSubWindow_Help.activeSelf)
        {
            DestoyHelpComponents();
        }
        objHelpControls.objSubWindow_Help.SetActive(false);

        // The dragged seed is destroyed and its reference cleared so later checks here and in
        // OnApplicationPause see no drag in progress.
        if (objDraggingSeed != null)
        {
            Destroy(objDraggingSeed);
            objDraggingSeed = null;
        }
        HideDropPoints();
        //畑画面のキャラクターを正面に戻す
        if (myChara != null && myChara.gameObject != null && myChara.gameObject.activeSelf)
        {
            //止める
            iTween.Stop(myChara.gameObject);
            
            //装備を毛替えしてたら戻す
            myChara.FixCostume();
            // Uses the same sort order 300, scale 0.45 and farm anchor position as SetInitialData,
            // putting the character back into its farm pose.
            myChara.SetOrderAndScale(300, 0.45f);
            myChara.gameObject.transform.position = objFarmControls.tranChara.position;
        }
        
        myCommonManager.UnloadShopScene(false);

        //リストMoveItemを止める
        iTween.Stop(objItemListControls.objItemListFrame1);
        // Both list frames have their tweens stopped so a half-finished slide cannot keep moving a
        // hidden list.
        iTween.Stop(objItemListControls.objItemListFrame2);

        //底引きの対象を空にする
        tmpSeedItem = null;
        // Both pending selections are dropped so nothing chosen in a closed panel carries over
        // into the next one.
        tmpTItem = null;
        //種リストに書き換える
        SetSeedListMode(true);

        //ボタンバーを無効化
        SetButtonBarEnable(false);

        // Unity's overloaded null check treats a destroyed object as null, so this test is safe to
        // repeat after the object has been destroyed.
        if (stsUpObj != null && stsUpObj.gameObject != null)
        {
            Destroy(stsUpObj.gameObject);
        }

        //串刺しチュートリアルオブジェクト削除
        myCommonManager.DestroyTutorialObject();

        //串刺しチュートリアルの暗幕を非表示
        objCommonControls.imgBlackBack.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// ボタンバーの有効・無効の切り替え
    /// </summary>
    /// <param name="setBool"></param>
    private void SetButtonBarEnable(bool setBool)
    {
        // Applies the same interactable state to every bottom-bar button; an empty array leaves
        // nothing to change.
        for (int i = 0; i < objCommonControls.btnUnderButtons.Length; i++)
        {
            objCommonControls.btnUnderButtons[i].interactable = setBool;
        }
    }

    /// <summary>
    /// アプリケーションのスレッド制御
    /// (バックグラウンドへ切り替わる時に起動)
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        //ドラッグ中の種がある場合
        if(objDraggingSeed != null)
        {
            // Drag cleanup runs on both pause and resume, so a seed picked up before switching
            // apps never survives the switch.
            Destroy(objDraggingSeed);
            objDraggingSeed = null;
        }
        HideDropPoints();

        //バックグラウンド移行の場合
        if (pauseStatus)
        {
            //アプリを閉じた日時を記録する
            if (CommonManager.myRealTime.Year != DateTime.MinValue.Year)
            {
                // Saved only when a real time is known; the yyyy-MM-dd-HH-mm-ss pattern yields the
                // six dash-separated fields GetSavedDate expects.
                string curDate = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
                PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, curDate);
                PlayerPrefs.Save();
                //現在の畑を保存
                SaveFarmState();
            }

            //途中の集計処理を中断させる
            CommonManager.IsBeginAutoSum = false;
        }
        else
        {
            // 背景処理が実行中の場合
            if (crtnAutoSum != null)
            {
                // If the recount coroutine is still alive on resume, the method returns here
                // before touching any flag.
                return;
            }

            // 現実時間が取得できていない場合
            if (CommonManager.IsGettedDate && CommonManager.myRealTime.Year == DateTime.MinValue.Year)
            {
                //日付の参照を取得しなおす
                CommonManager.IsGettedDate = false;
                // The date was marked fetched but no real time was obtained, so the flag is reset
                // and a fresh fetch is requested; OnApplicationBegin waits on that flag.
                myCommonManager.SetRealDate();
            }

            //集計処理ができるようにする
            CommonManager.IsBeginAutoSum = true;
        }
    }

    /// <summary>
    /// データベース操作開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnApplicationBegin()
    {
        // The caller stores the returned coroutine in crtnAutoSum; yielding once first means the
        // crtnAutoSum = null at the end is never overwritten by a routine that already finished.
        yield return null;

        //gameobject有効化待ち
        while (!CommonManager.IsReadyPlay)
        {
            // Each wait loop polls once per second rather than every frame.
            yield return new WaitForSeconds(1.0f);
        }

        //新規の場合
        //データ作成スレッドが終了するまで待機する
        while (myCommonManager == null || myCommonManager.myStatus == null || myCommonManager.myStatus.StoryNo == 0)
        {
            // A StoryNo of 0 is taken to mean the player's data has not been created yet.
            yield return new WaitForSeconds(1.0f);
        }

        // 日付情報の取得が完了するまで待機
        while (!CommonManager.IsGettedDate)
        {
            yield return new WaitForSeconds(1.0f);
        }

        // ネットワークチェックスレッドの終了を待つ
        if (crtnAds != null)
        {
            // The ads coroutine is stopped and cleared before SetAdsStatus reads the ad state.
            this.StopCoroutine(crtnAds);
            crtnAds = null;
        }

        //広告情報の取得
        SetAdsStatus();

        //現実時間が取れない場合
        if (CommonManager.myRealTime.Year == DateTime.MinValue.Year)
        {
            //ファームの状態を計算しない
            PlaySE(CommonFunction.EffectNo.failed, 1);
            // Without a real clock, elapsed growth cannot be measured, so the routine only reports
            // the failure and recalculates nothing.
            ShowConfirmWindow("現在の日時を取得できないため、\r\nタネの育成状況を集計できません。\r\nネットワークへの接続を確認し、\r\nアプリを再起動してください。");

            // Cleared on the failure path too, so the resume check in OnApplicationPause is not
            // blocked by a finished routine.
            crtnAutoSum = null;
            yield break;
        }
        else
        {
            //前回アプリを閉じた日時を参照渡し
            SetOutDate();

            // While busy, OnButtonBar_Clicked ignores presses, so no panel can open while the farm
            // is being recounted and saved.
            CommonManager.IsBusy = true;

            //アイテムの再集計（タネ育成情報）
            ReShowFarmDatas();

            //ファーム情報の保存
            SaveFarmState();

            //種取得可能状態か？
            CheckCanGetSeeds();

            // The grow timer is started at most once per instance; later recounts skip it through
            // this flag.
            if (!isStartedGrowTimer)
            {
                this.StartCoroutine(GrouwTimerRoutine());
                isStartedGrowTimer = true;
            }

            CommonManager.IsBusy = false;
        }

        // Clearing the handle marks the recount finished, which lets the next resume in
        // OnApplicationPause proceed.
        crtnAutoSum = null;
    }

    /// <summary>
    /// 前回アプリを終了した日時を取得する
    /// </summary>
    private void SetOutDate()
    {
        //前回ログアウトした時刻を取得
        string strSDate =  PlayerPrefs.GetString(CommonFunction.C_SaveKey_OutDt);
        // On first run nothing is stored, so now is written here; strSDate stays empty,
        // GetSavedDate returns MinValue, and the block below sets OutDate to now, counting elapsed
        // time from this moment.
        if (string.IsNullOrEmpty(strSDate))
        {
            string curDate = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
            PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, curDate);
            PlayerPrefs.Save();
        }
        OutDate = GetSavedDate(strSDate);
        // アプリを閉じたあと、サーバーから時刻を取得していない場合
        if (OutDate.Year == DateTime.MinValue.Year)
        {
            // 現在時刻を設定して次回から使用する
            var cNow = CommonFunction.GetNowDate();
            string curDate = cNow.ToString("yyyy-MM-dd-HH-mm-ss");
            PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, curDate);
            PlayerPrefs.Save();
            // 今回は現在時刻を設定
            OutDate = cNow;
        }

        // Logs the quit time that the farm recount will measure from.
        UnityEngine.Debug.Log("Out Time : " + OutDate);
    }

    /// <summary>
    /// 保存された日付をTime型に変換
    /// </summary>
    /// <param name="strSDate"></param>
    /// <returns></returns>
    private DateTime GetSavedDate(string strSDate)
    {
        // The string must split into exactly six fields; an empty string splits into one field and
        // returns MinValue.
        string[] fsplitVal = strSDate.Split('-');
        if (fsplitVal == null || fsplitVal.Length != 6)
        {
            return DateTime.MinValue;
        }
        DateTime retDate = DateTime.MinValue;
        try
        {
            // An out-of-range part such as month 13 makes the DateTime constructor throw, and the
            // catch turns that into MinValue.
            retDate = new DateTime(CommonFunction.ToInt(fsplitVal[0])
                                  , CommonFunction.ToInt(fsplitVal[1])
                                  , CommonFunction.ToInt(fsplitVal[2])
                                  , CommonFunction.ToInt(fsplitVal[3])
                                  , CommonFunction.ToInt(fsplitVal[4])
                                  , CommonFunction.ToInt(fsplitVal[5]));
        }
        catch(Exception ex)
        {
            Debug.Log("日付キャスト例外#" + ex.Message);
            return DateTime.MinValue;
        }
        // A result in year 1 is treated the same as the MinValue marker this class uses to mean no
        // date.
        if (retDate.Year == DateTime.MinValue.Year)
        {
            return DateTime.MinValue;
        }
        return retDate;
    }
    
    /// <summary>
    /// 路銀（ゲーム内通貨）表示を変更
    /// </summary>
    public void ChangedMoney()
    {
        // The "##,##0" format always shows at least one digit and groups thousands: 0 becomes "0"
        // and 1234567 becomes "1,234,567" under a comma-grouping culture.
        objCommonControls.txtCoin.text = myCommonManager.myStatus.Money.ToString("##,##0");
        objCommonControls.txtSeed.text = myCommonManager.myStatus.Seed.ToString("##,##0");
    }

    /// <summary>
    /// 路銀（ゲーム内通貨）表示を変更（某ショップの表示更新も行う）
    /// </summary>
    public void ChangedMoneyWithShopManager()
    {
        // Refreshes this screen's counters and then the shop's, so both show the same balance.
        ChangedMoney();
        myCommonManager.ChangedMoneyShop();
    }

    /// <summary>
    /// アイテムリストパネルの初期化
    /// </summary>
    private void InitializeItemListWindow()
    {
        // The list is built only once; if either list already holds items, the existing objects
        // are reused.
        if(objItemListControls.itemList1 != null && objItemListControls.itemList1.Count != 0)
        {
            return;
        }
        if (objItemListControls.itemList2 != null && objItemListControls.itemList2.Count != 0)
        {
            return;
        }
        //List初期化
        objItemListControls.itemList1 = new List<HomeItem>();
        objItemListControls.itemList2 = new List<HomeItem>();

        GameObject objHomeItem = Resources.Load<GameObject>("control/ItemObjects");

        //念の為消す  
        for (int i = 0; i < objItemListControls.objItemLines1.Length; i++)
        {
            // Children are walked from the last index down; Destroy takes effect at the end of the
            // frame, so old children disappear after the new ones below are added.
            for (int c = objItemListControls.objItemLines1[i].transform.childCount - 1; c >= 0; c--)
            {
                GameObject obj = objItemListControls.objItemLines1[i].transform.GetChild(c).gameObject;
                Destroy(obj);
            }
        }
        for (int i = 0; i < objItemListControls.objItemLines2.Length; i++)
        {
            for (int c = objItemListControls.objItemLines2[i].transform.childCount - 1; c >= 0; c--)
            {
                GameObject obj = objItemListControls.objItemLines2[i].transform.GetChild(c).gameObject;
                Destroy(obj);
            }
        }
        //リスト1再構築
        for (int intLine = 0; intLine < objItemListControls.objItemLines1.Length; intLine++)
        {
            // Two item objects go on each line, so 4 lines give 8 entries in itemList1 in line
            // order; an instance without a HomeItem is still created but is not listed.
            for (int item = 0; item < 2; item++)
            {
                GameObject obj = Instantiate(objHomeItem, objItemListControls.objItemLines1[intLine].transform);
                HomeItem hitm = obj.GetComponent<HomeItem>();
                if(hitm != null)
                {
                    objItemListControls.itemList1.Add(hitm);
                }
            }
        }
        //リスト2再構築
        for (int intLine = 0; intLine < objItemListControls.objItemLines2.Length; intLine++)
        {
            for (int item = 0; item < 2; item++)
            {
                GameObject obj = Instantiate(objHomeItem, objItemListControls.objItemLines2[intLine].transform);
                HomeItem hitm = obj.GetComponent<HomeItem>();
                if (hitm != null)
                {
                    objItemListControls.itemList2.Add(hitm);
                }
            }
        }
    }

    /// <summary>
    /// ユーザー状態の再計算
    /// </summary>
    public void RecalcStatus()
    {
        // The parameterless call always reloads held items before recalculating.
        RecalcStatus(true);
    }

    /// <summary>
    /// ユーザー状態の再計算（所持アイテムを再取得するか）
    /// </summary>
    /// <param name="isReSelectItem"></param>
    public void RecalcStatus(bool isReSelectItem)
    {
        //アイテムを使っていない状態でのステータス計算
        CommonFunction.ReCalcsTStatus(myCommonManager.myStatus, myCommonManager.myTStatus);

        //所持アイテム一覧の参照渡し
        if (isReSelectItem)
        {
            // Held items are reloaded and the stats computed again so the second pass sees the
            // fresh list.
            SetHoldItemDatas();
            CommonFunction.ReCalcsTStatus(myCommonManager.myStatus, myCommonManager.myTStatus);
        }
        // Fertilizer data is read from the database only when it is missing or has code 0.
        if (myCommonManager.myTStatus.recEHIRYO == null || myCommonManager.myTStatus.recEHIRYO.HiryoCd == 0)
        {
            //肥料保存情報取得
            myCommonManager.myTStatus.recEHIRYO = myDBManager.SelectEHiryo();
            if (myCommonManager.myTStatus.recEHIRYO == null || myCommonManager.myTStatus.recEHIRYO.HiryoCd == 0)
            {
                myCommonManager.myTStatus.recEHIRYO = new EHIRYO();
                // When the database has none, a default record with code 1 and value 18 is created
                // and written back, so the next load finds it.
                myCommonManager.myTStatus.recEHIRYO.HiryoCd = 1; //バカ肥料
                myCommonManager.myTStatus.recEHIRYO.Hiryo = 18f;
                myDBManager.UpdateRecord(myCommonManager.myTStatus.recEHIRYO);
            }
        }
    }

    /// <summary>
    /// 所持アイテム一覧を書き込む
    /// </summary>
    private void SetHoldItemDatas()
    {
        // Twelve item codes make up the held-item list.
        List<int> itemIds = new List<int>();
        itemIds.Add((int)CommonFunction.ItemCdEnum.DeleteAd);
        itemIds.Add((int)CommonFunction.ItemCdEnum.UnePlus);
        itemIds.Add((int)CommonFunction.ItemCdEnum.TapGrowPlus);
        itemIds.Add((int)CommonFunction.ItemCdEnum.TanaPlus);
        itemIds.Add((int)CommonFunction.ItemCdEnum.GrowSpeedUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.PriceUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.ReduceUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.CostCutUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.BaketuUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.ShopTimeCut);
        itemIds.Add((int)CommonFunction.ItemCdEnum.WidthUp);
        itemIds.Add((int)CommonFunction.ItemCdEnum.GyaraUp);
        string strWhere = CommonFunction.CreateSql_Where(itemIds, "ItemCd");
        myCommonManager.myTStatus.HoldItems = myDBManager.SelectEItemList(strWhere, "ItemCd,SeqNo");
        if (myCommonManager.myTStatus.HoldItems == null)
        {
            // An empty list replaces null so SetBoxImage and other Find calls never hit a null
            // list.
            myCommonManager.myTStatus.HoldItems = new List<EITEM>();
        }
    }

    /// <summary>
    /// アイテム「収穫箱」の画像を更新
    /// </summary>
    public void SetBoxImage()
    {
        // Find returns null when the item is not held, and the ItemCd > 0 test also rules out a
        // default record; the result picks one of two sprites.
        EITEM recE = myCommonManager.myTStatus.HoldItems.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.BaketuUp);
        if (recE != null && recE.ItemCd > 0)
        {
            objFarmControls.imgBox.sprite = Resources.Load<Sprite>("item/img_item30010_x32");
        }
        else
        {
            objFarmControls.imgBox.sprite = Resources.Load<Sprite>("item/img_item90000_x32");
        }
    }

    #endregion

    #region 畑部品制御

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    /// <returns></returns>
    public static HomeManager GetInstance()
    {
        // Returns null until some instance has run Awake.
        return main;
    }

    /// <summary>
    /// ユーザー状態
    /// </summary>
    /// <returns></returns>
    public ESTATUS GetStatus()
    {
        return myCommonManager.myStatus;
    }
    
    /// <summary>
    /// データベースマネージャー
    /// </summary>
    public DBManager GetDBManager()
    {
        return myDBManager;
    }
    
    /// <summary>
    /// エフェクトマネージャー
    /// </summary>
    public EffectManager GetEffectManager()
    {
        return myEffectManager;
    }

    /// <summary>
    /// すべてのドロップポイントを隠す
    /// </summary>
    private void HideDropPoints()
    {
        // Returns early when the farm item list has not been built or is empty.
        if (objFarmControls.itemList == null || objFarmControls.itemList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            objFarmControls.itemList[i].HideDropPoint();
        }
    }

    /// <summary>
    /// CharaClass取得
    /// </summary>
    /// <returns></returns>
    public CharaClass GetCharaClass()
    {
        return myChara;
    }

    #endregion

    #region データ削除処理

    /// <summary>
    /// アイテム削除処理
    /// </summary>
    /// <param name="itemCd">アイテムコード</param>
    /// <param name="delCnt">削除対象個数</param>
    /// <returns></returns>
    IEnumerator DeleteDatas(int itemCd, long delCnt)
    {
        // One row for the code is fetched only to capture a record for the second routine; when
        // none exists, nothing is deleted.
        List<EITEM> dbgEitm = myDBManager.SelectEItemSimpleList(" where ItemCd = " + itemCd.ToString() + " ");
        if (dbgEitm != null && dbgEitm.Count > 0)
        {
            var dbgItm = dbgEitm.First();

            // The started routine runs on its own and this one ends at once, so waiting on this
            // coroutine does not wait for the deletion; isProcessingDeleteDatas tracks that
            // instead.
            this.StartCoroutine(DeleteDatas(itemCd, delCnt, dbgItm));
        }
        yield break;
    }

    /// <summary>
    /// アイテム削除処理
    /// </summary>
    /// <param name="itemCd">アイテムコード</param>
    /// <param name="delCnt">削除対象個数</param>
    /// <param name="eRec">GetDateTimeを作るためのレコード</param>
    /// <returns></returns>
    IEnumerator DeleteDatas(int itemCd, long delCnt, EITEM eRec)
    {
        //データ削除処理スレッドフラグを有効化
        this.isProcessingDeleteDatas = true;

        // Highest SeqNo values come first, cast to text so they can be joined into the IN list of
        // the delete statement.
        string fmtSql = " select cast(SeqNo as TEXT) from EITEM where ItemCd = " + itemCd.ToString() + " order by SeqNo Desc limit {0} ";
        string fmtSql2 = " delete from EITEM where ItemCd = " + itemCd.ToString() + " and SeqNo in ({0}) ";
        // Yields once so the first query runs on the next frame.
        yield return null;

        long limit = 0;
        long oddCnt = delCnt;
        while (oddCnt > 0)
        {
            // Batches are capped at 500 rows; delCnt 1200 gives limits 500, 500, 200 while oddCnt
            // goes 1200, 700, 200, -300 and the loop ends.
            if (oddCnt > 500)
            {
                limit = 500;
            }
            else
            {
                limit = oddCnt;
            }
            List<string> strSeqNoList = myDBManager.SelectStringList(string.Format(fmtSql, limit.ToString()));
            yield return null;
            // If fewer rows exist than the limit, only those are deleted; the loop still counts
            // down by delCnt, not by rows removed.
            if (strSeqNoList != null && strSeqNoList.Count > 0)
            {
                string inVal = string.Join(",", strSeqNoList.ToArray());
                string sql = string.Format(fmtSql2, inVal);
                Debug.Log(sql);
                myDBManager.ExexuteNonQuery(sql);
                yield return null;
            }
            oddCnt = oddCnt - 500;
        }
        // The rows left for this code get the GetDateTime value of the record captured before
        // deletion began.
        myDBManager.ExexuteNonQuery(" update EITEM set GetDateTime = " + eRec.GetDateTime + " where ItemCd = " + eRec.ItemCd + " ");
        // データ削除処理スレッドフラグを無効化
        this.isProcessingDeleteDatas = false;
    }

    #endregion
    #region ボタンバー

    /// <summary>
    /// 各ボタンバーをクリック
    /// </summary>
    /// <param name="btnKbn"></param>
    public void OnButtonBar_Clicked(int btnKbn)
    {
        // Presses while busy are dropped without a sound, so no panel can open during a recount or
        // while loading.
        if (CommonManager.IsBusy) { return; }

        PlaySE(CommonFunction.EffectNo.button, 1);

        //ボタンを押下したとき
        ShowSubWindows(btnKbn);
    }

    #endregion
}
