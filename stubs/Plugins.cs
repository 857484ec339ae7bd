// Small working replacements for the game's plug-ins, written from the game's calls:
// - UnityEngine.Advertisements: an ad service stand-in; Show plays nothing and reports Finished.
// - UnityEngine.Purchasing: a billing stand-in that answers unpaid, unless a test's own call set the next
//   purchase paid.
// - SocialConnector: a share-sheet stand-in that prints what would be shared.
// - NendUnityPlugin.AD.NendAdBanner: a banner stand-in, a component and nothing more.
// - HyphenationJpn: puts the text into the Text on its object; Japanese line breaking is a renderer's part.
// - Anima2D: SpriteMesh (blank art) and SpriteMeshInstance, which keeps its values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>The game names this namespace in a using line only.</summary>
    internal static class Namespace
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        UserCancelled = 4,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>()
        {
            return (T)(object)new Store(null, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    /// <summary>The billing stand-in. A purchase fails as unpaid unless a test has called SetNextPurchasePaid.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        static bool nextPaid;
        readonly IStoreListener listener;

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>For a test's own call only: the next purchase goes through as paid.</summary>
        public static void SetNextPurchasePaid()
        {
            nextPaid = true;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (nextPaid)
            {
                nextPaid = false;
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                return;
            }
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }

        public void SetPublicKey(string key)
        {
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }
}

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Console.WriteLine("Share: " + text + " " + url + " " + imagePath);
        }
    }
}

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
    }
}

public class HyphenationJpn : UnityEngine.EventSystems.UIBehaviour
{
    public void SetText(string text)
    {
        // The plug-in requires a Text on its object.
        UnityEngine.UI.Text target = GetComponent<UnityEngine.UI.Text>() ?? gameObject.AddComponent<UnityEngine.UI.Text>();
        target.text = text;
    }
}

namespace Anima2D
{
    public class SpriteMesh : UnityEngine.Object
    {
    }

    public class SpriteMeshInstance : MonoBehaviour
    {
        public SpriteMesh spriteMesh { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
    }
}
