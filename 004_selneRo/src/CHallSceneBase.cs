/*
 * Base MonoBehaviour for hall scenes that offers two helpers. sdkLanguageProcess calls a Lua
 * function with the SDK language, the server info and language manager singletons, and the device
 * language. It then uses the string left in stack slot 1 as the asset bundle name for
 * UILabel.FontEn. SetIosDefualtQuality seeds three quality preferences on first run on iOS devices
 * whose type matches none of the listed models. Neither helper is called here, so derived classes
 * decide when each runs.
 */
using UnityEngine;
using cybeZo;
using UnityEngine.Serialization;
using cybeZo.Unilua;
using galvaTra;
public class CHallSceneBase : MonoBehaviour
{    
    [FormerlySerializedAs("m_PathluaFile")]
    private const string m_PathluaFile = "Language/LanguageProcess";
    [FormerlySerializedAs("m_luaFun")]
    private const string m_luaFun = "sdkLanguageProcess";

    protected void sdkLanguageProcess()
    {
        // A null state means the package could not be found, so the method logs and returns
        // without touching the font.
        selneRoLuaMgr luaMgr = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
        if (luaMgr == null)
        {
            UnityEngine.Debug.LogError("not found luafile:" + m_PathluaFile);
            return;
        }
        try 
        {
            // The global function is fetched first, and PushParam then hands over the four values
            // in this order, which is the order the Lua function receives them.
            luaMgr.GetGlobal(m_luaFun);                       
            string strSdkLanguage = ThirdPtf.GetSdkLanguage();
            selneRo.Project.Assets.Scripts.DataManager.ServerInfoManager serverInfo = selneRo.Project.Assets.Scripts.DataManager.ServerInfoManager.GetInstance();
            selneRo.Project.Assets.Scripts.DataManager.LanguageManager languaManager = selneRo.Project.Assets.Scripts.DataManager.LanguageManager.GetInstance();
            string strActiveName = Device.getLanguage();
            object[] parameters = new object[]
            {
                strSdkLanguage,
                serverInfo,
                languaManager,
                strActiveName
            };

            luaMgr.PushParam(parameters);

            //FontBundleName
            string strfontBundlename = luaMgr.ToString(1);
            // An empty name clears the English font. A non-empty name loads the font only when
            // none is set yet, so a font already assigned is kept even if the name changes. A
            // bundle that fails to load leaves FontEn null.
            if (string.Empty == strfontBundlename)
            {
                UILabel.FontEn = null;
            }
            else
            {
                if (UILabel.FontEn == null)
                {                                       
                    GameObject preFab = (GameObject)FS.LoadFromAssetBundle(null, strfontBundlename);
                    if (preFab != null) 
                    {                        
                        UILabel.FontEn = preFab.GetComponent<UIFont>();
                    }
                }
                
            }

            // Reached only on success; any exception above skips it and is logged with the package
            // path and function name.
            luaMgr.Pop(0);
        }
        catch (System.Exception e) 
        {
            UnityEngine.Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile ,m_luaFun, e));
        }
        
    }

    protected void SetIosDefualtQuality()
    {
        // -1 is the default when the key was never saved, so the block runs only until the first
        // write.
        float lastValue = PlayerPrefs.GetFloat(selneRo.GameLogic.Others.SettingDefine.EffectQuality, -1.0f);
        // Every model comparison calls GetDeviceType again. A type string equal to none of them,
        // including any model not listed, passes the check.
        if (lastValue < 0 && Application.platform == RuntimePlatform.IPhonePlayer
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone4.ToString()            
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone5.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone5s.ToString()                        
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone6.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone6p.ToString()                        
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone6s.ToString()                        
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone6sp.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPad2.ToString()            
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPad3.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPad4.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadMini.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadAir.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadAir2.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadMini3.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadMini4.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadPro.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPad7.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPad8.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone7.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone7Plus.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone8.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhone8Plus.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPhoneX.ToString()
            && Device.GetDeviceType() != Device.eDeviceType.Apple_IPadMini5.ToString()
            )
        {
            // All three keys get the same value, so after this runs EffectQuality is no longer
            // negative and later calls do nothing.
            PlayerPrefs.SetFloat(selneRo.GameLogic.Others.SettingDefine.EffectQuality, 3.0f);
            PlayerPrefs.SetFloat(selneRo.GameLogic.Others.SettingDefine.ModelQuality, 3.0f);
            PlayerPrefs.SetFloat(selneRo.GameLogic.Others.SettingDefine.SceneQuality, 3.0f);
        }
    }
}
