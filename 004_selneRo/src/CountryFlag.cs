/*
 * Sets an NGUI sprite to the flag of a nationality ID. ID 0 hides the sprite, and an unknown ID
 * falls back to the record for ID 1. A flag name whose first underscore-separated part is "000" is
 * replaced by a region-specific sprite, chosen by the server's IsChina flag.
 */
using UnityEngine;
using selneRo;
using selneRo.DataManager.Nationality;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.DataManager;

public class CountryFlag
{
    public static void SetCountryFlag(UISprite countryIcon, int countryID)
    {
        if (countryIcon)
        {
            // Zero means no nationality, so the icon is hidden and its sprite name is left
            // unchanged.
            if (countryID == 0)
            {
                countryIcon.gameObject.SetActive(false); ;
            }
            else
            {
                countryIcon.gameObject.SetActive(true);
                string flagSpriteName = "000_FFFicon";

                NationalityData nationality = cybeZo.TSingleton<NationalityManager>.GetInstance().GetDataListByID(countryID);
                if (nationality == null)
                {
                    // Unknown IDs fall back to the record with ID 1; if that is also missing, the
                    // default sprite name above is kept.
                    nationality = cybeZo.TSingleton<NationalityManager>.GetInstance().GetDataListByID(1);
                }
                if (nationality != null)
                {
                    flagSpriteName = nationality.flagName;
                }

                // Split on the first underscore: if the leading part is "000", the rest of the
                // name is dropped and the China or global suffix is appended to "000".
                string[] strArr = flagSpriteName.Split('_');
                if (strArr.Length > 0 && strArr[0].Equals("000"))
                {
                    if (cybeZo.TSingleton<ServerInfoManager>.GetInstance().IsChina)
                    {
                        flagSpriteName = strArr[0] + CountrySpriteName.Sub_China;
                    }
                    else
                    {
                        flagSpriteName = strArr[0] + CountrySpriteName.Sub_Global;
                    }
                }
                countryIcon.spriteName = flagSpriteName;
            }
        }
    }
}
