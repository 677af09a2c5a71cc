/*
 * Shows a tutorial book one page at a time, driven by the placeholder XDataTeachBookPanel's object
 * arrays. Page buttons, page objects and both selection flag arrays are matched by index, so
 * button i opens page i. Every page change goes through _SelectPage, which ignores indices outside
 * the page range, so clicks past either end do nothing. Opening the book always starts at page 0.
 */
using UnityEngine;
using selneRo.Project.UIScript;

/// <summary>
/// The tutorial book: one page shown at a time, picked by its page button or the next and last
/// buttons; the selected button shows its selected flag and the label the page's name. Back
/// hides the book.
/// </summary>
public class TeachBookPanel : NGUIBasePanel
{
    /// <summary>
    /// Null when the placeholder is missing; then no button has a handler and the page count is 0.
    /// </summary>
    private XDataTeachBookPanel mData;
    /// <summary>
    /// Index of the page shown; next and last step from it.
    /// </summary>
    private int mCurPage = 0;

    protected override void Initialize()
    {
        base.Initialize();
        mData = GetComponent<XDataTeachBookPanel>();
        if (mData == null)
        {
            return;
        }
        if (mData.objBookPageButttons != null)
        {
            for (int i = 0; i < mData.objBookPageButttons.Length; ++i)
            {
                if (mData.objBookPageButttons[i] != null)
                {
                    UIEventListener.Get(mData.objBookPageButttons[i]).onClick = _OnClickPageButton;
                }
            }
        }
        if (mData.objNextButton != null)
        {
            UIEventListener.Get(mData.objNextButton).onClick = _OnClickNext;
        }
        if (mData.objLastButton != null)
        {
            UIEventListener.Get(mData.objLastButton).onClick = _OnClickLast;
        }
        if (mData.objBackButton != null)
        {
            UIEventListener.Get(mData.objBackButton).onClick = _OnClickBack;
        }
    }

    /// <summary>
    /// Opens the book at its first page.
    /// </summary>
    public override void Show()
    {
        base.Show();
        _SelectPage(0);
    }

    private int _PageCount()
    {
        return (mData == null || mData.objBookPages == null) ? 0 : mData.objBookPages.Length;
    }

    private void _SelectPage(int page)
    {
        int count = _PageCount();
        // Example with 3 pages: last on page 0 asks for -1 and is ignored here.
        if (page < 0 || page >= count)
        {
            return;
        }
        mCurPage = page;
        // Only indices below the page count are set, so extra flags beyond the pages are left as
        // they were.
        for (int i = 0; i < count; ++i)
        {
            _SetActive(mData.objBookPages, i, i == page);
            _SetActive(mData.objBookPageButtonSelectStatueFlag, i, i == page);
            _SetActive(mData.objBookPageButtonNoSelectStatueFlag, i, i != page);
        }
        if (mData.objLastButton != null)
        {
            // With 3 pages, page 0 hides last, page 2 hides next, page 1 shows both.
            mData.objLastButton.SetActive(page > 0);
        }
        if (mData.objNextButton != null)
        {
            mData.objNextButton.SetActive(page < count - 1);
        }
        if (mData.labPageName != null && mData.PageNameStringId != null && page < mData.PageNameStringId.Length)
        {
            mData.labPageName.text = UIHelper.getString(mData.PageNameStringId[page]);
        }
    }

    private static void _SetActive(GameObject[] objs, int index, bool active)
    {
        // Skips indices past the array's end, so flag arrays shorter than the page list are
        // tolerated.
        if (objs != null && index < objs.Length && objs[index] != null)
        {
            objs[index].SetActive(active);
        }
    }

    private void _OnClickPageButton(GameObject go)
    {
        // An unknown object gives index -1, which _SelectPage ignores.
        _SelectPage(System.Array.IndexOf(mData.objBookPageButttons, go));
    }

    private void _OnClickNext(GameObject go)
    {
        _SelectPage(mCurPage + 1);
    }

    private void _OnClickLast(GameObject go)
    {
        _SelectPage(mCurPage - 1);
    }

    private void _OnClickBack(GameObject go)
    {
        Hide();
    }
}
