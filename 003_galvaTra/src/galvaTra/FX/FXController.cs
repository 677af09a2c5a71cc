/*
 * Plays pooled visual effects through a singleton controller. PlayEffect first checks the effect's
 * on-screen count threshold. PlayEffectImp then filters by team mask and target role, resolves the
 * attach transform, and takes an FXActor from a per-key CachePool, creating one on a miss. It then
 * plays, positions and scales the actor and tracks it in m_activeFX. Update advances every active
 * actor each frame and returns stopped ones to their pool through _RemoveFX, which Dispose later
 * tears down along with any pending actors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using evvaRa.FX;
using cybeZo;

namespace galvaTra.FX
{
    public class FXController : TSingleton<FXController>, IDisposable
    {
        private FXDataObject m_data;
        /// <summary>
        /// Actors currently playing. Update walks this list each frame, and _RemoveFX takes entries
        /// out of it.
        /// </summary>
        private List<FXActor> m_activeFX = new List<FXActor>();
        /// <summary>
        /// Keyed by the same long value stored in FXActor.Key. For common effects the key is the
        /// effect id alone. For skinned effects it is the skin id in the high 32 bits and the
        /// effect id in the low 32 bits.
        /// </summary>
        private Dictionary<long, CachePool<FXActor>> m_dicPool = new Dictionary<long, CachePool<FXActor>>();
        /// <summary>
        /// Scratch list filled during the first loop of Update and cleared at the end of each
        /// Update.
        /// </summary>
        private List<FXActor> m_removeList = new List<FXActor>();
        private int m_playerteamid = 0;
        /// <summary>
        /// Incremented once per successful PlayEffectImp and decremented once per _RemoveFX.
        /// </summary>
        private int currentCount = 0;
        /// <summary>
        /// Compared against the QualityManager thresholds in CanPlayEffect. This class only reads
        /// it and resets it in Dispose.
        /// </summary>
        public int screenCount = 0;

        public FXController()
        {
            // Nothing in this class reads Enable.
            Enable = true;
        }

        public bool Enable { get; set; }

        public FXData.FXBadd FXBaddish { get; set; }

        public bool IsMain { get; set; }

        public int PlayerTeamID
        {
            get { return m_playerteamid; }
            set { m_playerteamid = value; }
        }

        public FXData GetData(int ID)
        {
            return FxDataManager.GetInstance().GetFxData(ID);
        }

        public void Update(float fElaseTime)
        {
            // Stopped actors are only collected here. _RemoveFX removes from m_activeFX, so
            // calling it inside this loop would shift indices and skip the next actor.
            for (int i = 0; i < m_activeFX.Count; i++)
            {
                m_activeFX[i].Update(fElaseTime);
                if (m_activeFX[i].State == FXActor.EFXState.FX_ACTOR_STATE_STOP)
                {
                    m_removeList.Add(m_activeFX[i]);
                }
            }

            for (int i = 0; i < m_removeList.Count; i++)
            {
                _RemoveFX(m_removeList[i]);
            }
            m_removeList.Clear();
        }

        public void UpdateLod()
        {
            for (int i = 0; i < m_activeFX.Count; i++)
            {
                m_activeFX[i].UpdateLod();
            }
        }

        public List<FXActor> GetActiveFX()
        {
            return m_activeFX;
        }

        /// <summary>
        /// param is recycled into the TPoolClass pool on every path, including a rejected gate, so
        /// the caller must not touch it afterwards. playTime stays 0 unless the effect actually
        /// starts.
        /// </summary>
        public FXActor PlayEffect(int iEffectID, FXParam param, ref float playTime)
        {
            FXActor fxActor = null;
            playTime = 0;
            if (CanPlayEffect(iEffectID))
            {
                fxActor = PlayEffectImp(iEffectID, param, out playTime);
            }
           
            TPoolClass<FXParam>.Recycle(param);
            return fxActor;
        }

        /// <summary>
        /// FxShow levels 1 to 4 map to First through FourthLevelParticle, and the effect is refused
        /// when screenCount exceeds that level's threshold. For example, with FxShow 2 and
        /// SecondLevelParticle 10, a screenCount of 11 returns false and 10 returns true. Any other
        /// FxShow value passes, and an unknown id fails.
        /// </summary>
        public bool CanPlayEffect(int iEffectID)
        {
            FXData fxdata = TSingleton<FxDataManager>.GetInstance().GetFxData(iEffectID);
            if (fxdata == null)
            {
                return false;
            }
            if (fxdata.FxShow == 1)
            {
                if (screenCount > TSingleton<QualityManager>.GetInstance().FirstLevelParticle)
                {
                    return false;
                }
            }
            else if (fxdata.FxShow == 2)
            {
                if (screenCount > TSingleton<QualityManager>.GetInstance().SecondLevelParticle)
                {
                    return false;
                }
            }
            else if (fxdata.FxShow == 3)
            {
                if (screenCount > TSingleton<QualityManager>.GetInstance().ThirdLevelParticle)
                {
                    return false;
                }
            }
            else if (fxdata.FxShow == 4)
            {
                if (screenCount > TSingleton<QualityManager>.GetInstance().FourthLevelParticle)
                {
                    return false;
                }
            }
            return true;
        }

        public FXActor PlayEffectImp(int iEffectID, FXParam param, out float playTime)
        {
            playTime = 0;
            if(param == null)
            {
                Debug.LogError("Invalid effect play param");
                return null;
            }

            FXData fxdata = TSingleton<FxDataManager>.GetInstance().GetFxData(iEffectID);
            if (fxdata == null)
            {
                return null;
            }

            // The team mask applies only when PlayerTeamID is positive. NPC-masked effects are
            // hidden for the player's own team, and Player-masked effects are hidden for every
            // other team.
            if (PlayerTeamID > 0)
            {
                if (fxdata.Mask == FXData.DisplayMaslk.NPC)
                {
                    if (PlayerTeamID == param.teamId)
                    {
                        return null;
                    }
                }
                else if (fxdata.Mask == FXData.DisplayMaslk.Player)
                {
                    if (PlayerTeamID != param.teamId)
                    {
                        return null;
                    }
                }
            }

            if (!_CheckFxTargetRoleType(fxdata, param.TargetType))
            {
                return null;
            }

            // Text effects create no actor. A numeric Name is sent as a text id, otherwise the
            // Name itself is sent, and the method returns null in both cases.
            if (fxdata.FxType == FXData.EffectType.DISPLAY_TEXT)
            {
                int textID = 0;
                if ( int.TryParse(fxdata.Name, out textID))
                {
                    param.targetTrans.gameObject.SendMessage("OnHUDTextEffectByID", textID, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    param.targetTrans.gameObject.SendMessage("OnHUDTextEffect", fxdata.Name, SendMessageOptions.DontRequireReceiver);
                }
                return null;
            }

            // Ground effects may have no target transform, so the null check is skipped for them.
            // Their position is set after Play from the target transform, or from param.loc without one.
            bool bIsGround = fxdata.BindNodeName == "Dummy_ground";
            if(!bIsGround && null == param.targetTrans)
            {
                Debug.LogError(string.Format("Invalid actor param {0} during play effect",iEffectID));
                return null;
            }

            playTime = fxdata.PlayTime;
            // param.loc is kept as the position only for ground effects. Other effects take the
            // resolved bind node's position.
            Vector3 pos = param.loc;
            Transform tranPlayPos = null;
            if (!bIsGround)
            {
                tranPlayPos = _FindPlayPosition(fxdata, param.targetTrans);
                pos = tranPlayPos.position;
            }

            FXActor fxactor = _FindFX(iEffectID, pos,param.iQuality, param.IsMian, param.skinId);
            if (null == fxactor)
            {
                Debug.LogError(string.Format("Find {0} fx failed", iEffectID));
                return null;
            }
            fxactor.IsMain = param.IsMian;
            int soundId = FxDataManager.GetInstance().GetFxSoundId(fxdata.ID, param.skinId);
            // PlayTime is in milliseconds and is converted to seconds here. A PlayTime of exactly
            // -1 sets the third Play argument to true. On failure the actor goes straight back to
            // its pool through _RemoveFX.
            if (!fxactor.Play((float)playTime/1000f, soundId, fxdata.PlayTime == -1f, param.audioSource, param.teamId))
            {
                Debug.LogError(string.Format("Play {0} fx failed", iEffectID));
                _RemoveFX(fxactor);
                return null;
            }

           

            if (bIsGround)
            {
                if (param.targetTrans != null)
                {
                    var ptransPos = _FindPlayPosition(fxdata, param.targetTrans);
                    fxactor.SetTransform(ptransPos.position,param.targetTrans.rotation);
                }
                else
                {
                    fxactor.SetTransform(pos, Quaternion.identity);
                }
            }
            else if(fxdata.FxIsBind)
            {
                fxactor.BindTo(tranPlayPos);
                Quaternion rotation = Quaternion.identity;
                // Turns the bound effect to face from the target toward rasierTrans. This is
                // skipped when both positions coincide, because the direction would be zero.
                if(param.rasierTrans != null && param.rasierTrans.position != param.targetTrans.position)
                {
                    Vector3 dir = param.rasierTrans.position - param.targetTrans.position;
                    rotation = Quaternion.LookRotation(dir.normalized);
                    fxactor.SetTransRotation(rotation);
                }
            }
            else
            {
                fxactor.SetTransform(tranPlayPos.position, Quaternion.identity);
            }

            float targetScale = param.targetTrans != null ? param.targetTrans.lossyScale.x : 1f;
            // Worked example: Scale 100, iScale 100 and a target lossy x of 1 give 100 * 100 * 1 /
            // 10000 = 1. Without a target the factor is 1.
            float scale = fxdata.Scale * param.iScale * targetScale / 10000f;  //产出Scale表示的是%
            fxactor.SetScale(scale);
            fxactor.SetSpeed(param.fAnimSpeed);
            fxactor.m_AttachToParent = param.onAttachToParent;
            m_activeFX.Add(fxactor);
            this.currentCount++;
            return fxactor;
        }

        /// <summary>
        /// An actor already in the stopped state is left to Update, which returns it to the pool.
        /// Removing it here as well would push the same actor into the pool twice.
        /// </summary>
        public void RemoveLoopEffect(FXActor fx)
        {
            if (null == fx)
            {
                return;
            }

            if (fx.State == FXActor.EFXState.FX_ACTOR_STATE_STOP)
            {
                return;
            }
            _RemoveFX(fx);
        }

        /// <summary>
        /// Pools are disposed first, then active actors, then actors still waiting in m_removeList.
        /// Both counters return to 0.
        /// </summary>
        public void Dispose()
        {
            foreach(var itPool in m_dicPool)
            {
                itPool.Value.Dispose();
            }
            m_dicPool.Clear();

            for(int i=0; i<m_activeFX.Count;++i)
            {
                m_activeFX[i].Dispose();
            }
            m_activeFX.Clear();

            for (int i=0; i< m_removeList.Count; ++i)
            {
                m_removeList[i].Dispose();
            }
            m_removeList.Clear();
            currentCount = 0;
            screenCount = 0;
        }

        /// <summary>
        /// The check passes when the effect has no mask (zero or negative) or the role type is
        /// negative. Otherwise the mask must contain the role's bit.
        /// </summary>
        private bool _CheckFxTargetRoleType(FXData data,int roletype)
        {
            if (data.TargetTypeMask <= 0 || roletype < 0)
            {
                return true;
            }

            if (_CheckAffectRoleType(roletype, data.TargetTypeMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Role type r maps to bit r + 1. Role 0 tests value 2 and role 2 tests value 8, so a mask
        /// of 6 accepts roles 0 and 1.
        /// </summary>
        bool _CheckAffectRoleType(int roletype, int iTargetMask)
        {
            int tmp = 1 << (roletype + 1);
            int result = iTargetMask & tmp;
            return (result != 0);
        }

        /// <summary>
        /// An empty or ground bind name returns the target itself, which can be null for ground
        /// effects. Any other name is looked up under the target with FindTransform, falling back
        /// to the target when that lookup returns null.
        /// </summary>
        private Transform _FindPlayPosition(FXData data,Transform targetTrans)
        {
            if(data.BindNodeName == string.Empty)
            {
                return targetTrans;
            }

            if(data.BindNodeName == "Dummy_ground")
            {
                return targetTrans;
            }

            if(null == targetTrans)
            {
                return null;
            }

            Transform transPos = cybeZo.Helper.xGameObjectUtility.FindTransform(targetTrans, data.BindNodeName);
            if (null == transPos)
            {
                transPos = targetTrans;
            }
            return transPos;
        }

        /// <summary>
        /// Builds the same key as _FindFX. For example, skin 3 with effect 5 gives (3 &lt;&lt; 32)
        /// | 5 = 12884901893. Returns null when no pool exists for the key, otherwise whatever Pop
        /// returns.
        /// </summary>
        private FXActor _FindFXWithoutCreate(int iID,int skinId,bool isCommon)
        {
            long key;
            if (isCommon)
            {
                key = (uint)(iID & 0x0ffffffff);
            }
            else
            {
                key = (uint)(skinId & 0x0ffffffff);
                long idtmp = (uint)(iID & 0x0ffffffff);
                key = (key << 32) | idtmp;
            }
            CachePool<FXActor> poolObj;
            if (m_dicPool.TryGetValue(key, out poolObj))
            {
                FXActor actor = poolObj.Pop();
                return actor;
            }
            return null;
        }

        /// <summary>
        /// On a miss, the resource path is made skin-specific for non-common effects, then the LOD
        /// variant is chosen by QualitySetter. The new actor is pushed into its pool and popped
        /// again, so the pool for its key exists when _RemoveFX later returns it.
        /// </summary>
        private FXActor _FindFX(int ID, Vector3 initPosition,int quality, bool ismain, int skinId)
        {
            FXData data = TSingleton<FxDataManager>.GetInstance().GetFxData(ID);
            if(data == null)
            {
                return null;
            }

            FXActor firstActor = _FindFXWithoutCreate(ID, skinId, data.IsCommon);
            if (firstActor != null)
            {
                firstActor.IsMain = ismain;
                return firstActor;
            }

            string path;
            long key;

            if (data.IsCommon)
            {
                path = data.ResPath;
                key = (uint)(ID & 0x0ffffffff);
            }
            else
            {
                key = (uint)(skinId & 0x0ffffffff);
                long idtmp = (uint)(ID & 0x0ffffffff);
                key = (key << 32) | idtmp;
                path = SkinEffectResManager.GetInstance().GetSkinEffectPath(data.ResPath, skinId);
            }
            string strLowPath = LodResManager.GetInstance().GetLodPath(path, QualityManager.GetInstance().QualitySetter);
            firstActor = new FXActor(ID, strLowPath,initPosition, key);
            firstActor.IsMain = ismain;
            // Stopped before pooling, so every actor enters the pool in the same state that
            // _RemoveFX leaves it in.
            firstActor.Stop();

            CachePool<FXActor> poolObj;
            if (!m_dicPool.TryGetValue(firstActor.Key, out poolObj))
            {
                poolObj = new CachePool<FXActor>();
                m_dicPool.Add(firstActor.Key, poolObj);
            }
            poolObj.Push(firstActor);

            return poolObj.Pop();
        }

        /// <summary>
        /// Stops the actor and returns it to the pool matching its Key. An actor whose key has no
        /// pool is logged and not pooled, but it is still dropped from the active list.
        /// </summary>
        private void _RemoveFX(FXActor fx)
        {
            if(null == fx)
            {
                return;
            }
            fx.Stop();
            CachePool<FXActor> poolObj;
            if(m_dicPool.TryGetValue(fx.Key, out poolObj))
            {
                poolObj.Push(fx);
            }
            else
            {
                Debug.LogError(string.Format("Invalid fx {0}", fx.Key));
            }

            m_activeFX.Remove(fx);
            this.currentCount--;
        }
    }
}
