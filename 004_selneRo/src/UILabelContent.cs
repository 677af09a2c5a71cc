/*
 * Fills UILabels with localized strings. Awake takes label and content-ID arrays from an
 * XDataUILabelContent, and SetUILabelsContent looks up each positive ID through UIStringHelper and
 * hands the text to ParseContent. ParseContent strips a 13-character suffix ending in "__" that
 * encodes pivot, spacing and font size. SetSpace walks the children below an object recursively
 * and sets spacingX to 0 on every UILabel it finds.
 */
using galvaTra.Audio;
using cybeZo;
using galvaTra.GameObjectController.AnimationController;
using evvaRa.Animation;
using selneRo.GameLogic.UILogic;
using selneRo;
using selneRo.GameLogic;
using UnityEngine;
public class UILabelContent : MonoBehaviour
{
    /// <summary>
    /// Paired by index with ContentIDs, and only the shorter array's length is used.
    /// </summary>
    UILabel[] UILabels;
    int[] ContentIDs;
    /// <summary>
    /// Labels are filled in Awake, before Start. Without an XDataUILabelContent, or with either
    /// array unset, nothing is filled.
    /// </summary>
    void Awake()
    {
        XDataUILabelContent mXData = GetComponent<XDataUILabelContent>();
        if (mXData != null)
        {
            this.enabled = mXData.enabled;
            UILabels = mXData.UILabels;
            ContentIDs = mXData.ContentIDs;
        }
        if (UILabels != null && ContentIDs != null)
            SetUILabelsContent();
    }
    public GameObject SetSpace(int v)
    {
        return SetSpace(v, gameObject);
    }

    public GameObject SetSpace(int v, GameObject parent)
    {
        Transform tf = parent.transform;
        for (int i = 0; i < tf.childCount; ++i)
        {
            Transform child = tf.GetChild(i);
            UILabel label = child.gameObject.GetComponent<UILabel>();
            if (label != null)
            {
                label.spacingX = 0;
            }
            if (child.childCount > 0)
            {
                GameObject go = SetSpace(v,child.gameObject);
            }
        }
        return null;
    }

    public static void ParseContent(UILabel label,string content)
    {
        ParseContent(label, content, false);
    }
    public static void ParseContent(UILabel label, string content, bool bCenter)
    {
        if (content.EndsWith("__"))
        {
            // Underscores are removed from the last 13 characters and the digits parsed as
            // pivot*1000000 + spacingX*10000 + spacingY*100 + fontSize. For example, a suffix of
            // "____1020316__" gives 1020316, which is pivot 1 (Center), spacingX 2, spacingY 3 and
            // fontSize 16.
            string tmp = content.Substring(content.Length - 13);
            tmp = tmp.Replace("_", string.Empty);
            int npivot = 0;
            if (int.TryParse(tmp,out npivot))
            {
                int npivotY = npivot / 1000000;
                int nSpacingX = (npivot - npivotY * 1000000) / 10000;
                int nSpacingY = (npivot - npivotY * 1000000 - nSpacingX * 10000) / 100;
                int fontSize = npivot % 100;
                if (npivotY > 0)
                {
                    if (npivotY == 1)
                    {
                        label.pivot = UIWidget.Pivot.Center;                        
                    }
                    if (npivotY == 2)
                    {
                        label.pivot = UIWidget.Pivot.Left;
                    }
                    if (npivotY == 3)
                    {
                        label.pivot = UIWidget.Pivot.Right;
                    }
                }
                // Spacing is always assigned once parsing succeeds, so a 00 field sets it to 0. A
                // font size of 0 keeps the label's current size.
                label.spacingX = nSpacingX;
                label.spacingY = nSpacingY;
                if (fontSize > 0)
                    label.fontSize = fontSize;
            }
            // The suffix is cut from the text even when its digits fail to parse.
            label.text = content.Substring(0, content.Length - 13);
        }
        else
        {
            // bCenter applies only to strings without the suffix, since a suffix sets its own
            // pivot.
            if (bCenter)
            {
                label.pivot = UIWidget.Pivot.Center;
            }
            label.text = content;
        }
    }
    public void SetUILabelsContent()
    {
        string content = string.Empty;
        // For example, 5 labels and 3 IDs fill only labels 0 to 2.
        int nCount = UILabels.Length > ContentIDs.Length ? ContentIDs.Length : UILabels.Length;
        for (int i = 0; i < nCount; ++i)
        {
            // IDs of 0 or less, empty lookups and null label slots are skipped, and that label's
            // text is left as it was.
            if(ContentIDs[i]>0)
            {
                content = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(ContentIDs[i]);
                if(content!=string.Empty && UILabels[i]!=null)
                {
                    ParseContent(UILabels[i],content);
                }

            }
        }
    }
    
}
