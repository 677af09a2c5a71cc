using System;
using System.Collections.Generic;
namespace cybeZo
{
    public class TRefPoolClass<T> : TPoolClass<T>
    where T : IRefCount, IClear, new()
    {
        new public static T AutoCreate()
        {
            T pTarget;
            if (_FreeList.Count > 0)
            {
                pTarget = _FreeList.Pop();
            }
            else
            {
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

            //标明占用
            pTarget.AddRef();

            return pTarget;
        }


    }


    public class TPoolClassWar<T> : TPoolClass<T>
    where T : IRecycle, IClear, new()
    {
    }


    public class TPoolClassNull<T>
        where T : IClear, new()
    {
        private static List<T> _FreeList = new List<T>();

        public static T AutoCreate()
        {
            T pTarget;
            if (_FreeList.Count > 0)
            {
                pTarget = _FreeList[0];
                UnityEngine.Debug.LogWarning("TPoolClassNull:AutoCreate: Pre Count=" + _FreeList.Count + ";type = " + pTarget.GetType());
                _FreeList.RemoveAt(0);
            }
            else
            {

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
                UnityEngine.Debug.LogWarning("TPoolClassNull:Recycle: Post Count=" + _FreeList.Count + ";type = " + pNode.GetType());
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
                UnityEngine.Debug.LogWarning("TPoolClass:RecycleArray: Pre Count=" + _FreeList.Count + ";type = " + arr.GetType() + ";num = " + arr.Length);
#endif
                for (int i = 0; i < arr.Length; ++i)
                {
                    if (arr[i] != null)
                    {
                        TPoolClassNull<T>.Recycle(arr[i]);
                    }
                }

                //清除数组
                System.Array.Clear(arr, 0, arr.Length);
            }
        }

        public static void RecycleList(List<T> ls)
        {
#if UNITY_EDITOR 
            UnityEngine.Debug.LogWarning("TPoolClass:RecycleList: Count=" + _FreeList.Count + ";type = " + ls.GetType() + ";num = " + ls.Count);
#endif
            while (ls.Count > 0)
            {
                TPoolClassNull<T>.Recycle(ls[0]);
                ls.RemoveAt(0);
            }
        }

        public static int GetFreeCount()
        {
            return _FreeList.Count;
        }



    }



}
