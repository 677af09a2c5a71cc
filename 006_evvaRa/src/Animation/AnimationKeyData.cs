/*
 * Holds the timed event keys of one animation clip as a Unity asset: each key stores a percent of
 * the clip, a time equal to that percent times the clip length, a type and an action ID. Edits go
 * through AddKey, RemoveKey and MoveKeyPercent, and ResetAnimation rebinds the clip name and
 * length. m_ListKeyPercents is a derived cache of the distinct percents found in m_ListKeyInfos.
 * _UpdateKeys rebuilds it after additions, removals, resets and Save, while MoveKeyPercent patches
 * it in place. Every lookup compares percents with exact float equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace evvaRa.Animation
{
    public class AnimationKeyData : ScriptableObject, IDisposable
    {
        /// <summary>
        /// 动作文件名
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string m_strAnimName = String.Empty;
        /// <summary>
        /// 动作文件长度
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private float m_fAnimLength = 0.0f;
        /// <summary>
        /// 动作帧事件列表
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private List<AnimationKeyInfo> m_ListKeyInfos = new List<AnimationKeyInfo>();
        /// <summary>
        /// 动作帧百分列表
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private List<float> m_ListKeyPercents = new List<float>();

        public AnimationKeyData() { }

        /// <summary>
        /// Only empties both key lists; nothing else about the asset is touched.
        /// </summary>
        public void Dispose()
        {
            _ClearKeys();
        }

        /// <summary>
        /// 枚举功能接口
        /// </summary>
        /// <param name="finder">枚举接口</param>
        public IEnumerator GetKeyInfoByFun(Predicate<AnimationKeyInfo> finder)
        {
            // This is an iterator, so the null check and the predicate calls run only when the
            // caller enumerates; a null predicate gives an empty sequence.
            if (null == finder)
                yield break;

            for (int i = 0; i < m_ListKeyInfos.Count; ++i)
            {
                if (finder(m_ListKeyInfos[i]))
                    yield return m_ListKeyInfos[i];
            }
        }

        /// <summary>
        /// 通过帧百分比枚举
        /// </summary>
        /// <param name="fPercent">帧动作百分比</param>
        public IEnumerator GetKeyInfosByPercent(float fPercent)
        {
            // The match is exact float equality, so a percent reached by different arithmetic may
            // miss a key it looks equal to.
            return GetKeyInfoByFun((AnimationKeyInfo info) =>
            {
                return info.KeyPercent == fPercent;
            });
        }

        public IList<float> GetAllKeyPercent()
        {
            // The read-only wrapper is a live view of the cache list, and _UpdateKeys clears and
            // refills that list in place, so the wrapper reflects later edits.
            return m_ListKeyPercents.AsReadOnly();
        }

        /// <summary>
        /// 查找帧百分比是否存在
        /// </summary>
        /// <param name="percet">百分比</param>
        public bool FindkeyPercent(float percet)
        {
            // Scans the keys themselves rather than the percent cache, so MoveKeyPercent can use
            // it after rewriting keys to decide what the cache should hold.
            for (int i = 0; i < m_ListKeyInfos.Count; ++i)
            {
                if (m_ListKeyInfos[i].KeyPercent == percet)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The type AnimKeyMax acts as a wildcard that moves keys of every type at spercent; any
        /// other type moves only keys of that type. Example with a 2 s clip: moving 0.5 to 0.75
        /// rebuilds each matching key with time 1.5. The source percent must be in the cache or
        /// false is returned with no change; otherwise true is returned even when no key matched
        /// the type.
        /// </summary>
        public bool MoveKeyPercent(float spercent, float tpercent, AnimationKeyDefine.KeyType type = AnimationKeyDefine.KeyType.AnimKeyMax)
        {
            if (!m_ListKeyPercents.Contains(spercent))
                return false;

            for (int i = 0; i < m_ListKeyInfos.Count; ++i)
            {
                if (type == AnimationKeyDefine.KeyType.AnimKeyMax)
                {
                    if (m_ListKeyInfos[i].KeyPercent == spercent)
                    {
                        // The key is rebuilt so its time follows the new percent.
                        m_ListKeyInfos[i] = new AnimationKeyInfo(m_strAnimName, tpercent * m_fAnimLength, tpercent, m_ListKeyInfos[i].KeyType, m_ListKeyInfos[i].KeyAction);
                    }
                }
                else
                {
                    if (m_ListKeyInfos[i].KeyPercent == spercent && m_ListKeyInfos[i].KeyType == type)
                    {
                        m_ListKeyInfos[i] = new AnimationKeyInfo(m_strAnimName, tpercent * m_fAnimLength, tpercent, m_ListKeyInfos[i].KeyType, m_ListKeyInfos[i].KeyAction);
                    }
                }
            }

            // The old percent leaves the cache only when no key of any type still sits on it, e.g.
            // when a typed move left keys of other types behind.
            if (!FindkeyPercent(spercent))
                m_ListKeyPercents.Remove(spercent);

            // The target percent enters the cache once, only if some key landed there, and it is
            // appended at the end rather than placed in key order.
            if (FindkeyPercent(tpercent) && !m_ListKeyPercents.Contains(tpercent))
                m_ListKeyPercents.Add(tpercent);

            return true;
        }
        /// <summary>
        /// 枚举所有动作关键帧信息
        /// </summary>
        public IList<AnimationKeyInfo> GetAllKeyInfo()
        {
            return m_ListKeyInfos.AsReadOnly();
        }

        /// <summary>
        /// 添加动作帧事件
        /// </summary>
        /// <param name="fKeyPercent">动作百分比</param>
        /// <param name="type">动作帧类型</param>
        /// <param name="iAction">动作ID</param>
        public AnimationKeyDefine.AddKeyErrorType AddKey(float fKeyPercent, AnimationKeyDefine.KeyType type, int iAction)
        {
            // The cache is rebuilt only on success, so a rejected duplicate leaves the asset
            // untouched.
            AnimationKeyDefine.AddKeyErrorType result = _AddKeyToList(m_ListKeyInfos, fKeyPercent, type, iAction);
            if (result == AnimationKeyDefine.AddKeyErrorType.AddKeySuccess)
                _UpdateKeys();

            return result;
        }

        /// <summary>
        /// 移除关键帧
        /// </summary>
        /// <param name="fKeyPercent">关键帧百分比</param>
        /// <param name="type">关键帧类型</param>
        /// <param name="iAction">关键帧ID</param>
        public AnimationKeyDefine.AddKeyErrorType RemoveKey(float fKeyPercent, AnimationKeyDefine.KeyType type, int iAction)
        {
            // A key matches only on percent, type and action together, and List.Find returns the
            // first match, so only that one key is removed.
            AnimationKeyInfo info = m_ListKeyInfos.Find((AnimationKeyInfo curInfo) => 
            { return curInfo.KeyPercent == fKeyPercent && curInfo.KeyType == type && curInfo.KeyAction == iAction; });

            // Find yields null for this class type when nothing matches, which is reported as
            // AddKeyNothingChangeds.
            if (null == info)
                return AnimationKeyDefine.AddKeyErrorType.AddKeyNothingChangeds;

            m_ListKeyInfos.Remove(info);
            _UpdateKeys();
            return AnimationKeyDefine.AddKeyErrorType.AddKeySuccess;
        }

        public AnimationKeyDefine.AddKeyErrorType RemoveKey(AnimationKeyInfo info)
        {
            return RemoveKey(info.KeyPercent, info.KeyType, info.KeyAction);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public void Save()
        {
            _UpdateKeys();
        }


        /// <summary>
        /// 重置动作文件及动作帧事件
        /// </summary>
        /// <param name="anim">动作文件</param>
        /// <param name="bRemoveAllKeys">是否将动作帧剔除</param>
        public void ResetAnimation(AnimationClip anim, bool bRemoveAllKeys)
        {
            // Keys keep their percents, so when they are kept, the rebuild below recomputes their
            // times from this new length.
            m_strAnimName = anim.name;
            m_fAnimLength = anim.length;

            if (bRemoveAllKeys)
            {
                _ClearKeys();
            }
            else
            {
                _ResetKeysInfo();
            }
        }

        private void _ClearKeys()
        {
            m_ListKeyPercents.Clear();
            m_ListKeyInfos.Clear();
        }

        /// <summary>
        /// 添加动作帧事件
        /// </summary>
        private AnimationKeyDefine.AddKeyErrorType _AddKeyToList(List<AnimationKeyInfo> list, float fKeyPercent, AnimationKeyDefine.KeyType type, int iAction)
        {
			// Percents above 1 are clamped to 1, e.g. 1.2 becomes 1; values below 0 are kept as
			// they are. The duplicate check below uses the clamped value.
			fKeyPercent = Mathf.Min(fKeyPercent , 1);
            AnimationKeyInfo info = list.Find((AnimationKeyInfo curInfo) => 
            { return curInfo.KeyPercent == fKeyPercent && curInfo.KeyType == type && curInfo.KeyAction == iAction; });

            if (null != info)
                return AnimationKeyDefine.AddKeyErrorType.AddKeyErrorAlreadyExis;

			// A zero length only logs the clip name; the key is still added, with time 0.
			if (m_fAnimLength == 0){
				Debug.LogError(m_strAnimName);
			}


			AnimationKeyInfo newKeyInfo = new AnimationKeyInfo(m_strAnimName, fKeyPercent * m_fAnimLength, fKeyPercent, type, iAction);
            list.Add(newKeyInfo);
            return AnimationKeyDefine.AddKeyErrorType.AddKeySuccess;
        }

        private void _ResetKeysInfo()
        {
            // Each key is re-added through _AddKeyToList into a fresh list, so its time is
            // recomputed from the current length and its name from the current clip, and keys that
            // now coincide collapse into one. Example: percent 0.5 with a new length of 4 s gets
            // time 2.
            List<AnimationKeyInfo> tempList = new List<AnimationKeyInfo>();
            for (int i = 0; i < m_ListKeyInfos.Count; ++i)
            {
                _AddKeyToList(tempList, m_ListKeyInfos[i].KeyPercent, m_ListKeyInfos[i].KeyType, m_ListKeyInfos[i].KeyAction);
            }

            m_ListKeyInfos.Clear();
            // The field now points to a new list, so a wrapper taken earlier from GetAllKeyInfo
            // still views the old list, which is now empty.
            m_ListKeyInfos = tempList;

            _UpdateKeys();
        }

        private void _UpdateKeys()
        {
            // Rebuilds the cache as the distinct percents in key order, and stamps the current
            // clip name on any key that carries a different one.
            m_ListKeyPercents.Clear();
            for (int iIndex = 0; iIndex < m_ListKeyInfos.Count; ++iIndex)
            {
                if (m_ListKeyInfos[iIndex].AnimationName != m_strAnimName)
                    m_ListKeyInfos[iIndex].AnimationName = m_strAnimName;

                if (m_ListKeyPercents.FindIndex((float percent) => { return percent == m_ListKeyInfos[iIndex].KeyPercent; }) == -1)
                    m_ListKeyPercents.Add(m_ListKeyInfos[iIndex].KeyPercent);
            }
        }


        /// <summary>
        /// 骨骼动画文件名
        /// </summary>
        public string AnimName
        {
            get { return m_strAnimName; }
        }

        /// <summary>
        /// 骨骼动画文件长度
        /// </summary>
        public float AnimLength
        {
            get { return m_fAnimLength; }
        }
    }
}
