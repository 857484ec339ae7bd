/*
 * Routes help menu buttons: the First kind creates its own prefab window, while every other kind
 * goes to one shared HelpCommonWindow that is created on first use and reused afterwards. Prefabs
 * are loaded from Resources lazily and cached in fields, and created windows are placed under this
 * menu's parent rather than under the menu itself. DestroyAll drops the cached prefabs and
 * destroys the windows that were created.
 */
using UnityEngine;

public class HelpMenuWindow : MonoBehaviour
{
    /// <summary>
    /// Cached prefab and the single reused common window; the window is built only while
    /// myHelpCommonWindow is null.
    /// </summary>
    private GameObject objPrefab_Common;
    private HelpCommonWindow myHelpCommonWindow;
    
    private GameObject objPrefab_First;
    private GameObject objFirst;

    public Transform tranCommonWindowSize;

    public EffectManager myEffectManager { get; set; }

    public void OnMenuButton_Clicked(int typeKbn)
    {
        if (this.myEffectManager != null)
        {
            this.myEffectManager.Play(CommonFunction.EffectNo.button, -1);
        }

        if (typeKbn == (int)CommonFunction.HelpEnum.First)
        {
            if (this.objPrefab_First == null)
            {
                this.objPrefab_First = Resources.Load<GameObject>("control/HelpWindow_First");
            }
            if (this.objPrefab_First != null)
            {
                // Each click on this kind instantiates a new window; objFirst keeps the latest
                // instance for DestroyAll.
                this.objFirst = Instantiate(this.objPrefab_First, this.gameObject.transform.parent);
            }
        }
        else
        {
            if (this.objPrefab_Common == null)
            {
                this.objPrefab_Common = Resources.Load<GameObject>("help/HelpWindow_Common");
            }
            if (this.objPrefab_Common == null)
            {
                return;
            }

            if (this.myHelpCommonWindow == null)
            {
                GameObject objTmp = Instantiate(this.objPrefab_Common, this.gameObject.transform.parent);
                if (objTmp == null)
                {
                    return;
                }

                // If the prefab has no HelpCommonWindow component, the fresh instance is destroyed
                // so no inert copy stays in the scene.
                this.myHelpCommonWindow = objTmp.GetComponent<HelpCommonWindow>();
                if (this.myHelpCommonWindow == null)
                {
                    Destroy(objTmp);
                    return;
                }
            }

            if (this.myHelpCommonWindow == null)
            {
                return;
            }

            // The effect manager is passed on every call, so a value set on this menu after the
            // window was built still reaches it.
            this.myHelpCommonWindow.myEffectManager = this.myEffectManager;
            this.myHelpCommonWindow.myHelpMenuWindow = this;
            this.myHelpCommonWindow.ShowHelp(typeKbn);
        }
    }

    public void DestroyAll()
    {
        if (this.objPrefab_Common != null)
        {
            this.objPrefab_Common = null;
        }
        if (this.objPrefab_First != null)
        {
            this.objPrefab_First = null;
        }

        if (this.myHelpCommonWindow != null)
        {
            // The window clears its own pages first, then its object is destroyed and the
            // reference dropped so a later click builds a new one.
            this.myHelpCommonWindow.DestroyAll();
            Destroy(this.myHelpCommonWindow.gameObject);
            this.myHelpCommonWindow = null;
        }

        if (this.objFirst != null)
        {
            Destroy(this.objFirst);
            this.objFirst = null;
        }
    }
}
