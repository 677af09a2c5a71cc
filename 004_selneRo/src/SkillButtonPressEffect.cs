/*
 * Shows the ground indicators for a hero's skill button press: a max-distance indicator around the
 * hero and a skill-shaped indicator (rectangle, sector, circle or a movable target) attached at
 * the hero's foot bone. One shared instance subscribes through init to the player-hero activation
 * event. OnActiveHero then stores the hero, resets all indicators and loads a Lua state, which the
 * lookup helpers later query for custom prefab names and sector-angle info. ShowEffect picks the
 * shape mode and prefab from the skill's operation and show-range types. _Bindeffect fetches or
 * reuses that prefab instance and parents it, and _RotationAndPosition sizes it from the skill
 * level data, again whenever ChangePostion passes a new rate. Prefab instances come from the game
 * object cache pool, are kept in SkillList by path, and Reset returns the default distance
 * indicators to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using galvaTra.Charactor;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;
using cybeZo.Unilua;

public class SkillButtonPressEffect : IDisposable
{
    //范围开关显示类型
    private bool Colorflags = true;
    /// <summary>
    /// Extra radius added before doubling to a diameter for the max-distance and
    /// PRESS_CIRCLE/PRESS_GROUP sizes: a MaxDistance or RangeParam1 of 3 gives a child scale of (3
    /// + 1) * 2 = 8 before the parent-scale correction.
    /// </summary>
    private float COLLDER = 1f;
    //读lua表的方法名
    private string strFunName = "GetSkillEffect";
    /// <summary>
    /// Global Lua name read for the sector angle list and offset that _selectSourceInfoLua parses.
    /// </summary>
    private string strInfoFunName = "GetSkillEffectInfo";
    /// <summary>
    /// Global Lua name queried by IsShowOnMiniMap; only a value of 1 counts as true.
    /// </summary>
    private string strFunName_IsShowOnMiniMap = "IsShowOnMiniMap";
    //按键光写的容器
    private List<Renderer[]> renders = new List<Renderer[]>();
    //特效容器
    private Dictionary<string, GameObject> SkillList = new Dictionary<string, GameObject>();

    /// <summary>
    /// Keyed by skill ID and filled from the script info string. ShowEffect passes
    /// effectAngleDic[skillid] and effectOffsetDic[skillid] to the guide's SkillPlaneAngle only
    /// when both keys exist for that skill.
    /// </summary>
    private Dictionary<int, List<int>> effectAngleDic = new Dictionary<int, List<int>>();
    /// <summary>
    /// Filled only when the last '|' segment of the info string holds a comma, so a skill can have
    /// angles but no offset, and then it gets no InitData call.
    /// </summary>
    private Dictionary<int, int> effectOffsetDic = new Dictionary<int, int>();

    public int skillIndex = 0;
    /// <summary>
    /// Last skill passed to ShowEffect; OnActiveHero uses it to look up that skill's model again on
    /// a newly activated hero. Zero means no skill has been shown yet.
    /// </summary>
    private int skillID = 0;
    private static SkillButtonPressEffect instance = null;

    /// <summary>
    /// Scratch reference used while SetColor walks each renderer; set back to null when SetColor
    /// ends.
    /// </summary>
    private Material[] m_skillSelEffectmaterials;
    /// <summary>
    /// Materials cached by SetDisColor from the distance indicator; stays set until Reset nulls it,
    /// so later calls reuse the same array.
    /// </summary>
    private Material[] materials = null;
    /// <summary>
    /// Set by _selectSource when Lua names a custom prefab for the skill; lets a press-operated
    /// circle skill still bind its indicator. ShowEffect clears it at the end.
    /// </summary>
    public bool isLuaeffect = false;
    /// <summary>
    /// Skill-shape indicator last bound by _Bindeffect; ChangePostion, ChangeEyePostion, SetColor
    /// and the Hide methods act on it.
    /// </summary>
    public GameObject m_skillSelEffect = null;
    /// <summary>
    /// Distance indicator currently shown by ShowMaxDis, either the default m_SelEffect1 or a
    /// Lua-named prefab from SkillList.
    /// </summary>
    public GameObject m_SelEffect = null;
    /// <summary>
    /// Default distance indicator from skillplane_c1, created by OnActiveHero or ShowMaxDis(int)
    /// and returned to the pool by Reset.
    /// </summary>
    public GameObject m_SelEffect1 = null;
    public GameObject m_SelEffect2 = null;

    /// <summary>
    /// Current shape mode, set by _selectSource or ShowEffect(SkillPressEffect); _Bindeffect and
    /// _RotationAndPosition branch on it.
    /// </summary>
    private SkillPressEffect PressEffect;

    /// <summary>
    /// Set only by OnActiveHero and read by the show methods, so those must not run before the hero
    /// activation event has fired.
    /// </summary>
    private DynamicCharactor curHero = null;
    private selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel curSkillModel = null;
    /// <summary>
    /// Lua state loaded by OnActiveHero; every Lua lookup in this class reads from it.
    /// </summary>
    private cybeZo.Unilua.selneRoLuaMgr state;

    public static SkillButtonPressEffect Instance
    {
        get { return instance == null ? ( instance = new SkillButtonPressEffect()) : instance; }
    }

    public void init()
    {
        // Only subscribes; nothing can be shown until the event calls OnActiveHero with a hero.
        BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;
    }

    /// <summary>
    /// Only drops references and clears the dictionaries; objects go back to the pool in Reset, not
    /// here.
    /// </summary>
    public void Dispose()
    {
        m_SelEffect = null;
        m_skillSelEffect = null;
        curHero = null;
        curSkillModel = null;
        SkillList.Clear();
        effectAngleDic.Clear();
        effectOffsetDic.Clear();
    }

    public void ShowMaxDis(float dis)
    {
        if (!curHero.Alive.Value)
            return;
        // Always uses the default indicator, so m_SelEffect1 must already exist from OnActiveHero
        // or ShowMaxDis(int); otherwise nothing is shown.
        m_SelEffect = m_SelEffect1;
        if (m_SelEffect!=null)
        {
            m_SelEffect.SetActive(true);
            // Returns after activation but before parenting when the hero has no transform,
            // leaving the indicator visible where it was.
            if (curHero.transform == null)
                return;
            // Attaches at the foot bone with an identity local transform so the indicator follows
            // the hero. Without that bone it is parented to the hero root, and the Unity parent
            // setter keeps its world placement.
            var bone = curHero.findUserTransform(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.PLAYER_FOOT_NAME);
            if (bone != null)
            {
                m_SelEffect.transform.parent = bone;
                m_SelEffect.transform.localPosition = Vector3.zero;
                m_SelEffect.transform.localRotation = Quaternion.identity;
                m_SelEffect.transform.localScale = Vector3.one;
            }
            else
            {
                m_SelEffect.transform.parent = curHero.transform;
            }

            // Inverse of the parent's world scale, so the child ends up sized in world units; a
            // zero axis uses 100 instead of dividing by zero. With a parent lossy scale of 2 on
            // each axis and dis = 5, the child scale is (5 + 1) * 2 * 0.5 = 6 locally, which is 12
            // in the world.
            var scale = m_SelEffect.transform.parent != null ? m_SelEffect.transform.parent.lossyScale : Vector3.one;
            scale.x = scale.x != 0 ? 1 / scale.x : 100;
            scale.y = scale.y != 0 ? 1 / scale.y : 100;
            scale.z = scale.z != 0 ? 1 / scale.z : 100;
            m_SelEffect.transform.GetChild(0).localScale = Vector3.Scale(new Vector3((dis + COLLDER) * 2, (dis + COLLDER) * 2, 1), scale);
            m_SelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, 0);
            // Sets world rotation, not local, so the plane's orientation does not follow the
            // hero's turning.
            m_SelEffect.transform.GetChild(0).rotation = Quaternion.Euler(270, 0, 0);
        }
    }


    public void ShowMaxDis(int skillid)
    {        
        // The model is looked up before the alive check; a skill without a model or level data
        // shows nothing.
        curSkillModel = curHero.GetSkillModelBySkillID(skillid);
        if (!curHero.Alive.Value || curSkillModel == null || curSkillModel.LevelModel == null)
            return;
        if (m_SelEffect1 == null)
        {
            // Creates the default indicator lazily when OnActiveHero has not, or Reset has cleared
            // it; unlike OnActiveHero, no tint is applied here.
            m_SelEffect1 = (GameObject) TSingleton<GameObjectCacheMgr>.GetInstance().GetObject("Effect/SkillSelectEffect/skillplane_c1",Vector3.zero,true);
        }
        // Skill type 0 asks Lua for a distance-indicator prefab; an empty answer falls back to the
        // default.
        string effectname = _selectSourceLua(curSkillModel.ID,0);
        if (effectname == string.Empty)
        {
            m_SelEffect = m_SelEffect1;
        }
        else
        {
            // Lua-named prefabs are kept in SkillList by path and reused on later presses instead
            // of being taken from the pool again.
            if (!SkillList.ContainsKey(effectname))
            {
                m_SelEffect = (GameObject)TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(effectname, Vector3.zero, true);
                SkillList.Add(effectname, m_SelEffect);
            }
            else
            {
                m_SelEffect = SkillList[effectname];
            }
        }
        if (m_SelEffect != null)
        {
            m_SelEffect.SetActive(true);
            if (curHero.transform == null)
                return;
            var bone = curHero.findUserTransform(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.PLAYER_FOOT_NAME);
            if (bone != null)
            {
                m_SelEffect.transform.parent = bone;
                m_SelEffect.transform.localPosition = Vector3.zero;
                m_SelEffect.transform.localRotation = Quaternion.identity;
                m_SelEffect.transform.localScale = Vector3.one;
            }
            else
            {
                m_SelEffect.transform.parent = curHero.transform;
            }
            
            var scale = m_SelEffect.transform.parent != null ? m_SelEffect.transform.parent.lossyScale : Vector3.one;
            scale.x = scale.x != 0 ? 1 / scale.x : 100;
            scale.y = scale.y != 0 ? 1 / scale.y : 100;
            scale.z = scale.z != 0 ? 1 / scale.z : 100;
            // Same sizing as ShowMaxDis(float), with the skill level's MaxDistance as the
            // distance.
            m_SelEffect.transform.GetChild(0).localScale = Vector3.Scale(new Vector3((curSkillModel.LevelModel.MaxDistance + COLLDER) * 2, (curSkillModel.LevelModel.MaxDistance + COLLDER) * 2, 1), scale);
            m_SelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, 0);
            m_SelEffect.transform.GetChild(0).rotation = Quaternion.Euler(270, 0, 0);
        }
    }

    public void ShowEffect(int skillid)
    {
        skillID = skillid;
        curSkillModel = curHero.GetSkillModelBySkillID(skillID);
        // _selectSource also sets PressEffect and isLuaeffect and may load the angle info, so it
        // has to run before the checks below.
        string effectname = _selectSource();

        // A sector indicator replaces the distance indicator, so that one is hidden; m_SelEffect
        // must already be set by ShowMaxDis.
        if (PressEffect == SkillPressEffect.PRESS_SECTOR)
        {
            m_SelEffect.SetActive(false);
        }

        // A press-operated circle skill binds no shape indicator unless Lua supplied a custom
        // prefab. The early return also skips the angle setup and leaves isLuaeffect false.
        if (PressEffect == SkillPressEffect.PRESS_CIRCLE && curSkillModel.Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ON_PRESS)
        {
            if (!isLuaeffect)
            {
                return;
            }
        }
            
        if (PressEffect != SkillPressEffect.PRESS_GROUP)
        {
            _Bindeffect(effectname, true, curHero);
        }
        else
        {
            if (curHero.CurrentEnemy != null)
            {
                _Bindeffect(effectname, true, curHero.CurrentEnemy);
            }
        }

        // Only prefabs carrying a SkillPlaneAngle component take the angle list and offset.
        if(m_skillSelEffect != null)
        {
            var planeAngle = m_skillSelEffect.GetComponent<SkillPlaneAngle>();
            List<int> angles;
            int offset;
            if (planeAngle != null && effectAngleDic.TryGetValue(skillid, out angles) && effectOffsetDic.TryGetValue(skillid, out offset))
                planeAngle.InitData(angles, offset);
        }

        // Cleared so the next call starts without a Lua override; _selectSource sets it again when
        // needed.
        isLuaeffect = false;
    }

    /// <summary>
    /// Shows a generic rectangle or circle without a skill model. curSkillModel is nulled here, so
    /// the circle plus press check below is skipped, and _RotationAndPosition keeps the prefab size
    /// for PRESS_CIRCLE.
    /// </summary>
    public void ShowEffect(SkillPressEffect effectType)
    {
        curSkillModel = null;
        string effectsource = string.Empty;
        // Only PRESS_RECT gets the rectangle prefab; every other type, including PRESS_SECTOR and
        // PRESS_MOVE, uses the circle prefab.
        if (effectType == SkillPressEffect.PRESS_RECT)
        {
            effectsource = "Effect/SkillSelectEffect/skillplane_r";
        }
        else
            effectsource = "Effect/SkillSelectEffect/skillplane_c";
        PressEffect = effectType;
        if (PressEffect == SkillPressEffect.PRESS_SECTOR)
        {
            m_SelEffect.SetActive(false);
        }
        if (PressEffect == SkillPressEffect.PRESS_CIRCLE && curSkillModel != null && curSkillModel.Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ON_PRESS)
        {
            if (!isLuaeffect)
            {
                return;
            }
        }
        if (PressEffect != SkillPressEffect.PRESS_GROUP)
        {
            _Bindeffect(effectsource, true, curHero);
        }
        else
        {
            if (curHero.CurrentEnemy != null)
            {
                _Bindeffect(effectsource, true, curHero.CurrentEnemy);
            }
        }
        isLuaeffect = false;
    }

    /// <summary>
    /// Clears the angle and offset data so _selectSource asks Lua again, drops the cached
    /// materials, hides both indicators and returns the distance objects to the pool. SkillList and
    /// m_skillSelEffect are kept, so skill indicators stay cached.
    /// </summary>
    public void Reset()
    {
       
        effectAngleDic.Clear();
        effectOffsetDic.Clear();
        renders.Clear();
        materials = null;
        HideEffect();
        if (m_SelEffect != null)
        {
            // Skips objects still referenced by m_SelEffect1, m_SelEffect2 or SkillList, so none
            // of them goes back to the pool twice or while still cached.
            if (m_SelEffect != m_SelEffect1 && m_SelEffect != m_SelEffect2 && !SkillList.ContainsValue(m_SelEffect))
                TSingleton<GameObjectCacheMgr>.GetInstance().RecycleObject(m_SelEffect);
            m_SelEffect = null;
        }
        if (m_SelEffect1 != null)
        {
            // The default indicator is released here and recreated by OnActiveHero or
            // ShowMaxDis(int).
            TSingleton<GameObjectCacheMgr>.GetInstance().RecycleObject(m_SelEffect1);
            m_SelEffect1 = null;
        }
        if (m_SelEffect2 != null)
        {
            TSingleton<GameObjectCacheMgr>.GetInstance().RecycleObject(m_SelEffect2);
            m_SelEffect2 = null;
        }
    }

    public void HideEffect()
    {
        if (m_skillSelEffect != null)
        {
            m_skillSelEffect.SetActive(false);
        }
        if (m_SelEffect != null)
        {
            m_SelEffect.SetActive(false);
        }
    }

    public void HideSkillEffect()
    {
        if (m_skillSelEffect != null)
        {
            m_skillSelEffect.SetActive(false);
        }
    }

    public void HideSelEffect()
    {
        if (m_SelEffect != null)
        {
            m_SelEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Sets only the rotation of the skill indicator.
    /// </summary>
    public void SetSkillEffectPosition(Quaternion quat)
    {
        if (null != Instance.m_skillSelEffect)
        {
            Instance.m_skillSelEffect.transform.rotation = quat;
        }
    }
    /// <summary>
    /// Replaces the hero, and Reset then releases indicators tied to the previous one before the
    /// Lua state and default indicator are set up again.
    /// </summary>
    private void OnActiveHero(DynamicCharactor hero)
    {
        curHero = hero;
        if (skillID != 0)
        {
            // Keeps curSkillModel pointing at the new hero's model for the last shown skill.
            curSkillModel = curHero.GetSkillModelBySkillID(skillID);
        }
        Reset();
        // Loads the SkillShowEffect Lua package that the lookup helpers query.
        state = TSingleton<cybeZo.UniluaManager.UniluaManager>.GetInstance().GetStateFromPackage("SkillShowEffect", string.Empty, null, false);
        //默认的技能范围指示器
        if (m_SelEffect1 == null)
        {
            m_SelEffect1 = (GameObject) TSingleton<GameObjectCacheMgr>.GetInstance().GetObject("Effect/SkillSelectEffect/skillplane_c1", Vector3.zero, true);
            // Tinted and hidden right away, so the first ShowMaxDis only has to activate and size
            // it.
            _ResetEfffect(m_SelEffect1);
            m_SelEffect1.SetActive(false);
        }
        
    }

    /// <summary>
    /// Switches each mesh material under the first child to the ZAlways particle blend shader and
    /// tints it with the base colour at half alpha. The shader is loaded from the asset bundle when
    /// FS.IS_AB is set and found by name otherwise. An object with no children is left as it is.
    /// </summary>
    private void _ResetEfffect(GameObject Effectobj)
    {
        if (null == Effectobj)
            return;
        if (Effectobj.transform.childCount < 1)
            return;
        // Reading Renderer.materials in Unity gives per-renderer material instances, so the tint
        // changes only this object, not the shared asset.
        Renderer[] renders = Effectobj.transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            if (renders[i].materials == null)
                continue;
            for (int j = 0; j < renders[i].materials.Length; j++)
            {
                if (null == renders[i].materials[j])
                    continue;
                if (cybeZo.FS.IS_AB)
                {
                    renders[i].materials[j].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                }
                else
                {
                    renders[i].materials[j].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways");
                }
                Color _color_Base = new Color(0.627f, 0.431f, 0.196f,0.5f);
                renders[i].materials[j].SetColor("_TintColor", _color_Base);
            }
        }
    }

    /// <summary>
    /// Fetches or reuses the prefab for the path, shows or hides it according to key, attaches it
    /// at the actor's foot bone (or root), sizes it with rate 0 and sets its renderer colour.
    /// Returns without change for PRESS_NONE and PRESS_GROUP, and when the pool returns no object.
    /// </summary>
    private void _Bindeffect(string SkilleffectName, bool key, DynamicCharactor actor)
    {
        if (PressEffect == SkillPressEffect.PRESS_NONE || PressEffect == SkillPressEffect.PRESS_GROUP)
        {
            return;
        }
        //年兽技能读表空的 屏蔽黑框问题
        if (SkilleffectName.Contains("null"))
        {
            return;
        }
        // Each distinct path is instantiated once and then reused; a null result from the pool is
        // not cached, so the next call tries again.
        if (!SkillList.ContainsKey(SkilleffectName))
        {
            m_skillSelEffect = (GameObject)TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(SkilleffectName, Vector3.zero, true);
            if (m_skillSelEffect == null)
            {
                return;
            }
            SkillList.Add(SkilleffectName, m_skillSelEffect);
        }
        else
        {
            if (PressEffect != SkillPressEffect.PRESS_GROUP)
            {
                m_skillSelEffect = SkillList[SkilleffectName];
            }
        }
        if (m_skillSelEffect != null)
        {
            m_skillSelEffect.SetActive(key);
            var bone = actor.findUserTransform(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.PLAYER_FOOT_NAME);
            if (bone != null)
            {
                m_skillSelEffect.transform.parent = bone;
                m_skillSelEffect.transform.localPosition = Vector3.zero;
                m_skillSelEffect.transform.localRotation = Quaternion.identity;
                m_skillSelEffect.transform.localScale = Vector3.one;
            }
            else
            {
                m_skillSelEffect.transform.parent = actor.transform;
            }
            // Rate 0 places sliding parts at the hero; ChangePostion moves them along later.
            _RotationAndPosition(0);
            // Colorflags is not changed anywhere in this class, so the white branch is the one
            // taken; only the first renderer found gets the colour.
            if (!Colorflags)
            {
                if (m_skillSelEffect.GetComponentInChildren<Renderer>() != null)
                    m_skillSelEffect.GetComponentInChildren<Renderer>().material.color = Color.red;
            }
            else
            {
                if (m_skillSelEffect.GetComponentInChildren<Renderer>() != null)
                    m_skillSelEffect.GetComponentInChildren<Renderer>().material.color = Color.white;
            }

        }

    }

    /// <summary>
    /// Re-runs the sizing for the current mode with a new rate, which moves the sliding parts of
    /// RECT and MOVE indicators; needs m_skillSelEffect from an earlier bind.
    /// </summary>
    public void ChangePostion(float rate)
    {
        _RotationAndPosition(rate);
    }

    /// <summary>
    /// Sizes and places the children of m_skillSelEffect for the current PressEffect. rate only
    /// scales the forward offset of sliding parts; sizes come from the level's RangeParam1,
    /// RangeParam2 and MaxDistance.
    /// </summary>
    private void _RotationAndPosition(float rate)
    {
        if (PressEffect == SkillPressEffect.PRESS_NONE)
        {
            return;
        }

        // Same inverse-parent-scale correction as ShowMaxDis.
        var scale = m_skillSelEffect.transform.parent != null ? m_skillSelEffect.transform.parent.lossyScale : Vector3.one;
        scale.x = scale.x != 0 ? 1 / scale.x : 100;
        scale.y = scale.y != 0 ? 1 / scale.y : 100;
        scale.z = scale.z != 0 ? 1 / scale.z : 100;

        switch (PressEffect)
        {
            case SkillPressEffect.PRESS_RECT:
                // RangeParam2 is the width and half of RangeParam1 the length; moving the child
                // forward half its own length puts the near edge at the foot. With RangeParam1 =
                // 10 at unit scale the length is 5 and z = 2.5.
                if (curSkillModel != null)
                {
                // A second child is a marker placed at 10 * rate along the rectangle, so rate 0.5
                // puts it at z = 5.
                if (m_skillSelEffect.transform.childCount > 1)
                {
                    m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3(curSkillModel.LevelModel.RangeParam2, curSkillModel.LevelModel.RangeParam1 / 2, 1), scale);
                    m_skillSelEffect.transform.GetChild(1).localScale = Vector3.Scale( new Vector3(curSkillModel.LevelModel.RangeParam2, curSkillModel.LevelModel.RangeParam1 / 2, 1), scale);
                    m_skillSelEffect.transform.GetChild(1).localPosition = new Vector3(0, 0.2f, (10) * rate);
                    m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (m_skillSelEffect.transform.GetChild(0).localScale.y) / 2);
                    m_skillSelEffect.transform.GetChild(0).localRotation = Quaternion.Euler(270, 180, 0);
                    m_skillSelEffect.transform.GetChild(1).localRotation = Quaternion.Euler(270, 180, 0);
                }
                else
                {
                    m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale (new Vector3(curSkillModel.LevelModel.RangeParam2, curSkillModel.LevelModel.RangeParam1 / 2, 1), scale);
                    m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (m_skillSelEffect.transform.GetChild(0).localScale.y) / 2);
                    m_skillSelEffect.transform.GetChild(0).localRotation = Quaternion.Euler(270, 180, 0);
                }
                }
                else
                {
                    // Without a skill model the prefab is shown 1 wide and 2 long, starting at the
                    // foot.
                    m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3(1, 2, 1), scale);
                    m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (m_skillSelEffect.transform.GetChild(0).localScale.y) / 2);
                    m_skillSelEffect.transform.GetChild(0).localRotation = Quaternion.Euler(270, 180, 0);
                }
                break;
            case SkillPressEffect.PRESS_SECTOR:
                // _SetSector reads curSkillModel, which ShowEffect(SkillPressEffect) sets to null.
                _SetSector(scale);
                break;
            case SkillPressEffect.PRESS_CIRCLE:
                // Diameter is (RangeParam1 + COLLDER) * 2; with no model the prefab keeps its own
                // size but is still placed and turned.
                if (curSkillModel != null)
                    m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3((curSkillModel.LevelModel.RangeParam1 + COLLDER) * 2, (curSkillModel.LevelModel.RangeParam1 + COLLDER) * 2, 1), scale);
                m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, 0);
                m_skillSelEffect.transform.GetChild(0).rotation = Quaternion.Euler(270, 0, 0);
                break;
            case SkillPressEffect.PRESS_GROUP:
                // Resized only when the hero has a current enemy.
                if (curHero.CurrentEnemy != null)
                {
                    m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3((curSkillModel.LevelModel.RangeParam1 + COLLDER) * 2, (curSkillModel.LevelModel.RangeParam1 + COLLDER) * 2, 1), scale);
                }
                break;
            case SkillPressEffect.PRESS_MOVE:
                if (curSkillModel != null)
                {
                  // A RECT show type gives a RangeParam1 by RangeParam2 plane pushed forward by
                  // MaxDistance * rate; MaxDistance 8 and rate 0.5 at unit scale give z = 4.
                  if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.RECT)
                  {
                      m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3(curSkillModel.LevelModel.RangeParam1, curSkillModel.LevelModel.RangeParam2, 1), scale);
                      m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (curSkillModel.LevelModel.MaxDistance) * scale.y * rate);
                  }
                  else if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.CIRCLE)
                  {
                      // With two children, child 0 is the target circle at MaxDistance * rate and
                      // child 1 is a strip from the foot to it. The strip's length is the circle's
                      // z times resetLengthRate, and its centre sits at half that length. With z =
                      // 4 and a factor of 1.2, the strip is 4.8 long and centred at 2.4.
                      if (m_skillSelEffect.transform.childCount > 1)
                      {
                          m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (curSkillModel.LevelModel.MaxDistance) * scale.y * rate);
                          m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale(new Vector3(curSkillModel.LevelModel.RangeParam1 * 2, curSkillModel.LevelModel.RangeParam1 * 2, 1), scale);
                          float resetLengthRate = 1.2f;

                          // In MODE_4P_4H the strip is drawn slightly shorter than the distance to
                          // the circle (0.95); in other modes it is longer (1.2).
                          if(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.MODE_4P_4H)
                          {
                              resetLengthRate = 0.95f;
                          }

                          // Reads child 0's position computed just above, so child 0 must be
                          // placed first.
                          m_skillSelEffect.transform.GetChild(1).localScale = Vector3.Scale(new Vector3(curSkillModel.LevelModel.RangeParam1 * 2, m_skillSelEffect.transform.GetChild(0).localPosition.z * resetLengthRate, 1), scale);
                          m_skillSelEffect.transform.GetChild(1).localPosition = new Vector3(0, 0.2f, (m_skillSelEffect.transform.GetChild(1).localScale.y) / 2);
                          m_skillSelEffect.transform.GetChild(0).localRotation = Quaternion.Euler(270, 180, 0);
                          m_skillSelEffect.transform.GetChild(1).localRotation = Quaternion.Euler(270, 180, 0);
                      }
                      else
                      {
                          // A single child is scaled uniformly on all three axes and placed at
                          // height 0 rather than 0.2.
                          m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale(Vector3.one * curSkillModel.LevelModel.RangeParam1 * 2, scale);
                          m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0, (curSkillModel.LevelModel.MaxDistance) * rate * (scale.y));
                      }
                  }
                  else
                  {
                      // Other show types use a circle of diameter RangeParam1 * 2 at the same
                      // forward offset.
                      m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale(new Vector3(curSkillModel.LevelModel.RangeParam1 * 2, curSkillModel.LevelModel.RangeParam1 * 2, 1), scale);
                      m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (curSkillModel.LevelModel.MaxDistance) * scale.y * rate);
                  }
                }
                break;
        }
    }

    /// <summary>
    /// 专门给妲己做的接口
    /// </summary>
    /// <param name="rate"></param>
    public void ChangeEyePostion(float rate)
    {
        if(m_skillSelEffect == null)
        {
            return;
        }

        var scale = m_skillSelEffect.transform.parent != null ? m_skillSelEffect.transform.parent.lossyScale : Vector3.one;
        scale.x = scale.x != 0 ? 1 / scale.x : 100;
        scale.y = scale.y != 0 ? 1 / scale.y : 100;
        scale.z = scale.z != 0 ? 1 / scale.z : 100;

            // Fixed 2 by 2 size, moved forward 8 * rate after the parent-scale correction; rate
            // 0.5 at unit scale puts it at z = 4. Unlike ChangePostion it ignores PressEffect and
            // skill data.
            m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale(new Vector3(2, 2, 1), scale);
            m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, (8) * scale.y * rate);
    }

    /// <summary>
    /// Uses a red tint when key is false and the base tint when true, on every material of every
    /// mesh under each child of the skill indicator. With IsSkill, the distance indicator gets the
    /// matching colour through SetDisColor(!key), so both turn red together.
    /// </summary>
    public void SetColor(bool key, bool IsSkill = false)
    {
        if (null == m_skillSelEffect)
            return;
        for (int i = 0; i < m_skillSelEffect.transform.childCount; i++)
        {
            // renders must be empty on entry so that renders[i] matches child i; it is cleared at
            // the end of this method and in Reset.
            renders.Add(m_skillSelEffect.transform.GetChild(i).GetComponentsInChildren<MeshRenderer>());     
        }
        //为空返回
        if (renders == null)
            return;
        if (!key)
        {
            for (int i = 0; i < m_skillSelEffect.transform.childCount; i++)
            {
                for (int j = 0; j < renders[i].Length; j++)
                {
                    m_skillSelEffectmaterials = renders[i][j].materials;
                    for (int k = 0; k < m_skillSelEffectmaterials.Length; k++)
                    {
                        if (cybeZo.FS.IS_AB)
                        {
                            m_skillSelEffectmaterials[k].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                        }
                        else
                        {
                            m_skillSelEffectmaterials[k].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways");
                        }
                        m_skillSelEffectmaterials[k].SetColor("_TintColor", Color.red);
                    }
                }
            }
        }
        else
        {           
                // The three-argument Color has alpha 1, unlike the half-alpha tint in
                // _ResetEfffect.
                Color _color_Base = new Color(0.627f, 0.431f, 0.196f);
                // Indicators whose name contains 43703 use a different base colour.
                if (m_skillSelEffect.name.Contains("43703"))
                {
                    _color_Base = new Color(38f / 255f, 55f / 255f, 79f / 255f);
                }
                for (int i = 0; i < m_skillSelEffect.transform.childCount; i++)
                {
                    for (int j = 0; j < renders[i].Length; j++)
                    {
                        m_skillSelEffectmaterials = renders[i][j].materials;
                        for (int k = 0; k < m_skillSelEffectmaterials.Length; k++)
                        {
                            if (cybeZo.FS.IS_AB)
                            {
                                m_skillSelEffectmaterials[k].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                            }
                            else
                            {
                                m_skillSelEffectmaterials[k].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways");
                            }
                            m_skillSelEffectmaterials[k].SetColor("_TintColor", _color_Base);
                        }
                    }
                }
        }
        m_skillSelEffectmaterials = null;
        renders.Clear();
        if (IsSkill)
            SetDisColor(!key, null);
    }


    /// <summary>
    /// Returns true only when the value read from the Lua state is 1; any exception is logged and
    /// gives false.
    /// </summary>
    public bool IsShowOnMiniMap(int skillid)
    {
        int isShow = 0;
        try
        {
            state.GetGlobal(strFunName_IsShowOnMiniMap);
            state.PushInteger(skillid);
            isShow = state.ToInteger(1);
            state.Pop(1);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Fail to get rank reward data : {0}", e));
        }
        return isShow == 1 ? true : false;
    } 

    /// <summary>
    /// Tints the distance indicator red when key is true and with the base colour otherwise,
    /// changing the shader as in _ResetEfffect.
    /// </summary>
    public void SetDisColor(bool key, GameObject effectobj)
    {
        if (null == m_SelEffect)
            return;

        //如果材质为空
        if (materials == null)
        {
            // Each pass overwrites materials, so only the last renderer's array under the first
            // child is kept; Reset clears this cache.
            var renders = m_SelEffect.transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();
            for (int j = 0; j < renders.Length; j++)
            {
                materials = renders[j].materials;
            }
        }
        // Still null when the first child of m_SelEffect has no mesh renderers.
        if (materials == null)
            return;

        if (key)
        {
            for (int k = 0; k < materials.Length; k++)
            {
                if (cybeZo.FS.IS_AB)
                {
                    materials[k].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                }
                else
                {
                    materials[k].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways");
                }
                materials[k].SetColor("_TintColor", Color.red);
            }
        }
        else
        {
            for (int k = 0; k < materials.Length; k++)
            {
                if (cybeZo.FS.IS_AB)
                {
                    materials[k].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                }
                else
                {
                    materials[k].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways");
                }
                Color _color_Base = new Color(0.627f, 0.431f, 0.196f);
                materials[k].SetColor("_TintColor", _color_Base);
            }
        }
    }

    /// <summary>
    /// Square plane of side RangeParam1, pushed forward half that side so it starts at the foot:
    /// RangeParam1 6 at unit scale gives scale 6 and z = 3. The offset uses the z component of the
    /// inverse scale.
    /// </summary>
    private void _SetSector(Vector3 pScale)
    {
        m_skillSelEffect.transform.GetChild(0).localScale = Vector3.Scale( new Vector3(curSkillModel.LevelModel.RangeParam1, curSkillModel.LevelModel.RangeParam1, 1), pScale);
        m_skillSelEffect.transform.GetChild(0).localPosition = new Vector3(0, 0.2f, curSkillModel.LevelModel.RangeParam1 / 2 * pScale.z);
    }

    /// <summary>
    /// Pushes the global function and the two integers, reads stack slot 1 as the prefab name and
    /// prefixes it with the SkillSelectEffect folder. An empty name or any exception gives
    /// string.Empty. skilltype 0 is used for distance indicators and 1 for skill indicators.
    /// </summary>
    private string _selectSourceLua(int skillid,int skilltype)
    {
        string _effectname = string.Empty;
        try
        {
            state.GetGlobal(strFunName);
            state.PushInteger(skillid);
            state.PushInteger(skilltype);
            string sourcename = state.ToString(1);
            if (sourcename != string.Empty)
            {
                _effectname = string.Format("Effect/SkillSelectEffect/{0}", sourcename);
            }
            state.Pop(1);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Fail to get rank reward data : {0}", e));
            return string.Empty;
        }
        return _effectname;
    }

    /// <summary>
    /// Parses the info string as '|'-separated integers whose last segment may be 'angle,offset':
    /// '30|60|90,5' gives angles [30, 60, 90] and offset 5, while '45' gives [45] and no offset. A
    /// non-numeric part throws inside the try, so the error is logged and the skill gets no angle
    /// entry.
    /// </summary>
    private void _selectSourceInfoLua(int skillid)
    {
        try
        {
            state.GetGlobal(strInfoFunName);
            state.PushInteger(skillid);
            string infostr = state.ToString(1);
            // An empty string adds nothing, so _selectSource will query Lua again for this skill
            // on every ShowEffect.
            if (infostr != string.Empty)
            {
                string[] _values = infostr.Split('|');
                if (_values.Length > 0)
                {
                    var data = new List<int>();
                    for (int i = 0; i < _values.Length - 1; i++)
                    {
                        data.Add(int.Parse(_values[i]));
                    }
                    var offset = _values[_values.Length - 1].Split(',');
                    if (offset.Length > 0)
                    {
                        data.Add(int.Parse(offset[0]));
                        if(offset.Length >= 2)
                            effectOffsetDic.Add(skillid, int.Parse(offset[1]));
                    }
                    effectAngleDic.Add(skillid, data);
                }
            }
            state.Pop(1);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Fail to get rank reward data : {0}", e));
        }
    }

    /// <summary>
    /// Maps the skill's operation and show-range types to a PressEffect and a default prefab path.
    /// Click-circle skills become PRESS_GROUP, and drag skills become PRESS_MOVE with the rect or
    /// circle plane. Other operation types use SECTOR, RECT or CIRCLE by show type; anything else
    /// is PRESS_NONE with an empty path.
    /// </summary>
    private string _selectSource()
    {
        // Without a model, PressEffect keeps its previous value and the path is empty.
        if (curSkillModel == null)
            return string.Empty;
        string effectsource;
        if (curSkillModel.Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ON_CLICK)
        {
            if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.NONE)
            {
                PressEffect = SkillPressEffect.PRESS_NONE;
                effectsource = string.Empty;
            }
            else if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.CIRCLE)
            {
                PressEffect = SkillPressEffect.PRESS_GROUP;
                effectsource = "Effect/SkillSelectEffect/skillplane_c";
            }else
            {
                PressEffect = SkillPressEffect.PRESS_NONE;
                effectsource = string.Empty;
            }           
        }
        else if (curSkillModel.Model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.ON_DRAG)
        {
            PressEffect = SkillPressEffect.PRESS_MOVE;
            if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.RECT)
            {
                effectsource = "Effect/SkillSelectEffect/skillplane_rect";
            }
            else
                effectsource = "Effect/SkillSelectEffect/skillplane_c";
        }
        else if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.SECTOR)
        {
            PressEffect = SkillPressEffect.PRESS_SECTOR;
            effectsource = SelectSource();
        }
        else if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.RECT)
        {
            PressEffect = SkillPressEffect.PRESS_RECT;
            effectsource = "Effect/SkillSelectEffect/skillplane_r";
        }
        else if (curSkillModel.Model.ShowRangeType == evvaRa.Skill.SkillModelDefine.ESkillShowType.CIRCLE)
        {
            PressEffect = SkillPressEffect.PRESS_CIRCLE;
            effectsource = "Effect/SkillSelectEffect/skillplane_c";
        }
        else
        {
            PressEffect = SkillPressEffect.PRESS_NONE;
            effectsource = string.Empty; 
        }

        // A Lua name for skill type 1 replaces the chosen path but leaves PressEffect as set, so
        // sizing still follows the skill's shape.
        if (_selectSourceLua(curSkillModel.ID,1)!=string.Empty)
        {
            effectsource = _selectSourceLua(curSkillModel.ID,1);
            isLuaeffect = true;
        }

        // Angle info is fetched once per skill until Reset clears the dictionaries.
        if (!effectAngleDic.ContainsKey(curSkillModel.ID))
        {
            _selectSourceInfoLua(curSkillModel.ID);
        }

        return effectsource;
    }

    /// <summary>
    /// Picks the sector prefab by angle rounded down to a multiple of 30. The cast applies before
    /// the integer division, so RangeParam2 100 gives 3 and skillplane_90, and 45 gives
    /// skillplane_30. A quotient of 5 (angles 150 to 179) uses the 120 prefab instead.
    /// </summary>
    private string SelectSource()
    {
        //扇形光环
        int i = (int) curSkillModel.Model.RangeParam2 / 30;
        return string.Format("Effect/SkillSelectEffect/skillplane_{0}", i != 5? i * 30 : 120);
    }
}
