/*
 * Groups the home screen's UI references into serializable nested classes, one per screen area or
 * sub-window, so that a field of each type can be filled in the Unity inspector. In each class,
 * the public fields are what Unity serializes and what the editor assigns. The auto-properties
 * next to them are not serialized by Unity, so they hold only run-time state such as flags,
 * paging, lists and the selected modes. The enums name the item-list show, display and order
 * modes, and a private class holds fertilizer timing values in seconds. These types carry data
 * only, and no method is declared among them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.Purchasing;

public partial class HomeManager : ManagerBase {
    //　共通エリア
    [Serializable]
    public class CommonControl
    {
        public Image imgBlackBack;
        public GameObject objUnderButtons;
        public GameObject objUnderButtons_BasePos;
        public GameObject objUnderButtons_HidePos;
        /// <summary>
        /// The array length is whatever is set in the inspector, so code reading it by a fixed
        /// index depends on that length.
        /// </summary>
        public Button[] btnUnderButtons;
        public TextMeshProUGUI txtCoin;
        public TextMeshProUGUI txtSeed;
        public Text txtCharaName;
        public GameObject pclCloud;
        public GameObject objFog;
        public Image imgInfo_Hiryo;
        public Image imgInfo_Yasai;
        public Image imgInfo_Bonus;

        public TextMeshProUGUI txtInfo_Hiryo;
        public TextMeshProUGUI txtInfo_Yasai;
        public TextMeshProUGUI txtInfo_Bonus;
        public Transform tranLastCanvas;
        
        public GameObject objSerif;
        public Text txtSerif;

        /// <summary>
        /// HiryoStatus and the three enableInfo flags are properties, so Unity does not serialize
        /// them. They start at 0 and false each time the object is created and change only from
        /// code.
        /// </summary>
        public int HiryoStatus { get; set; }
        public bool enableInfo_Hiryo { get; set; }
        public bool enableInfo_Yasai { get; set; }
        public bool enableInfo_Bonus { get; set; }
    }

    //　サブウインドウ共通
    [Serializable]
    public class SubWindowControl
    {
        public GameObject objSubWindow;
        public GameObject objSubWindow_Parent;
        public GameObject objSubWindowPos_Home;
        public GameObject objSubWindowPos_Option;
        public GameObject objSubWindowPos_Sale;
        public GameObject objSubWindowPos_Seed;
        public GameObject objSubWindowPos_Hiryo;
        public GameObject objSubWindowPos_Live;
        public GameObject objSubWindowPos_Library;
        public GameObject objSubWindowPos_Grow;
        public GameObject objSubWindowPos_Help;

        public GameObject objSubWindow_ItemList;      //共通用
        
        public TextMeshProUGUI txtSubWindowTitle;
        public Transform tranCanvas;
        public RectTransform rectTranUnderCanvasItem;       // 金　銀　種 泡 のキー変更化

    }

    //　メインエリア
    [Serializable]
    public class FarmControl
    {
        public GameObject objFarmLine1;
        public GameObject objFarmLine2;
        public GameObject objFarmLine3;
        public Sprite sprLevel1;
        public Sprite sprLevel2;
        public Sprite sprLevel3;
        public Transform tranCanvas;
        public GameObject objHome;
        public Image imgBox;      //メインキャラクターが入っているボックス
        public Transform tranChara;
        /// <summary>
        /// Not serialized, so the list is null until code assigns one; reading it before that
        /// throws.
        /// </summary>
        public List<SeedItem> itemList { get; set; }   //畑用
    }

    //　もちものウインドウ
    [Serializable]
    public class HomeControl
    {
        public GameObject objSubWindow_Home;
        public GameObject objSubWindowPos_ItemList;
        public GameObject objEquipConfirm;
        public CustomButton btnCostume;
        public CustomButton btnSeed;
        public CustomButton btnYasai;
        public CustomButton btnItem;
        public Transform tranEquipUpPos;

        /// <summary>
        /// HomeStatusClass is assigned in the inspector like the other fields; its own members are
        /// defined elsewhere.
        /// </summary>
        public HomeStatusClass objStatusArea;
        public GameObject objEquipArea;
        public Transform tranStatusExpand;
        public Transform tranStatusShrink;
        public GameObject objStatusUpArea_Voice;        //ボイスアップのレアリティ無記載スプライト
        public GameObject objStatusUpArea_Voice_lbl;    //ボイスアップのレアリティないALL記載スプライト
        public GameObject objStatusUpArea_Visual;
        public GameObject objStatusUpArea_Visual_lbl;
        public GameObject objStatusUpArea_Dance;
        public GameObject objStatusUpArea_Dance_lbl;
        public TextMeshProUGUI txtStatusArea_Voice_Or;
        public TextMeshProUGUI txtStatusArea_Voice_Seed;
        public TextMeshProUGUI txtStatusArea_Visual_Or;
        public TextMeshProUGUI txtStatusArea_Visual_Seed;
        public TextMeshProUGUI txtStatusArea_Dance_Or;
        public TextMeshProUGUI txtStatusArea_Dance_Seed;


        public Transform tranChara;

        public GameObject objItemArea;
        public Text txtItem_TapUp;
        public Text txtItem_GrowUp;
        public Text txtItem_PriceUp;

        public Text txtVoice;
        public Text txtVisual;
        public Text txtDance;
        public Text txtWig;
        public Text txtEye;
        public Text txtWear;
        public Text txtBottoms;
        public Text txtShoes;
        public Button btnEquipConfirm_Equip;
        public Button btnEquipConfirm_Voice;
        public Button btnEquipConfirm_Visual;
        public Button btnEquipConfirm_Dance;
        public TextMeshProUGUI txtEquipConfirm_Voice;
        public TextMeshProUGUI txtEquipConfirm_Visual;
        public TextMeshProUGUI txtEquipConfirm_Dance;

    }

    //　タネウインドウ
    [Serializable]
    public class SeedControl
    {
        public GameObject objSubWindow_Seed;
        public GameObject objSubWindowPos_ItemList;
    }

    //　肥料ウインドウ
    [Serializable]
    public class HiryoControl
    {
        public GameObject objSubWindow_Hiryo;
        public GameObject objSubWindowPos_ItemList;
        public Image imgBoxBase;
        public Image imgBox;
        public TextMeshProUGUI txtBox_Now;
        public TextMeshProUGUI txtBox_Max;
        public Text txtItemCnt;
        public Text txtDesc;
    }

    //　売却ウインドウ
    [Serializable]
    public class SaleControl
    {
        public GameObject objSubWindow_Sale;
        public GameObject objSubWindowPos_ItemList;
        public Text txtSelNum;
        public TextMeshProUGUI txtPrice;
    }

    //　オプションウインドウ
    [Serializable]
    public class OptionControl
    {
        public GameObject objSubWindow_Option;
        public Slider slBgm;
        public Slider slEffect;
        public Toggle tglEffect;
    }

    //　コレクションウインドウ
    [Serializable]
    public class LibraryControl
    {
        public GameObject objSubWindow_Library;
        public GameObject objSubWindowPos_ItemList;
        public CustomButton btnWig;
        public CustomButton btnEye;
        public CustomButton btnWear;
        public CustomButton btnBottoms;
        public CustomButton btnShoes;
        public CustomButton btnSeed;
        public CustomButton btnYasai;
        public CustomButton btnOther;
    }
    
    //　育成ウインドウ
    [Serializable]
    public class GrowControl
    {
        public GameObject objSubWindow_Grow;
        public Button btnGrow1;
        public Button btnGrow2;
        public Button btnGrow3;
        public Text txtGrow4;
    }

    //　ライブウインドウ
    [Serializable]
    public class LiveControl
    {
        public GameObject objSubWindow_Live;
        public Text txtStageLevel;
        public Toggle tglRehearsal;
        public Text txtCostTitle;
        public TextMeshProUGUI txtCost;
        public Text txtRank;
        /// <summary>
        /// StageNo is a run-time property that starts at 0; it is never set from the inspector.
        /// </summary>
        public int StageNo { get; set; }
    }
    
    //　アイテムリスト
    // ProductListItemで実装して動的に組み込む
    [Serializable]
    public class ItemListControl
    {
        /// <summary>
        /// Two parallel sets are kept side by side, each made of a frame, a line array and a
        /// HomeItem list, with suffixes 1 and 2. isUsing1 is the only field here that tells the two
        /// sets apart at run time, so a change to one set usually needs the same change to the
        /// other.
        /// </summary>
        public GameObject objItemListFrame1;
        public GameObject objItemListFrame2;
        /// <summary>
        /// Both line arrays are sized in the inspector and need not be the same length.
        /// </summary>
        public GameObject[] objItemLines1;
        public GameObject[] objItemLines2;
        public Text txtPage;
        public GameObject objPosMiddle;     //List全体を縦横に分割するために計算に使う
        public GameObject objPosLeft;
        public GameObject objPosRight;
        public GameObject objLoading;
        public Text txtItemName;
        public Text txtDescription;
        public Text txtDesc_Name;
        public Text txtDesc_Decription;
        public Button btnDisplay;
        public Text txtDisplay;
        public Button btnOrder;
        public Text txtOrder;
        public Button btnPrev;
        public Button btnNext;
        /// <summary>
        /// Everything from here down is a property and is not serialized. The lists are null and
        /// the numbers are 0 until code fills them.
        /// </summary>
        public List<HomeItem> itemList1 { get; set; }
        public List<HomeItem> itemList2 { get; set; }
        /// <summary>
        /// tListAll and tListFiltered share the element type TITEM, so one can be assigned or
        /// copied into the other without conversion.
        /// </summary>
        public List<TITEM> tListAll { get; set; }
        public List<TITEM> tListFiltered { get; set; }
        public bool isUsing1 { get; set; }
        /// <summary>
        /// nowPage, maxPage and ctrlCount all start at 0. A zero maxPage means paging has not been
        /// set up yet.
        /// </summary>
        public int nowPage { get; set; }
        public int maxPage { get; set; }
        public int ctrlCount { get; set; }
        /// <summary>
        /// A default-initialized showMode holds 0, which matches no named member of
        /// ItemListShowMode, because that enum starts at 1.
        /// </summary>
        public ItemListShowMode showMode { get; set; }
        /// <summary>
        /// displayMode and orderMode hold the current selection, while these two lists hold mode
        /// values whose contents are set only from code.
        /// </summary>
        public List<ItemListDisplayMode> displayModeList { get; set; }
        public List<ItemListOrderMode> orderModeList { get; set; }
        public ItemListDisplayMode displayMode { get; set; }
        public ItemListOrderMode orderMode { get; set; }
    }
    /// <summary>
    /// Numbering starts at 1, so Seed is 2, Hiryo is 6, Sale is 7, Library_Seed is 8 and
    /// Library_Shoes is 15. Inserting a member in the middle shifts every later value by one, which
    /// matters wherever these numbers are cast or compared as integers.
    /// </summary>
    public enum ItemListShowMode {
        Costume = 1,
        Seed,
        Yasai,
        Item,
        Field,
        Hiryo,
        Sale,
        Library_Seed,
        Library_Yasai,
        Library_Item,
        Library_Wig,
        Library_Eye,
        Library_Wear,
        Library_Bottoms,
        Library_Shoes
    }
    /// <summary>
    /// All is 0, so an unset ItemListDisplayMode reads as All. The rest count up from Wig at 1 to
    /// Item at 8, so Seed is 6 and Yasai is 7.
    /// </summary>
    public enum ItemListDisplayMode {
        All = 0,
        Wig,
        Eye,
        Wear,
        Bottoms,
        Shoes,
        Seed,
        Yasai,
        Item
    }
    /// <summary>
    /// GetDate is 0 and is therefore the default order; Rarelity is 1 and ItemNo is 2.
    /// </summary>
    public enum ItemListOrderMode
    {
        GetDate = 0,
        Rarelity,
        ItemNo
    }

    // 確認ウインドウ
    [Serializable]
    public class ConfirmControl
    {
        public GameObject objSubWindow_Confirm;
        public GameObject objSubWindow_ConfirmSub;
        public Text txtMessage;
        public GameObject objMessageWindow;
        public Button btnYes;
        public Button btnNo;
        public Button btnOk;
    }

    // ヘルプウインドウ
    [Serializable]
    public class HelpControl
    {
        /// <summary>
        /// The first five members are properties, so only objSubWindow_Help is serialized and
        /// assigned in the inspector. The prefab and instance references stay null until code sets
        /// them.
        /// </summary>
        public GameObject objPrefab_Menu { get; set; }
        public GameObject objPrefab_First { get; set; }
        public GameObject objMenu { get; set; }    //ここにCanvasGroupを保持しておいて切り替える
        public GameObject objFirst { get; set; }
        public GameObject objCommon { get; set; }
        public GameObject objSubWindow_Help;
    }

    //　肥料情報管理クラス
    private class HiryoManageClass
    {
        /// <summary>
        /// This is a plain private class without [Serializable], so its values exist only at run
        /// time and are never shown in the inspector. It groups a single ESEED record with the
        /// seconds values below.
        /// </summary>
        public ESEED rec { get; set; }
        public double OddSec { get; set; }              // 消費時間(秒)
        public double UseableSec { get; set; }          // 使用可能時間(秒)
        public double UseSec { get; set; }              // 現在の倍率の場合、全体にかかる秒
        /// <summary>
        /// The four fixed cases (100, 80, 65 and 50) are stored as separate properties beside
        /// UseSec rather than in a collection. A new case therefore needs its own property.
        /// </summary>
        public double UseSec100 { get; set; }           // 球100の場合、全体にかかる秒
        public double UseSec80 { get; set; }            // 球80の場合、全体にかかる秒
        public double UseSec65 { get; set; }            // 球65の場合、全体にかかる秒
        public double UseSec50 { get; set; }            // 球50の場合、全体にかかる秒
    }
}
