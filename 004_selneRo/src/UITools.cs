using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using selneRo.DataManager.WeaponData;
using selneRo.GameLogic.GameHallLogic.Chip;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.RemoteScript;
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
    /// The component T of the first object named name below trans (at any depth), or null.
    /// </summary>
    public static T FindChildComponentByName<T>(this Transform trans, string name) where T : Component
    {
        if (trans == null)
        {
            return null;
        }
        Transform child = cybeZo.Helper.xGameObjectUtility.FindTransform(trans, name);
        return child != null ? child.GetComponent<T>() : null;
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
        _RaiseQuickCharge();
    }

    /// <summary>
    /// The quick-charge prompt: ShowChargePanel with the charge error's text.
    /// </summary>
    private static void _RaiseQuickCharge()
    {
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

    /// <summary>
    /// Runs onEnough when the player holds cost of the currency costType; otherwise raises the
    /// quick-charge prompt as CheckCrystal does and runs nothing.
    /// </summary>
    public static void CheckMoney(UserData.USERDATETYPE costType, int cost, UnityEngine.Events.UnityAction onEnough)
    {
        if (UserData.GetInstance().GetUserProperty(costType) >= cost)
        {
            if (onEnough != null)
            {
                onEnough();
            }
            return;
        }
        _RaiseQuickCharge();
    }

    /// <summary>
    /// The weapon's position in its hero's weapon list; -1 when the hero has no such weapon.
    /// </summary>
    public static int GetWeaponIndex(int heroId, int weaponId)
    {
        int[] weapons = WeaponHelper.GetWeaponsByHeroID(heroId);
        return weapons == null ? -1 : Array.IndexOf(weapons, weaponId);
    }

    /// <summary>
    /// The battle is a match against robots.
    /// </summary>
    public static bool IsMatchVsRobot()
    {
        return CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.MATCH_VS_ROBOT;
    }

    /// <summary>
    /// The player's team is filled with robots (the robot team modes).
    /// </summary>
    public static bool HasRobotPartner()
    {
        CombatTeamMode mode = CombatDataRemoteManager.GetInstance().TeamMode;
        return mode == CombatTeamMode.ROBOTMATCH || mode == CombatTeamMode.ROBOTTEAM;
    }

    /// <summary>
    /// The parts of origin wrapped in code on both sides, code included ("a #12# b" gives "#12#");
    /// null when there is none.
    /// </summary>
    public static string[] GetSymbolContent(string origin, char code)
    {
        List<string> parts = new List<string>();
        int start = origin.IndexOf(code);
        while (start >= 0)
        {
            int end = origin.IndexOf(code, start + 1);
            if (end < 0)
            {
                break;
            }
            parts.Add(origin.Substring(start, end - start + 1));
            start = origin.IndexOf(code, end + 1);
        }
        return parts.Count > 0 ? parts.ToArray() : null;
    }

    /// <summary>
    /// How many items of itemSize fit in the scroll view's panel along the way it scrolls.
    /// </summary>
    public static float CheckScrollViewCapacity(UIScrollView sv, float itemSize)
    {
        if (sv == null || sv.panel == null || itemSize <= 0f)
        {
            return 0f;
        }
        float length = sv.canMoveHorizontally ? sv.panel.width : sv.panel.height;
        return Mathf.Floor(length / itemSize);
    }

    /// <summary>
    /// Lays the grid out, then sends the items to their places one after another: each starts at
    /// the grid's first cell and springs (with strength) to its own, interval seconds after the one
    /// before; onStart gets each item as its spring begins.
    /// </summary>
    public static IEnumerator UIGridSmoothTween(UIGrid grid, List<Transform> items, Action<GameObject> onStart, float strength, float interval)
    {
        grid.Reposition();
        Vector3[] targets = new Vector3[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            targets[i] = items[i].localPosition;
            items[i].localPosition = Vector3.zero;
        }
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            SpringPosition.Begin(items[i].gameObject, targets[i], strength);
            if (onStart != null)
            {
                onStart(items[i].gameObject);
            }
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// What cam shows, read from rect of its picture.
    /// </summary>
    public static Texture2D CaptureFromCamera(Rect rect, Camera cam)
    {
        return _Capture(cam, new RenderTexture((int)rect.width, (int)rect.height, 24), rect);
    }

    /// <summary>
    /// The part of what cam shows between two markers (their screen points are the corners).
    /// </summary>
    public static Texture2D CaptureFromView(Transform topLeft, Transform bottomRight, Camera cam)
    {
        Vector3 tl = cam.WorldToScreenPoint(topLeft.position);
        Vector3 br = cam.WorldToScreenPoint(bottomRight.position);
        Rect rect = new Rect(tl.x, br.y, br.x - tl.x, tl.y - br.y);
        return _Capture(cam, new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24), rect);
    }

    /// <summary>
    /// Renders cam into rt and reads rect of it into a new picture; rt is released after.
    /// </summary>
    private static Texture2D _Capture(Camera cam, RenderTexture rt, Rect rect)
    {
        cam.targetTexture = rt;
        cam.Render();
        RenderTexture.active = rt;
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        cam.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(rt);
        return tex;
    }

    /// <summary>
    /// Writes tex to path, as JPG when the name ends in .jpg, else as PNG.
    /// </summary>
    public static void SaveTexture2D(string path, Texture2D tex)
    {
        if (tex == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        byte[] bytes = path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ? tex.EncodeToJPG() : tex.EncodeToPNG();
        File.WriteAllBytes(path, bytes);
    }

    /// <summary>
    /// Shows the hero's head; the texture may arrive after this returns.
    /// </summary>
    public static void SetHeroIcon(UITexture icon, int heroId)
    {
        HeroPictureManager.Instance.GetHeroHeadTexture2(heroId, (tex) =>
        {
            if (icon != null)
            {
                icon.mainTexture = tex;
            }
        });
    }

    /// <summary>
    /// Shows a player's head (iconId on serverId): a built-in head at once, an uploaded photo once
    /// it has downloaded.
    /// </summary>
    public static void SetCharIcon(UITexture icon, int iconId, int serverId)
    {
        Texture tex = cybeZo.TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverId, iconId, (obj) =>
        {
            if (icon != null && obj is Texture)
            {
                icon.mainTexture = (Texture)obj;
            }
        });
        if (tex != null && icon != null)
        {
            icon.mainTexture = tex;
        }
    }

    /// <summary>
    /// Shows the player's head frame.
    /// </summary>
    public static void SetCharFrameTexture(UITexture frame, int frameId)
    {
        if (frame != null)
        {
            frame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(frameId);
        }
    }

    /// <summary>
    /// Shows the sprite of a chip type ("chip_" and the type's number).
    /// </summary>
    public static void SetChipIcon(UISprite sprite, ChipType chipType)
    {
        if (sprite != null)
        {
            sprite.spriteName = "chip_" + (int)chipType;
        }
    }
}
