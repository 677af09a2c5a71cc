/*
 * Declares the view classes for the store recommendation screens. These are hot, new and today
 * panels with their item types, the recommend panel, and a texture wrap-content panel with its
 * item. Each class only stores references. Each binds its GameObject on Awake under its own
 * runtime type name, so every class binds under a distinct name.
 */
using UnityEngine;

#region HotRecommend

/// <summary>
/// Each hot or new item pairs a root object with a UIGrid for its prices. Each panel holds the
/// scroll view its items live in.
/// </summary>
public class XDataHotRecommendItem : MonoBehaviour
{
    public GameObject root;
    public UIGrid priceGrid;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

public class XDataHotRecommendPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

#endregion

#region NewRecommend

/// <summary>
/// Binds under the name as spelled, XDataNewRecommandPanel, because GetType().Name returns the
/// declared class name. Renaming the class changes the key passed to bind.
/// </summary>
public class XDataNewRecommandPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

public class XDataNewRecommendItem : MonoBehaviour
{
    public GameObject root;
    public UIGrid priceGrid;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

#endregion

/// <summary>
/// Holds the wrap root object and one light object per entry in textureWrapLight.
/// </summary>
public class XDataStoreRecommendPanel : XDataNGUIBasePanel
{
    public GameObject textureWrap;
    public GameObject[] textureWrapLight;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

public class XDataTextureWrapContentItem : MonoBehaviour
{
    public UITexture texture;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

/// <summary>
/// Combines a scroll view with NGUI's UIWrapContent, which reuses child items while scrolling, and
/// an int autoTurnPageWaitTime.
/// </summary>
public class XDataTextureWrapContentPanel : XDataNGUIBasePanel
{
    public UIScrollView scrollView;
    public UIWrapContent wrap;
    public int autoTurnPageWaitTime;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

#region TodayRecommend

/// <summary>
/// Unlike the hot and new items, this holds an icon texture instead of a root, with the same UIGrid
/// for prices.
/// </summary>
public class XDataTodayRecommendItem : MonoBehaviour
{
    public UITexture icon;
    public UIGrid priceGrid;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

public class XDataTodayRecommendPanel : XDataNGUIBasePanel
{
    public GameObject item;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

#endregion
