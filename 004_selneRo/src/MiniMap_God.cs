/*
 * Adds a marker for one battle actor to BaseBattleMap, finding that actor by the role ID
 * godDragonRoleID. Initilization subscribes to the birth and damage UI events, and OnDestroy
 * unsubscribes before the base cleanup. On a birth event the actor is looked up, a marker prefab
 * is placed under roleRoot and reused on later births, positioned from the actor's local position,
 * and shown with a left or right animation. The marker is hidden by the UI damage event, or by a
 * combat damage in which the tracked actor is the caster and the defender exists and is alive.
 */
using UnityEngine;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using cybeZo.Helper;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;


public class MiniMap_God : BaseBattleMap
{
    #region 常量

    /// <summary>
    /// Role ID looked up on each birth event.
    /// </summary>
    public const int godDragonRoleID = 46030;

    #endregion

    #region 字段

    private DynamicCharactor mGodDragonActor;
    private Transform mActorTrans;
    private MiniMap_GodDragon mGodDragon;

    #endregion

    #region MonoBehaviour

    protected override void Initilization()
    {
        base.Initilization();
        InitListener();
    }

    protected override void OnDestroy()
    {
        // Listeners are removed first so the manager stops calling handlers on this destroyed
        // object.
        RemoveListener();
        base.OnDestroy();
        mGodDragonActor = null;
        mActorTrans = null;
        mGodDragon = null;
    }

    #endregion

    #region MonoBehaviour

    private void InitListener()
    {
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.God_Dragon_Damage, OnNotifyGodDragonDamage);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.God_Dragon_Birth, OnNotifyGodDragonBirth);
    }

    private void RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.God_Dragon_Damage, OnNotifyGodDragonDamage);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.God_Dragon_Birth, OnNotifyGodDragonBirth);
    }

    private void OnNotifyGodDragonBirth(object param)
    {
        // Each birth replaces the tracked actor; if no actor has that role ID, nothing else
        // happens.
        mGodDragonActor = GetActorByRoleID(MiniMap_God.godDragonRoleID);
        if (mGodDragonActor != null)
        {
            InitGodDragon();
        }
    }

    /// <summary>
    /// A marker is added under roleRoot on the first valid birth and reused on later births. A
    /// missing prefab is logged and stops the setup.
    /// </summary>
    private void InitGodDragon()
    {
        if (mGodDragonActor != null && roleRoot != null && mGodDragonActor.gameObject != null)
        {
            GameObject goDragonPrefab = GetGodDragonPrefab();
            if(goDragonPrefab == null)
            {
                Debug.LogError("The Prefab is null");
                return ;
            }
            Transform dragon = mGodDragon != null ? mGodDragon.transform : xGameObjectUtility.xGameAddChild(roleRoot, goDragonPrefab).transform;
            ShowGodDragon(dragon, mGodDragonActor.transform);
        }
    }

    private void ShowGodDragon(Transform dragon, Transform actorTrans)
    {
        if (dragon != null && actorTrans != null)
        {
            // Every show resets the marker to a fixed 320° z rotation.
            dragon.localRotation = Quaternion.Euler(0, 0, 320);
            MiniMap_GodDragon.DirectionDefine direction = MiniMap_GodDragon.DirectionDefine.Left;
            if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.StarKing)
            {
                // The actor's x/z ground plane maps to the map's x/y, scaled by ZoomRate. For
                // example, local (10, 0, 20) with ZoomRate 2 gives (20, 40, 0).
                dragon.localPosition = new Vector3(
				        actorTrans.localPosition.x,
				        actorTrans.localPosition.z,
				        actorTrans.localPosition.y) * ZoomRate;
            }
            else if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.NightMoon)
            {
                // NightMoon mirrors through the origin: the same example gives (-20, -40, 0). For
                // any other camp the position is left as it was.
                dragon.localPosition = new Vector3(
                        actorTrans.localPosition.x,
                        actorTrans.localPosition.z,
                        actorTrans.localPosition.y) * ZoomRate * -1;
            }

            // Positive y picks Left and negative y picks Right; y of exactly 0 keeps the default
            // Left. In the examples, StarKing (y 40) gives Left and NightMoon (y -40) gives Right.
            if(dragon.localPosition.y > 0)
            {
                direction = MiniMap_GodDragon.DirectionDefine.Left;
            }
            else if(dragon.localPosition.y < 0)
            {
                direction = MiniMap_GodDragon.DirectionDefine.Right;
            }
            // The component of the first marker is cached and that marker is reused on later births.
            if(mGodDragon == null)
            {
                mGodDragon = dragon.GetComponent<MiniMap_GodDragon>();
            }
            if(mGodDragon != null)
            {
                mGodDragon.Show(direction);
            }
        }
    }

    /// <summary>
    /// The checks run in order: caster type, damage info, a defender that exists and is alive, then
    /// the caster matching the tracked actor. Only when all pass is the marker hidden.
    /// </summary>
    protected override void _OnDamage(object sender, System.EventArgs param)
    {
        base._OnDamage(sender, param);
        DynamicCharactor caster = sender as DynamicCharactor;
        if (caster == null)
        {
            return;
        }
        DamageInfo info = param as DamageInfo;
        if (info == null)
        {
            return;
        }
        DynamicCharactor enemy = DynamicCharactorMgr.GetInstance().FindCharactor(info.iDefencerID);
        if (enemy == null || enemy.Alive.Value == false)
        {
            return;
        }
        if (mGodDragonActor == null || caster.InstanceID != mGodDragonActor.InstanceID)
        {
            return;
        }
        if(mGodDragon != null)
        {
            mGodDragon.Hide();
        }
    }

    /// <summary>
    /// Any damage notification hides the marker, whatever the parameter.
    /// </summary>
    private void OnNotifyGodDragonDamage(object param)
    {
        if(mGodDragon != null)
        {
            mGodDragon.Hide();
        }
    }

    #endregion
}
