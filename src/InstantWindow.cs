/*
 * Closes a small popup by handing it to every manager reference that has been set; when none is
 * set, it plays the cancel sound itself and destroys its own object.
 */
using UnityEngine;


public class InstantWindow : MonoBehaviour
{
    public HomeManager myHomeManager { get; set; }
    public ShopManager myShopManager { get; set; }
    public LiveManager myLiveManager { get; set; }

    public void OnCloseButton_Clicked()
    {
        if (this.myHomeManager != null)
        {
            this.myHomeManager.CloseInstantWindow(gameObject);
        }
        if (this.myShopManager != null)
        {
            this.myShopManager.CloseInstantWindow(gameObject);
        }
        if (this.myLiveManager != null)
        {
            this.myLiveManager.CloseInstantWindow(gameObject);
        }

        // With no owner assigned, the window does its own sound and destruction, so the close
        // button still works on its own.
        if (this.myHomeManager == null && this.myShopManager == null && this.myLiveManager == null)
        {
            EffectManager objEffectManager = EffectManager.GetInstance();
            if (objEffectManager != null)
            {
                objEffectManager.Play(CommonFunction.EffectNo.cancel, -1);
            }
            Destroy(this.gameObject);
        }
    }
}
