/*
 * One selectable entry in a nationality list. It shows a flag sprite and a display name from a
 * NationalityData record, and toggles a frame to mark selection. Clicks pass the item's ID to the
 * parent SelectNationalityPanel, which is looked up on the first ShowItemInfo call.
 */
using UnityEngine;
using selneRo.DataManager.Nationality;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;

public class NationalityItem : MonoBehaviour
{
    UISprite mFlagSp;
    UILabel mNameLb;
    GameObject mFrameObj;

    public int ID { get; private set; }

    void Awake()
    {
        XDataNationalityItem data = GetComponent<XDataNationalityItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mFlagSp = data.flag;
            mNameLb = data.name;
            mFrameObj = data.frame;
        }
        Reset();
    }

    public void ShowItemInfo(NationalityData data)
    {
        if (data == null) { Debug.LogError("The NationalityData is null!"); return; }
        // ID is set first so that SetState and OnClick compare against the record now shown.
        ID = data.ID;

        if (mPanel == null)
        {
            mPanel = NGUITools.FindInParents<SelectNationalityPanel>(transform);
        }

        if (mFlagSp != null)
        {
            string flagSpriteName = "000_AOAicon";
            flagSpriteName = data.flagName;

            // Same rule as CountryFlag: if the first underscore-separated part is "000", the name
            // becomes that part plus the China or global suffix.
            string[] arr = flagSpriteName.Split('_');
            if (arr.Length > 0 && arr[0].Equals("000"))
            {
                if (cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina)
                {
                    flagSpriteName = arr[0] + CountrySpriteName.Sub_China;
                }
                else
                {
                    flagSpriteName = arr[0] + CountrySpriteName.Sub_Global;
                }
            }
            mFlagSp.spriteName = flagSpriteName;
        }
        if (mNameLb != null)
        {
            string nationalityName = "C_China";
            nationalityName = data.countryName;

            // Keeps only the second underscore-separated part, e.g. "C_China" shows as "China"; a
            // name without an underscore is shown whole.
            string[] arr = nationalityName.Split('_');
            if (arr.Length > 1)
            {
                nationalityName = arr[1];
            }

            mNameLb.text = nationalityName;
        }
    }

    public void SetState(int selectedID)
    {
        // The frame is visible only when the panel's selected ID equals this item's ID.
        bool isSelected = (selectedID == ID);
        NGUITools.SetActive(mFrameObj, isSelected);
    }

    public void SetActive(bool bSelected)
    {
        NGUITools.SetActive(mFrameObj, bSelected);
    }

    public void Reset()
    {
        NGUITools.SetActive(mFrameObj, false);
    }

    SelectNationalityPanel mPanel;
    void OnClick()
    {
        // Until ShowItemInfo has run, mPanel is null and clicks do nothing.
        if (mPanel != null)
        {
            mPanel.UpdateItemState(ID);
        }
    }
}
