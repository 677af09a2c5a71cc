using UnityEngine;
using System.Collections;
using galvaTra.Audio;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.GameLogic.UILogic;
using cybeZo;
using PlayerUIManager;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct;
using selneRo.Project.UIScript;
using System.Collections.Generic;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using UserDataRev = selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
#if UNITY_EDITOR
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#pragma warning disable 169, 67
#endif

public class BattleTeachManager : MonoBehaviour
{
    //////////////////////////////////////////////
    // 变量
    public Transform shopButtonTrans;
    public Transform skill1LevelUpTrans;
    public Transform skill2LevelUpTrans;
    public Transform skill3LevelUpTrans;
    public Transform recommonEquip1Button;
    public Transform recommonEquip2Button;
    public Transform recommonEquip3Button;
    public Transform skill1Trans;
    public Transform skill2Trans;
    public Transform skill3Trans;
    public Transform normalAttackTrans;
    public Transform cursorTrans;
    public BattleTeachSys mBattleTeachSys;
    //技能没点时间限制
    public int maxShowTime = 30;
    public int maxShowTipsTime = 5;
    public int missionShowTime = 3;
    public string teachTextuerPrefabPath = "MapIntroducePanel";
    public string teachMissionsPrefabPath = "TeachAcquire";
    public string teachTipsPrefabPath = "BattleTipsPanel";
    public string teachWelcomePrefabPath = "TeachPopupPanel";


    // 任务ui的内容
    public string missionKillHeroTxt = "KillHero";
    public string missionKillSoldierTxt = "KillSoldier";
    public string missionKillTowerTxt = "KillTower";
    public string missionKillWildTxt = "KillWild";
    public string missionKillBaseTxt = "KillBase";
    public GameObject objSkipButton;
    private float mSoundVolume;
    private float mActorVolume;
    private float mAudioVolume;
    /////////////////////////////////////////////
    // 成员函数
    /// <summary>
    /// 初始化监听器
    /// </summary>
    void InitListener()
    {
        TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.AddListener(CurBattleTeachState);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.TEACH_REWARD, TeachReward);
    }
    void RemoveListener()
    {
        TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.RemoveListener(CurBattleTeachState);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.TEACH_REWARD, TeachReward);
    }
    public void OnDestroy()
    {
        RemoveListener();
        SkillButtonPressEffect.Instance.Dispose();
        BvEventProcess.Instance.Dispose();
        TSingleton<DynamicAtlas>.GetInstance().ClearAllAtlas();
        mBattleTeachSys.Dispose();
    }
    /// <summary>
    /// 初始化各个组件
    /// </summary>
    public void InitComponent()
    {
        teachTipsPrefabPath = UIPrefabManager.UIDefine[teachTipsPrefabPath];
        teachTextuerPrefabPath = UIPrefabManager.UIDefine[teachTextuerPrefabPath];
        teachWelcomePrefabPath = UIPrefabManager.UIDefine[teachWelcomePrefabPath];
        teachMissionsPrefabPath = UIPrefabManager.UIDefine[teachMissionsPrefabPath];

        if (objSkipButton)
        {
            UIEventListener.Get(objSkipButton).onClick = SkipClick;
        }
    }
    /// <summary>
    ///  初始化图集
    /// </summary>
    public void InitAtlas()
    {
        TSingleton<DynamicAtlas>.GetInstance().InitBattleViewAtlas();
    }
    /// <summary>
    /// 延迟初始化摇杆
    /// </summary>
    /// <param name="fTime"></param>
    /// <returns></returns>
    public IEnumerator DelayInitTouch(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        InitEasyTouch();
    }

    public void InitEasyTouch()
    {
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = true;
        }
        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").isActivated = true;
        }
        EasyTouch.instance.easyTouchCamera = Camera.main;
    }
    /// <summary>
    /// 初始化教学关
    /// </summary>
    public void Start()
    {
        InitListener();
        BvEventProcess.Instance.Init();
        SkillButtonPressEffect.Instance.init();
        StartCoroutine(DelayInitTouch(1.0f));
        mSoundVolume = TSingleton<AudioController>.GetInstance().SoundVolume;
        mActorVolume = TSingleton<AudioController>.GetInstance().ActorVolume;
        mAudioVolume = TSingleton<AudioController>.GetInstance().AudioVolume;
        TSingleton<AudioController>.GetInstance().SoundVolume = 0.65f;
        TSingleton<AudioController>.GetInstance().ActorVolume = 0.5f;
        TSingleton<AudioController>.GetInstance().AudioVolume = 1f;
        
        TSingleton<BattleTeachSys>.GetInstance().currStepArawdList.Clear();
        // The teach level's battle interface is this one: the level loads once it is there.
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().CombatUILoadComplete = true;
    }
    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        UIEventManager.Instance.Update(Time.time);
        mBattleTeachSys.Update();
    }
    /// <summary>
    /// 延迟初始化
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator DelayInit(float time, bool bInitAtlas = true)
    {
        yield return new WaitForSeconds(time);
        mBattleTeachSys.Init();
        if (bInitAtlas)
        {
            InitAtlas();
        }
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="animationStr"></param>
    public void playAnimation(GameObject obj, string animationStr)
    {
        if (null == obj)
        {
            return;
        }

        obj.SetActive(true);
        Animation mAnimation = obj.GetComponent<Animation>();
        UIAnimationHelper.Instance.PlayAnimation(mAnimation, animationStr, true);
    }
    /// <summary>
    /// 获得语音播放内容的长度
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public float GetAudioLength(int ID)
    {
        float audioLength = 0f;
        audioLength = TSingleton<AudioController>.GetInstance().GetAudioLengthByID(ID);
        if (audioLength <= 0.0f)
        {
            audioLength = 2.0f;
        }
        return audioLength;
    }

    /// <summary>
    /// 获取指示箭头的位置
    /// </summary>
    /// <returns></returns>
    public Vector3 ArrowPosition(Vector3 pos, Camera mMainCamera, Camera mNGUICamera)
    {
        pos = mMainCamera.WorldToViewportPoint(pos);
        if (pos.z < 0)//被攻击的人在摄像机的背面
        {
            pos *= -1f;
        }
        pos = mNGUICamera.ViewportToWorldPoint(pos);
        pos = gameObject.transform.parent.InverseTransformPoint(pos);
        return pos;
    }
    public void SetButtonState(Transform trans, bool state)
    {
        if (trans)
        {
            trans.gameObject.SetActive(state);
        }
    }
    public void SetColliderState(Transform trans, bool state)
    {
        Collider box = null;
        if (trans != null)
        {
            box = trans.GetComponent<BoxCollider>();
        }
        if (box == null && trans != null)
        {
            box = trans.GetComponent<SphereCollider>();
        }
        if (box != null)
        {
            box.enabled = state;
        }

    }
    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="obj"></param>
    public void SetCursorState(Transform obj, string animaStr = "")
    {
        if (cursorTrans && obj)
        {
            StartCoroutine(SetCursorPosition(cursorTrans.gameObject, obj, animaStr));
        }
    }
    /// <summary>
    /// 设置脚印的位置
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="trans"></param>
    /// <returns></returns>
    public IEnumerator SetCursorPosition(GameObject obj, Transform trans, string animaStr = "")
    {
        if (obj != null)
        {
            obj.SetActive(false);
        }
        yield return new WaitForSeconds(0.21f);
        Animation tempAnimation = null;
        if (obj != null)
        {
            obj.transform.position = trans.position;
            obj.SetActive(true);
            if (animaStr == string.Empty)
            {
                yield break;
            }
            tempAnimation = obj.GetComponent<Animation>();
            if (tempAnimation != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(tempAnimation, animaStr, true);
            }
        }
    }
    /// <summary>
    /// 返回主界面
    /// </summary>
    public void ReturnHall(float time)
    {
        TSingleton<AudioController>.GetInstance().SoundVolume = mSoundVolume;
        TSingleton<AudioController>.GetInstance().ActorVolume = mActorVolume;
        TSingleton<AudioController>.GetInstance().AudioVolume = mAudioVolume;
    }
    /// <summary>
    /// 结束面板
    /// </summary>
    public void EndPanel()
    {
        if (PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>() != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().Hide();
        }
        // The step's tip goes with the training's interface (it would stay over the end panel and the hall).
        PlayerUIManager.UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.SetActive(false);
        }

        GameObject findObj = GameObject.Find("UI Root (2D)/Camera/Anchor/MiniMap");
        if (findObj != null)
        {
            findObj.SetActive(false);
        }

        BattleEndPanel panel = PlayerUIManager.UIManager.Instance.GetPanel<BattleEndPanel>(UIPrefabManager.UIDefine["BattleEndPanel"], true);
        panel.Show();
        mBattleTeachSys.InvisiableHero();
    }
    private void SkipClick(GameObject go)
    {
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.LEVEL_END, null, null);
    }
    private void TeachReward(object param)
    {
        List<UserDataRev.TeachRewardData> reward = (List<UserDataRev.TeachRewardData>)param;
        if (reward != null)
        {
            TSingleton<BattleTeachSys>.GetInstance().currStepArawdList.AddRange(reward);
        }
    }
    private void CurBattleTeachState(BattleTeachSys.BattleTeachType curState, BattleTeachSys.BattleTeachType last)
    {
    }
}
