/*
 * Shows a temporary teammate-call marker on one hero's minimap icon. Awake pulls the icon sprites,
 * tinted effect widgets and prompt animation from an XDataMinMap_HeroSign component on the same
 * object, then subscribes to the BP_SKILLTALK_NOTIFY UI event. SetInfo binds the character the
 * marker belongs to. When a notification names that hero and the hero is on the player's team, one
 * icon is switched on, the effect widgets are tinted for the message type and the animation plays.
 * Update counts elapsed time while the marker is up and hides everything after showSignTime
 * seconds, and OnDestroy unsubscribes.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;
using galvaTra.Audio;
using selneRo.Project.Assets.GameScripts;

public class MinMap_HeroSign : MonoBehaviour {

    /// <summary>
    /// Seconds a marker stays visible, counted in Update from the moment isShowSign turns on.
    /// </summary>
    const float showSignTime = 2.7f;

    UISprite[] Icon;
    UIWidget[] EffectObjs;

    Animation mAnimation;
    DynamicCharactor mactor;

    /// <summary>
    /// True from SetSignIcon until RestData; while it is true, addTime accumulates frame time.
    /// </summary>
    bool isShowSign;
    float addTime;

    string animationStr = "MiniMapPromptAnimation";

    /// <summary>
    /// Without the XData component the Icon and EffectObjs arrays stay null, and SetSignIcon,
    /// SetPromptColor and RestData all index them, so that component is expected on the object.
    /// </summary>
    void Awake()
    {
        XDataMinMap_HeroSign hmapdata = gameObject.GetComponent<XDataMinMap_HeroSign>();
        if(hmapdata != null)
        {
            enabled = hmapdata.enabled;
            Icon = hmapdata.Icon;
            EffectObjs = hmapdata.EffectObjs;
            mAnimation = hmapdata.mAnimation;
            
            for(int i = 0, imax = hmapdata.EffectObjs.Length;i < imax;i++)
            {
                EffectObjs[i] = hmapdata.EffectObjs[i];
            }
            for (int i = 0, imax = hmapdata.Icon.Length; i < imax; i++)
            {
                Icon[i] = hmapdata.Icon[i];
            }
        }

        InitEvent();
    }

    void InitEvent()
    {
        // Paired with RemoveEvent in OnDestroy; the manager holds a delegate to this component, so
        // the listener has to be removed before the object goes away.
        UILogicManager.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BP_SKILLTALK_NOTIFY, NotifyBPChatMessageResult);
    }

    void RemoveEvent()
    {
        UILogicManager.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BP_SKILLTALK_NOTIFY, NotifyBPChatMessageResult);
    }

    void Update()
    {
        if(isShowSign)
        {
            // At 60 fps each frame adds about 0.0167, so the marker hides roughly 162 frames after
            // it appeared (162 × 0.0167 ≈ 2.7).
            addTime += Time.deltaTime;
            if(addTime >= showSignTime)
            {
                //关闭标记显示
                RestData();
            }
        }
    }

    void OnDestroy()
    {
        RemoveEvent();
        Icon = null;
        mAnimation = null;
        mactor = null;
    }

    /// <summary>
    /// Null is ignored, so a later null call keeps the previously bound character.
    /// </summary>
    public void SetInfo(DynamicCharactor actor)
    {
        if(actor != null)
        {
            mactor = actor;
        }
    }

    void NotifyBPChatMessageResult(object param)
    {
        ChatMessageParam chatParam = (ChatMessageParam)param;
        CombatCharInfo combatInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(chatParam.charID);
        // The sound plays for every notification, before the checks below decide whether this
        // marker reacts.
        TSingleton<AudioController>.GetInstance().PlayAudio(1174);

        if (combatInfo == null || mactor == null 
            || combatInfo.combatHero == null || mactor.staticData == null)
            return;

        // Reacts only when the chatting hero's id matches this marker's character and that
        // character is on the local player's team.
        if(combatInfo.combatHero.hero_id == mactor.staticData.RoleID && mactor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            // messageID is cast straight to TermWordType; SetSignIcon turns that value into an
            // icon slot.
            SetSignIcon((TermWordType)chatParam.messageID);

            if (mAnimation)
            {
                mAnimation.gameObject.SetActive(true);
                UIHelper.PlayAnimationForward(mAnimation,animationStr);
            }
        }
    }

    void SetSignIcon(TermWordType type)
    {
        // Slots are one lower than the type value: value 1 selects Icon[0] and value 3 selects
        // Icon[2]. The value must be at least 1 and no greater than Icon.Length, or the indexing
        // throws.
        int iconIndex = (int)type - 1;
        // Red remains the tint for any type not listed in the switch below.
        Color mColor = Color.red;

        if(Icon[iconIndex] != null)
        {
            // Every slot is visited, so only the selected icon ends up visible; only the selected
            // entry is null-checked, so the others must be non-null here.
            for(int i = 0;i < Icon.Length;i++)
            {
                if(i != iconIndex)
                {
                    Icon[i].gameObject.SetActive(false);
                }
                else
                {
                    Icon[i].gameObject.SetActive(true);
                }
            }

            // Only the flag is set here and addTime keeps running, so a second call while the
            // marker is shown does not restart the 2.7-second countdown.
            isShowSign = true;

            switch (type)
            {
                case TermWordType.DropBomb:
                    // Channels are written on a 0–255 scale and divided into Unity's 0–1 range,
                    // e.g. 178/255 ≈ 0.698.
                    mColor = new Color(22f / 255, 178f / 255, 241f / 255);
                    break;
                case TermWordType.Ready:
                    mColor = new Color(245f / 255, 231f / 255, 26f / 255);
                    break;
                case TermWordType.Buy:
                    mColor = new Color(63f / 255, 228f / 255, 21f / 255);
                    break;
                case TermWordType.Bushes:
                    mColor = new Color(245f / 255, 231f / 255, 26f / 255);
                    break;
                case TermWordType.Watch:
                    mColor = new Color(224f / 255, 67f / 255, 29f / 255);
                    break;
            }

            SetPromptColor(mColor);
        }
    }

    void SetPromptColor(Color mColor)
    {

        for (int i = 0; i < EffectObjs.Length; i++)
        {
            EffectObjs[i].color = mColor;
        }
    }

    /// <summary>
    /// Called by Update when the timer expires; it returns the component to idle so the next
    /// notification starts a fresh window.
    /// </summary>
    void RestData()
    {
        addTime = 0;
        isShowSign = false;
        for (int i = 0; i < Icon.Length; i++)
        {
            if (Icon[i])
            {
                Icon[i].gameObject.SetActive(false);
            }
        }
        if(mAnimation)
        {
            mAnimation.gameObject.SetActive(false);
        }
    }
}
