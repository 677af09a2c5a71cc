/*
 * Base for a settings control: Awake copies the enabled flag, key and setting type from an
 * XDataBaseSystemSetting on the same object. Values are then read and written as floats through
 * SystemSettingManager. Booleans are stored as 1 and 0, and ANTI_ALIASING stores the inverse.
 * SaveFloat is the single write path and reapplies the system defaults after storing.
 * SetSwitchState drives a toggle's knob and its green indicator.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using LevelUtility = selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

public class BaseSystemSetting : MonoBehaviour
{
    
    #region ucd
    private SystemSettingType type;
    public SystemSettingType settingType
    {
        get
        {
            return type;
        }
        private set
        {
            type = value;
        }
    }

    private string _key;

    public string key
    {
        get { return _key; }
        set { _key = value; }
    }
    #endregion
    /// <summary>
    /// Without the data component, key stays null and settingType keeps its enum default, so the
    /// anti-aliasing inversion does not apply.
    /// </summary>
    protected virtual void Awake()
    {
        XDataBaseSystemSetting xData = GetComponent<XDataBaseSystemSetting>();
        if (xData != null)
        {
            enabled = xData.enabled;
            key = xData.key;
            settingType = xData.type;
        }
    }

    public float GetFloat(string key)
    {
        return SystemSettingManager.GetInstance().GetSettingValue(key);
    }

    public void SaveFloat(string key, float value)
    {
        // 保存无论有无开启模块
        SystemSettingManager.GetInstance().SaveSetting(key, value);

        //更新设置
        UpdateSystemSetting();
    }

    /// <summary>
    /// ANTI_ALIASING reads a stored 0 as true. Other types treat any positive value as true, so 0.5
    /// reads true and 0 reads false.
    /// </summary>
    public bool GetBoolean(string key)
    {
        float ret = GetFloat(key);

        if (settingType == SystemSettingType.ANTI_ALIASING)
        {
            return ret <= 0;
        }
        else
        {
            return ret > 0;
        }
    }

    public void SaveBoolean(string key, bool b)
    {
        float value = 0;

        // Same mapping as GetBoolean but reversed, so a saved flag reads back unchanged; for
        // ANTI_ALIASING true is stored as 0, otherwise as 1.
        if (settingType == SystemSettingType.ANTI_ALIASING)
        {
            value = b ? 0 : 1;
        }
        else
        {
            value = b ? 1 : 0;
        }

        // The values sent to the server are read before SaveFloat runs, so for LockFrame the new
        // value is taken from value rather than from the stored setting.
        if (key == SettingDefine.LockFrame)
        {
            //上传服务器保存
            byte lockFrame = (byte)(value == 1.0f ? 1 : 0);
            // The float model quality is cast to a byte, which drops any fraction.
            byte modelQuality = (byte)SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.ModelQuality);
            selneRo.GameLogic.UserSetting.UserSettingManager.GetInstance().UpdateSetting(2, lockFrame, modelQuality);
            selneRo.GameLogic.UserSetting.UserSettingManager.GetInstance().RequestSetting();            
        }
        SaveFloat(key, value);
    }

    /// <summary>
    /// Only EFFECT and MUSIC change audio, and every other type is ignored; the parameter hides the
    /// type field of the same name.
    /// </summary>
    public void SetFloat(SystemSettingType type, float value)
    {
        switch (type)
        {
            case SystemSettingType.EFFECT:
                {
                    galvaTra.Audio.AudioController.GetInstance().SoundVolume = value;
                }
                break;
            case SystemSettingType.MUSIC:
                {
                    galvaTra.Audio.AudioController.GetInstance().ActorVolume = value;
                    galvaTra.Audio.AudioController.GetInstance().AudioVolume = value;
                }
                break;
        }
    }

    public void UpdateSystemSetting()
    {
        LevelUtility.DefaultSettingDefine.SystemDefaultSetting();
    }


    /// <summary>
    /// With bTween, the knob's UITweener plays forward when opening and in reverse when closing.
    /// Otherwise the knob sits at initPos when open and is mirrored on x when closed, so (30,0,0)
    /// becomes (-30,0,0). The green indicator follows bOpen even when trans is null.
    /// </summary>
    public void SetSwitchState(Transform trans, Vector3 initPos, GameObject greenObj, bool bOpen, bool bTween)
    {
        if (trans)
        {
            if (bTween)
            {
                UITweener tween = trans.GetComponent<UITweener>();
                if (tween != null)
                {
                    tween.Play(bOpen);                    
                }
            }
            else
            {
                Vector3 pos = initPos;
                if (!bOpen)
                {
                    pos.x = pos.x * -1.0f;
                }
                trans.localPosition = pos;
            }
        }

        if (greenObj)
        {
            greenObj.SetActive(bOpen);
        }
    }
    
}
