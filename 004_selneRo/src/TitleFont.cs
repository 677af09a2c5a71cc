/*
 * Shares one per-language UIFont across all title labels through static fields. InitTitleFont
 * loads nothing for the Chinese languages; otherwise it loads Fonts/<language>/TitleFont,
 * asynchronously from an asset bundle when FS.IS_AB is set and directly otherwise, and records the
 * loading and failure state. Awake assigns the font to its UILabel when one is already held.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using AbMgr;
using UnityEngine.Events;

public class TitleFont : MonoBehaviour {

    static UIFont sTitleFont = null;

    static bool sLoadFailed = false;
    static bool sLoading = false;

	// Use this for initialization
	void Awake () {

        if (sTitleFont != null)
        {
            GetComponent<UILabel>().font = sTitleFont;
        }
        else
        {
            // Retries only after a failed bundle load with no load in flight; this label is not
            // assigned here, so only labels that wake later pick the font up.
            if (!sLoading && sLoadFailed)
            {
                InitTitleFont();
            }
        }
	}

    public static void InitTitleFont()
    { 
        int langID = cybeZo.TSingleton<LanguageManager>.GetInstance().GetCurLanguageId();
        // For Chinese the font stays null, so labels keep the font they already have.
        if (langID == (int)LanguageManager.LANGUAGE.CHINESE || langID == (int)LanguageManager.LANGUAGE.CHINESE_T)
        {
            sTitleFont = null;
            return;
        }
        
        string lanName = cybeZo.TSingleton<LanguageManager>.GetInstance().GetCurLanguageName();
        if (cybeZo.FS.IS_AB)
        {
            string path = "Fonts/" + lanName;
            // Keeps Awake from starting a second load until the callback runs.
            sLoading = true;
            AbResMgr.Instance().LoadCacheAb(path, (ab) =>
            {
                if (ab != null)
                {
                    GameObject titleFont = (GameObject)cybeZo.FS.LoadFromAssetBundle(ab, "Fonts/" + lanName + "/TitleFont");
                    if (titleFont != null)
                    {
                        sTitleFont = titleFont.GetComponent<UIFont>();
                    }
                    else
                    {
                        sTitleFont = null;
                    }
                    // Failure is cleared even when the bundle lacks TitleFont, so Awake will not
                    // retry in that case.
                    sLoadFailed = false;
                }
                else
                {
                    sLoadFailed = true;
                    sTitleFont = null;
                }

                sLoading = false;
            });
        }
        else
        {
            GameObject titleFont = (GameObject)cybeZo.FS.LoadFromAssetBundle(null, "Fonts/" + lanName + "/TitleFont");
            if (titleFont != null)
            {
                sTitleFont = titleFont.GetComponent<UIFont>();
            }
            else
            {
                sTitleFont = null;
            }
            // The direct path never sets sLoadFailed, so Awake never retries here.
            sLoading = false;
        } 

    }

    public static void ReInitTitleFont()
    {
        // Acts only in bundle mode and only while no font is held; for Chinese it just sets null
        // again.
        if (cybeZo.FS.IS_AB)
        {
            if(sTitleFont == null)
            {
                InitTitleFont();
            }
        }
    }
}
