/*
 * Runs one Lua function through a stack-style interface. GetGlobal selects a function by name and
 * each Push method adds an argument. Call, or the first ToX read, then runs the function once and
 * keeps its results, which the ToX methods read by a 1-based index and turn into fallback defaults
 * when a result is missing. Pop clears the stored function, arguments and results, so the usual
 * order is GetGlobal, Push…, Call or ToX, Pop. The four private fields carry this state between
 * calls.
 */
using System;
using UnityEngine;

namespace cybeZo.Unilua
{
    public class selneRoLuaMgr : LuaInterface.LuaState
    {
        /// <summary>
        /// The selected function; resetData releases it.
        /// </summary>
        private LuaInterface.LuaFunction m_curLuaFun = null;
        /// <summary>
        /// The arguments pushed so far, created on the first push.
        /// </summary>
        private System.Collections.Generic.List<object> m_curSet = null;
        /// <summary>
        /// The results of the last call, or the global's value when GetGlobal could not fetch a
        /// function.
        /// </summary>
        private object[] m_curRet = null;
        /// <summary>
        /// Set by the first call so that later reads reuse m_curRet instead of calling the function
        /// again.
        /// </summary>
        private bool m_bCalled = false;

        public selneRoLuaMgr()
            : base()
        {
        }

        /// <summary>
        /// Does nothing if no function is selected or if it already ran since the last reset.
        /// </summary>
        private void callFun(object[] param)
        {
            if (this.m_curLuaFun == null)
            {
                return;
            }
            if (this.m_bCalled)
            {
                return;
            }
            m_bCalled = true;
            if (param != null)
            {
                this.m_curRet = this.m_curLuaFun.Call(param);
            }
            else
            {
                this.m_curRet = this.m_curLuaFun.Call();
            }
        }

        private void resetData()
        {
            this.m_curRet = null;
            this.m_curSet = null;
            if (this.m_curLuaFun != null)
            {
                this.m_curLuaFun.Release();
            }

            this.m_curLuaFun = null;
            this.m_bCalled = false;
        }

        /// <summary>
        /// Clears the previous state first. If GetFunction throws, m_curLuaFun stays null, so
        /// callFun never runs and ToX(1) returns the global's value stored here.
        /// </summary>
        public void GetGlobal(string funName)
        {
            try
            {
                resetData();
                this.m_curLuaFun = this.GetFunction(funName);
            }
            catch (Exception e)
            {
                this.m_curRet = new object[1];
                this.m_curRet[0] = this[funName];
            }

        }

        /// <summary>
        /// Runs the function with the pushed arguments on the first read. For a function returning
        /// (5, "a"), ToInteger(1) gives 5, ToString(2) gives "a", and ToString(3) logs an error and
        /// gives "".
        /// </summary>
        private object getRetValue(int index)
        {
            if (index <= 0)
            {
                UnityEngine.Debug.LogError("lua getRetValue error: index must >= 1");
                return null;
            }
            object[] param = null;
            if (this.m_curSet != null)
            {
                param = this.m_curSet.ToArray();
            }
            this.callFun(param);

            if (this.m_curRet != null && this.m_curRet.Length >= index)
            {
                return this.m_curRet[index - 1];
            }
            UnityEngine.Debug.LogError("lua getRetValue error: lua return arr length < " + index);
            return null;
        }

        public string ToString(int index)
        {
            var temp = this.getRetValue(index);
            if (temp == null)
            {
                return "";
            }
            return temp.ToString();
        }

        /// <summary>
        /// Returns -1 both when the result is missing and when it cannot be converted.
        /// </summary>
        public int ToInteger(int index)
        {
            var temp = this.getRetValue(index);
            if (temp != null)
            {
                try
                {
                    return Convert.ToInt32(temp);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Lua return value can't convert to int");
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts through double and narrows to float, returning 0 when the result is missing or
        /// cannot be converted.
        /// </summary>
        public float ToNumber(int index)
        {
            var temp = this.getRetValue(index);
            if (temp != null)
            {
                try
                {
                    return (float) Convert.ToDouble(temp);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Lua return value can't convert to float");
                    return 0f;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Uses Convert.ToBoolean, so a nonzero number gives true and a string must read "True" or
        /// "False".
        /// </summary>
        public bool ToBoolean(int index)
        {
            var temp = this.getRetValue(index);
            if (temp != null)
            {
                try
                {
                    return Convert.ToBoolean(temp);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Lua return value can't convert to bool");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// After a call, the value is still added but never passed, since callFun runs only once
        /// until the next reset.
        /// </summary>
        private void pushValue(object value)
        {
            if (this.m_bCalled)
            {
                UnityEngine.Debug.LogError("lua already called func, please pop or reget func");
            }
            if (this.m_curSet == null)
            {
                this.m_curSet = new System.Collections.Generic.List<object>();
            }
            this.m_curSet.Add(value);
        }

        /// <summary>
        /// Pushes each element in order, as separate arguments.
        /// </summary>
        public void PushParam(object[] paramArr)
        {
            foreach (var temp in paramArr)
            {
                pushValue(temp);
            }
        }

        public void PushInteger(int value)
        {
            pushValue(value);
        }

        public void PushNumber(float value)
        {
            pushValue(value);
        }
        
        public void PushString(string value)
        {
            pushValue(value);
        }
        
        public void PushBoolean(bool value)
        {
            pushValue(value);
        }
        
        /// <summary>
        /// Runs the function without reading a result, so later ToX reads reuse its results.
        /// </summary>
        public void Call()
        {
            object[] param = null;
            if (this.m_curSet != null)
            {
                param = this.m_curSet.ToArray();
            }
            this.callFun(param);
        }

        /// <summary>
        /// The index is not used; the whole call state is reset.
        /// </summary>
        public void Pop(int index)
        {
            resetData();
        }
    }
}
