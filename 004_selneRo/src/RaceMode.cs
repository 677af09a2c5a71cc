/*
 * Drives the race entry of the battle-mode menu, which switches its visuals by server region and
 * answers clicks with a fixed message. Awake copies the mode values, buttons, backgrounds, labels,
 * line and audio id from an XDataRaceMode component and sets up the view once. IsChina decides
 * which region-dependent objects are shown, both buttons get the same handler, the Race_Light
 * children are hidden outside China, and the LianSai effect is hidden on narrow screens. A
 * repeating audio coroutine and a background loader are also defined here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using galvaTra.Audio;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

public class RaceMode : BaseBattleMode
{

    /// <summary>
    /// Width-to-height ratio at or below which the screen counts as narrow; 4:3 is about 1.33.
    /// </summary>
    private const float RatioWide_4_3 = 1.4f;

    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;

    private GameObject btnRace;
    private GameObject btnExtra;
    private GameObject background1;
    private GameObject background2;
    private GameObject label1;
    private GameObject label2;
    private GameObject line;

    /// <summary>
    /// Audio id that PlayAudio passes to AudioController.
    /// </summary>
    private int longAudio;
    private Transform objEffect;
    protected override void Awake()
    {
        base.Awake();
        XDataRaceMode dataMode = GetComponent<XDataRaceMode>();
        if ( dataMode != null )
        {
            this.mMapMode = dataMode.mapMode;
            this.mPlayerNum = dataMode.playerNum;
            this.btnRace = dataMode.btnRace;
            this.btnExtra = dataMode.btnExtra;
            this.background1 = dataMode.background1;
            this.background2 = dataMode.background2;
            this.longAudio = dataMode.longAudio;
            this.label1 = dataMode.label1;
            this.label2 = dataMode.label2;
            this.line = dataMode.line;
        }
        Init();
    }

    /// <summary>
    /// Loops forever, playing longAudio every ftime seconds, with the first play after one full
    /// wait; it ends only when the coroutine is stopped or its object is disabled or destroyed.
    /// </summary>
    private IEnumerator PlayAudio(float ftime)
    {
        while (true)
        {
            yield return new WaitForSeconds(ftime);
            TSingleton<AudioController>.GetInstance().PlayAudio(longAudio);
        }
    }

    #region 初始化
    // 初始化
    private void Init()
    {
        InitComponent();
    }
    private void InitComponent()
    {
        // background1, both labels and line show only outside China, and background2 only in
        // China, so exactly one background is visible when both are assigned.
        if (background1)
        {
            background1.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina);
        }

        if (label1)
        {
            label1.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina);
        }

        if (label2)
        {
            label2.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina);
        }

        if (line)
        {
            line.SetActive(!TSingleton<ServerInfoManager>.GetInstance().IsChina);
        }


        if (background2)
        {
            background2.SetActive(TSingleton<ServerInfoManager>.GetInstance().IsChina);
        }


        if (btnRace)
        {
            // Both buttons share OnBtnRace, so either one shows the same message.
            UIEventListener.Get(btnRace).onClick = OnBtnRace;
        }

        if (btnExtra)
        {
            UIEventListener.Get(btnExtra).onClick = OnBtnRace;
        }

        // Outside China every child of Race_Light is deactivated, while Race_Light itself stays
        // active.
        if (!TSingleton<ServerInfoManager>.GetInstance().IsChina)
        {
            Transform raceEffect = this.transform.FindChild("Race_Light");
            if (raceEffect)
            {
                for (int i = 0; i < raceEffect.childCount; i++)
                {
                    raceEffect.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        objEffect = this.transform.FindChild("LianSai");

        // The float cast avoids integer division: 1024x768 gives 1.33 and hides LianSai, while
        // 1920x1080 gives 1.78 and keeps it.
        float ratio = Screen.width / (float)Screen.height;
        if (ratio <= RatioWide_4_3 && objEffect)
        {
            objEffect.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 按钮事件

    private void OnBtnRace(GameObject go)
    {
        // Only shows UI string 335; no mode is set.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(
            UIStringHelper.GetUIStringInfo(335),
            MessageTipType.Default);
    }

    #endregion

   

    private void DynamicLoadBackground()
    {
        if (backgroundTex != null)
        {
            string resourcePath = string.Format("UpdateUITexture/ModePanel/image_5v5");
            // Bundle builds assign the texture in the LoadCacheAb callback when the bundle is
            // non-null and then return; other builds load it directly with a null bundle.
            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string abPath = "UpdateUITexture/ModePanel";
                AbMgr.AbResMgr.Instance().LoadCacheAb(abPath, (ab) =>
                {
                    if (ab != null)
                    {
                        Texture2D tex = (Texture2D)FS.LoadFromAssetBundle(ab, resourcePath);
                        backgroundTex.mainTexture = tex;
                    }
                });
                return;
            }


            Texture2D tex2 = (Texture2D)FS.LoadFromAssetBundle(null,resourcePath);
            backgroundTex.mainTexture = tex2;
        }
    }
}
