/*
 * Stages the effects of a tutorial battle scene. When the XData component marks this as the teach
 * scene, Awake finds spawn point 1, fetches four effect objects there from the cache pool and
 * hides them, then a coroutine waits two seconds, finds the camera's BindController and locks
 * camera movement. The public Show methods reveal the effects one at a time; ShowEffect3 also
 * reveals the team-1 player character and plays its birth clip with camera binding off. HideEffect
 * hides all four, restores binding and camera movement, and finishes the HeroShow tutorial step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Utility;
using evvaRa.Charactor;
using galvaTra.Audio;
using galvaTra.Charactor;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;


public class BattleTeachAnimaEvent : MonoBehaviour {

    /// <summary>
    /// Only true when copied from the XData component; when false nothing is loaded and the
    /// coroutine never starts.
    /// </summary>
    private bool IsTeachSecne = false;
    private GameObject effect1;
    private GameObject effect2;
    private GameObject effect3;
    private GameObject effect4;

    /// <summary>
    /// World position of spawn point 1; every effect is fetched at this position.
    /// </summary>
    private Vector3 BrithPos;
    private selneRo.Project.Assets.Scripts.Utility.BindController mBindController;

    /// <summary>
    /// Skill id shown by both CancelSkill and ShowlSkill.
    /// </summary>
    private int skillID223 = 22303;
    private string effect1Str = "Effect/Teach/XSYD_DC_SD";
    private string effect2Str = "Effect/Teach/XSYD_DC_HQ";
    private string effect3Str = "Effect/Teach/XSYD_DC_HS";
    private string effect4Str = "Effect/Teach/XSYD_DC_GZ";
    
    void Awake()
    {
        // Copies serialized settings from the sibling XData component when present; without one
        // the defaults keep the teach path off.
        var xData = GetComponent<XDataBattleTeachAnimaEvent>();
    if (xData != null)
    {
        enabled = xData.enabled;
        IsTeachSecne = xData.IsTeachSecne;
    }

        if(IsTeachSecne)
        {
            BrithPos = GameObject.Find("object_level_root/logic_root/spawn_point/1").transform.position;
            LoadEffect();
            StartCoroutine(InitComponent());
        }
    }

    IEnumerator InitComponent()
    {
        // The camera lookup runs two seconds after Awake; ShowEffect3 and HideEffect read
        // mBindController without a check and need it set by then.
        yield return new WaitForSeconds(2.0f);
        // Falls back to this object's own transform when nothing is tagged CameraRoot, so the
        // BindController is then looked for here.
        Transform mCameraRoot = this.transform;
        GameObject temp = GameObject.FindGameObjectWithTag("CameraRoot");
        if (temp)
        {
            mCameraRoot = temp.transform;
        }
        if (mCameraRoot)
        {
            mBindController = mCameraRoot.GetComponent<BindController>();

        }
        // Camera movement stays locked until HideEffect sets it back to true.
        TSingleton<LevelInfoManager>.GetInstance().CanMoveCamera = false;
    }

    private void LoadEffect()
    {
        // Each effect is fetched only while its field is null, so a repeated call just hides the
        // objects it already holds.
        if (effect1 == null)
        {
            effect1 = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(effect1Str, BrithPos, true) as GameObject;
        }
        if (effect1 != null)
        {
            effect1.SetActive(false);
        }

        if (effect2 == null)
        {
            effect2 = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(effect2Str, BrithPos, true) as GameObject;
        }
        if (effect2 != null)
        {
            effect2.SetActive(false);
        }

        if (effect3 == null)
        {
            effect3 = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(effect3Str, BrithPos, true) as GameObject;
        }
        if (effect3 != null)
        {
            effect3.SetActive(false);
        }

        if (effect4 == null)
        {
            effect4 = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(effect4Str, BrithPos, true) as GameObject;
        }
        if (effect4 != null)
        {
            effect4.SetActive(false);
        }

    }

    private void SetEffectState(GameObject go,bool bState)
    {
        // Unity's bool conversion also treats destroyed objects as null, so effects that failed to
        // load are skipped.
        if(go)
        {
            go.SetActive(bState);
        }
    }

    public void ShowEffect1()
    {
        SetEffectState(effect1, true);
    }

    public void ShowEffect2()
    {
        SetEffectState(effect2, true);
    }

    public void ShowEffect3()
    {
        SetEffectState(effect3, true);

        DynamicCharactor mPlayerCharactor = null;
        List<DynamicCharactor> list = new List<DynamicCharactor>();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(list);
        // The loop does not stop at a match: if several team-1 player characters exist, the last
        // one in the list is used.
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            DynamicCharactor charactor = list[i];
            if (charactor != null && charactor.TeamID == 1 && charactor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.PC)
            {
                mPlayerCharactor = charactor;
            } 
        }

        if (mPlayerCharactor != null)
        {
            // Camera binding stays off until HideEffect turns it back on.
            mBindController.enabled = false;
            mPlayerCharactor.gameObject.SetActive(true);
            Animation anim = mPlayerCharactor.GetGameObjectCompoent<Animation>();
            anim.Play("birth");
        }
    }

    public void ShowEffect4()
    {
        SetEffectState(effect4, true);
        // Uses the same audio id as ShowVoice.
        TSingleton<AudioController>.GetInstance().PlayAudio(21150);
 
    }

    public void ShowVoice()
    {
        TSingleton<AudioController>.GetInstance().PlayAudio(21150);
    }

    public void HideEffect()
    {
        SetEffectState(effect1, false);
        SetEffectState(effect2, false);
        SetEffectState(effect3, false);
        SetEffectState(effect4, false);
        mBindController.enabled = true;
        
        BattleTeachBaseTipsManager.Instance.FinishStep(BattleTeachBaseOp.TeachStep.HeroShow);
        TSingleton<LevelInfoManager>.GetInstance().CanMoveCamera = true;
    }

    public void CancelSkill()
    {
        // CancelSkill and ShowlSkill differ only in the first argument passed to SetColor.
        SkillButtonPressEffect.Instance.ShowEffect(skillID223);
        SkillButtonPressEffect.Instance.ShowMaxDis(skillID223);
        SkillButtonPressEffect.Instance.SetColor(false, true);
    }

    public void ShowlSkill()
    {
        SkillButtonPressEffect.Instance.ShowEffect(skillID223);
        SkillButtonPressEffect.Instance.ShowMaxDis(skillID223);
        SkillButtonPressEffect.Instance.SetColor(true, true);
    }
}
