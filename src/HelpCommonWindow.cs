/*
 * Shows paged help for one topic. ShowHelp discards any earlier pages, loads the prefabs for the
 * requested kind from Resources, creates one hidden page object per prefab under this window, and
 * shows page 1. ShowPage keeps one page visible and updates the page counter and the Prev/Next
 * buttons, while the two button handlers keep nowPage within 1 to the page count before redrawing.
 * Clear, reached through ShowHelp or DestroyAll, empties the texts and destroys the created pages,
 * so the same window can be reused for another topic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpCommonWindow : MonoBehaviour
{
    /// <summary>
    /// Prefab references for the current topic; objList holds the instances built from them, in the
    /// same order, one per page.
    /// </summary>
    private List<GameObject> objPrefabList;
    private List<GameObject> objList;

    /// <summary>
    /// 1-based page index; page n is objList[n - 1].
    /// </summary>
    private int nowPage;

    public Text txtTitle;
    public Text txtPage;

    /// <summary>
    /// Each page instance copies this RectTransform's size so all pages fill the same area.
    /// </summary>
    public RectTransform tranCtrlSize;

    public Button btnPrev;
    public Button btnNext;

    public EffectManager myEffectManager { get; set; }
    public HelpMenuWindow myHelpMenuWindow { get; set; }

    public void ShowHelp(int typeKbn)
    {
        this.Clear();

        this.objPrefabList = new List<GameObject>();
        // An unknown kind returns right after Clear, leaving an empty title and page text and no
        // pages; the Prev/Next handlers then do nothing because objList is null.
        switch (typeKbn)
        {
            case (int)CommonFunction.HelpEnum.Kihon:
                this.txtTitle.text = "基本項目";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Kihon1"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Kihon2"));
                break;
            case (int)CommonFunction.HelpEnum.Farm:
                this.txtTitle.text = "ファーム";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Fram1"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Fram2"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Fram3"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Fram4"));
                break;
            case (int)CommonFunction.HelpEnum.MyHome:
                this.txtTitle.text = "自宅";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_MyHome1"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_MyHome2"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_MyHome3"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_MyHome4"));
                break;
            case (int)CommonFunction.HelpEnum.Sale:
                this.txtTitle.text = "出荷";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Sale"));
                break;
            case (int)CommonFunction.HelpEnum.Shop:
                this.txtTitle.text = "ショップ";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Shop1"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Shop2"));
                break;
            case (int)CommonFunction.HelpEnum.Live:
                this.txtTitle.text = "ライブ";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Live1"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Live2"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Live3"));
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Live4"));
                break;
            case (int)CommonFunction.HelpEnum.Option:
                this.txtTitle.text = "設定";
                this.objPrefabList.Add(Resources.Load<GameObject>("help/HelpObject_Option1"));
                break;
            default:
                return;
        }

        this.objList = new List<GameObject>();
        for (int i = 0; i < this.objPrefabList.Count; i++)
        {
            // Pages are children of this window and start hidden; ShowPage activates the current
            // one.
            GameObject objTmp = Instantiate(this.objPrefabList[i], this.gameObject.transform);
            CommonFunction.CopySize(this.tranCtrlSize, objTmp);
            objTmp.SetActive(false);

            this.objList.Add(objTmp);
        }

        this.nowPage = 1;
        this.ShowPage();
    }

    private void Clear()
    {
        this.txtTitle.text = string.Empty;
        this.txtPage.text = string.Empty;

        if (this.objPrefabList != null)
        {
            for (int i = 0; i < this.objPrefabList.Count; i++)
            {
                this.objPrefabList[i] = null;
            }
            this.objPrefabList.Clear();
            this.objPrefabList = null;
        }

        if (this.objList != null)
        {
            // Destroys the created instances back to front; prefab entries are only dereferenced,
            // not destroyed, as they are assets loaded from Resources.
            for (int i = this.objList.Count - 1; i >= 0; i--)
            {
                Destroy(this.objList[i]);
                this.objList[i] = null;
            }
            this.objList = null;
        }
    }

    private void ShowPage()
    {
        if (this.objList == null || this.objList.Count == 0)
        {
            return;
        }

        // Hides every page first, so a page from an earlier index never stays visible beside the
        // current one.
        for (int i = 0; i < this.objList.Count; i++)
        {
            if (this.objList[i].activeSelf)
            {
                this.objList[i].SetActive(false);
            }
        }

        if (this.nowPage > 0 && this.nowPage - 1 < this.objList.Count)
        {
            this.objList[this.nowPage - 1].SetActive(true);
            // For example, page 2 of 4 shows "2/4".
            this.txtPage.text = this.nowPage.ToString() + "/" + this.objList.Count.ToString();
        }

        // With 4 pages, page 1 gives Prev off and Next on, page 4 gives Prev on and Next off; a
        // single page disables both.
        this.btnPrev.interactable = (this.objList.Count != 1 && this.nowPage > 1);
        this.btnNext.interactable = (this.nowPage != this.objList.Count);
    }

    public void OnMenuButton_Clicked(int typeKbn)
    {
    }

    public void OnPrevButton_Clicked()
    {
        if (this.objList == null || this.objList.Count == 0)
        {
            return;
        }

        // Clamps at 1, yet the button sound and redraw still happen when already on the first
        // page.
        this.nowPage--;
        if (this.nowPage < 1)
        {
            this.nowPage = 1;
        }

        if (this.myEffectManager != null)
        {
            this.myEffectManager.Play(CommonFunction.EffectNo.button, -1);
        }
        this.ShowPage();
    }

    public void OnNextButon_Clicked()
    {
        if (this.objList == null || this.objList.Count == 0)
        {
            return;
        }

        // Clamps at the page count, so on page 4 of 4 another press stays on page 4.
        this.nowPage++;
        if (this.nowPage > this.objList.Count)
        {
            this.nowPage = this.objList.Count;
        }

        if (this.myEffectManager != null)
        {
            this.myEffectManager.Play(CommonFunction.EffectNo.button, -1);
        }
        this.ShowPage();
    }

    /// <summary>
    /// Called by HelpMenuWindow before it destroys this window's game object.
    /// </summary>
    public void DestroyAll()
    {
        this.Clear();
    }
}
