using System;
using galvaTra.DataComponet;


namespace cybeZo.Generic.DataComponet
{
    public class DataCompentHelper
    {
        static int m_iBaseValue = 0;
        //绝对值 的计算封装  基础值作为改变量 ,var iCalulatValue:Int = 10
        public static int CalulatValueByAdd(int iBaseValue, int iCurrValue, int iCalulatValue)
        {
            return iCalulatValue;
        }
        //基础值百分比 的计算封装,即固定比例的改变量 iCalulatValue=10 表示百分之10
        public static int CalulatBaseValueByBasicRat(int iBaseValue, int iCurrValue, int iCalulatValue)
        {
            // Uses the static value stored by the three-argument CreatDataComponet, not
            // iBaseValue, so the result depends on whichever base was stored last. Example: base
            // 200, value 10 gives 20.
            int iRet = m_iBaseValue * iCalulatValue / 100;
            return iRet;
        }
        //基础值百分比 的计算封装,即固定比例的改变量 iCalulatValue=10 表示百分之10
        public static int CalulatValueByBasicRat(int iBaseValue, int iCurrValue, int iCalulatValue)
        {
            // Integer math truncates: base 55 at 10 gives 550 / 100 = 5. A large base times a
            // large percentage can overflow int.
            int iRet = iBaseValue * iCalulatValue / 100;
            return iRet;
        }

        //当前值百分比  的计算封装 iCalulatValue=10 表示百分之10 
        public static int CaluatValueByCurrRat(int iBaseValue, int iCurrValue, int iCalulatValue)
        {
            // Worked in float, then truncated toward zero: current 55 at 10 gives 5.
            int iRet = (int)(iCurrValue * (iCalulatValue / 100.0f));
            return iRet;
        }

        /// <summary>
        /// 自动创建数值组建 type:1-add 2-basic 3-current
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="iCalulatValue">I calulat value.</param>
        public static DataValueComponet CreatDataComponet(int type, int iCalulatValue)
        {
            if (type == (int)galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.ADD_VALUE)
            {
                // Type values follow MODIFIER_MODIFY_TYPE. Any other type, including NONE, returns
                // null, so callers must check.
                return DataValueComponet.AutoCreate(CalulatValueByAdd, iCalulatValue, 0);
            }
            if (type == (int)galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.BASIC_VALUE_RAT)
            {
                return DataValueComponet.AutoCreate(CalulatValueByBasicRat, iCalulatValue, 1);
            }
            else if (type == (int)galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.CUR_VALUE_RAT)
            {
                return DataValueComponet.AutoCreate(CaluatValueByCurrRat, iCalulatValue, 1);
            }
            return null;
        }

        public static DataValueComponet CreatDataComponet(int type, int iCalulatValue,int iBase)
        {
            // The base is also kept in a static field shared by all callers; the component built
            // here uses its own captured base.
            m_iBaseValue = iBase;
            if (type == (int)galvaTra.DataComponet.AttributeModifierData.MODIFIER_MODIFY_TYPE.BASIC_VALUE_RAT)
            {
                return DataValueComponet.AutoCreate((iBaseValue, iCurrValue, iValue) => iBase * iValue / 100, iCalulatValue, 1);
            }
            return null;
        }
    }
}
