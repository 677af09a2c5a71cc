/*
 * Persistent singleton that chooses the fixed UI height. The first instance survives scene loads,
 * and later copies set isExist and destroy their own object.
 */
using UnityEngine;

public class NGUISize : MonoBehaviour
{
    protected bool isExist = false;

    public string[] IgnoreSceneNames = null;
    public string[] OBIgnoreSceneNames = null;

    public bool OBMode = false;

    public int PhoneFixedHeight = 640;
    public int PadFixedHeight = 768;
    public int PcFixedHeight = 1080;

    public static NGUISize Instance { get; private set; }

    public void Awake()
    {
        if(Instance == null)
        {
            Instance = this;

            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            isExist = true;
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The ignore lists come from Instance, but OBMode and the heights come from the object this
    /// property is read on. A scene listed there, or in the OB list when OBMode is on, forces
    /// PhoneFixedHeight.
    /// </summary>
    public int FixedHeight
    {
        get
        {
            bool tb = true;

            if ( Instance.IgnoreSceneNames != null )
            {
                for ( int i = 0; i < Instance.IgnoreSceneNames.Length; ++i )
                {
                    if ( Application.loadedLevelName == Instance.IgnoreSceneNames[i] )
                    {
                        tb = false;
                    }
                }
            }

            if(Instance.OBIgnoreSceneNames != null && OBMode)
            {
                for (int i = 0; i < Instance.OBIgnoreSceneNames.Length; ++i)
                {
                    if (Application.loadedLevelName == Instance.OBIgnoreSceneNames[i])
                    {
                        tb = false;
                    }
                }
            }

            if ( tb )
            {
                // The float cast avoids integer division. For example, 1136x640 gives 1.775, so
                // 640 is returned, while 1024x768 gives 1.333, so 768 is returned.
                if (Screen.width / (float)Screen.height > 1.45f )
                {
                    return PhoneFixedHeight;
                }
                else
                {
                    return PadFixedHeight;
                }
            }
            else
            {
                return PhoneFixedHeight;
            }
        }
    }
}
