/*
 * Sets a label's text on Awake from a per-language string array. The static LanguageIndex picks
 * the slot from a saved setting, or from the device language when none is saved.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class XDataUILabelContent2 : MonoBehaviour
{
    //以下内容用于选择显示何种语言
    public UILabel UILabels;
    public string[] LangContent;

    void Awake ()
    {
        int index = LanguageIndex ();
        // Literal backslash-n pairs become real line breaks; LangContent must have an entry at the
        // returned index.
        UILabels.text = LangContent [index].Replace ("\\n", "\n");
    }
    public static int LanguageIndex()
    {
        // The saved value is read as a float and truncated; 0, also the result when the key is
        // missing, means detect from the device.
        int language = (int)PlayerPrefs.GetFloat ("LanguageType", 0);
        if (language == 0)
        {
            string lang = Device.getLanguage ();
            string lang2 = lang.ToLower ();
            // Traditional Chinese tags are tested before the plain zh prefix, which zh-hant would
            // also match.
            if (lang2.StartsWith ("zh-hant") || lang2.StartsWith ("zh_hk") || lang2.StartsWith ("zh_tw"))
            {
                language = (int)LanguageType.LanguageType_TW;
            }
            else if (lang2.StartsWith ("zh"))
            {
                language = (int)LanguageType.LanguageType_ZH;
            }
            else if (lang2.StartsWith ("ko"))
            {
                language = (int)LanguageType.LanguageType_KR;
            }
            else if (lang2.StartsWith ("ja"))
            {
                language = (int)LanguageType.LanguageType_JP;
            }
            else if (lang2.StartsWith ("en"))
            {
                language = (int)LanguageType.LanguageType_NGUI_Internation;
            }
            else
            {
                language = (int)LanguageType.LanguageType_NGUI_Internation;
            }
        }
        // The value is shifted down by one to give a zero-based index, so a stored 1 selects slot
        // 0.
        return (language - 1);


    }
}
