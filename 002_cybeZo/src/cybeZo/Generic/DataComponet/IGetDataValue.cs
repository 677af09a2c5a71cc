/*
 * Data value contract that yields ints from a base and a current T, with add and remove change
 * listeners.
 */
using cybeZo;

namespace cybeZo.Generic.DataComponet
{
    public interface IGetDataValue<T>
    {
        int GetValue(T iBaseValue, T curValue);

        int GetBaseValue();

        int GetValueType();

        void AddDataChangeListener(UnityEngine.Events.UnityAction<T, T> fun);
        void RemoveDataChangeListener(UnityEngine.Events.UnityAction<T, T> fun);
    }
}
