using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : ManagerBase
{
    [SerializeField]
    private GameObject objPrefab_Item = null;              // Prefab of Main(child)
    private List<ShopItem> shopItemList = null;            // Main(child) manager list

    private bool isExtractTana = false;                    // Confirm whether to show the 4th shelf or not


    /// <summary>
    /// Main Window
    /// </summary>
    public GameObject objMainWindow = null;
    public TextMeshProUGUI txtMoney = null;
    public TextMeshProUGUI txtSeed = null;
    public TextMeshProUGUI txtChangeTime = null;
    public ShopNameClass clsShopName = null;
    public TextMeshProUGUI txtShopName = null;
    public TextMeshProUGUI txtShopNameSub = null;
    public GameObject objTana1 = null;
    public GameObject objTana2 = null;
    public GameObject objTana3 = null;
    public GameObject objTana4 = null;
    public CustomButton btnCustume = null;
    public CustomButton btnSeed = null;
    public CustomButton btnItem = null;
    public Button btnChange = null;
    public TextMeshProUGUI txtChange = null;
    public GameObject objConfirm = null;
    public Text txtConfirm = null;
    public Button btnConfirmYes = null;
    public Button btnConfirmNo = null;
    public Button btnConfirmOk = null;


    /// <summary>
    /// Buy window
    /// </summary>
    public GameObject objBuyWindow = null;
    public GameObject objBuyWindowFrame_Main = null;
    public GameObject objBuyWindowFrame_Try = null;
    public Text txtBuyWindow_ItemName = null;         // Item name
    public Text txtBuyWindow_HoldNum = null;          // Item count to hold
    public Text txtBuyWindow_Price = null;            // Unit price
    public Text txtBuyWindow_Description = null;      // Item description
    public Image imgBuyWindow_Rarelity1 = null;       // Rarilty star(1)
    public Image imgBuyWindow_Rarelity2 = null;       // Rarilty star(2)
    public Image imgBuyWindow_Rarelity3 = null;       // Rarilty star(3)
    public Image imgBuyWindow_Rarelity4 = null;       // Rarilty star(4)
    public Image imgBuyWindow_Rarelity5 = null;       // Rarilty star(5)
    public Image imgBuyWindow_Icon = null;            // Item icon
    public Image imgBuyWindow_Icon2 = null;           // Item icon(back)
    public Button btnBuyWindow_Sichaku = null;        // Try button
    public TextMeshProUGUI txtBuyWindow_Sichaku = null; // Try button(text)
    public Button btnBuyWindow_Buy = null;            // Buy button
    public Text txtBuyWindow_Cnt = null;              // How many buy (Buy count)
    public Text txtBuyWindow_Total = null;            // Total amount
    public GameObject objBuyWindow_Frame = null;      // Window frame
    public GameObject objBuyWindow_PosFull = null;    // Position full contents
    public GameObject objBuyWindow_PosMini = null;    // Position minimaized
    public GameObject objBuyWindow_FullContents = null; // Move resource(full)
    public Image imgBuyWindow_imgMoney = null;        // Image of Gold(orl)
    public Image imgBuyWindow_imgTotal = null;        // Image of Gold(orl) in Total
    public Button btnBuyWindow_M10 = null;            // Decrease a buy count(-10)
    public Button btnBuyWindow_M1 = null;             // Decrease a buy count(-1)
    public Button btnBuyWindow_P1 = null;             // Increase a buy count(+1)
    public Button btnBuyWindow_P10 = null;            // Increase a buy count(+10)


    /// <summary>
    /// Positions
    /// </summary>
    public Transform tranChara = null;                // Position of the character while trying
    public Transform tranLastCanvas = null;           // Canvas for the tutorial



    private readonly Color colorCostume = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
    private readonly Color colorSeed = new Color(0 / 255f, 255 / 255f, 12 / 255f, 255 / 255f);
    private readonly Color colorItem = new Color(255 / 255f, 248 / 255f, 0 / 255f, 255 / 255f);
    



    // Temporary value of Confirm window
    CommonFunction.ConfirmMode tmpMode = CommonFunction.ConfirmMode.MessageOnly;

    // Temporary value of Detail window
    ShopItem.DetailClass tmpCls = null;

    /// <summary>
    /// Shop Kind
    /// </summary>
    private enum ShopKbnEnum
    {
        None = 0,
        Costume = 1, // コスチューム
        Seed = 2, // タネ
        Item = 3 // アイテム
    }

    // Showing shop kind
    private ShopKbnEnum nowShopKbn = ShopKbnEnum.None;

    // List of Costume
    private List<ESHOP> recsCostume = null;

    // List of Seed
    private List<ESHOP> recsSeed = null;

    // List of Item
    private List<ESHOP> recsItem = null;

    // Whether the message about the unavailable current time has already been shown
    private bool isShowdNetworkMessage = false;

    // Showing page number when showing Item list
    private int nowPage = 0;




    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        AwakeBase();
    }



    // Start is called before the first frame update
    void Start()
    {
        StartBase();

        // Frees assets left over from the previous scene before the shelf prefabs are loaded.
        Resources.UnloadUnusedAssets();
        myCommonManager = CommonManager.GetInstance();
        myCommonManager.SetShopManager(this);

        // Initializing the window
        SetInitialData();

        // Show some data
        ChangedMoney();

        // Hide to show the window, because it is not initialized
        objMainWindow.SetActive(false);
        // Defer the first fill to a coroutine so the window stays hidden until the shelves are
        // built; passing true lets it raise IsReadyDisplay when done.
        StartCoroutine(ShowShopWindow(ShopKbnEnum.Costume, true));
    }



    /// <summary>
    /// Initialize the window
    /// </summary>
    private void SetInitialData()
    {
        // load Prefab
        if (objPrefab_Item == null)
        {
            objPrefab_Item = Resources.Load<GameObject>("control/ShopItemObjects");
        }


        // confirm the 4th shelf (whether the "Expansion shelf" is held)
        isExtractTana = false;
        // The fourth shelf is shown only if item 30004 is among the held items; a record with
        // ItemCd 0 or less counts as not held.
        EITEM recTmp = myCommonManager.myTStatus.HoldItems.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.TanaPlus);
        if (recTmp != null && recTmp.ItemCd > 0)
        {
            isExtractTana = true;
        }


        // Set every shelf up
        SetTanaState(objTana1, 1);
        // Every shelf, including the hidden fourth one, always gets three slots, so shopItemList
        // always ends with 12 entries whatever isExtractTana says. Slot order follows shelf order,
        // and ShowItemDatas fills slots by that index.
        SetTanaState(objTana2, 2);
        SetTanaState(objTana3, 3);
        SetTanaState(objTana4, 4);


        objConfirm.SetActive(false);
        objBuyWindow.SetActive(false);
    }



    /// <summary>
    /// Setup the shelf
    /// </summary>
    /// <param name="objTana"></param>
    /// <param name="tanaCnt"></param>
    private void SetTanaState(GameObject objTana, int tanaCnt)
    {
        // Destroy the items in the shelf
        if (shopItemList == null)
        {
            shopItemList = new List<ShopItem>();
        }
        // Children are destroyed from the last index down so the indices still to be visited stay
        // valid.
        for (int i = objTana.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(objTana.transform.GetChild(i).gameObject);
        }



        // Setup an item
        for (int i = 0; i < 3; i++)
        {
            // The prefab must already be loaded by SetInitialData; this runs once per shelf and
            // adds three ShopItem managers each time.
            GameObject objOne = Instantiate(objPrefab_Item);
            objOne.transform.SetParent(objTana.transform, false);

            // add item manager in list in order to operate later on
            shopItemList.Add(objOne.GetComponent<ShopItem>());
        }



        // Hide the shelf
        objTana.SetActive(false);

        // Shelves 1 to 3 are always shown
        if ((tanaCnt <= 3))
        {
            objTana.SetActive(true);
        }

        // Confirm no. 4 shelf, show it only if already activated
        if (tanaCnt == 4 && isExtractTana == true)
        {
            objTana.SetActive(true);
        }
    }



    /// <summary>
    /// Close the window
    /// </summary>
    public void OnCloseButton_Clicked()
    {
        PlaySE(CommonFunction.EffectNo.cancel, (int)CommonManager.EseType.main);

        CloseWindow();
    }
    /// <summary>
    /// Drops the references before the scene unload; the instantiated shelves go away with the
    /// scene.
    /// </summary>
    public void CloseWindow()
    {
        // Destroy Prefab
        objPrefab_Item = null;


        // Destroy item manager in list
        shopItemList = null;


        // Unload the shop scene
        myCommonManager.UnloadShopScene(true);
    }



    /// <summary>
    /// Show the Gold(money) and Seed as temporary
    /// </summary>
    public void ChangedMoney()
    {
        txtMoney.text = myCommonManager.myStatus.Money.ToString("##,##0");
        txtSeed.text = myCommonManager.myStatus.Seed.ToString("##,##0");

        // The local labels are written first; the shared manager is then told so that other
        // screens update their own balance display.
        if (myCommonManager != null)
        {
            myCommonManager.ChangedMoney();
        }
    }
    /// <summary>
    /// Updates only this screen's labels, without notifying the shared manager.
    /// </summary>
    public void ChangedMoneyAlone()
    {
        txtMoney.text = myCommonManager.myStatus.Money.ToString("##,##0");
        txtSeed.text = myCommonManager.myStatus.Seed.ToString("##,##0");

    }
    

    /// <summary>
    /// Close the window instantly
    /// * Have no button, called automatically in the window
    /// </summary>
    public void CloseInstantWindow(GameObject obj)
    {
        PlaySE(CommonFunction.EffectNo.cancel);

        Destroy(obj);
    }



    /// <summary>
    /// Appear to the window
    /// </summary>
    public void ShowWindow()
    {
        objMainWindow.SetActive(true);
    }


    /// <summary>
    /// Show the window
    /// </summary>
    private IEnumerator ShowShopWindow(ShopKbnEnum shopKbn, bool isInitializing)
    {
        // Waits one frame so the caller's frame finishes (button sound, tab state) before the
        // database work and the rebuild start.
        yield return null;


        // Off the tab button
        btnCustume.SetNonActive();
        btnSeed.SetNonActive();
        btnItem.SetNonActive();


        // Store the value of shop kind 
        nowShopKbn = shopKbn;


        // Delete the item in the shelf
        Clear();


        // Initialize the List
        switch (shopKbn)
        {
            // Only the list of the shop being opened is dropped; the lists of the other two tabs
            // are kept.
            case ShopKbnEnum.Costume:
                recsCostume = null;
                break;
            case ShopKbnEnum.Seed:
                recsSeed = null;
                break;
            case ShopKbnEnum.Item:
                recsItem = null;
                break;
        }


        // Load the data of casted shop items
        List<ESHOP> shopList = myDBManager.SelectEShopList(" where ShopKbn = " + ((int)shopKbn).ToString() + " ", "OrderNo");


        // Create a new shop for each shop
        if (shopList == null || shopList.Count == 0 || shopKbn == ShopKbnEnum.Item)
        {
            // Stays empty if the current time is not available
            DateTime empDate = DateTime.MinValue;


            // Current time is available
            if (CommonManager.myRealTime.Year != DateTime.MinValue.Year)
            {
                // Acquisition of current time
                empDate = CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);

                // Get the value of next switching time
                empDate = GetNextChangeDate(shopKbn, empDate);
                CreateNewShopItem(shopKbn, empDate);
            }
            else
            {
                // The item shop is created without the current time
                if (shopKbn == ShopKbnEnum.Item)
                {
                    CreateNewShopItem(shopKbn, empDate);
                }
            }
        }
        else
        {
            // There is one value of Record list
            ESHOP oneData = shopList[0];

            // save the date into the variable while switching the shop
            DateTime savedDt = CommonFunction.ToDateTime(oneData.ChangeDate);


            // When it is null, set the current date
            // Usually, it isn't null
            if (savedDt.Year == DateTime.MinValue.Year)
            {
                // A ChangeDate that cannot be read falls back to the local clock with the seconds
                // cut off. That makes the shop count as due, so it is rebuilt whenever the real
                // time is known.
                savedDt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }


            // Current time is available and the switching time has passed
            if (CommonManager.myRealTime.Year != DateTime.MinValue.Year && CanChangeItems(savedDt))
            {
                // Acquisition of current time
                DateTime dt = CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);

                // Acquisition of switching time
                dt = GetNextChangeDate(shopKbn, dt);

                // get now datetime
                DateTime nowDt = CommonFunction.GetNowDate();

                // seconds of over
                double overSec = (nowDt - savedDt).TotalSeconds;

                // save the addition every time
                int crCnt = 0;


                // Only costume and seed can reach this loop, because the item shop always takes
                // the first branch. The loop ends when overSec has shrunk, or has been clamped to
                // 0, far enough that dt - overSec is at or after now.
                while (dt.AddSeconds(overSec * -1) < nowDt)
                {
                    switch (shopKbn)
                    {
                        case ShopKbnEnum.Costume:
                            overSec = overSec - (myCommonManager.myTStatus.ChangeMinute_Costume * 60d);
                            break;
                        case ShopKbnEnum.Seed:
                            overSec = overSec - (myCommonManager.myTStatus.ChangeMinute_Seed * 60d);
                            break;
                        case ShopKbnEnum.Item:
                            break;
                    }

                    // Clamping to 0 keeps the next change from landing before dt's own base of now
                    // plus one interval.
                    if (overSec < 0)
                    {
                        overSec = 0;
                    }

                    crCnt++;
                    // Yields a frame every 100 steps, so that a very long absence with a short
                    // interval does not freeze the frame.
                    if (crCnt == 100)
                    {
                        crCnt = 0;
                        yield return null;
                    }
                }

                dt = dt.AddSeconds(overSec * -1);

                CreateNewShopItem(shopKbn, dt);
            }
            else
            {
                // The change time has not come yet, or the real time is unknown, so the stored
                // rows are shown unchanged. The item shop is never stored and is not read back
                // here.
                switch (shopKbn)
                {
                    case ShopKbnEnum.Costume:
                        recsCostume = shopList;
                        break;
                    case ShopKbnEnum.Seed:
                        recsSeed = shopList;
                        break;
                    default:
                        break;
                }
            }
        }



        // Dtsplay the data of item per shop
        ShowItemDatas(shopKbn, true);

        
        // Show the tutorial
        myCommonManager.ShowTutorialWindow(CommonFunction.TutorialCd.Shop, tranLastCanvas, this);


        // The window will appear
        if (isInitializing)
        {
            // Only the first opening from Start raises this; tab switches later leave it alone.
            CommonManager.IsReadyDisplay = true;
        }
    }



    /// <summary>
    /// Get the date of the next shop time
    /// </summary>
    private DateTime GetNextChangeDate(ShopKbnEnum shopKbn, DateTime baseDate)
    {
        // A MinValue base means the time is unknown; MinValue passes through so callers can test
        // it the same way.
        if (baseDate.Year == DateTime.MinValue.Year)
        {
            return DateTime.MinValue;
        }

        DateTime retDate = DateTime.MinValue;

        // random offset of -5 to 19 minutes
        int addNum = UnityEngine.Random.Range(-5, 20);

        switch (shopKbn)
        {
            case ShopKbnEnum.Costume:
                retDate = baseDate.AddMinutes(myCommonManager.myTStatus.ChangeMinute_Costume);
                retDate = retDate.AddMinutes(addNum);
                break;
            case ShopKbnEnum.Seed:
                retDate = baseDate.AddMinutes(myCommonManager.myTStatus.ChangeMinute_Seed);
                retDate = retDate.AddMinutes(addNum);
                break;
            // The item shop has no timed change and gets DateTime.MinValue.
            case ShopKbnEnum.Item:
                break;
        }

        return retDate;
    }



    /// <summary>
    /// Confirm the store was changable or not 
    /// </summary>
    private bool CanChangeItems(DateTime savedDt)
    {
        // Acquisition of current time
        DateTime dt = CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);



        // Empty the seconds
        DateTime dtNeedsDate = new DateTime(savedDt.Year, savedDt.Month, savedDt.Day, savedDt.Hour, savedDt.Minute, 1);
        
        // Empty the seconds
        DateTime dtNowsDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 1);



        if (dtNeedsDate <= dtNowsDate)
        {
            // In case of convertible, true
            return true;
        }

        // If you can not switch, false
        return false;
    }



    /// <summary>
    /// Create item's shop newly 
    /// </summary>
    /// <param name="shopKbn"></param>
    private void CreateNewShopItem(ShopKbnEnum shopKbn, DateTime nextDt)
    {
        // The current ShopNo is read before the old rows are deleted, so that GetNextShopNo can
        // pick a different name. For the item shop, which is never stored, this comes from
        // whatever rows exist for it.
        int nextShopNo = myDBManager.SelectInt(" select max(ShopNo) from ESHOP where ShopKbn = " + ((int)shopKbn).ToString() + " ");


        // Erase the shop of the shop category
        if (shopKbn != ShopKbnEnum.Item)
        {
            myDBManager.ExexuteNonQuery(" delete from ESHOP where ShopKbn = " + ((int)shopKbn).ToString() + " ");
        }


        // Load the item list to adapt to the SQL
        string itemWhere = " where (ShopLv = " + myCommonManager.myStatus.StoryNo.ToString() + " or ShopLv = -1) and ShopKbn = 1 ";
        if (shopKbn == ShopKbnEnum.Item)
        {
            itemWhere = " where ShopLv = 0 and ShopKbn = 1 ";
        }



        // List of Item kind
        List<int> kbnList = new List<int>();
        string addSql = string.Empty;


        switch (shopKbn)
        {
            case ShopKbnEnum.Costume:
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Wig);
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Eye);
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Wear);
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Bottoms);
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Shoes);
                break;


            case ShopKbnEnum.Seed:
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Seed);
                break;


            case ShopKbnEnum.Item:
                kbnList.Add((int)CommonFunction.ItemKbnEnum.SpecialItem);
                kbnList.Add((int)CommonFunction.ItemKbnEnum.Other);
                // Opening or rebuilding the item shop always starts on page 1.
                nowPage = 1;
                break;
        }

        // Additional Sqll plus when Kind created
        if (kbnList.Count > 0)
        {
            addSql += " and (";
            for (int i = 0; i < kbnList.Count; i++)
            {
                if (i > 0)
                {
                    addSql += " or ";
                }
                addSql += " ItemKbn = " + kbnList[i].ToString();
            }

            // Only item uses this SQL
            if (shopKbn == ShopKbnEnum.Item)
            {
                // Special seeds
                addSql += " or ItemCd = " + 900.ToString() + " ";
                addSql += " or ItemCd = " + 901.ToString() + " ";
                addSql += " or ItemCd = " + 902.ToString() + " ";
            }

            addSql += ") ";
        }


        // Extract the item 
        List<RITEM> itemList = myDBManager.SelectRItemList(itemWhere + addSql, " ItemCd,ItemNo,ItemKbn ");
        // A failed query is treated as no candidates; the loops below then add nothing.
        if (itemList == null)
        {
            itemList = new List<RITEM>();
        }


        // Move the special seeds to the end of the item shop and set their price
        if (shopKbn == ShopKbnEnum.Item)
        {
            RITEM recVoiceSeed = null;
            RITEM recVisualSeed = null;
            RITEM recDanceSeed = null;


            recVoiceSeed = itemList.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds);
            recVisualSeed = itemList.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds);
            recDanceSeed = itemList.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds);

            if (recVoiceSeed != null)
            {
                itemList.RemoveAll(val => val.ItemCd == recVoiceSeed.ItemCd);
                itemList.Add(recVoiceSeed);

                recVoiceSeed.Price = 3;
            }
            if (recVisualSeed != null)
            {
                itemList.RemoveAll(val => val.ItemCd == recVisualSeed.ItemCd);
                itemList.Add(recVisualSeed);

                recVisualSeed.Price = 3;
            }
            if (recDanceSeed != null)
            {
                itemList.RemoveAll(val => val.ItemCd == recDanceSeed.ItemCd);
                itemList.Add(recDanceSeed);

                recDanceSeed.Price = 3;
            }
        }

        // The record to be registered
        List<RITEM> sItemList = new List<RITEM>();


        // No lottery and display all for the item shop
        if (shopKbn == ShopKbnEnum.Item)
        {
            // The item shop shows every candidate in query order, with the special seeds last;
            // GetItemShopSaleList pages through them.
            sItemList.AddRange(itemList);
        }
        else
        {

            // Search for "By Yourself" item 
            if (shopKbn == ShopKbnEnum.Seed)
            {
                // For the seed that can be bought at the beginning
                RITEM recSeedforMyself = itemList.Find(val => val.ShopLv == -1);
                if (recSeedforMyself != null)
                {
                    sItemList.Add(recSeedforMyself);

                    // Remove from the list if registered once
                    itemList.RemoveAll(val => val.ShopLv == -1);
                }
            }


            // Put 4 items

            for (int i = itemList.Count - 1; i >= 0; i--)
            {
                int num = UnityEngine.Random.Range(0, itemList.Count);

                sItemList.Add(itemList[num]);

                itemList.RemoveAt(num);

                // When you get 4 items
                if (sItemList.Count >= 4)
                {
                    break;
                }
            }


            // Get the number of necessary items
            int getCnt = shopItemList.Count - sItemList.Count;
            // Get a list of the other unlocked items
            string itemWhere_UnlockOnly = " where (ShopLv = 0 or (ShopLv > 0 and ShopLv < " + myCommonManager.myStatus.StoryNo.ToString() + ")) " + addSql + " and ParentLv <= " + myCommonManager.myStatus.StoryNo.ToString() + " ";
            List<RITEM> oddList = myDBManager.SelectRItemList(itemWhere_UnlockOnly, " ItemCd,ItemNo,ItemKbn ");
            List<EITEM> eList = myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(oddList));
            // The owned-item filtering runs only when at least one candidate is already owned;
            // otherwise oddList is used as queried.
            if (eList != null && eList.Count > 0)
            {
                // Exclude the items already owned
                List<RITEM> newOddList = new List<RITEM>();
                for (int i = 0; i < oddList.Count; i++)
                {
                    EITEM recOne = eList.Find(val => val.ItemCd == oddList[i].ItemCd);
                    if (recOne == null)
                    {
                        newOddList.Add(oddList[i]);
                    }
                }

                // With 12 or more uncollected items, add 2 owned items at random
                if (newOddList.Count >= 12)
                {
                    RITEM add1 = null;
                    RITEM add2 = null;

                    // Range(0, 0) returns 0 when eList is empty, and the idx check then skips the
                    // pick.
                    int idx = UnityEngine.Random.Range(0, eList.Count);
                    if (idx < eList.Count)
                    {
                        add1 = oddList.Find(val => val.ItemCd == eList[idx].ItemCd);
                        eList.RemoveAt(idx);
                    }

                    idx = UnityEngine.Random.Range(0, eList.Count);
                    if (idx < eList.Count)
                    {
                        add2 = oddList.Find(val => val.ItemCd == eList[idx].ItemCd);
                        eList.RemoveAt(idx);
                    }


                    if (add1 != null && add1.ItemCd > 0)
                    {
                        newOddList.Add(add1);
                    }
                    if (add2 != null && add2.ItemCd > 0)
                    {
                        newOddList.Add(add2);
                    }
                    // List pasted assign
                    oddList = newOddList;
                }
                else
                {
                    // Fill up to 12 items with owned items
                    int notGetCnt = 12 - newOddList.Count;

                    for (int i = 0; i < notGetCnt; i++)
                    {
                        int idx = UnityEngine.Random.Range(0, eList.Count);
                        if (idx < eList.Count)
                        {
                            // Find may return null if an owned ItemCd is not in oddList. The null
                            // then goes into the pool.
                            newOddList.Add(oddList.Find(val => val.ItemCd == eList[idx].ItemCd));
                            eList.RemoveAt(idx);
                        }
                    }
                    // List pasted assign
                    oddList = newOddList;
                }
            }


            // A list of item categories
            List<int> odKbnList = new List<int>();
            for (int i = 0; i < oddList.Count; i++)
            {
                if (!odKbnList.Contains(oddList[i].ItemKbn))
                {
                    odKbnList.Add(oddList[i].ItemKbn);
                }
            }
            if (odKbnList != null && odKbnList.Count > 0)
            {
                // The search order of the item category[0：As found，1：Descending]
                int rndOrder = UnityEngine.Random.Range(0, 2);
                List<int> newOdKbnList = new List<int>();
                if (rndOrder == 0)
                {
                    newOdKbnList.AddRange(odKbnList);
                }
                else
                {
                    newOdKbnList.AddRange(odKbnList.OrderByDescending(val => val));
                }
                odKbnList = newOdKbnList;


                // Add one random category again at the end
                rndOrder = UnityEngine.Random.Range(0, odKbnList.Count);
                odKbnList.Add(odKbnList[rndOrder]);
            }


            int kbnIdx = -1;
            // Round-robin over the category list. kbnIdx wraps to 0, and with an empty category
            // list it stays 0 and the fallback branch draws from the whole pool.
            for (int i = 0; i < getCnt; i++)
            {
                kbnIdx++;
                if (kbnIdx >= odKbnList.Count)
                {
                    kbnIdx = 0;
                }


                // Select one item from the item category 
                if (kbnIdx < odKbnList.Count)
                {
                    List<RITEM> kbnRecs = new List<RITEM>();
                    kbnRecs.AddRange(oddList.FindAll(val => val.ItemKbn == odKbnList[kbnIdx]));
                    if (kbnRecs != null && kbnRecs.Count > 0)
                    {
                        // Take out one item of the category at random
                        int idx = UnityEngine.Random.Range(0, kbnRecs.Count);
                        if (idx < kbnRecs.Count)
                        {
                            sItemList.Add(kbnRecs[idx]);
                            // The item is removed by ItemCd, so it cannot be chosen again in a
                            // later round.
                            oddList.RemoveAll(val => val.ItemCd == kbnRecs[idx].ItemCd);
                        }
                    }
                    else
                    {
                        // No items left in the item category, select any items
                        int idx = UnityEngine.Random.Range(0, oddList.Count);
                        if (idx < oddList.Count)
                        {
                            sItemList.Add(oddList[idx]);
                            oddList.RemoveAt(idx);
                        }
                    }
                }
                else
                {
                    int idx = UnityEngine.Random.Range(0, oddList.Count);
                    if (idx < oddList.Count)
                    {
                        sItemList.Add(oddList[idx]);
                        oddList.RemoveAt(idx);
                    }
                }
            }
        }


        // Make a store no
        int maxShopNo = GetNextShopNo(shopKbn, nextShopNo);


        // Generate ESHOP class
        List<ESHOP> newShopList = new List<ESHOP>();
        // SeqNo and OrderNo both start at 1 and follow slot order; ShowShopWindow reads stored
        // rows back ordered by OrderNo.
        for (int i = 0; i < sItemList.Count; i++)
        {
            ESHOP shopOne = new ESHOP();
            shopOne.SeqNo = i + 1;
            shopOne.ShopKbn = (int)shopKbn;
            shopOne.ShopNo = maxShopNo;
            // Stored in the "yyyy-MM-dd-HH-mm-ss" format that ShowShopWindow reads back with
            // CommonFunction.ToDateTime. The item shop's MinValue date is written as well.
            shopOne.ChangeDate = nextDt.ToString("yyyy-MM-dd-HH-mm-ss");
            shopOne.ItemCd = sItemList[i].ItemCd;
            shopOne.OrderNo = i + 1;
            newShopList.Add(shopOne);
        }

        // Avoid the item shop (because the item shop can be moved freely)
        if (shopKbn != ShopKbnEnum.Item)
        {
            myDBManager.InsertAll(newShopList);
        }

        // Reflect the item list
        switch (shopKbn)
        {
            case ShopKbnEnum.Costume:
                recsCostume = newShopList;
                break;
            case ShopKbnEnum.Seed:
                recsSeed = newShopList;
                break;
            case ShopKbnEnum.Item:
                recsItem = newShopList;
                break;
        }
    }



    /// <summary>
    /// Get the sequel of a store
    /// </summary>
    /// <param name="shopKbn"></param>
    /// <param name="nowShopNo"></param>
    /// <returns></returns>
    private int GetNextShopNo(ShopKbnEnum shopKbn, int nowShopNo)
    {
        // Shop_name list obtained
        List<string> shopNameList = GetShopNameList(shopKbn);

        // Returns a 1-based name number different from nowShopNo. With ten names a repeat is rare,
        // so the 10001-try cap only matters for lists of one name or none, where it falls back to
        // returning nowShopNo.
        for (int i = 0; i <= 10000; i++)
        {
            int rnd = UnityEngine.Random.Range(0, shopNameList.Count);

            // Assign one value if you do not overlay with the current shop
            if ((rnd + 1) != nowShopNo)
            {
                return rnd + 1;
            }
        }

        return nowShopNo;
    }
    private string GetShopName(ShopKbnEnum shopKbn, int shopNo)
    {
        // Acquire list of store names
        List<string> shopNameList = GetShopNameList(shopKbn);
        if (shopNameList == null || shopNameList.Count == 0)
        {
            return string.Empty;
        }
        // A ShopNo outside 1..count, for example 0, shows no name rather than throwing.
        if ((shopNo - 1) >= shopNameList.Count || (shopNo - 1) < 0)
        {
            return string.Empty;
        }

        return shopNameList[shopNo - 1];
    }



    /// <summary>
    /// Get the name of the shop in List form
    /// </summary>
    /// <param name="shopKbn"></param>
    /// <returns></returns>
    private List<string> GetShopNameList(ShopKbnEnum shopKbn)
    {
        List<string> rtnList = new List<string>();
        switch (shopKbn)
        {
            case ShopKbnEnum.Costume:
                rtnList.AddRange(
                    new string[]
                    {
                        "町のコスチューム屋さん"
                        , "インナーマッスル"
                        , "アウタードレス"
                        , "和洋折衷"
                        , "Good fortune -福屋-"
                        , "カスタム・カスタマー"
                        , "SCREAM price"
                        , "ゴシックスタイル"
                        , "宴"
                        , "プリンアラモード"
                    });
                break;



            case ShopKbnEnum.Seed:
                rtnList.AddRange(
                    new string[]
                    {
                        "種子島"
                        , "ミラクルシード"
                        , "町の種屋さん"
                        , "未来永劫"
                        , "オープンクローズ"
                        , "庭と種と私"
                        , "ガーデニングラバー"
                        , "Farmer's shop"
                        , "大草原"
                        , "晴耕雨読"
                    });
                break;



            case ShopKbnEnum.Item:
                rtnList.AddRange(
                    new string[]
                    {
                        "オーダーアイテム"
                        , "プロテイン"
                        , "弱肉強食"
                        , "隠れ家"
                        , "孤軍奮闘"
                        , "Strange garden"
                        , "ウィンドウショッピング"
                        , "玄 -KURO-"
                        , "木漏れ日"
                    });
                break;
        }


        return rtnList;
    }




    /// <summary>
    /// Delete the item  in the shelf
    /// </summary>
    private void Clear()
    {
        txtChangeTime.text = "-";
        txtShopName.text = string.Empty;
        txtShopNameSub.text = string.Empty;


        // Only the slots' contents are cleared; the slot objects themselves are reused.
        for (int i = 0; i < shopItemList.Count; i++)
        {
            // Delete data
            shopItemList[i].Clear();
        }
    }



    /// <summary>
    /// Show the item
    /// </summary>
    /// <param name="shopKbn"></param>
    private void ShowItemDatas(ShopKbnEnum shopKbn, bool doAnimation)
    {
        List<ESHOP> items = new List<ESHOP>();



        // Shop of Casted
        switch (shopKbn)
        {
            case ShopKbnEnum.Costume:
                items = recsCostume;
                txtShopNameSub.text = "コスチューム取扱店";
                btnCustume.SetActive();
                if (doAnimation)
                {
                    clsShopName.DoAction(colorCostume);
                }
                break;


            case ShopKbnEnum.Seed:
                items = recsSeed;
                txtShopNameSub.text = "タネ取扱店";
                btnSeed.SetActive();
                if (doAnimation)
                {
                    clsShopName.DoAction(colorSeed);
                }
                break;


            case ShopKbnEnum.Item:
                // The item shop shows only the current page's slice; costume and seed show their
                // whole list.
                items = GetItemShopSaleList(nowPage);
                txtShopNameSub.text = "特殊アイテム取扱店";
                btnItem.SetActive();
                if (doAnimation)
                {
                    clsShopName.DoAction(colorItem);
                }
                break;
        }
        nowShopKbn = shopKbn;


        // When there is a shop item
        if (items != null && items.Count > 0)
        {
            // Create the sprite of the main unit in advance
            Sprite sprPriceOrl = null;
            Sprite sprPriceSeed = null;
            Sprite sprPriceSeedMyself = null;


            // Monitoring of the shop items
            string sql = CommonFunction.CreateSql_Where(items);
            List<RITEM> rItemList = myDBManager.SelectRItemList(sql, "ItemCd");
            if (rItemList == null)
            {
                rItemList = new List<RITEM>();
            }


            // Get the following item Id
            List<int> nextItemCode = new List<int>();

            // Confirm the next item number from the RITEM recordlist of the prize original table (if there is a continuous replaceability item number = next item number exists)
            for (int i = 0; i < rItemList.Count; i++)
            {
                int nextItemCd = rItemList[i].NextItemCd;
                if (nextItemCd != 0 && !nextItemCode.Contains(nextItemCd))
                {
                    nextItemCode.Add(nextItemCd);
                }
            }


            // RITEM table __ List of winning prize (next item Cd = original item Cd)
            List<RITEM> rItemList_Next = new List<RITEM>();


            // If the next item CD exists
            if (nextItemCode.Count > 0)
            {
                // List of winning prize whoes item Cd can be found ("N ext item Cd") in the original table winning table item Cd)
                rItemList_Next = myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(nextItemCode, "ItemCd"), "ItemCd");
            }
            if (rItemList_Next == null)
            {
                rItemList_Next = new List<RITEM>();
            }


            // Item list
            List<EITEM> eItemList = myDBManager.SelectEItemSimpleList(sql);
            if (eItemList == null)
            {
                eItemList = new List<EITEM>();
            }


            // Show each item on the shelves
            for (int i = 0; i < items.Count; i++)
            {
                // More rows than slots are ignored; the extra stock is not shown.
                if (i < shopItemList.Count)
                {
                    // Affix setting of detail (class show)
                    ShopItem.ShopItemClass cls = new ShopItem.ShopItemClass();
                    cls.myShopManager = this;
                    cls.myEffectManager = myEffectManager;
                    cls.recESHOP = items[i];
                    cls.recRITEM = rItemList.Find(val => val.ItemCd == items[i].ItemCd);
                    cls.recEITEM = eItemList.Find(val => val.ItemCd == items[i].ItemCd);


                    // Next story Item setting
                    if (cls.recRITEM != null)
                    {
                        cls.recRITEM_Next = rItemList_Next.Find(val => val.ItemCd == cls.recRITEM.NextItemCd);


                        // Description text
                        if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ChangeOr)
                        {
                            long mny = CommonFunction.GetMoney(myCommonManager);
                            cls.recRITEM.Description = string.Format(cls.recRITEM.Description, mny.ToString("##,##0"));
                        }



                        // Picks the price icon: ItemKbn 9 and the seed codes 900–902 get one seed
                        // icon, ItemKbn 10 another, and everything else the gold icon. Each sprite
                        // is loaded at most once per refresh.
                        switch (cls.recRITEM.ItemKbn)
                        {
                            case (int)CommonFunction.ItemKbnEnum.SpecialItem:
                                if (sprPriceSeedMyself == null)
                                {
                                    sprPriceSeedMyself = Resources.Load<Sprite>("item/img_item20000_x16");
                                }
                                cls.sprPrice = sprPriceSeedMyself;
                                break;


                            case (int)CommonFunction.ItemKbnEnum.Other:
                                if (sprPriceSeed == null)
                                {
                                    sprPriceSeed = Resources.Load<Sprite>("item/img_item20002_x16");
                                }
                                cls.sprPrice = sprPriceSeed;
                                break;


                            default:
                                // In case of specific ID, Change the following in order to be unified by Seed
                                if (shopKbn == ShopKbnEnum.Item)
                                {
                                    if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds
                                        || cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds
                                         || cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds)
                                    {
                                        cls.recRITEM.Price = 3;
                                        if (sprPriceSeedMyself == null)
                                        {
                                            sprPriceSeedMyself = Resources.Load<Sprite>("item/img_item20000_x16");
                                        }
                                        cls.sprPrice = sprPriceSeedMyself;

                                        break;
                                    }
                                }
                                if (sprPriceOrl == null)
                                {
                                    sprPriceOrl = Resources.Load<Sprite>("item/img_item20001_x16");
                                }
                                cls.sprPrice = sprPriceOrl;
                                break;
                        }
                    }


                    shopItemList[i].ShowData(cls);


                    // Update the label once
                    if (i == 0)
                    {
                        DateTime dt = CommonFunction.ToDateTime(items[i].ChangeDate);

                        // For the item shop, the MinValue time here is replaced by the page label
                        // further down.
                        txtChangeTime.text = "次の店舗切り替え時刻 " + dt.ToString("HH:mm");
                        txtShopName.text = GetShopName(shopKbn, items[i].ShopNo);
                    }
                }
            }
        }
        else
        {
            // No plural item
            txtShopName.text = "店舗が入っていません";
        }


        btnChange.interactable = true;
        txtChange.text = "強制切替";



        // In the case of can't be connected network and Costume·seed, disable onto changing shop
        if (CommonManager.myRealTime.Year == DateTime.MinValue.Year && shopKbn != ShopKbnEnum.Item)
        {
            txtChangeTime.text = "次の店舗切り替え時刻 --:--";
            txtChange.text = "-";
            btnChange.interactable = false;
            if (isShowdNetworkMessage == false)
            {
                PlaySE(CommonFunction.EffectNo.failed, 2);
                ShowConfirmWindow("現在の時刻を取得できていないため、\r\n[コスチューム] と [タネ]の\r\nショップの情報を取得できません。\r\n設定を確認し、アプリを再起動して下さい。", CommonFunction.ConfirmMode.MessageOnly);
                isShowdNetworkMessage = true; // If a message is set once after showing the window, it is careful in order not to show the message again during the subsequent window.
            }
        }


        // Switch display of item shop (Page button)
        if (shopKbn == ShopKbnEnum.Item)
        {
            btnChange.interactable = true;
            txtChange.text = "ページ切替";
            txtChangeTime.text = nowPage.ToString() + "/3 ページ目を表示中";
        }
    }



    /// <summary>
    /// Get the item list by pages for item shop
    /// </summary>
    /// <param name="pageNo"></param>
    /// <returns></returns>
    private List<ESHOP> GetItemShopSaleList(int pageNo)
    {
        // Get the first and last items of the page number
        int cnt = 9; // Number of items currently showing in the manager
        if (isExtractTana == true)
        {
            cnt = 12;
        }
        int startNo = (pageNo - 1) * cnt;
        int endNo = startNo + cnt - 1;


        // Acquisition of item in page
        List<ESHOP> newRecs = new List<ESHOP>();
        if (recsItem == null || recsItem.Count == 0)
        {
            return newRecs;
        }
        // Indexes past the list end are skipped, so the last page can be short or empty.
        for (int i = startNo; i <= endNo; i++)
        {
            if (i < recsItem.Count)
            {
                newRecs.Add(recsItem[i]);
            }
        }


        return newRecs;
    }



    /// <summary>
    /// Shop window · Switch button
    /// </summary>
    public void OnShop_ChangeButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }

        switch (nowShopKbn)
        {
            // About shop list (switch active)
            case ShopKbnEnum.Costume:
            case ShopKbnEnum.Seed:
                PlaySE(CommonFunction.EffectNo.button, 2);


                // The forced change needs a real time to work out the next change time, so it
                // stops here with a message.
                if (CommonManager.myRealTime.Year == DateTime.MinValue.Year)
                {
                    ShowConfirmWindow("現在の時刻を取得できていないため、\r\n切り替え時間が取得できません。\r\n設定を確認し、アプリを再起動して下さい。", CommonFunction.ConfirmMode.MessageOnly);
                    return;
                }
                else
                {
                    // Call a confirm window
                    if (nowShopKbn == ShopKbnEnum.Costume)
                    {
                        ShowConfirmWindow(string.Empty, CommonFunction.ConfirmMode.Change_Costume);
                    }
                    else
                    {
                        ShowConfirmWindow(string.Empty, CommonFunction.ConfirmMode.Change_Seed);
                    }
                    break;
                }


            case ShopKbnEnum.Item:
                PlaySE(CommonFunction.EffectNo.card, 2);


                // Cycles 1 → 2 → 3 → 1; any other value returns to page 1.
                if (nowPage == 1)
                {
                    nowPage = 2;
                }
                else if (nowPage == 2)
                {
                    nowPage = 3;
                }
                else
                {
                    nowPage = 1;
                }


                Clear();
                ShowItemDatas(ShopKbnEnum.Item, false);
                break;
        }
    }



    /// <summary>
    /// Item item shop - to the next page
    /// </summary>
    public void OnShopItemList_ToNext()
    {
        if (nowShopKbn != ShopKbnEnum.Item)
        {
            return;
        }
        // Paging is blocked while a detail or confirm window is open, so the slot that window
        // points at is not replaced underneath it.
        if (objBuyWindow.activeSelf)
        {
            return;
        }
        if (objConfirm.activeSelf)
        {
            return;
        }


        PlaySE(CommonFunction.EffectNo.card, 2);


        if (nowPage == 1)
        {
            nowPage = 2;
        }
        else if (nowPage == 2)
        {
            nowPage = 3;
        }
        else
        {
            nowPage = 1;
        }


        Clear();
        ShowItemDatas(ShopKbnEnum.Item, false);
    }
    public void OnShopItemList_ToPrev()
    {
        if (nowShopKbn != ShopKbnEnum.Item)
        {
            return;
        }
        if (objBuyWindow.activeSelf)
        {
            return;
        }
        if (objConfirm.activeSelf)
        {
            return;
        }


        PlaySE(CommonFunction.EffectNo.card, 2);


        // The reverse cycle, 1 → 3 → 2 → 1.
        if (nowPage == 1)
        {
            nowPage = 3;
        }
        else if (nowPage == 2)
        {
            nowPage = 1;
        }
        else
        {
            nowPage = 2;
        }


        Clear();
        ShowItemDatas(ShopKbnEnum.Item, false);
    }



    /// <summary>
    /// Switch the costume shop
    /// </summary>
    private IEnumerator ChangeCostumeShop()
    {
        // Waits for any other data write to finish, then holds IsUpdatingData until the seed
        // deduction has been saved.
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }
        CommonManager.IsUpdatingData = true;


        // Acquisition of current time
        if (CommonManager.myRealTime.Year != DateTime.MinValue.Year)
        {
            DateTime dt = CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);

            // Acquisition of next switching time
            DateTime nextDt = GetNextChangeDate(ShopKbnEnum.Costume, dt);
            CreateNewShopItem(ShopKbnEnum.Costume, nextDt);

            // Display update
            yield return null;
            ShowItemDatas(ShopKbnEnum.Costume, true);
        }


        // Use up
        myCommonManager.myStatus.Seed--;
        UpdateData(myCommonManager.myStatus);
        ChangedMoney();


        CommonManager.IsUpdatingData = false;
        objConfirm.SetActive(false);
    }



    /// <summary>
    /// Changing the Seed shop
    /// </summary>
    private IEnumerator ChangeSeedShop()
    {
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }
        CommonManager.IsUpdatingData = true;


        // Acquisition of current time
        if (CommonManager.myRealTime.Year != DateTime.MinValue.Year)
        {
            DateTime dt = CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);

            // Acquisition of next switching time
            DateTime nextDt = GetNextChangeDate(ShopKbnEnum.Seed, dt);
            CreateNewShopItem(ShopKbnEnum.Seed, nextDt);

            // Display update
            yield return null;
            ShowItemDatas(ShopKbnEnum.Seed, true);
        }


        // Use up
        myCommonManager.myStatus.Seed--;
        UpdateData(myCommonManager.myStatus);
        ChangedMoney();


        CommonManager.IsUpdatingData = false;
        objConfirm.SetActive(false);
    }



    /// <summary>
    /// Confirmation window
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="cMode"></param>
    private void ShowConfirmWindow(string msg, CommonFunction.ConfirmMode cMode)
    {
        // First invisible（Becauese of an early → a short time of appearance）
        btnConfirmOk.gameObject.SetActive(false);
        btnConfirmYes.gameObject.SetActive(false);
        btnConfirmNo.gameObject.SetActive(false);


        // Update for OKreturn
        tmpMode = cMode;


        bool onlyOkFlg = false;  // Do not show the YesNo button 


        // Setup the message
        switch (cMode)
        {
            // Only message
            case CommonFunction.ConfirmMode.MessageOnly:
                txtConfirm.text = msg;
                onlyOkFlg = true;
                break;


            // Change firmly (Costume)
            case CommonFunction.ConfirmMode.Change_Costume:
                txtConfirm.text = "不思議なタネを１個消費して、\r\nコスチュームの取扱店を切り替えます。\r\n";

                // In case of short of number
                if (myCommonManager.myStatus.Seed < 1)
                {
                    txtConfirm.text += "<color=red>不思議なタネが足りません。</color>";
                    onlyOkFlg = true;
                }
                else
                {
                    txtConfirm.text += "よろしいですか？";
                }
                break;


            // Change firmly（Seed）
            case CommonFunction.ConfirmMode.Change_Seed:
                txtConfirm.text = "不思議なタネを１個消費して、\r\nタネの取扱店を切り替えます。\r\n";

                // In case of short of number
                if (myCommonManager.myStatus.Seed < 1)
                {
                    txtConfirm.text += "<color=red>不思議なタネが足りません。</color>";
                    onlyOkFlg = true;
                }
                else
                {
                    txtConfirm.text += "よろしいですか？";
                }
                break;
        }


        // Decide YesNo or OK button
        if (onlyOkFlg)
        {
            btnConfirmOk.gameObject.SetActive(true);
        }
        else
        {
            btnConfirmYes.gameObject.SetActive(true);
            btnConfirmNo.gameObject.SetActive(true);
        }


        // Show Window
        objConfirm.SetActive(true);
    }



    /// <summary>
    /// Confirm window - OK button
    /// </summary>
    public void OnConfirm_OkButton_Clicked()
    {
        // When YesNo only
        if (!btnConfirmOk.gameObject.activeSelf)
        {
            return;
        }


        ConfirmButton_ValidClicked(true);
    }



    /// <summary>
    /// Confirm window - Yes button
    /// </summary>
    public void OnConfirm_YesButton_Clicked()
    {
        ConfirmButton_ValidClicked(false);
    }



    /// <summary>
    /// Confirm window - No button
    /// </summary>
    public void OnConfirm_NoButton_Clicked()
    {
        PlaySE(CommonFunction.EffectNo.cancel, (int)CommonManager.EseType.main);


        objConfirm.SetActive(false);
    }




    /// <summary>
    /// Confirm window click - Clicking event
    /// </summary>
    private void ConfirmButton_ValidClicked(bool forOK)
    {
        // kbn only picks the closing sound: 1 for OK, 2 for Yes.
        int kbn = 1;

        if (forOK == false)
        {
            kbn = 2;
        }



        // Essential processing
        switch (tmpMode)
        {
            case CommonFunction.ConfirmMode.MessageOnly:
                break;



            // Costume
            case CommonFunction.ConfirmMode.Change_Costume:
                // Actual change operation at the request of the confirm window item
                if (myCommonManager.myStatus.Seed >= 1)
                {
                    PlaySE(CommonFunction.EffectNo.shine, (int)CommonManager.EseType.main);
                    StartCoroutine(ChangeCostumeShop());
                    return;
                }
                break;



            // Seed
            case CommonFunction.ConfirmMode.Change_Seed:
                // Actual change operation at the request of the confirm window item
                if (myCommonManager.myStatus.Seed >= 1)
                {
                    PlaySE(CommonFunction.EffectNo.shine, (int)CommonManager.EseType.main);
                    StartCoroutine(ChangeSeedShop());
                    return;
                }
                break;
        }


        switch (kbn)
        {
            case 1:
                PlaySE(CommonFunction.EffectNo.cancel);
                break;
            case 2:
                PlaySE(CommonFunction.EffectNo.button);
                break;
        }



        objConfirm.SetActive(false);
    }



    /// <summary>
    /// Switch to Costume Shop
    /// </summary>
    public void OnShop_CosutumeButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }

        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);


        // Tapping the tab that is already open plays the sound but does not rebuild the stock.
        if (nowShopKbn == ShopKbnEnum.Costume)
        {
            // Processing is not needed if the store category already exists 
            return;
        }


        StartCoroutine(ShowShopWindow(ShopKbnEnum.Costume, false));
    }



    /// <summary>
    /// Switch Seed shop 
    /// </summary>
    public void OnShop_SeedButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }

        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);


        if (nowShopKbn == ShopKbnEnum.Seed)
        {
            // Processing is not needed if the store category already exists 
            return;
        }


        StartCoroutine(ShowShopWindow(ShopKbnEnum.Seed, false));
    }



    /// <summary>
    /// Item Shop
    /// </summary>
    public void OnShop_ItemButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }


        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);


        if (nowShopKbn == ShopKbnEnum.Item)
        {
            // Processing is not needed if the store category already exists 
            return;
        }


        StartCoroutine(ShowShopWindow(ShopKbnEnum.Item, false));
    }



    /// <summary>
    ///  Display of detail window opened by item main bottn click
    /// </summary>
    /// <param name="cls"></param>
    public void ShowDetailWindow(ShopItem.DetailClass cls)
    {
        // keep the instance class
        tmpCls = cls;


        txtBuyWindow_ItemName.text = cls.recRITEM.ItemNm;


        // Number of possession (to be held)
        int holdCnt = 0;
        // The held amount has three sources. Most items count their EITEM rows. Code 30000 shows
        // the gold balance and ItemKbn 10 the seed balance, each cast to int. ChangeBuyCount later
        // reads this number back from the label.
        if (cls.recRITEM.ItemKbn != (int)CommonFunction.ItemKbnEnum.Other && cls.recRITEM.ItemCd != (int)CommonFunction.ItemCdEnum.ChangeOr)
        {
            holdCnt = myDBManager.SelectInt(" select count(*) from EITEM where ItemCd = " + cls.recRITEM.ItemCd.ToString() + " ");
        }
        else if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ChangeOr)
        {
            holdCnt = (int)myCommonManager.myStatus.Money;
        }
        else
        {
            holdCnt = (int)myCommonManager.myStatus.Seed;
        }
        cls.holdCount = holdCnt;
        txtBuyWindow_HoldNum.text = holdCnt.ToString("##,##0");
        if (cls.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Other)
        {
            txtBuyWindow_HoldNum.text += " 個";
        }
        if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ChangeOr)
        {
            txtBuyWindow_HoldNum.text += " オル";
        }


        // Unit price
        if (cls.recRITEM.ShopLv == -1)
        {
            txtBuyWindow_Price.text = "無料提供";
        }
        else
        {
            txtBuyWindow_Price.text = cls.recRITEM.Price.ToString("##,##0");
        }
        imgBuyWindow_imgMoney.sprite = cls.sprPrice;
        imgBuyWindow_imgTotal.sprite = cls.sprPrice;


        // Detail of item
        txtBuyWindow_Description.text = cls.recRITEM.Description;


        // Additional sentence to description becuase of costume
        switch (cls.recRITEM.ItemKbn)
        {
            // Costume
            case (int)CommonFunction.ItemKbnEnum.Wig:
            case (int)CommonFunction.ItemKbnEnum.Eye:
            case (int)CommonFunction.ItemKbnEnum.Wear:
            case (int)CommonFunction.ItemKbnEnum.Bottoms:
            case (int)CommonFunction.ItemKbnEnum.Shoes:
                txtBuyWindow_Description.text = txtBuyWindow_Description.text + "\r\n" + CommonFunction.GetCostumeAbilitySimple(cls.recRITEM.ItemKbn, cls.recRITEM, myCommonManager.myTStatus);
                break;


            // Seed
            case (int)CommonFunction.ItemKbnEnum.Seed:
                // Description
                if (cls.recRITEM_Next != null)
                {
                    // Having the next
                    txtBuyWindow_Description.text = "「" + cls.recRITEM_Next.ItemNm + "」が生るタネ";
                }
                if (cls.recRITEM_Next == null)
                {
                    // No next item
                    txtBuyWindow_Description.text = cls.recRITEM.Description;
                }

                // Additional text
                txtBuyWindow_Description.text = txtBuyWindow_Description.text + " (所要時間:" + CommonFunction.GetGrowTime(cls.recRITEM, myCommonManager.myTStatus) + ")";
                break;
        }



        // Icon of item to right
        imgBuyWindow_Icon.sprite = cls.sprIcon;
        imgBuyWindow_Icon.color = cls.colorIcon;


        // Icon of item to left
        imgBuyWindow_Icon2.sprite = cls.sprIcon2;
        imgBuyWindow_Icon2.color = cls.colorIcon2;


        // Star color of rarity
        imgBuyWindow_Rarelity1.color = cls.colorRarelity1;
        imgBuyWindow_Rarelity2.color = cls.colorRarelity2;
        imgBuyWindow_Rarelity3.color = cls.colorRarelity3;
        imgBuyWindow_Rarelity4.color = cls.colorRarelity4;
        imgBuyWindow_Rarelity5.color = cls.colorRarelity5;


        // Show the stars of rarity
        imgBuyWindow_Rarelity1.gameObject.SetActive(cls.enabledRarelity1);
        imgBuyWindow_Rarelity2.gameObject.SetActive(cls.enabledRarelity2);
        imgBuyWindow_Rarelity3.gameObject.SetActive(cls.enabledRarelity3);
        imgBuyWindow_Rarelity4.gameObject.SetActive(cls.enabledRarelity4);
        imgBuyWindow_Rarelity5.gameObject.SetActive(cls.enabledRarelity5);


        // Purchase account
        txtBuyWindow_Cnt.text = "0";

        // Multi-buy items (seeds, the listed ItemKbn 9 codes, and 900–902) get the full layout
        // with +/− buttons, starting at 0. Every other item gets the mini layout with a fixed
        // count of 1.
        bool addButtonsFlg = false;
        btnBuyWindow_Sichaku.gameObject.SetActive(false);

        switch (cls.recRITEM.ItemKbn)
        {
            // Costume
            case (int)CommonFunction.ItemKbnEnum.Wig:
            case (int)CommonFunction.ItemKbnEnum.Eye:
            case (int)CommonFunction.ItemKbnEnum.Wear:
            case (int)CommonFunction.ItemKbnEnum.Bottoms:
            case (int)CommonFunction.ItemKbnEnum.Shoes:
                // Active the try button
                btnBuyWindow_Sichaku.gameObject.SetActive(true);
                break;


            // Seed
            case (int)CommonFunction.ItemKbnEnum.Seed:
                addButtonsFlg = true;
                break;


            case (int)CommonFunction.ItemKbnEnum.SpecialItem:
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ExpCostCut)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ReduceUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.CostCutUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.BaketuUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ShopTimeCut)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.GyaraUp)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp_Inst)
                {
                    addButtonsFlg = true;
                }
                if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.HiryoFull)
                {
                    addButtonsFlg = true;
                }
                break;


                default:
                    if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds)
                    {
                        addButtonsFlg = true;
                    }
                    if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds)
                    {
                        addButtonsFlg = true;
                    }
                    if (cls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds)
                    {
                        addButtonsFlg = true;
                    }
                    btnBuyWindow_Sichaku.gameObject.SetActive(false);
                break;
            


        }


        if (addButtonsFlg)
        {
            // Adjust the position of window full
            objBuyWindow_FullContents.SetActive(true);

            // Size copy
            CommonFunction.CopySize(objBuyWindow_PosFull, objBuyWindow_Frame);


            // Start the buy count at 0
            ChangeBuyCount(0);
        }
        else
        {
            // Adjust the position of window mini
            objBuyWindow_FullContents.SetActive(false);

            // Size copy 
            CommonFunction.CopySize(objBuyWindow_PosMini, objBuyWindow_Frame);


            // Start the buy count at 1
            ChangeBuyCount(1);
        }


        // Main
        objBuyWindowFrame_Main.SetActive(true);


        // Try
        objBuyWindowFrame_Try.SetActive(false);
        txtBuyWindow_Sichaku.text = "試着をする";



        // Activate the count and buy buttons
        btnBuyWindow_M1.interactable = true;
        btnBuyWindow_M10.interactable = true;
        btnBuyWindow_P1.interactable = true;
        btnBuyWindow_P10.interactable = true;
        btnBuyWindow_Buy.interactable = true;


        // Buy restrictions
        // In case of buying limit, put switch button into none-active
        if (cls.isSoldOut)
        {
            btnBuyWindow_M1.interactable = false;
            btnBuyWindow_M10.interactable = false;
            btnBuyWindow_P1.interactable = false;
            btnBuyWindow_P10.interactable = false;
            btnBuyWindow_Buy.interactable = false;
            txtBuyWindow_HoldNum.text = "<color=red>" + txtBuyWindow_HoldNum.text + "</color>";
        }



        // Show window
        objBuyWindow.SetActive(true);
    }



    #region Detail window
    /// <summary>
    /// - button (-10)
    /// </summary>
    public void OnDetailWindow_M10Button_Clicked()
    {
        ChangeBuyCount(-10);
    }



    /// <summary>
    /// - button (-1)
    /// </summary>
    public void OnDetailWindow_M1Button_Clicked()
    {
        ChangeBuyCount(-1);
    }



    /// <summary>
    /// + button (+1)
    /// </summary>
    public void OnDetailWindow_P1Button_Clicked()
    {
        ChangeBuyCount(1);
    }



    /// <summary>
    /// + button (+10)
    /// </summary>
    public void OnDetailWindow_P10Button_Clicked()
    {
        ChangeBuyCount(10);
    }



    /// <summary>
    /// The number of buy switching
    /// </summary>
    /// <param name="num"></param>
    private void ChangeBuyCount(int num)
    {
        if (CommonManager.IsBusy)
        {
            return;
        }

        if (tmpCls == null)
        {
            return;
        }

        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);

        // One you are holding
        int holdCnt = 0;
        // The held amount is read back from the label, with separators and unit suffixes removed.
        // Changing the label format in ShowDetailWindow changes this number. The red color tag
        // added for sold-out items is not removed, but the buttons are locked in that case. For a
        // seed pack and 30000 the label shows a balance, not a count, so nothing is held back.
        if (txtBuyWindow_HoldNum.gameObject.activeSelf && tmpCls.recRITEM.ItemKbn != (int)CommonFunction.ItemKbnEnum.Other && tmpCls.recRITEM.ItemCd != (int)CommonFunction.ItemCdEnum.ChangeOr)
        {
            holdCnt = CommonFunction.ToInt(txtBuyWindow_HoldNum.text.Replace(",", string.Empty).Replace(" ", string.Empty).Replace("オル", string.Empty).Replace("個", string.Empty));
        }

        // Current cont number
        int cntTmp = CommonFunction.ToInt(txtBuyWindow_Cnt.text.Replace(",", string.Empty));

        // Number (buy limit - you are holding in advance) buing by the limit
        int buyableNum = CommonFunction.GetHavableCount(tmpCls.recRITEM) - holdCnt;


        int updCnt = cntTmp + num;


        // Lower limit
        if (updCnt < 0)
        {
            updCnt = 0;
        }


        // Upper limit
        txtBuyWindow_Cnt.color = Color.white;
        // The count is clamped to buyableNum and turns red at the limit.
        if (updCnt >= buyableNum)
        {
            updCnt = buyableNum;

            // Text red color
            txtBuyWindow_Cnt.color = Color.red;
        }


        // Count display
        txtBuyWindow_Cnt.text = updCnt.ToString();


        // Total amount

        if (tmpCls.recRITEM.ShopLv == -1)
        {
            // Free item
            txtBuyWindow_Total.text = "0";
        }
        else
        {
            long total = updCnt * tmpCls.recRITEM.Price;
            txtBuyWindow_Total.text = total.ToString("##,##0");

        }


    }



    /// <summary>
    /// Detail window - Close
    /// </summary>
    public void OnDetailWindow_CloseButton_Clicked()
    {
        if (CommonManager.IsBusy)
        {
            return;
        }


        // Return the char to the showing position
        CharaClass cls = myCommonManager.GetCharaClass();
        if (cls != null)
        {
            // Order 300 and scale 0.45 are the character's normal values outside try-on; the
            // try-on view uses 1000 and 0.6.
            cls.SetOrderAndScale(300, 0.45f);
        }


        PlaySE(CommonFunction.EffectNo.cancel, (int)CommonManager.EseType.main);


        // Close window 
        objBuyWindow.SetActive(false);
    }



    /// <summary>
    /// Detail window - OK button
    /// </summary>
    public void OnDetailWindow_DecideButton_Clicked()
    {
        // The count and the total are both read back from the labels that ChangeBuyCount wrote.
        int num = CommonFunction.ToInt(txtBuyWindow_Cnt.text.Replace(",", string.Empty));
        if (num == 0)
        {
            PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);
            ShowConfirmWindow("購入数が選択されていません。", CommonFunction.ConfirmMode.MessageOnly);
            return;
        }


        long totalVal = CommonFunction.ToInt(txtBuyWindow_Total.text.Replace(",", string.Empty));
        // ItemKbn 10 is handed to the shared manager's BuyItem, with no balance check in this
        // screen.
        if (tmpCls.recRITEM.ItemKbn == 10)
        {
            // Special item
            objBuyWindow.SetActive(false);
            myCommonManager.BuyItem(tmpCls.recRITEM.ItemCd);
            return;
        }
        // Which balance is checked must match the one BuyItem deducts. ItemKbn 9, and codes
        // 900–902 in the item shop, use seeds; everything else uses gold.
        if (tmpCls.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.SpecialItem)
        {
            // Paid with seeds
            if (myCommonManager.myStatus.Seed < totalVal)
            {
                PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);
                ShowConfirmWindow("不思議なタネが不足しています。", CommonFunction.ConfirmMode.MessageOnly);
                return;
            }
        }
        else
        {
            // In case of specific ID, click the buying process in order to align the value of Seed
            if (nowShopKbn == ShopKbnEnum.Item)
            {
                if (tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds
                    || tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds
                    || tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds)
                {
                    if (myCommonManager.myStatus.Seed < totalVal)
                    {
                        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);
                        ShowConfirmWindow("不思議なタネが不足しています。", CommonFunction.ConfirmMode.MessageOnly);
                        return;
                    }
                }
                else
                {
                    // Paid with gold
                    if (myCommonManager.myStatus.Money < totalVal)
                    {
                        PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);
                        ShowConfirmWindow("オルが不足しています。", CommonFunction.ConfirmMode.MessageOnly);
                        return;
                    }
                }
            }
            else
            {
                if (myCommonManager.myStatus.Money < totalVal)
                {
                    PlaySE(CommonFunction.EffectNo.button, (int)CommonManager.EseType.main);
                    ShowConfirmWindow("オルが不足しています。", CommonFunction.ConfirmMode.MessageOnly);
                    return;
                }
            }
        }


        // Change process (DB processing) :Cost, offer limit
        StartCoroutine(BuyItem(tmpCls.recRITEM, num));


    }



    /// <summary>
    /// Purchase checking
    /// </summary>
    private IEnumerator BuyItem(RITEM rec, int buyCount)
    {
        // IsBusy blocks the count, close and tab buttons while the write runs. Both flags must be
        // cleared on every exit path, including the 30000 one below.
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }

        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;


        // Exchange seeds for money
        if (rec.ItemCd == (int)CommonFunction.ItemCdEnum.ChangeOr)
        {
            // Money to receive
            long payout = CommonFunction.GetMoney(myCommonManager);
            myCommonManager.myStatus.Money += payout;


            // Pay with seeds
            myCommonManager.myStatus.Seed = myCommonManager.myStatus.Seed - rec.Price;
            myDBManager.UpdateRecord(myCommonManager.myStatus);


            // Reset the flag
            CommonManager.IsUpdatingData = false;
            CommonManager.IsBusy = false;


            // Temporary renewal, Close window
            ChangedMoney();
            PlaySE(CommonFunction.EffectNo.shop, (int)CommonManager.EseType.main);


            objBuyWindow.SetActive(false);
            ShowConfirmWindow(payout.ToString("##,##0") + " オルを\r\n交換しました。", CommonFunction.ConfirmMode.MessageOnly);


            yield break;
        }


        // Get seqno
        long seqNo = CommonFunction.GetNewSeqNo(myDBManager, rec.ItemCd);

        // Generate item
        List<EITEM> updList = new List<EITEM>();
        for (int i = 0; i < buyCount; i++)
        {
            EITEM recOne = CommonFunction.CreateInitializedEITEM(rec);
            recOne.SeqNo = seqNo + i;
            updList.Add(recOne);
        }
        myDBManager.InsertAll(updList);
        yield return null;

        // Update the item history
        EITEM_HISTORY his = new EITEM_HISTORY();
        his.ItemCd = rec.ItemCd;
        myDBManager.UpdateRecord(his);



        // The whole batch is paid at once, unit price × count.
        long price = (rec.Price * buyCount);

        switch (tmpCls.recRITEM.ItemKbn)
        {
            case (int)CommonFunction.ItemKbnEnum.Other:
                break;


            case (int)CommonFunction.ItemKbnEnum.SpecialItem:
                // In case of special items operate necessary process for the item, paid with seeds
                BuySpecialItems(tmpCls.recRITEM.ItemCd);
                myCommonManager.myStatus.Seed = myCommonManager.myStatus.Seed - price;
                break;



            default:
                // In case of specific ID, click the buying process in order to align the value of Seed                
                if (nowShopKbn == ShopKbnEnum.Item)
                {
                    if (tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds
                        || tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds
                        || tmpCls.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds)
                    {
                        myCommonManager.myStatus.Seed = myCommonManager.myStatus.Seed - price;
                    }
                    else
                    {
                        myCommonManager.myStatus.Money = myCommonManager.myStatus.Money - price;
                    }
                }
                else
                {
                    myCommonManager.myStatus.Money = myCommonManager.myStatus.Money - price;
                }



                // A seed is given together with the tutorial on the first purchase of item 1
                if (rec.ItemCd == 1 && myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif1) == false)
                {
                    myCommonManager.myStatus.Seed++;
                    myCommonManager.ViewedTutorial(CommonFunction.TutorialCd.Serif1);
                    myCommonManager.ShowInstantMessage(CommonFunction.TutorialCd.Serif1);
                }


                break;
        }


        // Reflection
        myDBManager.UpdateRecord(myCommonManager.myStatus);


        // Reset the flag
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;


        // Refresh the held item of the shelf item
        if (tmpCls != null && tmpCls.objMain != null)
        {
            // Count of HOLD
            List<EITEM> resetList = myDBManager.SelectEItemSimpleList(" where ItemCd = " + tmpCls.recRITEM.ItemCd.ToString() + " ");
            if (resetList != null && resetList.Count > 0)
            {
                tmpCls.objMain.GetItemClass().recEITEM = resetList[0];
                tmpCls.objMain.SetSoldOutState();
            }
        }


        // Temporary update, close window
        ChangedMoney();


        // Return the char to the showing position
        CharaClass cls = myCommonManager.GetCharaClass();
        if (cls != null)
        {
            cls.SetOrderAndScale(300, 0.45f);
        }


        PlaySE(CommonFunction.EffectNo.shop, (int)CommonManager.EseType.main);


        // Close window
        objBuyWindow.SetActive(false);
        ShowConfirmWindow(rec.ItemNm + "を\r\n購入しました。", CommonFunction.ConfirmMode.MessageOnly);
    }



    /// <summary>
    /// ItemCdによる特殊アイテム購入時の処理を記載
    /// </summary>
    /// <param name="itemCd"></param>
    private void BuySpecialItems(int itemCd)
    {
        switch (itemCd)
        {
            case 30001:
                // Hide the ad banner
                myCommonManager.myStatus.IsSkipAd = 1;
                myCommonManager.DestroyBanner();
                break;

                
            case 30002:
                myCommonManager.RecalcStatus();
                myCommonManager.SetUneState();
                break;

            // Shows the fourth shelf at once and redraws with the item shop's page size (12 per
            // page). Its three slots already exist from SetInitialData.
            case 30004:     //Expansion shelf
                myCommonManager.RecalcStatus();
                isExtractTana = true;
                objTana4.SetActive(true); // Active

                // Renew in 4th shelf
                Clear();
                ShowItemDatas(ShopKbnEnum.Item, false);
                break;

                
            case 30010:     // Item box
                myCommonManager.RecalcStatus();
                myCommonManager.SetBoxImage();
                break;


            // General
            default:
                myCommonManager.RecalcStatus();
                break;
        }
    }






    /// <summary>
    /// Detail window - try button
    /// </summary>
    public void OnDetailWindow_SichakuButton_Clicked()
    {
        if (tmpCls == null)
        {
            return;
        }


        CharaClass cls = myCommonManager.GetCharaClass();
        if (cls == null)
        {
            return;
        }


        // The Main frame being active means try-on is off, so this press starts try-on; otherwise
        // it ends it.
        if (objBuyWindowFrame_Main.activeSelf)
        {
            // Open window to try
            cls.FixCostume();


            // Costume wearing change
            switch (tmpCls.recRITEM.ItemKbn)
            {
                case (int)CommonFunction.ItemKbnEnum.Wig:
                    cls.LoadSprite_Wig(tmpCls.recRITEM);
                    break;


                case (int)CommonFunction.ItemKbnEnum.Eye:
                    cls.LoadSprite_Eye(tmpCls.recRITEM);
                    break;


                case (int)CommonFunction.ItemKbnEnum.Wear:
                    cls.LoadSpriteMesh(tmpCls.recRITEM);
                    break;


                case (int)CommonFunction.ItemKbnEnum.Bottoms:
                    cls.LoadSprite_Bottoms(tmpCls.recRITEM);
                    break;


                case (int)CommonFunction.ItemKbnEnum.Shoes:
                    cls.LoadSprite_Shoes(tmpCls.recRITEM);
                    break;


                // Only costume kinds 3–7 can be tried on; anything else leaves the window as it
                // is.
                default:
                    return;
            }


            // Position of main unit
            cls.gameObject.transform.position = tranChara.position;
            cls.SetOrderAndScale(1000, 0.6f);

            PlaySE(CommonFunction.EffectNo.change, 2);


            // Change icon size (try mode)
            CommonFunction.CopySize(objBuyWindow_PosFull, objBuyWindow_Frame);


            // Switch button between main and try
            objBuyWindowFrame_Main.SetActive(false);
            objBuyWindowFrame_Try.SetActive(true);
            txtBuyWindow_Sichaku.text = "試着をやめる";
        }
        else
        {
            // Return the char to the showing position
            cls.SetOrderAndScale(300, 0.45f);


            PlaySE(CommonFunction.EffectNo.cancel, (int)CommonManager.EseType.main);


            // Change icon size (main mode)
            CommonFunction.CopySize(objBuyWindow_PosMini, objBuyWindow_Frame);


            // Switch button between main and try
            objBuyWindowFrame_Main.SetActive(true);
            objBuyWindowFrame_Try.SetActive(false);
            txtBuyWindow_Sichaku.text = "試着をする";
        }
    }
    #endregion
}
