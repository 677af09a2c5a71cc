using System;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

/// <summary>
/// Root of the battle's HP bars: the bar prefabs for heroes, soldiers and other units, and
/// whether the bars are drawn grey (copied into every bar widget as it is set up). Each unit that
/// spawns gets the bar of its role type as a child, the bar's damage text follows its head and
/// shows each hit it takes; a recycled unit's bar is reset and kept here for the next unit.
/// </summary>
public class HPRoot : MonoBehaviour
{
    public static bool Gray = false;

    public GameObject heroGo;
    public GameObject soliderGo;
    public GameObject otherGo;

    void Awake()
    {
        XDataHPRoot data = GetComponent<XDataHPRoot>();
        if (data != null)
        {
            enabled = data.enabled;
            heroGo = data.heroGo;
            soliderGo = data.soliderGo;
            otherGo = data.otherGo;
        }
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SPAWN_ACTOR, _OnActorSpawn);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.LEVEL_DESTORY_ACTOR, _OnActorRecycle);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.DAMAGE, _OnDamage);
    }

    void OnDestroy()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SPAWN_ACTOR, _OnActorSpawn);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.LEVEL_DESTORY_ACTOR, _OnActorRecycle);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.DAMAGE, _OnDamage);
    }

    private void _OnActorSpawn(object sender, EventArgs e)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null || actor.gameObject == null || actor.staticData == null)
        {
            return;
        }
        GameObject prefab = otherGo;
        if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
        {
            prefab = heroGo;
        }
        else if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_SOLDIER)
        {
            prefab = soliderGo;
        }
        if (prefab == null)
        {
            return;
        }
        Transform pooled = transform.Find(prefab.name + "(Clone)");
        // A unit the cache pool copied from one in the battle (GameObjectCachPool.Pop) came with that one's bar.
        HPPanel held = actor.gameObject.GetComponentInChildren<HPPanel>(true);
        GameObject bar = held != null ? held.gameObject
            : pooled != null ? pooled.gameObject : NGUITools.AddChild(actor.gameObject, prefab);
        bar.transform.parent = actor.transform;
        if (actor.gameObject.GetComponent<GameDelegate>() == null)
        {
            actor.gameObject.AddComponent<GameDelegate>();
        }
        DamageHUDText hud = bar.GetComponentInChildren<DamageHUDText>(true);
        Transform head = actor.findUserTransform("Dummy_Head_0");
        if (hud != null && head != null)
        {
            hud.SendMessage(GlobalDefine.GAME_DELEGATE_HUDTARGET, head, SendMessageOptions.DontRequireReceiver);
        }
        bar.GetComponent<HPPanel>().Init(actor);
    }

    private void _OnActorRecycle(object sender, EventArgs e)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        HPPanel bar = (actor == null || actor.gameObject == null) ? null : actor.gameObject.GetComponentInChildren<HPPanel>(true);
        if (bar != null)
        {
            bar.ResetPanel();
            bar.transform.parent = transform;
        }
    }

    /// <summary>
    /// A hit (DamageInfo, the attacker as sender) floats the damage over the defender.
    /// </summary>
    private void _OnDamage(object sender, EventArgs e)
    {
        DamageInfo info = e as DamageInfo;
        DynamicCharactor defender = info == null ? null : DynamicCharactorMgr.GetInstance().FindCharactor(info.iDefencerID);
        DamageHUDText hud = (defender == null || defender.gameObject == null) ? null : defender.gameObject.GetComponentInChildren<DamageHUDText>(true);
        if (hud == null)
        {
            return;
        }
        DynamicCharactor attacker = sender as DynamicCharactor;
        GlobalDefine.STGameDelegateHUDTextAddParam param = new GlobalDefine.STGameDelegateHUDTextAddParam();
        param.obj = -info.iDamage;
        param.c = Color.red;
        param.stayDuration = 0.5f;
        param.destPos = defender.transform.position;
        param.srcPos = (attacker != null && attacker.transform != null) ? attacker.transform.position : param.destPos;
        hud.SendMessage(GlobalDefine.GAME_DELEGATE_HUDTEXT, param, SendMessageOptions.DontRequireReceiver);
    }
}
