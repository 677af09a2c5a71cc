/*
 * Drives one minimap alert marker. Awake copies the widget, audio and enable settings from an
 * XDataBattleMapPrompt_UI component on the same object, then looks for an Animation under a child
 * named "Animation". SetPromptType hides every variant and shows the one that matches the prompt
 * type, or the type and camp in observer mode. It then tints the effect widgets and plays a sound
 * if the object is active. PlayAnimation runs the prompt clip and starts a coroutine that
 * deactivates the object once the clip's length has passed, so a finished marker ends up inactive.
 */
using System.Collections;
using UnityEngine;

public class BattleMapPrompt_UI : MonoBehaviour
{
    public enum PromptType
    {
        Attack,
        Defend,
        Alarm,
    }

    private UIWidget mRedAttackWgt;
    private UIWidget mRedDefendWgt;
    private UIWidget mBlueAttackWgt;
    private UIWidget mBlueDefendWgt;
    private GameObject mAlarmObj;

    private UIWidget[] mEffectWgts;

    /// <summary>
    /// Clip name used both to play the prompt animation and to read its length when timing the
    /// hide.
    /// </summary>
    private const string strAnimPrompt = "MiniMapPromptAnimation";
    private Color mAttackClr = new Color(1, 0, 0);
    private Color mDefendClr = new Color(47.0f / 255.0f, 177.0f / 255.0f, 1);
    private Color mAlarmClr = Color.red;

    private int mAttackAudio;
    private int mDefendAudio;

    private Animation mAnimation;

    /// <summary>
    /// Effect tints used in observer mode, chosen by camp instead of by prompt type.
    /// </summary>
    private Color sentinelClr = new Color(60.0f / 255.0f, 193.0f / 255.0f, 1);
    private Color scourgeClr = new Color(231.0f / 255.0f, 92.0f / 255.0f, 71.0f / 255.0f);

    private void Awake()
    {
        XDataBattleMapPrompt_UI xData = gameObject.GetComponent<XDataBattleMapPrompt_UI>();
        if (xData != null)
        {
            // Only copied when the data component exists; without it the widget fields stay null
            // and the null checks in SetPromptType skip them.
            enabled         = xData.enabled;

            mRedAttackWgt  = xData.redAttack;
            mRedDefendWgt  = xData.redDefend;
            mBlueAttackWgt = xData.blueAttack;
            mBlueDefendWgt = xData.blueDefend;

            mEffectWgts    = xData.EffectObjs;
            mAlarmObj      = xData.alarm;
            mAttackAudio   = xData.attackAudio;
            mDefendAudio   = xData.defendAudio;
        }

        Init();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Without a child named "Animation", mAnimation stays null and PlayAnimation does nothing, so
    /// the marker is never auto-hidden.
    /// </summary>
    private void Init()
    {
        Transform transRoot = transform;
        Transform transAnimation = transRoot.Find("Animation");

        if (!transAnimation)
        {
            return;
        }

        mAnimation = transAnimation.GetComponent<Animation>();
    }

    /// <summary>
    /// All five variants are switched off first so that at most one is visible after the call, even
    /// when the object is reused with a different type.
    /// </summary>
    public void SetPromptType(PromptType type, selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType camp)
    {
        if (mRedAttackWgt)
        {
            mRedAttackWgt.cachedGameObject.SetActive(false);
        }
        if (mRedDefendWgt)
        {
            mRedDefendWgt.cachedGameObject.SetActive(false);
        }
        if (mBlueAttackWgt)
        {
            mBlueAttackWgt.cachedGameObject.SetActive(false);
        }
        if (mBlueDefendWgt)
        {
            mBlueDefendWgt.cachedGameObject.SetActive(false);
        }
        if (mAlarmObj)
        {
            mAlarmObj.SetActive(false);
        }

        Color clr = Color.white;

		// In observer mode the widget colour follows the camp for every prompt type: Sentinel uses
		// the blue widgets and Scourge the red ones. A camp that is neither shows nothing and
		// leaves the tint white.
		if ( cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode ) //旁观模式,按阵营显示
        {
            if (camp == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType.Sentinel)
            {
                if (type == PromptType.Attack)
                {
                    if (mBlueAttackWgt)
                    {
                        mBlueAttackWgt.cachedGameObject.SetActive(true);
                    }
                }
                else if (type == PromptType.Defend)
                {
                    if (mBlueDefendWgt)
                    {
                        mBlueDefendWgt.cachedGameObject.SetActive(true);
                    }
                }
                else if (type == PromptType.Alarm)
                {
                    if (mAlarmObj)
                    {
                        mAlarmObj.SetActive(true);
                    } 
                }
                clr = sentinelClr;
            }
            else if (camp == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType.Scourge)
            {
                if (type == PromptType.Attack)
                {
                    if (mRedAttackWgt)
                    {
                        mRedAttackWgt.cachedGameObject.SetActive(true);
                    }
                }
                else if (type == PromptType.Defend)
                {
                    if (mRedDefendWgt)
                    {
                        mRedDefendWgt.cachedGameObject.SetActive(true);
                    }
                }
                else if (type == PromptType.Alarm)
                {
                    if (mAlarmObj)
                    {
                        mAlarmObj.SetActive(true);
                    }
                }
                clr = scourgeClr;
            }
        }
        else
        {

            // Outside observer mode the camp argument is ignored: Attack shows the red attack
            // widget and Defend the blue defend widget, each with its own type colour.
            if (type == PromptType.Attack)
            {
                if (mRedAttackWgt)
                {
                    mRedAttackWgt.cachedGameObject.SetActive(true);
                }
                clr = mAttackClr;
            }
            else if (type == PromptType.Defend)
            {
                if (mBlueDefendWgt)
                {
                    mBlueDefendWgt.cachedGameObject.SetActive(true);
                }
                clr = mDefendClr;
            }
            else if (type == PromptType.Alarm)
            {
                if (mAlarmObj)
                {
                    mAlarmObj.SetActive(true);
                }
                clr = mAlarmClr;
            }
      
        }
        // The tint is applied even when no widget was shown.
        SetEffectColor(clr);
        // Sound only plays for an active object, so setting the type on a hidden, pooled marker
        // stays silent.
        if (gameObject.activeSelf)
        {
            PlayAudio(type);
        }
    }

    /// <summary>
    /// Every widget in mEffectWgts gets the same colour; the array comes from the data component in
    /// Awake.
    /// </summary>
    private void SetEffectColor(Color clr)
    {
        for (int i = 0, count = mEffectWgts.Length; i < count; ++i)
        {
            mEffectWgts[i].color = clr;
        }
    }

    /// <summary>
    /// Alarm leaves the id at 0, and that 0 is still passed to the audio controller.
    /// </summary>
    private void PlayAudio(PromptType type)
    {
        int id = 0;

        if (type == PromptType.Attack)
        {
            id = mAttackAudio;
        }
        else if (type == PromptType.Defend)
        {
            id = mDefendAudio;
        }
        else if (type == PromptType.Alarm)
        {
        }

        cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(id);
    }

    /// <summary>
    /// Starts the clip through UIAnimationHelper, then a coroutine that hides the marker when the
    /// clip should have finished; with no Animation found in Init neither happens.
    /// </summary>
    public void PlayAnimation()
    {

        if(mAnimation != null)
        {
            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation , strAnimPrompt , true , 1f );
            StartCoroutine(_WaitAnimationFinished());
        }
    }

    /// <summary>
    /// Waits for the clip length read from the Animation on mAnimation's object, then deactivates
    /// the marker, which BattleMapWarn._GetWarnTrans treats as free for reuse.
    /// </summary>
    IEnumerator _WaitAnimationFinished()
    {
        yield return new WaitForSeconds(mAnimation.animation[strAnimPrompt].length);
        Hide();
    }
}
