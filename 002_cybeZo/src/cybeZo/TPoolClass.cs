using System;
using System.Collections.Generic;
using UnityEngine;

namespace cybeZo
{
    public class TUsedPoolClass<T> : TPoolClass<T>
    where T : IClear, new()
    {
        private static TBetterList<T> _UsedList = new TBetterList<T>();

        new public static T AutoCreate()
        {
            T pTarget = TPoolClass<T>.AutoCreate();
            _UsedList.Add(pTarget);
            return pTarget;
        }

        new public static void EnsureSize(int Len)
        {
            TPoolClass<T>.EnsureSize(Len);
            _UsedList.EnsureSize(Len);
        }

        /// <summary>
        /// 回收自身
        /// </summary>	
        public static int RecycleSelf()
        {
            return TPoolClass<T>.RecycleList(_UsedList);
        }

    }


    public class TPoolClassDebug<T>
    where T : IClear, new()
    {
        protected static int nNewCount = 0;
        protected static TBetterList<T> _FreeList = new TBetterList<T>();

        public static T AutoCreate()
        {
            T pTarget;
            if (_FreeList.Count > 0)
            {
                pTarget = _FreeList[0];
                UnityEngine.Debug.LogWarning("devModi: TPoolClass:AutoCreate: Pre Count=" + _FreeList.Count + "/" + nNewCount + ";type = " + pTarget.GetType().Name);
                _FreeList.RemoveAt(0);
            }
            else
            {
                nNewCount++;
                T pNull = default(T);
                if (pNull == null)
                {
                    pTarget = Activator.CreateInstance<T>();
                }
                else
                {
                    pTarget = pNull;
                }
            }

            return pTarget;
        }

        public static void Recycle(T pNode)
        {
            if (pNode != null)
            {
                pNode.Clear();
                _FreeList.Add(pNode);
                UnityEngine.Debug.LogWarning("devModi: TPoolClass:Recycle: Post Count=" + _FreeList.Count + "/" + nNewCount + ";type = " + pNode.GetType().Name);
            }
        }

        public static void CheckRecycle(T pNode, bool bTest)
        {
            if (pNode != null)
            {
            }
        }


        public static void RecycleArray(T[] arr)
        {
            if (arr != null)
            {
#if UNITY_EDITOR 
                UnityEngine.Debug.LogWarning("devModi: TPoolClass:RecycleArray: Pre Count=" + _FreeList.Count + ";type = " + arr.GetType() + ";num = " + arr.Length);
#endif
                for (int i = 0; i < arr.Length; ++i)
                {
                    if (arr[i] != null)
                    {
                        TPoolClassDebug<T>.Recycle(arr[i]);
                    }
                }

                //清除数组
                System.Array.Clear(arr, 0, arr.Length);
            }
        }

        public static void RecycleList(List<T> ls)
        {
#if UNITY_EDITOR 
            UnityEngine.Debug.LogWarning("devModi: TPoolClass:RecycleList: Count=" + _FreeList.Count + ";type = " + ls.GetType() + ";num = " + ls.Count);
#endif
            while (ls.Count > 0)
            {
                TPoolClassDebug<T>.Recycle(ls[0]);
                ls.RemoveAt(0);
            }
        }

        public static int GetFreeCount()
        {
            return _FreeList.Count;
        }



    }



}
