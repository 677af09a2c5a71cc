/*
 * Drives an NGUI dropdown. Awake copies references and settings from an XDataPopupMenuPanel on the
 * same object, caches the frame and background heights and their TweenHeight components, and reads
 * the scroll panel's clip height as an upper bound. ModifyContents replaces the option list,
 * rebuilds the item objects under Root and sets the tween target heights. The switch button
 * toggles IsOpen and plays the alpha and height tweens. Clicking an item updates Value, raises the
 * callbacks, moves the IsSelectedBg highlight and closes the list. Item objects are expected to
 * have children named Label and IsSelectedBg.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Popup 菜单面板
/// </summary>
public class PopupMenuPanel : MonoBehaviour
{
	private UIWidget   frame                = null;
	private UIWidget bg              = null;
    private UILabel             selectedValue = null;
	
    private GameObject          prefab        = null;
    private Transform           Root          = null;
    private GameObject          SwitchButton  = null;
    private TweenAlpha          popupItemsAlpha = null;
    private GameObject          selectedBg    = null;
    
    private UITable mTable = null;
    
    private TweenHeight mFrameHeight = null;
    /// <summary>
    /// Height per row used to size the frame tween: frameHeight when it is positive, otherwise the
    /// frame widget's height at initialisation.
    /// </summary>
    private int iFrameInitHeight = 0;
    
    private TweenHeight mBgHeight = null;
    /// <summary>
    /// Same rule as iFrameInitHeight, using bgHeight and the bg widget.
    /// </summary>
    private int iBgInitHeight = 0;
    
    /// <summary>
    /// Stays zero when no scroll panel is assigned, which turns off clamping in the tween-height
    /// methods.
    /// </summary>
    private int maxHeight = 0;
    
    /// <summary>
    /// Raised after every toggle of the switch button, whether it opens or closes the list.
    /// </summary>
    public UnityEngine.Events.UnityAction OnClickSwitch = null;
    public UnityEngine.Events.UnityAction OnChanged = null;
    public UnityEngine.Events.UnityAction OnSelected = null;
    
    public List<string>         contents      = new List<string>();
    /// <summary>
    /// Maps a list index to its item object; _InitList rebuilds it and SelectItem reads it.
    /// </summary>
    private Dictionary<int, GameObject> mItemDict = new Dictionary<int, GameObject>();
    
    public int                  Index { get; private set; }
    public bool                 IsOpen { get; private set; }
    public int                  LengthLimit { get;private set; }//以内部数据列表长度为单位，超过后出现滚动面板
    
    /// <summary>
    /// Reads and writes the selected label's text. Without a label, the getter returns an empty
    /// string and the setter does nothing.
    /// </summary>
    public string               Value
    {
        get
        {
            if (selectedValue != null)
            {
                return selectedValue.text;
            }

            return "";
        }
        set
        {
            if (selectedValue != null && selectedValue.text != value)
            {
                selectedValue.text = value;
                // IndexOf gives -1 when the text is not one of contents. OnChanged fires only when
                // the text actually changes.
                Index = contents.IndexOf(value);
                if (OnChanged != null) OnChanged();
            }
        }
    }

    /// <summary>
    /// XData is copied before _Init because _InitComponent and InitData read frameHeight, bgHeight
    /// and scrollPanel.
    /// </summary>
    void Awake()
    {
        XDataPopupMenuPanel xData = GetComponent<XDataPopupMenuPanel>();

        if (xData != null)
        {
            enabled     = xData.enabled;
            Root        = xData.Root;
            frame       = xData.frame;
            bg          = xData.bg;
            selectedValue = xData.selectedValue;
            prefab      = xData.prefab;
            SwitchButton = xData.SwitchButton;
            popupItemsAlpha = xData.popupItemsAlpha;
            contents.AddRange(xData.contents);
            LengthLimit = xData.LengthLimit;
            frameHeight = xData.frameHeight;
            bgHeight    = xData.bgHeight;
            scrollPanel = xData.scrollPanel;
        }

        _Init();
    }

    void OnDisable()
    {
        // Disabling the panel while it is open rewinds the tweens and hides the items, so the menu
        // comes back closed.
        _Reset();
    }
    //-----------------------------------------------------------
    void _Init()
    {
        _InitComponent();
        InitData();
    }
    //-----------------------------------------------------------
    void _InitComponent()
    {
        if (Root != null)
        {
            mTable = Root.GetComponent<UITable>();
        }

        if (frame != null)
        {
            if (frameHeight > 0)
            {
                iFrameInitHeight = frameHeight;
            }
            else
            {
                iFrameInitHeight = frame.height;
            }
            mFrameHeight = frame.GetComponent<TweenHeight>();
        }

        if (bg != null)
        {
            if (bgHeight > 0)
            {
                iBgInitHeight = bgHeight;
            }
            else
            {
                iBgInitHeight = bg.height;
            }
            mBgHeight = bg.GetComponent<TweenHeight>();
        }

        if (SwitchButton != null)
        {
            UIEventListener.Get(SwitchButton).onClick = _OnClickSwitch;
        }
    }
    //-----------------------------------------------------------
    void InitData()
    {
        if (scrollPanel != null)
        {
            // The w component of the clip region is taken as the most height the frame and bg
            // tweens may reach above their current widget heights.
            maxHeight = (int)scrollPanel.baseClipRegion.w;
        }
    }
    //-----------------------------------------------------------
    void _InitList()
    {
        if (contents != null)
        {
            int ItemCount = contents.Count;
            if (prefab != null && Root != null)
            {
                // The dictionary is cleared first because Dictionary.Add throws on a key that is
                // already present.
                mItemDict.Clear();

                int childCount = Root.childCount;

                for (int i = 0; i < ItemCount; ++i)
                {
                    // Existing children are reused in order, and only the shortfall is
                    // instantiated from prefab. Each item is renamed to its two-digit index, so
                    // item 7 becomes "07". AddChild appends the new object, so it sits at child
                    // index i.
                    if (i >= childCount)
                    {
                        //-----------------------------
                        GameObject go = NGUITools.AddChild(Root.gameObject, prefab);
                        go.name = i.ToString("D2");
                        go.transform.Find("Label").GetComponent<UILabel>().text = contents[i];
                        mItemDict.Add(i, go);
                        UIEventListener.Get(go).onClick = _OnClickItem;
                    }
                    else
                    {
                        Root.GetChild(i).name = i.ToString("D2");
                        Root.GetChild(i).Find("Label").GetComponent<UILabel>().text = contents[i];
                        mItemDict.Add(i, Root.GetChild(i).gameObject);
                        UIEventListener.Get(Root.GetChild(i).gameObject).onClick = _OnClickItem;
                    }

                    // Every listed item's highlight is turned off here; the first child's
                    // highlight is switched back on below.
                    Root.GetChild(i).Find("IsSelectedBg").gameObject.SetActive(false);
                }
                //--------------------------
                if (ItemCount < Root.childCount)
                {
                    for (int i = ItemCount; i < Root.childCount; ++i)
                    {
                        Root.GetChild(i).gameObject.SetActive(false);
                    }
                }
                if (Root.childCount > 0)
                {
                    selectedBg = Root.GetChild(0).Find("IsSelectedBg").gameObject;
                    selectedBg.SetActive(true);
                }
                // Asks the UITable to lay the items out again on its next update.
                mTable.repositionNow = true;
            }
        }
    }
    //-----------------------------------------------------------
    void _OnClickItem(GameObject go)
    {
        GameObject tmpGoSelectedBg = go.transform.Find("IsSelectedBg").gameObject;

        UILabel lab = go.transform.Find("Label").GetComponent<UILabel>();

        if (lab != null)
        {
            // Value is set only when it differs, but OnButtonClick and OnSelected fire on every
            // click, including a click on the current item.
            if (selectedValue && Value != lab.text)
            {
                Value = lab.text;
            }
            if (OnButtonClick != null) OnButtonClick();
            if (OnSelected != null) OnSelected();
        }
        //---------------------
        if (selectedBg)
        {
            selectedBg.SetActive(false);
        }
        if (tmpGoSelectedBg != null)
        {
            tmpGoSelectedBg.gameObject.SetActive(true);
            selectedBg = tmpGoSelectedBg;
        }
        // Closing after a pick runs the same reversal as the switch and also hides the items.
        _CloseList();
    }
    //-----------------------------------------------------------
    void _OnClickSwitch(GameObject go)
    {
        IsOpen = !IsOpen;

        _SetRootEffect(IsOpen);
        _SetFrameScale(IsOpen);
        _SetBgScale(IsOpen);

        // Items are activated only when opening. When the switch closes the list, the items stay
        // active and only the tweens play in reverse.
        if (IsOpen)
        {
            _SetMenuItemState(IsOpen);
            mTable.repositionNow = true;
        }

        if (OnClickSwitch != null) OnClickSwitch();
    }
    //-----------------------------------------------------------
    void _CloseList()
    {
        if (Root != null)
        {
            IsOpen = false;

            _SetRootEffect(IsOpen);
            _SetFrameScale(IsOpen);
            _SetBgScale(IsOpen);
            _SetMenuItemState(IsOpen);
        }
    }
    //-----------------------------------------------------------
    void _SetMenuItemState(bool bOpen)
    {
        if (Root != null)
        {
            // Walks the first contents.Count children of Root, which _InitList creates when it
            // runs.
            for (int i = 0, imax = contents.Count; i < imax; ++i)
            {
                GameObject childMenu = Root.GetChild(i).gameObject;
                childMenu.SetActive(bOpen);
            }
        }
    }
    //-----------------------------------------------------------
    /// <summary>
    /// 修改列表数据
    /// </summary>
    public void ModifyContents(string[] contentsArray)
    {
        // A null array leaves the list untouched. An empty array clears the list and sizes the
        // tweens for zero items.
        if (contentsArray != null)
        {
            contents.Clear();
            int arrayLen = contentsArray.Length;
            for (int i = 0; i < arrayLen; ++i)
            {
                contents.Add(contentsArray[i]);
            }

            _InitList();

            // A positive LengthLimit caps the rows counted for height. With a limit of 5, three
            // items are sized for 3 rows and eight items for 5.
            if (LengthLimit > 0)
            {
                if (arrayLen <= LengthLimit)
                {
                    _SetFrameTweenHeight(arrayLen);
                    _SetBgTweenHeight(arrayLen);
                }
                else
                {//超过长度，使用LengthLimit进行计算
                    _SetFrameTweenHeight(LengthLimit);
                    _SetBgTweenHeight(LengthLimit);
                }
            }
            else
            {
                _SetFrameTweenHeight(arrayLen);
                _SetBgTweenHeight(arrayLen);
            }
        }
    }
    //-----------------------------------------------------------
    public void SelectIndex(int idx)
    {
        // An index outside the list is ignored.
        if (idx >= 0 && idx < contents.Count)
        {
            // Setting Value raises OnChanged if the text differs. SelectItem then moves the
            // highlight without raising anything.
            Value = contents[idx];

            SelectItem(idx);
        }
    }
    //-----------------------------------------------------------
    public void ResetToBegin()
    {
        // Unlike _Reset, this rewinds the tweens and hides the items whether or not the menu is
        // open.
        if (popupItemsAlpha != null)
        {
            popupItemsAlpha.ResetToBeginning();
        }
        if (mFrameHeight != null)
        {
            mFrameHeight.ResetToBeginning();
        }
        if (mBgHeight != null)
        {
            mBgHeight.ResetToBeginning();
        }
        _SetMenuItemState(false);
        IsOpen = false;
    }
    //-----------------------------------------------------------
    void _SetRootEffect(bool bOpen)
    {
        if (Root != null)
        {
            if (popupItemsAlpha == null)
            {
                // When no alpha tween was supplied, one is added to Root's parent on first use and
                // reused afterwards.
                popupItemsAlpha = Root.parent.gameObject.AddComponent<TweenAlpha>();
            }

            popupItemsAlpha.Play(bOpen);
        }
    }
    //-----------------------------------------------------------
    void _SetFrameScale(bool bOpen)
    {
        if (frame != null)
        {
            if (mFrameHeight == null)
            {
                mFrameHeight = frame.cachedGameObject.AddComponent<TweenHeight>();
            }

            mFrameHeight.Play(bOpen);
        }
    }
    //-----------------------------------------------------------
    void _SetFrameTweenHeight(int itemCount)
    {
        // Example: a row height of 40 and 3 items give 40 × 4 = 160. With frameHeight 40 and a
        // frame now 50 high, 10 is subtracted, giving 150. With maxHeight 120, the clamp range is
        // 0 to 170, so 150 stays.
        int tweenHeight = iFrameInitHeight * (itemCount + 1);

        if (frameHeight > 0)
        {
            tweenHeight -= Mathf.Abs(frameHeight - frame.height);
        }
        if (maxHeight > 0)
        {
            tweenHeight = Mathf.Clamp(tweenHeight, 0, maxHeight + frame.height);
        }

        // If no TweenHeight exists yet, the computed height is not stored.
        if (mFrameHeight != null)
            mFrameHeight.to = tweenHeight;
    }
    //-----------------------------------------------------------
    void _SetBgScale(bool bOpen)
    {
        if (bg != null)
        {
            if (mBgHeight == null)
            {
                mBgHeight = bg.cachedGameObject.AddComponent<TweenHeight>();
            }

            mBgHeight.Play(bOpen);
        }
    }
    //-----------------------------------------------------------
    void _SetBgTweenHeight(int itemCount)
    {
        // Same calculation as _SetFrameTweenHeight, using the bg widget and bgHeight.
        int tweenHeight = iBgInitHeight * (itemCount + 1);
        if (bgHeight > 0)
        {
            tweenHeight -= Mathf.Abs(bgHeight - bg.height);
        }
        if (maxHeight > 0)
        {
            tweenHeight = Mathf.Clamp(tweenHeight, 0, maxHeight + bg.height);
        }

        if (mBgHeight != null)
            mBgHeight.to = tweenHeight;
    }
    //-----------------------------------------------------------
    void _Reset()
    {
        // Acts only when the menu is open, so disabling a closed menu leaves the tween states as
        // they are.
        if (IsOpen)
        {
            if (popupItemsAlpha != null)
            {
                popupItemsAlpha.ResetToBeginning();
            }
            if (mFrameHeight != null)
            {
                mFrameHeight.ResetToBeginning();
            }
            if (mBgHeight != null)
            {
                mBgHeight.ResetToBeginning();
            }
            _SetMenuItemState(false);
            IsOpen = false;
        }
    }
    //-----------------------------------------------------------
    public void SelectItem(int index)
    {
        // Moves the highlight to the item at index without changing Value or raising callbacks. An
        // unknown index is ignored.
        if (mItemDict.ContainsKey(index))
        {
            GameObject item = mItemDict[index];
            if (item != null)
            {
                GameObject tmpGoSelectedBg = item.transform.Find("IsSelectedBg").gameObject;

                if (selectedBg)
                {
                    selectedBg.SetActive(false);
                }
                if (tmpGoSelectedBg != null)
                {
                    tmpGoSelectedBg.SetActive(true);
                    selectedBg = tmpGoSelectedBg;
                }
            }
        }
    }

    //滚动面板
    public UIPanel scrollPanel = null;
    //Frame & bg 进入时候的初始高
    public int frameHeight = 0;
    /// <summary>
    /// Like frameHeight, a positive value replaces the bg widget's own height as the per-row unit.
    /// </summary>
    public int bgHeight = 0;
    /// <summary>
    /// Raised before OnSelected on every item click.
    /// </summary>
    public UnityEngine.Events.UnityAction OnButtonClick = null;
}
