/*
 * Chooses the start screen's language and decides whether the player gets an offline choice or
 * goes straight to the online hall. Awake takes a language code from a saved preference or the
 * device locale and writes the matching pair of texts into the two labels. It then requires three
 * things before offering offline play: a saved offline flag, a local user data file whose CRC
 * matches a stored value, and a second saved flag. When these fail, on the listed platforms the
 * panel hides itself and loads GameHallScene; elsewhere only this component is disabled. Start
 * wires the two buttons, and the clicked flag they share lets only one scene load begin.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Text;
using selneRo.Project.Assets.Scripts.DataManager;

public class StartModePanel : MonoBehaviour {

    public GameObject LoginGo;
    public GameObject OffLineGo;
    public UILabel offLineLabel;
    public UILabel onLineLabel;

    public string offLine_chs;
    public string offLine_cht;
    public string offLine_en;
    public string offLine_ko;
    public string offLine_ja;

    public string onLine_chs;
    public string onLine_cht;
    public string onLine_en;
    public string onLine_ko;
    public string onLine_ja;

    void Awake() {
		// The preference is stored as a float and truncated to an int. A missing key gives 0,
		// which means no saved choice, so the device locale decides. Codes 1 to 5 select the _chs,
		// _cht, _en, _ko and _ja field pairs below.
		int localType = (int)PlayerPrefs.GetFloat("LanguageType",0);
		if(localType == 0)
		{
			var language = Device.getLanguage();
			string lowelang = language.ToLower();
			// Traditional Chinese prefixes must be tested before plain "zh", because "zh-hant"
			// also starts with "zh". For example, "zh-Hant-TW" gives 2, "zh-CN" gives 1, and
			// "fr-FR" falls to the final else and gives 3.
			if(lowelang.StartsWith("zh-hant") || lowelang.StartsWith("zh_hk") || lowelang.StartsWith("zh_tw"))
				localType = 2;
			else if(lowelang.StartsWith("zh"))
				localType = 1;
			else if(lowelang.StartsWith("ko"))
				localType = 4;
			else if(lowelang.StartsWith("ja"))
				localType = 5;
			else if(lowelang.StartsWith("en"))
				localType = 3;
			else //设置默认语言为英文
				localType = 3;
		}

		// A saved code outside 1 to 5 matches no branch, so both labels keep whatever text they
		// already had.
		if (localType == 1) {
			offLineLabel.text = offLine_chs;
			onLineLabel.text = onLine_chs;
		} else if (localType == 2) {
			offLineLabel.text = offLine_cht;
			onLineLabel.text = onLine_cht;
		} else if (localType == 3) {
			offLineLabel.text = offLine_en;
			onLineLabel.text = onLine_en;
		} else if (localType == 4) {
			offLineLabel.text = offLine_ko;
			onLineLabel.text = onLine_ko;
		} else if (localType == 5) {
			offLineLabel.text = offLine_ja;
			onLineLabel.text = onLine_ja;
		}
	
        // Resets the guard that both button handlers share, so a freshly awakened panel accepts
        // one click.
        clicked = false;

        bool bLocalData = false;
        // This path must stay identical to the one CheckUserLockData builds, because the existence
        // check here guards its unconditional read.
        string folderPath = Application.persistentDataPath + "/ServerConfigFiles";
        string fileName = "UserData";
        string filePath = folderPath + "/" + fileName;       
        // GetInt returns 0 for a missing key, so a player who never saved the offline state skips
        // the file check entirely.
        int offlineState = PlayerPrefs.GetInt(GlobalDefine.OFFLINE_MODE_STATE);
        //读取标记值
        if (offlineState != 0)
        {
            FileInfo locFile = new FileInfo(filePath);
            //检查数据文件是否存在
            if (locFile.Exists)
            {
                //拼接出CRC码校验字符
                if (CheckUserLockData())
                {
                    bLocalData = true;
                }
            }
        }
        
        if (bLocalData)
        {
            //断网模式重新登录，登录场景只需要显示单机按钮
            int offLine= PlayerPrefs.GetInt("NeedUpdates", -1);
            
            // Valid local data still turns the offline option off unless "NeedUpdates" is exactly
            // 0. A missing key reads as -1, which also counts as false.
            bLocalData = offLine == 0;
        }

        // On these platforms, when no offline data is available the panel is never shown: its
        // GameObject is deactivated and the hall loads at once.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!bLocalData)
            {
                gameObject.SetActive(false);
                Application.LoadLevel("GameHallScene");
            }
        }
        else
        {
            if (!bLocalData)
            {
                // Disabling the component inside Awake keeps Unity from calling Start while it
                // stays disabled, so the buttons get no handlers.
                enabled = false;
            }
        }
               
    }

    /// <summary>
    /// Turns text made of '0' and '1' characters, eight per byte with the most significant bit
    /// first, into bytes. For example, "01000001 00000010" becomes 16 characters once the spaces
    /// are removed, which gives the bytes 0x41 and 0x02. A length that is not a multiple of 8
    /// throws ArgumentException, and Convert.ToByte throws on characters other than 0 and 1.
    /// </summary>
    byte[] BinaryStringToByteArray(string binaryString)
    {
        binaryString = binaryString.Replace(" ", string.Empty);  //清除空格      
        if (binaryString.Length % 8 != 0)
        {
            throw new ArgumentException("二进制字符串长度不对");
        }
        byte[] result = new byte[binaryString.Length / 8];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = Convert.ToByte(binaryString.Substring(i * 8, 8).Trim(), 2);
        }
        return result;
    }


    //检查本地存储的数据是否完整
    public bool CheckUserLockData()
    {
        string folderPath = Application.persistentDataPath + "/ServerConfigFiles";
        string fileName = "UserData";
        string filePath = folderPath + "/" + fileName;
       
        // An empty file returns false without decoding anything.
        string srcFileData = File.ReadAllText(filePath);
        if (srcFileData != string.Empty)
        {
            byte[] fileData = BinaryStringToByteArray(srcFileData);           
            // The CRC is taken over the decoded bytes, not the text. ToString("X") gives uppercase
            // hex with no leading zeros, so 0x00AB12CD becomes "AB12CD". The stored string must
            // use the same form, because Equals compares it exactly and is case-sensitive.
            uint curFileCRC = SevenZip.CRC.CalculateDigest(fileData,0,(uint)fileData.Length);
            string curFileCRCString = curFileCRC.ToString("X");

            string fileCheckCRC = PlayerPrefs.GetString(GlobalDefine.OFFLINE_USERDATA_CRC, string.Empty);
            // If no CRC was ever stored, the data counts as incomplete even when the file has
            // content.
            if (fileCheckCRC != string.Empty)
            {
                if (fileCheckCRC.Equals(curFileCRCString))
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Use this for initialization
    void Start()
    {
        // Both buttons are optional; when a reference is unassigned, that button simply gets no
        // handler.
        if( LoginGo )
            UIEventListener.Get(LoginGo).onClick = OnLoginClick;

        if( OffLineGo )
            UIEventListener.Get(OffLineGo).onClick = OnOffLineClick;
    }

    void OnLoginClick(GameObject go)
    {
        // Clicks are ignored while the full-screen media player object exists and is active. The
        // && binds tighter than ||, so this reads "no player, or player present but inactive".
        if (MediaPlayerFullScreenCtrl.Go == null || (MediaPlayerFullScreenCtrl.Go != null) && !MediaPlayerFullScreenCtrl.Go.activeSelf)
        {
            // The clicked flag is shared by both handlers, so the first click on either button
            // locks out the other. Only Awake resets it.
            if (!clicked)
            {
                clicked = true;
                // This needs an AudioSource on the button. The delayed load gives the click sound
                // time to start before the scene changes.
                LoginGo.audio.Play();
                StartCoroutine(DelayLoadLevel("GameHallScene"));
            }
        }
    }

    void OnOffLineClick(GameObject go)
    {
        if (MediaPlayerFullScreenCtrl.Go == null || (MediaPlayerFullScreenCtrl.Go != null) && !MediaPlayerFullScreenCtrl.Go.activeSelf)
        {
            if (!clicked)
            {
                clicked = true;
                OffLineGo.audio.Play();
                // This is the same flow as the login button, but it leads to the offline hall.
                StartCoroutine(DelayLoadLevel("OffLineHallScene"));
            }
        }
    }

    bool clicked = false;

    /// <summary>
    /// WaitForSeconds counts scaled time, so the half-second wait stretches whenever Time.timeScale
    /// is below 1.
    /// </summary>
    IEnumerator DelayLoadLevel(string levelName)
    {
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(levelName);
    }
}
