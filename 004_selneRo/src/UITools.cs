using System;
using System.Collections;
using UnityEngine;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;

/// <summary>
/// Shortcuts the panels use on their objects: null-safe show/hide, child lookups by path, list
/// filling and layout refresh.
/// </summary>
public static class UITools
{
    public static void SetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetActive(Component comp, bool active)
    {
        if (comp != null)
        {
            SetActive(comp.gameObject, active);
        }
    }

    /// <summary>
    /// The child object at a path below trans, or null.
    /// </summary>
    public static GameObject GetUIGameObject(this Transform trans, string path)
    {
        if (trans == null)
        {
            return null;
        }
        Transform child = trans.Find(path);
        return child != null ? child.gameObject : null;
    }

    /// <summary>
    /// The component T of the child at a path below trans, or null.
    /// </summary>
    public static T GetUIComponent<T>(this Transform trans, string path) where T : Component
    {
        GameObject go = GetUIGameObject(trans, path);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// The text for a label: a text with characters the Latin title font lacks takes the label off that font.
    /// </summary>
    public static string CheckLanguageString(UILabel label, string text)
    {
        if (label != null && text != null && UILabel.FontEn != null && label.bitmapFont == UILabel.FontEn)
        {
            foreach (char c in text)
            {
                if (c > 0x24F)
                {
                    label.bitmapFont = null;
                    break;
                }
            }
        }
        return text;
    }

    public static void DestroyImmediateChildren(Transform trans)
    {
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(trans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Lays out root's grids and tables again after a delay (the end of the frame by default).
    /// </summary>
    public static IEnumerator DelayFresh(Transform root, float delay = 0f)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        UIHelper.FreshUI(root);
    }

    /// <summary>
    /// Makes root hold count active children cloned from prefab and hands each to onItem with its index.
    /// </summary>
    public static void PreparePrefab(Transform root, int count, GameObject prefab, Action<GameObject, int> onItem)
    {
        UIHelper.PreparePrefab(root, count, prefab);
        if (onItem != null)
        {
            for (int i = 0; i < count; i++)
            {
                onItem(root.GetChild(i).gameObject, i);
            }
        }
    }

    /// <summary>
    /// The component T of each object, index for index (null where one lacks it).
    /// </summary>
    public static T[] GetComponentsOfGameObjects<T>(GameObject[] objs) where T : Component
    {
        if (objs == null)
        {
            return new T[0];
        }
        T[] comps = new T[objs.Length];
        for (int i = 0; i < objs.Length; i++)
        {
            comps[i] = objs[i] != null ? objs[i].GetComponent<T>() : null;
        }
        return comps;
    }

    public static int GetLabelPrintLineNum(UILabel label)
    {
        return UIHelper.Label_TotalLineNum(label);
    }

    /// <summary>
    /// Places the content by the first pivot, then scrolls it back to the second.
    /// </summary>
    public static void SetScrollViewContentPivot(UIScrollView scrollView, UIWidget.Pivot layoutPivot, UIWidget.Pivot startPivot)
    {
        if (scrollView == null)
        {
            return;
        }
        scrollView.contentPivot = layoutPivot;
        scrollView.ResetPosition();
        scrollView.contentPivot = startPivot;
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Calls onDragEnd with the whole drag's movement when a drag on go ends.
    /// </summary>
    public static void OnDragEndButton(GameObject go, UIEventListener.VectorDelegate onDragEnd)
    {
        Vector2 total = Vector2.zero;
        UIEventListener listener = UIEventListener.Get(go);
        listener.onDragStart += delegate (GameObject g) { total = Vector2.zero; };
        listener.onDrag += delegate (GameObject g, Vector2 delta) { total += delta; };
        listener.onDragEnd += delegate (GameObject g) { onDragEnd(g, total); };
    }

    /// <summary>
    /// Runs onEnough when the player holds cost crystals; otherwise raises the quick-charge prompt
    /// (ShowChargePanel with the charge error's text) and runs nothing.
    /// </summary>
    public static void CheckCrystal(int cost, UnityEngine.Events.UnityAction onEnough)
    {
        if (UserData.GetInstance().charMoneyAS >= cost)
        {
            if (onEnough != null)
            {
                onEnough();
            }
            return;
        }
        ErrorData errorData;
        ErrorManager.GetInstance().GetData(ChargeSystem.GetInstance().QuickJumpChargeErrorID, out errorData);
        if (errorData != null)
        {
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ShowChargePanel, errorData.ErrorDesc);
        }
    }

    /// <summary>
    /// The skin's position in its hero's skin list (the hero's third skin gives 2); -1 when the
    /// skin is unknown.
    /// </summary>
    public static int GetSkinIndex(int skinId)
    {
        HeroSkinsData skin = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetDataByID(skinId);
        if (skin == null)
        {
            return -1;
        }
        System.Collections.Generic.List<HeroSkinsData> skins = cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroSkinList(skin.HeroID);
        return skins == null ? -1 : skins.FindIndex(s => s.ID == skinId);
    }
}
