using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Unity IAP calls back into this class through IStoreListener: OnInitialized or OnInitializeFailed
/// once, then ProcessPurchase or OnPurchaseFailed per purchase.
/// </summary>
public class HomePurchaserManager : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Set in Awake; the last instance to wake wins, and it is null before any Awake runs.
    /// </summary>
    public static HomePurchaserManager main;
    public HomeManager myHomeManager;

    //　Itemで使うIDはstoreに登録されたIDをコーディングする
    private static IStoreController m_StoreController;      // The Unity Purchasing system.
    /// <summary>
    /// Both references are static, so they outlive this component and a later instance skips
    /// initialization.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;     // The store-specific Purchasing subsystems.
    // Product identifiers for all products capable of being purchased
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    private DBManager myDBManager;
    private EffectManager myEffectManager;

    //Google Play ライセンスキー
    private const string C_RsaKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    private static string kProductNameAppleSubscription = "com.lanvaro.TheMayQueenGirl";  //ストア登録した記載する必要あり
    private static string kProductNameGooglePlaySubscription = "com.lanvaro.TheMayQueenGirl";    //ストア登録した記載する必要あり


    //　Item Index Number
    public const string ItemID_Seed100 = "mayqueengirl1_seed_lv1";
    /// <summary>
    /// These IDs must match the store entries exactly; they are const because ProcessPurchase uses
    /// them as switch case labels.
    /// </summary>
    public const string ItemID_Seed510 = "mayqueengirl1_seed_lv2";
    public const string ItemID_Seed1040 = "mayqueengirl1_seed_lv3";
    public const string ItemID_Seed2100 = "mayqueengirl1_seed_lv4";
    public const string ItemID_Seed4300 = "mayqueengirl1_seed_lv5";

    /// <summary>
    /// Manager references are resolved before the early return, so a repeat call still fills them.
    /// </summary>
    public void InitializePurchasing() {
        if (myDBManager == null) {
            myDBManager = DBManager.GetInstance();
        }

        if (myEffectManager == null) {
            myEffectManager = EffectManager.GetInstance();
        }

        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Google play のライセンスキーを有効にします
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(C_RsaKey);

        //Add Product
        builder.AddProduct(ItemID_Seed100, ProductType.Consumable);
        // All five are Consumable, so each can be bought again and every purchase arrives through
        // ProcessPurchase.
        builder.AddProduct(ItemID_Seed510, ProductType.Consumable);
        builder.AddProduct(ItemID_Seed1040, ProductType.Consumable);
        builder.AddProduct(ItemID_Seed2100, ProductType.Consumable);
        builder.AddProduct(ItemID_Seed4300, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private void Awake() {
        main = this;
    }

    // Start is called before the first frame update
    private void Start() {
        // The check is on the static controller, so only the first instance to start starts
        // initialization.
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Both references are set together in OnInitialized; either being null means initialization is
    /// pending or failed.
    /// </summary>
    private bool IsInitialized() {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public static HomePurchaserManager GetInstance() {
        return main;
    }

    ///　ボタン押下によって各アイテムを購入要求する
    ///　productname => storeで登録した名称
    public void BuyItem_Seed100() {
        BuyProductID(ItemID_Seed100);
    }
    public void BuyItem_Seed510() {
        BuyProductID(ItemID_Seed510);
    }
    public void BuyItem_Seed1040() {
        BuyProductID(ItemID_Seed1040);
    }
    public void BuyItem_Seed2100() {
        BuyProductID(ItemID_Seed2100);
    }
    public void BuyItem_Seed4300() {
        BuyProductID(ItemID_Seed4300);
    }

    void BuyProductID(string productId) {
        // If Purchasing has been initialized ...
        if (myDBManager == null) {
            myDBManager = DBManager.GetInstance();
        }

        if (myEffectManager == null) {
            myEffectManager = EffectManager.GetInstance();
        }

        // A missing ESTATUS row sends the flow to the not-ready message even when the store itself
        // is ready.
        ESTATUS eSta = myDBManager.SelectEStatus();

        if (IsInitialized() && myDBManager != null && eSta != null) {
            // ... look up the Product reference with the general product identifier and the Purchasing
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ...
            if (product != null && product.availableToPurchase) {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            } else {
                // ... report the product look-up failure situation  
                ShowMessage("取扱いを終了したアイテムです。\r\nアプリケーションを更新して下さい。");
            }
        } else {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            ShowMessage("購入準備が整っていません。\r\n再度時間置いてお試し下さい。");

        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases() {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... stop restoring. Consider either waiting longer or retrying initialization.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
            });
        } else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
        }
    }


    //
    // --- IStoreListener
    //

    //ストアの初期化が完了したタイミング
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    //初期化が失敗したタイミング
    public void OnInitializeFailed(InitializationFailureReason error) {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        ShowMessage("ネットワークに接続できません。\r\n" + error);

    }

    //　決済処理終了
    // ストアで消化しないプロダクトは、再消化されないように、ここで処理終わらないと、アーカイブしてくれない
    // ストアによっては、アーカイブしてくれないと、二度と同じプロダクトが買えなくなる
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Unity IAP can deliver pending purchases right after initialization, so references are
        // looked up here instead of assumed.
        if (myHomeManager == null) {
            myHomeManager = HomeManager.GetInstance();
        }

        if (myDBManager == null) {
            myDBManager = DBManager.GetInstance();
        }

        if (myEffectManager == null) {
            myEffectManager = EffectManager.GetInstance();
        }

        //マイスターズを取得
        ESTATUS eSta = myHomeManager.GetStatus();

        // Fallback to the HomeManager's instances when the singleton lookup returned null.
        if (myDBManager == null) {
            myDBManager = myHomeManager.GetDBManager();
        }

        if (myEffectManager == null) {
            myEffectManager = myHomeManager.GetEffectManager();
        }

        //変更したマイスターズはここで一度にUpdateしてしまう
        long addSeed = 0;

        // 処理するアイテムの数が幾つであっても全て処理する必要がある
        switch (args.purchasedProduct.definition.id) {
            //白　20000
            case ItemID_Seed100:
                // addSeed starts at 0, so an unlisted product ID adds nothing yet still saves,
                // shows the message and completes.
                addSeed = addSeed + CommonFunction.GetSeedNum(20000);
                break;

            //黄 20001
            case ItemID_Seed510:
                addSeed = addSeed + CommonFunction.GetSeedNum(20001);
                break;

            //橙 20002
            case ItemID_Seed1040:
                addSeed = addSeed + CommonFunction.GetSeedNum(20002);
                break;
            
            //赤 20003
            case ItemID_Seed2100:
                addSeed = addSeed + CommonFunction.GetSeedNum(20003);
                break;

            //緑 20004
            case ItemID_Seed4300:
                addSeed = addSeed + CommonFunction.GetSeedNum(20004);
                break;
        }
        
        // Seed and addSeed are both added as long; a purchase of 20000's count adds
        // CommonFunction.GetSeedNum(20000) seeds.
        eSta.Seed = eSta.Seed + addSeed;
        var addSeedString = addSeed.ToString();

        // The record is saved before Complete is returned, because Complete tells the store the
        // purchase is finished and it is not delivered again.
        myDBManager.UpdateRecord(eSta);
        myEffectManager.Play(CommonFunction.EffectNo.shine, 2);     //レインボーエフェクト：不思議なタネ

        //メインの金額表示を更新してもらうのに送る
        myHomeManager.ChangedMoneyWithShopManager();
        ShowMessage("お買い上げ頂き、誠に有難う御座います。\r\n不思議なタネ" + addSeedString + "個を追加しました。");

        //　これで終了するよりほかになさげ・・・
        return PurchaseProcessingResult.Complete;
    }

    //　決済失敗
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // Cancellation gets its own message; every other reason shows the enum name in the text.
        switch (failureReason) {
            case PurchaseFailureReason.UserCancelled:
                ShowMessage("購入がキャンセルされました。");
                break;
            default:
                ShowMessage(string.Format("アイテムは購入されませんでした。\r\n{0}", failureReason));
                break;
        }
    }

    //メッセージ表示
    void ShowMessage(string msg) {
        // Callbacks can arrive before myHomeManager is assigned, so it is looked up on first use.
        if (myHomeManager == null) {
            myHomeManager = HomeManager.GetInstance();
        }

        myHomeManager.ShowConfirmWindow(msg);
    }
}
