/*
 * Keeps one unit's membership in GalbetecFogOfWar in step with its role and lifecycle. InitFog
 * picks the client type from a FogClientParam: no actor means an AI object, a player-side actor
 * becomes a Player client (a static client for towers, crystals, weapons and watchtowers), and any
 * other actor becomes an Enemy or EnemyTower. OnEnable, OnDisable, OnDestroy and the actor's Alive
 * callback add and remove the unit from the fog's normal or static list according to that type,
 * and must use the same list for each. Enemy units listen to the actor's ExposeTime; a positive
 * value lights the fog from the enemy for that many milliseconds, and LateUpdate counts that down.
 * LateUpdate also updates the enemy's visibility bit. Dead enemies that belong to a cluster are
 * kept as dead clients until they are enabled again.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.AIObject;

/// <summary>
/// Registers a unit with GalbetecFogOfWar. Friendly units light the fog, while enemies are shown or
/// hidden depending on whether a friendly unit sees them.
/// </summary>
public class GalbetecFowClient : MonoBehaviour
{
    private DynamicCharactor m_actor;
    public EFowClientType ClientType = EFowClientType.Enemy;
    /// <summary>
    /// Replaced by param.Radius in InitFog, scaled for enemy towers, and set to 3 if it is still 0
    /// when the unit is exposed.
    /// </summary>
    public int Radius = 3;                                          //视野范围
    /// <summary>
    /// Chooses between AddStaticClient and AddClient in every register and unregister path; calls
    /// to add and remove must match, or the unit stays registered in the other list.
    /// </summary>
    private bool StaticClient = false;
    protected bool m_isVisible = true;
    public bool IsVisible { get { return m_isVisible; } }           

    public bool IsMainPlayer = false;
    /// <summary>
    /// Cells returned by GetBrightCell when the unit first registers as a static client; they are
    /// not refreshed afterwards.
    /// </summary>
    public List<int> staticCell = new List<int>();


    public int LastValidX = 0;
    public int LastValidY = 0;
    public bool IgnoreHeight = false;
    protected float m_elapsedTime = 0f;

    /// <summary>
    /// True while an exposed enemy is registered as a light source; m_lastExposTime holds the
    /// seconds left.
    /// </summary>
    protected bool bExpose = false;
    protected float m_lastExposTime = 0.0f;
    /// <summary>
    /// AI instance id from InitFog, compared in AiDie to pick out this unit's own death event.
    /// </summary>
    int m_aiInstance = 0;
    // Use this for initialization
    void Start()
    {
        m_elapsedTime = 0f;
    }

    /// <summary>
    /// Prefers the actor's logic position; without an actor it uses the transform, or zero when the
    /// Unity object no longer exists.
    /// </summary>
    public void GetPosition(out Vector3 vpos)
    {

		if (m_actor == null)
		{
			if (transform)
			{
				vpos = transform.position;
			}
			else
			{
				vpos = Vector3.zero;
			}
		}
		else
		{
			m_actor.GetLogicPosition(out vpos);	
		}

        
    }


    /// <summary>
    /// Player and AIObject clients return at once, so only Enemy and EnemyTower run this; both
    /// count down exposure, but only Enemy updates its visibility.
    /// </summary>
    void LateUpdate()
    {
        if (GalbetecFogOfWar.GetInstance() == null)
            return;

        if (ClientType == EFowClientType.Player || ClientType == EFowClientType.AIObject)
            return;

        if (bExpose)
        {
            m_lastExposTime -= Time.deltaTime;
            if (m_lastExposTime < 0.0f)
            {
                bExpose = false;
                // When the exposure expires, the enemy stops lighting the fog; it stays tracked
                // for visibility checks below.
                GalbetecFogOfWar.GetInstance().RemoveClient(this);               
            }
        }

        if (ClientType == EFowClientType.Enemy)
        {
            bool wasVisible = m_isVisible;
            m_isVisible = GalbetecFogOfWar.GetInstance().CheckVisibleUseFrame(this);
            // The message is sent only when visibility changes, not every frame.
            if (m_isVisible != wasVisible)
            {
                SendMessage(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.GAME_DELEGATE_PLAYER_VISIBLE, m_isVisible, SendMessageOptions.DontRequireReceiver);
            }
            if (m_actor != null)
            {
                if (!m_isVisible)
                {
                    // Value 4 is the fog-hidden bit: setting it hides the actor, and "& 251"
                    // clears only that bit among the low eight. For example, a mask of 1 becomes 5
                    // when hidden and goes back to 1 when seen.
                    m_actor.SetActorVisible(m_actor.mVisibleMask.Value | 4);
                }
                else
                {
                    m_actor.SetActorVisible(m_actor.mVisibleMask.Value & 251);
                }
            }
        }
    }


    private void InitFog(FogClientParam param)
    {
        if (GalbetecFogOfWar.GetInstance() == null)
            return;

        // Undoes any earlier registration under the old type and actor before the new values are
        // applied, so calling InitFog again does not register the unit twice.
        OnDestroy();

        m_actor = param.Actor;
        Radius = param.Radius;
        IgnoreHeight = param.IgnoreHeight;

        // A null actor marks an AI object, identified only by its id.
        if (m_actor == null)
        {
            ClientType = EFowClientType.AIObject;
            m_aiInstance = param.AIObjectId;
            GalbetecFogOfWar.GetInstance().AddClient(this);

        }
        else
        {
            if (param.Player)
            {
                ClientType = EFowClientType.Player;                
                if (m_actor != null)
                {
                    if (m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER 
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.CRYSTAL
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WEAPON
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                    {
                        StaticClient = true;
                    }
                    else
                    {
                        StaticClient = false;
                    }
                    if (StaticClient)
                    {
                        GalbetecFogOfWar.GetInstance().AddStaticClient(this);
                        staticCell = GalbetecFogOfWar.GetInstance().GetBrightCell(this);
                    }
                    else
                    {
                        GalbetecFogOfWar.GetInstance().AddClient(this);                        
                    }                    
                    // Player units follow Alive so that death and revival unregister and
                    // re-register them.
                    m_actor.Alive.AddListener(updateAlive);
                    if (m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                    {
                        if (MiniMap_3v3.Instance != null)
                        {
                            MiniMap_3v3.Instance.AddEye(m_actor);
                        }
                    }
                }
            }
            else
            {
                ClientType = EFowClientType.Enemy;
                if (m_actor != null)
                {
                    // Exposure can only reach enemies through this listener; Alive is tracked only
                    // for monsters, bosses and watchtowers.
                    m_actor.ExposeTime.AddListener(UpdateExposeTime);
                    if (m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.Monster
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.BOSSMONSTER
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                    {
                        m_actor.Alive.AddListener(updateAlive);
                    }
                    if (m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.TOWER)
                    {
                        // ExposeRate is a percentage and the cast truncates; for example, Radius 3
                        // at rate 50 gives 1.5, which becomes 1.
                        Radius = (int)(Radius * cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().ExposeRate / 100.0f);
                        ClientType = EFowClientType.EnemyTower;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Expects exactly an int radius followed by a float duration; a boxed value of any other type
    /// makes the cast throw.
    /// </summary>
    private void SetPlayerFog(object[] fogparam)
    {
        if (fogparam.Length != 2)
            return;

        int fogRadius = (int)fogparam[0];
        float duration = (float)fogparam[1];

        IsMainPlayer = true;

        GalbetecFogOfWar.GetInstance().UpdateCharactorfog(fogRadius, duration);
    }
    /// <summary>
    /// For Player clients, death removes the unit from the fog and any minimap eye, and revival
    /// restores both. For other clients, death only adds clustered units as dead clients and, in
    /// observer mode, removes a watchtower's eye.
    /// </summary>
    private void updateAlive(bool cur, bool last)
    {
        if (GalbetecFogOfWar.GetInstance() != null)
        {
            if (ClientType == EFowClientType.Player)
            {
                if (!cur)
                {
                    if (StaticClient)
                    {
                        GalbetecFogOfWar.GetInstance().RemoveStaticClient(this);                        
                    }
                    else
                    {
                        GalbetecFogOfWar.GetInstance().RemoveClient(this);
                    }
                    if (m_actor != null && m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                    {
                        if (MiniMap_3v3.Instance != null)
                        {
                            MiniMap_3v3.Instance.RemoveEye(m_actor.InstanceID);
                        }
                    }
                }
                else
                {
                    if (StaticClient)
                    {
                        GalbetecFogOfWar.GetInstance().AddStaticClient(this);
                        
                    }
                    else
                    {
                        GalbetecFogOfWar.GetInstance().AddClient(this);
                    }
                    if (m_actor != null && m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                    {
                        if (MiniMap_3v3.Instance != null)
                        {
                            MiniMap_3v3.Instance.AddEye(m_actor);
                        }
                    }
                }
            }
            else
            {
                if (!cur)
                {
                    if (m_actor != null && m_actor.ClusterID > 0)
                    {
                        GalbetecFogOfWar.GetInstance().AddDeadClient(this);
                        
                    }
                    if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
                    {
                        if (m_actor != null && m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.WATCHTOWER)
                        {
                            if (MiniMap_3v3.Instance != null)
                            {
                                MiniMap_3v3.Instance.RemoveEye(m_actor.InstanceID);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// cur is in milliseconds; for example, 2500 gives a 2.5 s timer. Only the first positive value
    /// registers the client, and later ones just reset the timer.
    /// </summary>
    private void UpdateExposeTime(int cur, int last)
    {
        if (cur > 0)
        {
            m_lastExposTime = cur / 1000.0f;

            if (!bExpose)
            {
                bExpose = true;
                if (GalbetecFogOfWar.GetInstance() != null)
                {
                    GalbetecFogOfWar.GetInstance().AddClient(this);
                }
            }
            if (Radius == 0)
            {
                Radius = 3;
            }
            // The value is consumed by resetting it to -1; a callback carrying -1 fails the cur >
            // 0 check and does nothing.
            this.m_actor.ExposeTime.Value = -1;
        }
    }
    /// <summary>
    /// Re-registers the unit when it is enabled again. A clustered enemy leaves the dead-client
    /// list, has DeadExpose cleared, and raises UPDATE_GLOBAL_ACTOR_POINT with its cluster and
    /// instance ids.
    /// </summary>
    void OnEnable()
    {
        if (GalbetecFogOfWar.GetInstance() != null)
        {
            if (ClientType == EFowClientType.Player)
            {
                if (StaticClient)
                {
                    GalbetecFogOfWar.GetInstance().AddStaticClient(this);                    
                }
                else
                {
                    GalbetecFogOfWar.GetInstance().AddClient(this);
                    
                }
                if (m_actor != null)
                {
                    m_actor.Alive.AddListener(updateAlive);
                }
            }
            else if (ClientType == EFowClientType.AIObject)
            {
                GalbetecFogOfWar.GetInstance().AddClient(this);
            }
            else
            {
                if (m_actor != null && m_actor.ClusterID>0)
                {
                    GalbetecFogOfWar.GetInstance().RemoveDeadClient(this);
                    m_actor.DeadExpose = false;
                    var clu = new selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.ClusterArgs();
                    clu.cluid = m_actor.ClusterID;
                    clu.insid = m_actor.InstanceID;
                    cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().RaiseEvent(
                        selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.UPDATE_GLOBAL_ACTOR_POINT, null, clu);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors OnEnable; an enemy is removed only while it is exposed, because that is the only
    /// time it is a normal client.
    /// </summary>
    void OnDisable()
    {
        if (GalbetecFogOfWar.GetInstance() != null)
        {
            if (ClientType == EFowClientType.Player)
            {
                if (StaticClient)
                {
                    GalbetecFogOfWar.GetInstance().RemoveStaticClient(this);
                }
                else
                {
                    GalbetecFogOfWar.GetInstance().RemoveClient(this);
                }

                if (m_actor != null)
                {
                    m_actor.Alive.RemoveListener(updateAlive);
                }
            }
            else if (ClientType == EFowClientType.AIObject)
            {
                GalbetecFogOfWar.GetInstance().RemoveClient(this);
            }
            else if (m_actor != null && bExpose)
            {
                GalbetecFogOfWar.GetInstance().RemoveClient(this);
            }
        }

    }

    /// <summary>
    /// Also called from InitFog to reset state, so it must undo everything InitFog and OnEnable
    /// registered for the current type.
    /// </summary>
    void OnDestroy()
    {
        if (GalbetecFogOfWar.GetInstance() != null)
        {
            if (ClientType == EFowClientType.Player)
            {
                if (StaticClient)
                {
                    GalbetecFogOfWar.GetInstance().RemoveStaticClient(this);
                }
                else
                {
                    GalbetecFogOfWar.GetInstance().RemoveClient(this);
                }


                if (m_actor != null)
                {
                    m_actor.Alive.RemoveListener(updateAlive);
                }
            }
            else if (ClientType == EFowClientType.AIObject)
            {
                GalbetecFogOfWar.GetInstance().RemoveClient(this);
            }
            else if (m_actor != null)
            {
                m_actor.ExposeTime.RemoveListener(UpdateExposeTime);
                if (m_actor.staticData != null)
                {
                    if (m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.Monster
                        || m_actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.BOSSMONSTER)
                    {
                        m_actor.Alive.RemoveListener(updateAlive);
                    }
                }

                if (bExpose)
                {
                    GalbetecFogOfWar.GetInstance().RemoveClient(this);
                }

            }
        }
    }

    /// <summary>
    /// Reacts only when the dying AI's instance id matches m_aiInstance; it then unsubscribes from
    /// AI_OBJ_DIE and stops lighting the fog.
    /// </summary>
    void AiDie(object sender, System.EventArgs param)
    {
        AICharactor actor = sender as AICharactor;
        if (actor == null)
            return;

        if (actor.transform == null)
            return;

        if (actor.AIIntanceID == m_aiInstance)
        {
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().RemoveEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.AI_OBJ_DIE, AiDie);
            GalbetecFogOfWar.GetInstance().RemoveClient(this);
        }
    }

    /// <summary>
    /// Runs only while DeadExpose is false and the component still exists. In observer mode the
    /// dead actor is always reported; otherwise it is reported only when the friendly fog currently
    /// sees it.
    /// </summary>
    public void CheckDeadExpose()
    {
        if (m_actor != null)
        {
            if (m_actor.DeadExpose == false && this!=null)
            {
               
                 if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
                {
                    cybeZo.TSingleton<ClusterCharactorMgr>.GetInstance().SomeDeadExpose(m_actor.InstanceID);
                }
                else
                {
                    bool isVisible = GalbetecFogOfWar.GetInstance().CheckVisibleUseFrame(this);
                    if (isVisible)
                    {                        
                        cybeZo.TSingleton<ClusterCharactorMgr>.GetInstance().SomeDeadExpose(m_actor.InstanceID);
                    }                    
                }               
                    
            }
        }
    }
}
