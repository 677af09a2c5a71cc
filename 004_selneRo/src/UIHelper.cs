using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// Helpers the panels share: texts, click registration, list filling, layout refresh and animations.
/// </summary>
public static class UIHelper
{
    /// <summary>
    /// Ids of the interface texts the helpers' callers log or show.
    /// </summary>
    public enum UIHelperEnums
    {
        strCanNotFindUI = 9001,
        strConnectServerFailure = 9002,
        strFinishImagLoad = 9003,
    }

    /// <summary>
    /// Whether SetHandheldVibrate shakes the device (the player's setting).
    /// </summary>
    public static bool isVibrate = true;

    public static string getString(int id)
    {
        return UIStringHelper.GetUIStringInfo(id);
    }

    /// <summary>
    /// The click/press listener of an object, added when it has none.
    /// </summary>
    public static UIEventListener Register(GameObject go)
    {
        return UIEventListener.Get(go);
    }

    /// <summary>
    /// Logs a missing inspector reference.
    /// </summary>
    public static bool CheckComponent<T>(T obj) where T : UnityEngine.Object
    {
        if (obj == null)
        {
            Debug.LogError(getString((int)UIHelperEnums.strCanNotFindUI));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Makes root hold count active children cloned from prefab; children past count are switched off.
    /// </summary>
    public static void PreparePrefab(Transform root, int count, GameObject prefab)
    {
        for (int i = root.childCount; i < count; i++)
        {
            GameObject item = UnityEngine.Object.Instantiate(prefab) as GameObject;
            item.transform.parent = root;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.name = prefab.name + i;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            root.GetChild(i).gameObject.SetActive(i < count);
        }
    }

    /// <summary>
    /// Lays out again the grids and tables at and under root.
    /// </summary>
    public static void FreshUI(this Transform root)
    {
        if (root == null)
        {
            return;
        }
        foreach (UIGrid grid in root.GetComponentsInChildren<UIGrid>())
        {
            grid.Reposition();
        }
        foreach (UITable table in root.GetComponentsInChildren<UITable>())
        {
            table.Reposition();
        }
    }

    /// <summary>
    /// Lets an item added to a scroll view drag that view.
    /// </summary>
    public static void OnShowInPanel(Transform item)
    {
        UIScrollView scrollView = FindInParents<UIScrollView>(item);
        if (scrollView == null)
        {
            return;
        }
        UIDragScrollView drag = item.GetComponent<UIDragScrollView>();
        if (drag == null)
        {
            drag = item.gameObject.AddComponent<UIDragScrollView>();
        }
        drag.scrollView = scrollView;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        while (trans != null)
        {
            T comp = trans.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
            trans = trans.parent;
        }
        return null;
    }

    public static void PlayAnimationForward(Animation anim, string clipName)
    {
        if (anim == null || anim[clipName] == null)
        {
            return;
        }
        anim[clipName].speed = 1f;
        anim[clipName].normalizedTime = 0f;
        anim.Play(clipName);
    }

    public static void PlayAnimationBackward(Animation anim, string clipName)
    {
        if (anim == null || anim[clipName] == null)
        {
            return;
        }
        anim[clipName].speed = -1f;
        anim[clipName].normalizedTime = 1f;
        anim.Play(clipName);
    }

    /// <summary>
    /// The client version the connected server reported.
    /// </summary>
    public static int GetVersionOfServer()
    {
        return TSingleton<ServerInfoManager>.GetInstance().ClientVersion;
    }

    /// <summary>
    /// The first number of a dotted version ("2.1.7" gives 2); 0 when there is none.
    /// </summary>
    public static int GetClientBigVersion(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return 0;
        }
        int bigVersion;
        int.TryParse(version.Split('.')[0], out bigVersion);
        return bigVersion;
    }

    /// <summary>
    /// Length of a text with every non-ASCII character counted as two bytes.
    /// </summary>
    public static int GetStringByteCount(string text)
    {
        int count = 0;
        foreach (char c in text)
        {
            count += c < 128 ? 1 : 2;
        }
        return count;
    }

    public static void SetHandheldVibrate()
    {
        if (isVibrate)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Whether the scroll view's content reaches above its clip area.
    /// </summary>
    public static bool ShouldMoveUp(UIScrollView scrollView)
    {
        if (scrollView == null || scrollView.panel == null)
        {
            return false;
        }
        Vector4 clip = scrollView.panel.finalClipRegion;
        return scrollView.bounds.max.y > clip.y + clip.w * 0.5f + 1f;
    }

    /// <summary>
    /// Whether the scroll view's content reaches below its clip area.
    /// </summary>
    public static bool ShouldMoveDown(UIScrollView scrollView)
    {
        if (scrollView == null || scrollView.panel == null)
        {
            return false;
        }
        Vector4 clip = scrollView.panel.finalClipRegion;
        return scrollView.bounds.min.y < clip.y - clip.w * 0.5f - 1f;
    }

    public static void SetGameObjLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetGameObjLayer(child.gameObject, layer);
        }
    }

    public static float Label_HeightPerLine(UILabel label)
    {
        return label.fontSize + label.spacingY;
    }

    public static int Label_TotalLineNum(UILabel label)
    {
        return Mathf.RoundToInt((label.printedSize.y + label.spacingY) / Label_HeightPerLine(label));
    }

    /// <summary>
    /// Waits while a panel of type T is shown, then calls back.
    /// </summary>
    public static IEnumerator WaitPanel<T>(Action callBack) where T : NGUIBasePanel
    {
        T panel = UnityEngine.Object.FindObjectOfType<T>();
        while (panel != null && panel.IsShow)
        {
            yield return null;
        }
        callBack();
    }

    public static void SetSprite(UISprite sprite, string spriteName)
    {
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// The text without the label colour markup ([rrggbb], [-]).
    /// </summary>
    public static string RemoveNGUIColorSymbol(string text)
    {
        return Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty);
    }

    public static void ListShuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
