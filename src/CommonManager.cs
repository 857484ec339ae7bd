/*
 * Bootstraps the game and stays loaded as the shared hub that other scenes reach through the
 * static instance. On start it prepares the local database and the player's status row, applies
 * the banner and volume settings, and starts a network time lookup. It then unloads any leftover
 * scenes one at a time and loads the title scene additively. Later it switches and unloads scenes
 * for callers and forwards UI requests to whichever home or shop manager has registered itself. It
 * also records tutorials as bit flags, fades short messages in and out, shows the saving indicator
 * and saves state before the application quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//for マルチオブジェクト制御
using UnityEngine.UI;
using TMPro;

//比較演算用byte型配列変数
using System.Linq;

using System.Text; //StringBuilder

//CSVファイル取扱い

//NICT時刻取得用
using UnityEngine.Networking;

public class CommonManager : ManagerBase
{

    //action state共通定義
    public static bool IsBusy = false; //多重起動防止用
    /// <summary>
    /// Static mode values are shared with other managers; Update watches NowActionMode and starts
    /// the save-and-quit path once it becomes ApplicationQuit.
    /// </summary>
    public static CommonFunction.ActionMode PrevActionMode = CommonFunction.ActionMode.Title;
    public static CommonFunction.ActionMode NowActionMode = CommonFunction.ActionMode.Title;

    /// <summary>
    /// Other code raises these two flags around database writes, and Update turns them into showing
    /// and hiding the saving indicator, clearing each flag once it has been handled.
    /// </summary>
    public static bool IsBeginDBUpdate = false; //whether true, done DB updating
    public static bool IsEndDBUpdate = false; //whether true, done DB updating

    //date define
    public static DateTime myRealTime = DateTime.MinValue;
    /// <summary>
    /// Reset to false by InitializeData on every start; nothing in this class sets it back to true.
    /// </summary>
    public static bool IsReadyPlay = false;
    public static bool IsBeginAutoSum = false;
    /// <summary>
    /// Becomes true once GetNICTDate finishes, whether or not the time could be fetched, so waiting
    /// code must also check myRealTime.
    /// </summary>
    public static bool IsGettedDate = false;
    public static bool IsUpdatingData = false;
    public static bool IsReadyDisplay = false;
    public static bool IsSkipEffect = false;

    public static int LiveStageNo = 0;
    public static bool IsRihearsalMode = false;
    public static string adnetworkKey = string.Empty;

    /// <summary>
    /// Status row loaded or created in InitializeData and kept here for the rest of the session.
    /// </summary>
    public ESTATUS myStatus;
    /// <summary>
    /// Holds the tutorial bit flags that IsViewedTutorial reads and ViewedTutorial writes; its
    /// tutorialState may be null until the first tutorial is recorded.
    /// </summary>
    public TSTATUS myTStatus;

    /// <summary>
    /// Update moves QUIT_WAIT to QUIT and then to END on two successive frames; MAIN and END stay
    /// where they are.
    /// </summary>
    private enum SCENE_STATE { MAIN, QUIT_WAIT, QUIT, END };

    /// <summary>
    /// Assigned in Awake, so GetInstance returns null to any caller that runs before this object
    /// has woken.
    /// </summary>
    public static CommonManager main;

    //効果音の再生チャンネル
    public enum EseType { main = 0 };

    /// <summary>
    /// Registered by the home and shop scenes through SetHomeManager and SetShopManager; every
    /// forwarding method checks for null because these scenes load and unload independently.
    /// </summary>
    HomeManager myHomeManager;
    ShopManager myShopManager;

    //action member
    SCENE_STATE sceneState;
    /// <summary>
    /// Never assigned here, so it stays false and its empty check in Update has no effect.
    /// </summary>
    bool isMovieInitialized;

    //instance member
    public GameObject loadingObjects; //for asynchrnized scene loading.
    public Image imgLoading; //for asynchrnized scene loading.

    public GameObject txtSaving; //saving now...
    public GameObject objBanner; //banner area
    public NendUnityPlugin.AD.NendAdBanner clsBanner; // banner Instance  

    public Text txtDebug; //this is debug window.

    public Image imgInstantMessage; //this is instant message panel
    public Text txtInstantMessage; //this is instant message label

    /// <summary>
    /// Completion flag shared by every UnloadSceneForCoroutine call, so unloads must run one after
    /// another; callers reset it and poll it every 0.1 seconds.
    /// </summary>
    bool isUnloaded;

    //tutorial objects instances
    GameObject objTutorial;

    /// <summary>
    /// Handle of the running fade coroutine, kept so that a new message can stop the previous one
    /// before starting.
    /// </summary>
    Coroutine crnInstantMsg;

    /// <summary>
    /// Set by the quit path in Update so that OnApplicationQuit does not save a second time.
    /// </summary>
    bool isSavedBeforeQuit;

    /// <summary>
    /// Runs AwakeBase first and then publishes this instance, so the static accessor is valid from
    /// Awake onward; the saving indicator and message panel start hidden and empty.
    /// </summary>
    private void Awake()
    {
        AwakeBase();

        main = this;
        IsBusy = false;

        txtSaving.SetActive(false);
        imgInstantMessage.gameObject.SetActive(false);
        txtInstantMessage.text = string.Empty;

    }
    /// <summary>
    /// InitializeData must finish before StartRoutine begins swapping scenes, because it fills
    /// myStatus and the audio volumes that the scenes use.
    /// </summary>
    void Start()
    {
        StartBase();
        InitializeData();

        StartCoroutine(StartRoutine());
    }
    /// <summary>
    /// Unloads the title, home, shop, opening and ending scenes in that order, waiting for each to
    /// finish before starting the next; a scene that is not loaded counts as done at once. Only
    /// then is the title scene loaded again, so any old copy is gone before the new one appears.
    /// </summary>
    private IEnumerator StartRoutine()
    {
        //unload only scnStart(aim to flush title bgm by bug)
        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(CommonFunction.C_SceneName_Title));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        //unload all scene

        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(CommonFunction.C_SceneName_Home));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(CommonFunction.C_SceneName_Shop));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(CommonFunction.C_SceneName_Opening));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(CommonFunction.C_SceneName_Ending));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(LoadSceneForCoroutine(CommonFunction.C_SceneName_Title));
    }
    /// <summary>
    /// Prepares the database and player status in a fixed order: a first-run wipe,
    /// DBChecker.Execute, the time request, creating or repairing the status row, granting starter
    /// items, checking the ad-skip item, then one write if anything changed. The banner and the
    /// volumes are applied from the final status.
    /// </summary>
    private void InitializeData()
    {
        //RemoveAllDB
        int isInitialized = PlayerPrefs.GetInt(CommonFunction.C_SaveKey_Init);
        // myDBManager comes from the base class and may still be null here, so the singleton is
        // fetched.
        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }
        // GetInt returns 0 when the key was never saved, so the dynamic tables are deleted only on
        // a first run, and the key is then set to 1 so later starts skip the wipe.
        if (isInitialized == 0)
        {
            DBChecker.DeleteAll(myDBManager.GetDynamicManager());
            PlayerPrefs.SetInt(CommonFunction.C_SaveKey_Init, 1);
            PlayerPrefs.Save();
        }

        DBChecker.Execute(myDBManager.GetDynamicManager());

        //data created.
        IsReadyPlay = false;
        IsGettedDate = false;

        //get real time
        SetRealDate();

        //ESTATUS status
        bool isChanged = false;
        // A missing row, or one whose StatusCd is 0, is replaced with initial values and StatusCd
        // 1, and is marked as changed so that it gets written.
        ESTATUS status = myDBManager.SelectEStatus();
        if (status == null || status.StatusCd == 0)
        {
            status = new ESTATUS();
            status.SetInitialValue();
            status.StatusCd = 1;
            isChanged = true;
        }
        // A StoryNo of 0 is lifted to 1; the quit paths skip saving when StoryNo is 0, so this
        // keeps a normal session saveable.
        if (status.StoryNo == 0) { status.StoryNo = 1; isChanged = true; }

        //check initial items
        if (CreateInitialItems(myDBManager, status))
        {
            isChanged = true;
        }

        //check eternal item
        if (CheckEternalItem(myDBManager, status))
        {
            isChanged = true;
        }

        // The initial-item and eternal-item checks both edit status in memory, so a single
        // UpdateRecord writes all their changes together.
        if (isChanged)
        {
            myDBManager.UpdateRecord(status);
        }
        myStatus = status;

        //banner 
        if (myStatus.IsSkipAd == 0)
        {
            // CheckEternalItem runs before this point, so owning item 30001 removes the banner on
            // the same start that finds the item.
            objBanner.SetActive(true);
        }
        else
        {
            Destroy(objBanner);
            objBanner = null;
            clsBanner = null;
        }

        //bgm data
        IsSkipEffect = !(status.IsSkipEffect == 0);

        // Volumes come from the saved status and are pushed to the audio singletons before any
        // scene plays sound.
        BgmManager bgmManager = BgmManager.GetInstance();
        bgmManager.SetVolume(status.BgmVolume);

        EffectManager effectManager = EffectManager.GetInstance();
        effectManager.SetVolume(status.SeVolume);
    }
    /// <summary>
    /// Opens a fixed store page in the system browser.
    /// </summary>
    public void OnBannerClicked()
    {
        //クリック時にストアに飛ばす（単純リンク実装）
        OpenWebPage("https://play.google.com/store/apps/details?id=com.lanvaro.OpenTheDoor");
    }
    void OpenWebPage(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Makes sure the player owns items 2000, 3000, 4000, 5000 and 6000 whenever their master
    /// (RITEM) rows exist. Each missing item gets a fresh EITEM with a new SeqNo, its code placed
    /// in the matching ItemCd1–ItemCd5 slot, and a history row. Example: a player who owns only
    /// 2000 and 3000 gets 4000, 5000 and 6000 inserted, and ItemCd3 to ItemCd5 set. It returns true
    /// only when items were inserted.
    /// </summary>
    bool CreateInitialItems(DBManager myDBManager, ESTATUS myStatus)
    {
        bool isChanged = false;

        //check cap
        List<int> itemCds = new List<int>();
        itemCds.Add(2000);
        itemCds.Add(3000);
        itemCds.Add(4000);
        itemCds.Add(5000);
        itemCds.Add(6000);

        // One IN-style filter on ItemCd is shared by the master query and the owned-item query.
        string strWhere = CommonFunction.CreateSql_Where(itemCds, "ItemCd");

        List<RITEM> list = myDBManager.SelectRItemList(strWhere, "ItemCd");
        List<EITEM> itemList = myDBManager.SelectEItemSimpleList(strWhere);

        List<EITEM> insItems = new List<EITEM>();
        List<EITEM_HISTORY> insEItemHistories = new List<EITEM_HISTORY>();

        // Null results are replaced with empty lists, so the Find calls below never run on null.
        if (list == null) { list = new List<RITEM>(); }
        if (itemList == null) { itemList = new List<EITEM>(); }

        for (int i = 0; i < itemCds.Count; i++)
        {
            RITEM setRItem = list.Find(val => (val.ItemCd == itemCds[i]));
            EITEM hasRItem = itemList.Find(val => (val.ItemCd == itemCds[i]));

            // A code with no master row is skipped, so no item is made up for it.
            if (setRItem != null && setRItem.ItemCd != 0)
            {
                if (hasRItem == null || hasRItem.ItemCd == 0)
                {
                    //新規追加
                    hasRItem = CommonFunction.CreateInitializedEITEM(setRItem);
                    // The sequence number is taken before the insert runs, one item at a time.
                    hasRItem.SeqNo = CommonFunction.GetNewSeqNo(myDBManager, setRItem.ItemCd);
                    insItems.Add(hasRItem);
                    if (itemCds[i] == 2000)
                    {
                        myStatus.ItemCd1 = itemCds[i];
                    }
                    if (itemCds[i] == 3000)
                    {
                        myStatus.ItemCd2 = itemCds[i];
                    }
                    if (itemCds[i] == 4000)
                    {
                        myStatus.ItemCd3 = itemCds[i];
                    }
                    if (itemCds[i] == 5000)
                    {
                        myStatus.ItemCd4 = itemCds[i];
                    }
                    if (itemCds[i] == 6000)
                    {
                        myStatus.ItemCd5 = itemCds[i];
                    }

                    // The history row carries only the item code; its other fields keep their
                    // defaults.
                    EITEM_HISTORY eHis = new EITEM_HISTORY();
                    eHis.ItemCd = hasRItem.ItemCd;
                    insEItemHistories.Add(eHis);
                }
            }
        }

        // Items and histories are written in bulk after the loop; the return value depends only on
        // the item insert.
        if (insItems.Count > 0)
        {
            myDBManager.InsertAll(insItems);
            isChanged = true;
        }
        if (insEItemHistories.Count > 0)
        {
            myDBManager.InsertAll(insEItemHistories);
        }

        return isChanged;
    }
    /// <summary>
    /// Sets IsSkipAd to 1 once the player owns item 30001 and reports true only on that change, so
    /// an already-set flag causes no extra write.
    /// </summary>
    bool CheckEternalItem(DBManager myDBManager, ESTATUS myStatus)
    {
        bool isChanged = false;

        //check cap
        List<int> eternalCds = new List<int>();
        eternalCds.Add(30001);

        string strWhere = CommonFunction.CreateSql_Where(eternalCds, "ItemCd");
        List<EITEM> eItems = myDBManager.SelectEItemSimpleList(strWhere);

        if (eItems == null) { eItems = new List<EITEM>(); }

        for (int i = 0; i < eternalCds.Count; i++)
        {
            EITEM hasEItem = eItems.Find(val => (val.ItemCd == eternalCds[i]));

            if (hasEItem != null && hasEItem.ItemCd > 0 && hasEItem.ItemCd == 30001)
            {
                if (myStatus.IsSkipAd == 0)
                {
                    myStatus.IsSkipAd = 1;
                    isChanged = true;
                }
            }
        }
        return isChanged;
    }
    public void DestroyBanner()
    {
        Destroy(objBanner);
        objBanner = null;
        clsBanner = null;
    }

    /// <summary>
    /// Loads additively so this hub scene stays alive. With activation held back, Unity stops
    /// loading at progress 0.9, so the loop waits for 0.9 and then lets the scene activate. The
    /// coroutine ends before activation completes, so callers cannot wait on it.
    /// </summary>
    public IEnumerator LoadSceneForCoroutine(string sceneName)
    {

        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        op.allowSceneActivation = false;

        while (op.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;
        yield break;
    }
    /// <summary>
    /// Public entry for a scene swap; the work runs as a coroutine on this persistent object.
    /// </summary>
    public void ChangeSceneMain(string nowSceneName, string nextSceneName)
    {
        StartCoroutine(ChangeSceneMainRoutine(nowSceneName, nextSceneName));
    }

    /// <summary>
    /// BeginLoad runs first, then the current scene is fully unloaded before the next one starts
    /// loading, so the two never exist together; the load itself is not awaited.
    /// </summary>
    private IEnumerator ChangeSceneMainRoutine(string nowSceneName, string nextSceneName)
    {

        BeginLoad();

        //unload scene
        isUnloaded = false;
        StartCoroutine(UnloadSceneForCoroutine(nowSceneName));
        while (isUnloaded == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        //Start coroutine
        StartCoroutine(LoadSceneForCoroutine(nextSceneName));

    }
    /// <summary>
    /// Starts an unload without waiting. It returns false when the scene is not loaded, which lets
    /// UnloadShopScene skip its follow-up steps.
    /// </summary>
    bool UnloadScene(string sceneName)
    {

        // still loading?
        if (CommonFunction.IsSceneLoaded(sceneName) == false)
        {
            return false;
        }

        SceneManager.UnloadSceneAsync(sceneName);

        return true;
    }
    /// <summary>
    /// Reports completion through the shared isUnloaded field rather than a return value; a scene
    /// that is not loaded sets the flag at once.
    /// </summary>
    private IEnumerator UnloadSceneForCoroutine(string sceneName)
    {
        isUnloaded = false;

        // still loading?
        if (CommonFunction.IsSceneLoaded(sceneName) == false)
        {
            isUnloaded = true;
            yield break;
        }

        AsyncOperation op = SceneManager.UnloadSceneAsync(sceneName);

        op.allowSceneActivation = false;

        while (op.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;

        // Set after progress reaches 0.9, which is the point every waiting loop polls for.
        isUnloaded = true;
    }

    public static CommonManager GetInstance()
    {
        return main;
    }
    public void SetHomeManager(HomeManager setManager)
    {
        myHomeManager = setManager;
    }
    public void SetShopManager(ShopManager setManager)
    {
        myShopManager = setManager;
    }
    public void LoadShopScene()
    {
        StartCoroutine(LoadSceneForCoroutine(CommonFunction.C_SceneName_Shop));
    }
    /// <summary>
    /// Clears the shop reference before anything else, so it is cleared even when the scene turns
    /// out not to be loaded. Only an actual unload frees unused assets and, when asked and a home
    /// manager exists, shows the farm window again.
    /// </summary>
    public void UnloadShopScene(bool isShowFarmWindow)
    {
        myShopManager = null;

        if (UnloadScene(CommonFunction.C_SceneName_Shop) == false)
        {
            return;
        }

        Resources.UnloadUnusedAssets();

        if (isShowFarmWindow == true && myHomeManager != null)
        {
            myHomeManager.ShowFarmWindow(false);
        }
    }
    /// <summary>
    /// Each forwarding method below does nothing, or returns false or null, while its target
    /// manager is not registered.
    /// </summary>
    public void ShowShopWindow()
    {
        if (myShopManager == null)
        {
            return;
        }
        myShopManager.ShowWindow();
    }
    public void ShowConfirmWindow(string msg)
    {
        if (myHomeManager == null)
        {
            return;
        }
        myHomeManager.ShowConfirmWindow(msg);
    }
    public void ChangedMoney()
    {
        if (myHomeManager == null)
        {
            return;
        }

        myHomeManager.ChangedMoney();
    }
    public void ChangedMoneyShop()
    {
        if (myShopManager != null)
        {
            myShopManager.ChangedMoneyAlone();
        }
    }
    public void RecalcStatus()
    {
        if (myHomeManager == null)
        {
            return;
        }

        myHomeManager.RecalcStatus();
    }
    public void SetBoxImage()
    {
        if (myHomeManager == null)
        {
            return;
        }

        myHomeManager.SetBoxImage();
    }
    public void SetUneState()
    {
        if (myHomeManager == null)
        {
            return;
        }

        myHomeManager.SetUneState();
    }
    /// <summary>
    /// Returns false only when no home manager exists; true means the purchase request was handed
    /// over, not that it succeeded.
    /// </summary>
    public bool BuyItem(int itemCd)
    {
        if (myHomeManager == null)
        {
            return false;
        }

        myHomeManager.BuySeedItem(itemCd);

        return true;
    }
    public CharaClass GetCharaClass()
    {
        if (myHomeManager == null)
        {
            return null;
        }
        return myHomeManager.GetCharaClass();
    }
    /// <summary>
    /// Every tutorial code is one bit in the stored TutorialCd. A story code counts as viewed while
    /// any earlier story code is still unviewed, so the story plays in order. Example: if Serif1
    /// and Serif2 are set and Serif4 is asked, the loop meets unset Serif3 and returns true, so
    /// Serif4 is held back; asking for Serif3 returns false.
    /// </summary>
    public bool IsViewedTutorial(CommonFunction.TutorialCd cd)
    {
        // With no row, or no bits set, nothing is viewed yet, and this check comes before the
        // story-order rule.
        if (myTStatus.tutorialState == null || myTStatus.tutorialState.TutorialCd == 0 )
        {
            return false;
        }

        //ストーリーチュートリアルの場合：前提となるns01チュートリアルを表示していなければ表示しない
        List<CommonFunction.TutorialCd> stories = new List<CommonFunction.TutorialCd>();
        stories.Add(CommonFunction.TutorialCd.Serif1);
        stories.Add(CommonFunction.TutorialCd.Serif2);
        stories.Add(CommonFunction.TutorialCd.Serif3);
        stories.Add(CommonFunction.TutorialCd.Serif4);
        stories.Add(CommonFunction.TutorialCd.Serif5);
        stories.Add(CommonFunction.TutorialCd.Serif6);
        stories.Add(CommonFunction.TutorialCd.Serif7);
        stories.Add(CommonFunction.TutorialCd.Serif8);
        stories.Add(CommonFunction.TutorialCd.Serif9);
        stories.Add(CommonFunction.TutorialCd.Serif10);
        stories.Add(CommonFunction.TutorialCd.Serif11);
        stories.Add(CommonFunction.TutorialCd.Serif12);
        stories.Add(CommonFunction.TutorialCd.Serif13);
        if (stories.Contains(cd))
        {
            for (int i = 0; i < stories.Count; i++)
            {
                // The list order Serif1 to Serif13 sets the required order, and stopping at cd
                // means later story codes are never looked at.
                bool isDone = ((myTStatus.tutorialState.TutorialCd & (int)(stories[i])) != 0);

                //現在対象としているखあ文字まで処理未完了ならば終了
                if (stories[i] != cd && isDone == false)
                {
                    return true;
                }
                //現在対象としているख文字までたどり着いた場合
                else if (stories[i] == cd)
                {
                    return isDone;
                }
            }
        }

        // Codes outside the story list are a plain test of their own bit.
        return ((myTStatus.tutorialState.TutorialCd & (int)cd) != 0);
    }
    /// <summary>
    /// Sets the code's bit without clearing the others and writes the single row, with SeqNo fixed
    /// at 1. Marking a code twice leaves the value unchanged.
    /// </summary>
    public void ViewedTutorial(CommonFunction.TutorialCd cd)
    {
        // The first recorded tutorial creates the row in memory; the update call then saves it.
        if (myTStatus.tutorialState == null)
        {
            myTStatus.tutorialState = new ETUTORIAL();
        }

        //テーブル保存
        myTStatus.tutorialState.SeqNo = 1;
        myTStatus.tutorialState.TutorialCd = (myTStatus.tutorialState.TutorialCd | (int)(cd));

        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }
        myDBManager.UpdateRecord(myTStatus.tutorialState);

        //ホーム画面に再表示（スリープ）が必要な場合
        switch (cd)
        {
            case CommonFunction.TutorialCd.Serif1:
            case CommonFunction.TutorialCd.Serif2:
            case CommonFunction.TutorialCd.Serif3:
            case CommonFunction.TutorialCd.Serif4:
            case CommonFunction.TutorialCd.Serif5:
            case CommonFunction.TutorialCd.Serif6:
            case CommonFunction.TutorialCd.Serif7:
            case CommonFunction.TutorialCd.Serif8:
            case CommonFunction.TutorialCd.Serif9:
            case CommonFunction.TutorialCd.Serif10:
            case CommonFunction.TutorialCd.Serif11:
            case CommonFunction.TutorialCd.Serif12:
            case CommonFunction.TutorialCd.Serif13:
                // Story codes also ask the home screen, when it is loaded, to change its serif
                // display at once.
                if (myHomeManager != null)
                {
                    myHomeManager.ForceChangeSerif();
                }
                break;
        }
    }
    /// <summary>
    /// Shows the tutorial prefab for cd under tranParent unless it has been viewed. Only the codes
    /// in the switch have prefabs; story codes fall to default and return false. The code is marked
    /// as viewed only when the prefab has an InstantWindow, which is also given the calling
    /// manager; otherwise the copy is destroyed so that a later call can try again.
    /// </summary>
    public bool ShowTutorialWindow(CommonFunction.TutorialCd cd, Transform tranParent, System.Object manager)
    {
        if (IsViewedTutorial(cd) == true)
        {
            //視聴済みのため表示しない
            return false;
        }

        //リソースファイル名の取得
        string fileName = string.Empty;

        // Prefabs are loaded by name from the Resources control folder, so the names here must
        // match those asset files.
        switch (cd)
        {
            case CommonFunction.TutorialCd.Hiryo: fileName = "HiryoTutorialObject"; break;
            case CommonFunction.TutorialCd.Live: fileName = "LiveTutorialObject"; break;
            case CommonFunction.TutorialCd.MyHome: fileName = "MyHomeTutorialObject"; break;
            case CommonFunction.TutorialCd.OnStage: fileName = "OnStageTutorialObject"; break;
            case CommonFunction.TutorialCd.Sale: fileName = "SaleTutorialObject"; break;
            case CommonFunction.TutorialCd.Shop: fileName = "ShopTutorialObject"; break;
            case CommonFunction.TutorialCd.Seed: fileName = "SeedTutorialObject"; break;
            default: return false;
        }
        if (string.IsNullOrEmpty(fileName) == true) { return false; }

        GameObject rObj = Resources.Load<GameObject>("control/" + fileName);
        if (rObj == null) { return false; }

        //ローカルに複製
        objTutorial = Instantiate(rObj, tranParent);
        if (objTutorial == null) { return false; }

        //このマネージャーに登録
        InstantWindow insWindow = objTutorial.GetComponent<InstantWindow>();
        if (insWindow != null)
        {
            // The manager is matched by its runtime type; any other type leaves all three
            // references unset, but the window is still shown.
            if(manager is HomeManager)
            {
                insWindow.myHomeManager = (HomeManager)manager;
            } else if(manager is ShopManager)
            {
                insWindow.myShopManager = (ShopManager)manager;
            } else if(manager is LiveManager)
            {
                insWindow.myLiveManager = (LiveManager)manager;
            }

            //出力
            objTutorial.SetActive(true);

            ViewedTutorial(cd);

            return true;
        }

        //再度実行可能にできるようにする
        Destroy(objTutorial);

        return false;
    }
    /// <summary>
    /// Only the most recently created tutorial object is tracked, so an earlier copy is not reached
    /// from here.
    /// </summary>
    public void DestroyTutorialObject()
    {
        if (objTutorial != null)
        {
            Destroy(objTutorial);
        }
    }
    /// <summary>
    /// Only Serif1 to Serif10 have text; every other code leaves the message empty, and the string
    /// overload then shows nothing.
    /// </summary>
    public void ShowInstantMessage(CommonFunction.TutorialCd cd)
    {
        string msg = string.Empty;

        switch (cd)
        {
            case CommonFunction.TutorialCd.Serif1: msg = "■チュートリアル１を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif2: msg = "■チュートリアル２を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif3: msg = "■チュートリアル３を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif4: msg = "■チュートリアル４を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif5: msg = "■チュートリアル５を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif6: msg = "■チュートリアル６を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif7: msg = "■チュートリアル７を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif8: msg = "■チュートリアル８を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif9: msg = "■チュートリアル９を完了しました。\r\n不思議なタネを１個、入手しました。"; break;
            case CommonFunction.TutorialCd.Serif10: msg = "■チュートリアル１０を完了しました。\r\n不思議なタネを１個、入手しました。\r\n全てのチュートリアルが完了しました。"; break;
                    default:
                break;
        }

        ShowInstantMessage(msg);
    }
    /// <summary>
    /// Stops any running fade first, so a new message restarts the full cycle. Both panel and text
    /// begin fully transparent and are faded in by the coroutine.
    /// </summary>
    public void ShowInstantMessage(string msg)
    {
        if (crnInstantMsg != null)
        {
            StopCoroutine(crnInstantMsg);
        }

        // An empty message returns after the old fade has been stopped and does not touch the
        // panel.
        if (string.IsNullOrEmpty(msg) == true)
        {
            return;
        }

        imgInstantMessage.color = new Color(0, 0, 0, 0);
        txtInstantMessage.color = new Color(1, 1, 1, 0);

        imgInstantMessage.gameObject.SetActive(true);
        txtInstantMessage.text = msg;

        crnInstantMsg = StartCoroutine(ShowInstantMessageRoutine(msg));
    }
    /// <summary>
    /// Fades in over one second, holds for four, fades out over one second, then waits one more
    /// second before hiding the panel, about six seconds in total. iTween calls
    /// DoFeedoutInstantMessage by name with each value between 0 and 180.
    /// </summary>
    private IEnumerator ShowInstantMessageRoutine(string msg)
    {
        //show
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 180f, "time", 1f, "onupdate", "DoFeedoutInstantMessage"));

        //wait sec
        yield return new WaitForSeconds(4);

        //feedout
        iTween.ValueTo(gameObject, iTween.Hash("from", 180f, "to", 0f, "time", 1f, "onupdate", "DoFeedoutInstantMessage"));

        //wait
        yield return new WaitForSeconds(1);

        imgInstantMessage.gameObject.SetActive(false);
        txtInstantMessage.text = string.Empty;
    }
    /// <summary>
    /// The value is on a 0–255 scale, so the peak of 180 gives an alpha of 180/255, about 0.71, for
    /// both the black panel and the white text.
    /// </summary>
    private void DoFeedoutInstantMessage(float value)
    {
        imgInstantMessage.color = new Color(0, 0, 0, value / 255);
        txtInstantMessage.color = new Color(1, 1, 1, value / 255);
    }

    //Adsys is cancelled.

    #region Ad Systems

        //for UnityAdsSettings
        public static bool IsMovieAdsPlayed = false;

        public void PlayMovieAd()
        {
        }
        private void MovieRewardCallback(System.Collections.ArrayList vars)
        {
        }


    #endregion

    #region NICT実時間取得
    //for NICT time accurately (NICT:Japan Official time service)
    [Serializable]
    public class JsonRecClass
    {
        /// <summary>
        /// JsonUtility fills fields by name, so this must match the key in the server's JSON; the
        /// value is Unix time in seconds.
        /// </summary>
        public double st;
    }
    /// <summary>
    /// Runs asynchronously; readers wait for IsGettedDate before using myRealTime.
    /// </summary>
    public void SetRealDate()
    {
        StartCoroutine(GetNICTDate());
    }
    /// <summary>
    /// Sets myRealTime and then IsGettedDate in every branch. With no network the time stays at
    /// DateTime.MinValue, and the quit paths then skip saving the exit date. A failed request falls
    /// back to the device clock instead.
    /// </summary>
    IEnumerator GetNICTDate()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogWarning("NICTサーバ接続失敗#接続なし");
            myRealTime = DateTime.MinValue;
            IsGettedDate = true;
            yield break;
        }

        // Polled once per frame until the request is done.
        WWW www = new WWW("https://ntp-a1.nict.go.jp/cgi-bin/json");
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.LogWarning("NICTサーバ接続失敗#" + www.error);
            myRealTime = DateTime.Now;
            IsGettedDate = true;
            yield break;
        }

        //if succeeded, update realtime
        JsonRecClass jsonRec = JsonUtility.FromJson<JsonRecClass>(www.text);

        //convert unixtime to jstTime.
        myRealTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Unix seconds are added to the 1970 epoch and nine hours are added for the local time;
        // for example, st = 0 gives 1970-01-01 09:00.
        myRealTime = myRealTime.AddSeconds(jsonRec.st);
        myRealTime = myRealTime.AddHours(9);

        Debug.Log("Get Time : " + myRealTime);

        //completed
        IsGettedDate = true;
    }
    #endregion

    /// <summary>
    /// Runs once per frame, in this order: the saving indicator, the quit-and-save path, then the
    /// scene state steps.
    /// </summary>
    private void Update()
    {
        // The begin flag is not handled while the game is paused, so the indicator appears once
        // time runs again.
        if (Time.timeScale > 0)
        {
            if (IsBeginDBUpdate)
            {
                txtSaving.SetActive(true);
                IsBeginDBUpdate = false;
            }
        }

        // The end flag is cleared only while the indicator is showing, so a flag raised before the
        // indicator appears waits for it; the indicator then hides after 0.25 seconds.
        if (IsEndDBUpdate)
        {
            if (txtSaving.activeSelf)
            {
                IsEndDBUpdate = false;
                StartCoroutine(EndDBUpdate(0.25f));
            }
        }

        //終了処理
        if (CommonManager.NowActionMode == CommonFunction.ActionMode.ApplicationQuit)
        {
            //原因不明の「ゲーム初期化時に全ファイルを削除する不具合」にて削除されたデータを上書き保存したのを防ぐため、status.storyno:1以下ならば保存を行わず即時終了
            ESTATUS status = myDBManager.SelectEStatus();
            // The status is read again from the database, and a StoryNo of 0 quits without writing
            // anything.
            if (status == null || status.StoryNo == 0)
            {
                Application.Quit();
                return;
            }

            //日付保存
            if (myRealTime.Year != DateTime.MinValue.Year)
            {
                // The exit time is saved only when the network lookup did not leave MinValue.
                string nowDateTime = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
                PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, nowDateTime);
            }
            PlayerPrefs.Save();

            //現在の状態を保存する処理
            if (myHomeManager != null)
            {
                myHomeManager.SaveFarmStateCore();
            }

            // Marks the save as done before quitting, so OnApplicationQuit does not repeat it.
            isSavedBeforeQuit = true;

            Application.Quit();
            return;
        }
        if (isMovieInitialized == false)
        {
        }

        switch (sceneState)
        {
            case SCENE_STATE.MAIN:
                break;
            case SCENE_STATE.QUIT_WAIT:
                sceneState = SCENE_STATE.QUIT;
                break;
            case SCENE_STATE.QUIT:
                sceneState = SCENE_STATE.END;
                break;
            case SCENE_STATE.END:
                break;
        }
    }
    /// <summary>
    /// Hides the saving indicator after waitTime seconds.
    /// </summary>
    private IEnumerator EndDBUpdate(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        txtSaving.SetActive(false);
    }
    /// <summary>
    /// Runs the same save as the quit path in Update, but only if that path has not already run;
    /// here PlayerPrefs are saved after the farm state rather than before.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (isSavedBeforeQuit == false)
        {
            //原因不明の「ゲーム初期化時に全ファイルを削除する不具合」にて削除されたデータを上書き保存したのを防ぐため、status.storyno:1以下ならば保存を行わず即時終了
            ESTATUS status = myDBManager.SelectEStatus();
            if (status == null || status.StoryNo == 0)
            {
                Application.Quit();
                return;
            }

            //日付保存
            if (myRealTime.Year != DateTime.MinValue.Year)
            {
                string nowDateTime = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
                PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, nowDateTime);
            }

            //現在の状態を保存する処理
            if (myHomeManager != null)
            {
                myHomeManager.SaveFarmStateCore();
            }
            PlayerPrefs.Save();

            Application.Quit();
        }
    }
}
/// <summary>
/// Keeps a button's image and its optional text labels in one of two color states and forwards
/// interactable to the Button.
/// </summary>
public class CustomButton : MonoBehaviour
{
    /// <summary>
    /// 全部で3種類のパーツを使用している。
    /// 1.カード表示
    /// 2.説明文用テキスト
    /// 3.ボタン押下用
    /// それぞれ差し替えられるようパブリックにしておいて、
    /// 全体の色変更などはこのスクリプトに行わせる。
    /// </summary>
    public Button btn;
    public Image img;
    public TextMeshProUGUI txt;
    public Text txt2;

    /// <summary>
    /// Reads and writes btn directly, so btn must be assigned in the Inspector.
    /// </summary>
    public bool interactable { get { return btn.interactable; } set { btn.interactable = value; } }

    /// <summary>
    /// Applies the active colors: a tinted image with white text. Either text component may be
    /// missing, but img must be set.
    /// </summary>
    public void SetActive()
    {
        img.color = new Color(1f, 0.8156863f, 0.9411765f, 1f);
        if (txt != null)
        {
            txt.color = new Color(1f, 1f, 1f, 1f);
        }
        if (txt2 != null)
        {
            txt2.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    /// <summary>
    /// Applies the reverse of SetActive: a white image with tinted text.
    /// </summary>
    public void SetNonActive()
    {
        img.color = new Color(1f, 1f, 1f, 1f);
        if (txt != null)
        {
            txt.color = new Color(1f, 0.7647059f, 0.9254902f, 1f);
        }
        if (txt2 != null)
        {
            txt2.color = new Color(1f, 0.7647059f, 0.9254902f, 1f);
        }
    }
}
