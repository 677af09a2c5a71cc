/*
 * Fills a UIProgressBar while a clicked list item sits below a marker. Init caches the marker's
 * world y and binds a click handler to each child's Item/Bg object. A click on an item below that
 * y starts the fill, and Update adds frame time to the bar until the item's y reaches the marker,
 * then stops. Awake copies the enabled flag and the three references from an XDataItemPutTop
 * component when one is present. Init reads TopPosition, so it must run after those references are
 * set.
 */
using UnityEngine;

public class ItemPutTop : MonoBehaviour
{
    public Transform ItemRoot;
    public Transform TopPosition;

    public UIProgressBar Bar;

    private float f_TopValue;

    private bool b_putTop = false;

    private Transform TransCurrentItem = null;
    public void Init()
    {
        _Init();
    }

    void Update()
    {
        if (TransCurrentItem != null && b_putTop)
        {
            float childrenPosition = TransCurrentItem.position.y;
            if (childrenPosition < f_TopValue)
            {
                // Bar.value grows by elapsed seconds, e.g. by about 0.5 after 30 frames at 60 fps,
                // and the item's y is read again each frame.
                Bar.value += Time.deltaTime;
            }
            else
            {
                b_putTop = false;
            }
        }
    }

    private void _Init()
    {
        _InitComponent();

        _InitListener();
    }
    private void _InitComponent()
    {
        // The marker height is read once here, so moving TopPosition after Init does not change
        // the threshold.
        f_TopValue = TopPosition.position.y;
    }

    private void _InitListener()
    {
        _InitItemClickEvent();
    }


    private void _InitItemClickEvent()
    {
        if (ItemRoot == null)
        {
            return;
        }

        for (int nIndex = 0; nIndex < ItemRoot.childCount; ++nIndex)
        {
            Transform trans = ItemRoot.GetChild(nIndex);
            // Each child of ItemRoot is expected to have an Item/Bg descendant, and the handler is
            // bound to that object rather than to the child itself.
            GameObject go = trans.Find("Item/Bg").gameObject;
            UIEventListener.Get(go).onClick = _OnClickItem;
        }
    }

    private void _OnClickItem(GameObject go)
    {
        float font = go.transform.position.y;
        TransCurrentItem = go.transform;
        if (font < f_TopValue)
        {
            b_putTop = true;
        }
    }

    #region xdata

    private void Awake()
    {
        XDataItemPutTop XData = GetComponent<XDataItemPutTop>();
        if (XData != null)
        {
            enabled = XData.enabled;
            ItemRoot = XData.ItemRoot;
            TopPosition = XData.TopPosition;
            Bar = XData.Bar;
        }
    }
    #endregion
}
