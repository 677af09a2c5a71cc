/*
 * A pooled int value component whose result comes from a stored delegate. Instances are taken from
 * TPoolClass and filled by setParam before GetValue is used.
 */
using UnityEngine.Events;
using cybeZo;
using cybeZo.Generic.DataComponet;

namespace galvaTra.DataComponet
{
    /// <summary>
    /// 数据value组件,通过委托计算int型数值
    /// </summary>
    public class DataValueComponet : TPoolClass<DataValueComponet>, IGetDataValue<int>, IClear
    {
        //value处理委托
        private TCalulatorI3 m_Calulator = null;
        //传入Calulator的参数
        private int m_iCaluate = 0;
        //dataItem的类型
        private int m_iType = 0;

        /// <summary>
        /// Drops only the delegate. The argument and type stay until setParam overwrites them, and
        /// GetValue must not run before that because the delegate is null.
        /// </summary>
        public void Clear()
        {
            m_Calulator = null;
        }

        /// <summary>
        /// 根据委托创建一个数值组件
        /// </summary>
        /// <param name="fun"></param>
        /// <param name="iCalNum"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static DataValueComponet AutoCreate(TCalulatorI3 fun, int iCalNum, int type)
        {
            DataValueComponet pRet = TPoolClass<DataValueComponet>.AutoCreate();
            pRet.setParam(fun, iCalNum, type);
            return pRet;
        }

        public void setParam(TCalulatorI3 fun, int iCalNum, int type)
        {
            m_Calulator = fun;
            m_iCaluate = iCalNum;
            m_iType = type;
        }

        /// <summary>
        /// 通过委托计算数值
        /// </summary>
        /// <param name="iBase"></param>
        /// <param name="iCurValue"></param>
        /// <returns></returns>
        public virtual int GetValue(int iBase, int iCurValue)
        {
            // Passes the stored argument as the third parameter: with iCalNum 5, GetValue(100, 80)
            // calls fun(100, 80, 5).
            return m_Calulator(iBase, iCurValue, m_iCaluate);
        }

        public virtual int GetValueType()
        {
            return m_iType;
        }

        public virtual int GetBaseValue()
        {
            // Always 0. The listener methods below do nothing, so no change events are ever
            // raised.
            return 0;
        }

        public void AddDataChangeListener(UnityAction<int, int> fun)
        {
        }

        public void RemoveDataChangeListener(UnityAction<int, int> fun)
        {
        }
    }
}
