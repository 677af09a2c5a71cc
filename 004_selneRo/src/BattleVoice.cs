/*
 * Sets up the in-battle voice panel. Start looks up the microphone and speaker sprites, their
 * countdown sprites and their labels under Root, and wires the two buttons. For 1v1 and 2v2
 * matches it shifts the panel, then either hides it or hands the widgets to VoiceMgr. Both click
 * handlers pass the same widgets on to VoiceMgr, which does the actual voice work.
 */
using UnityEngine;
using Voice;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;

/// <summary>
/// 战斗内语音界面
/// </summary>
public class BattleVoice : MonoBehaviour {
    private UISprite maro;
    private UISprite marocd;
    private UISprite maroclbg;
    private UILabel marocl;

    private UISprite speaker;
    private UISprite speakercd;
    private UISprite speakerlbg;
    private UILabel speakerl;

    public BattleVoice()
    {

    }

    static private float VOICE_CD_TIME = 1.5f;

    void Start () 
    {
        // The paths are fixed; if a child is missing, Find returns null and the GetComponent call
        // throws, so the prefab layout must match these paths.
        this.maro = this.transform.Find("Root/macro").GetComponent<UISprite>();
        this.marocd = this.transform.Find("Root/macro/Speed").GetComponent<UISprite>();
        this.maroclbg = this.transform.Find("Root/macro/LabelBg").GetComponent<UISprite>();
        this.marocl = this.transform.Find("Root/macro/Label").GetComponent<UILabel>();

        this.speaker = this.transform.Find("Root/speaker").GetComponent<UISprite>();
        this.speakercd = this.transform.Find("Root/speaker/Speed").GetComponent<UISprite>();
        this.speakerlbg = this.transform.Find("Root/speaker/LabelBg").GetComponent<UISprite>();
        this.speakerl = this.transform.Find("Root/speaker/Label").GetComponent<UILabel>();

        UIEventListener.Get(this.maro.gameObject).onClick = this.OnClickMacro;
        UIEventListener.Get(this.speaker.gameObject).onClick = this.OnClickSpeaker;

        //1v1模式下 禁用语音界面
        if(CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_1Vs1 ||
            CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_2Vs2)
        {
            // Both modes move Root to x = -50 before the visibility decision; in other modes the
            // panel keeps its layout and InitVoice is not called from here.
            Transform t = this.transform.Find("Root");
            t.localPosition = new Vector3(-50,t.localPosition.y, t.localPosition.z);
            // Hidden in 1v1, when the voice manager has not been initialised, or when both the
            // user's voice setting and the room's voice are off; hiding also clears the
            // status-icon flag.
            if( CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.MODE_1Vs1
                || !VoiceMgr.HasInited
                || (!TSingleton<UserData>.GetInstance().YuYinOpen && !VoiceMgr.GetInstance().GetRoomVoiceOpen()) )
            {
                t.gameObject.SetActive(false);
                VoiceMgr.HasStatusIconDisplayed = false;
            }
            else
            {
                // The character ID is passed as text, built by concatenating it with an empty
                // string.
                VoiceMgr.GetInstance().InitVoice(maro,marocd, speaker, speakercd,false, TSingleton<UserData>.GetInstance().charId + string.Empty);
            }

            
        }

    }

    //点击麦克风
    private void OnClickMacro(GameObject go)
    {
        Debug.Log("BattleVoice.OnClickMacro");

        // Passes the same widgets and character text as the InitVoice call in Start.
        VoiceMgr.GetInstance().OnClickMicro(maro,marocd, speaker, speakercd, false, TSingleton<UserData>.GetInstance().charId + string.Empty);
    }
    //点击小喇叭
    private void OnClickSpeaker(GameObject go)
    {
        Debug.Log("BattleVoice.OnClickSpeaker");

        VoiceMgr.GetInstance().OnClickSpeaker(maro, marocd, speaker, speakercd, false);
    }
}
