/*
 * Gives one shared, reused event-argument instance for each type T, created once in the static
 * constructor.
 */
using System;

namespace cybeZo
{
    /// <summary>
    /// 使用实例的事件参数
    /// </summary>
    public class TEventArgs<T> : EventArgs where T : IClear, new()
    {
        private static T _Instance;

        static TEventArgs()
        {
            T pNull = default(T);

            if (pNull == null)
            {
                _Instance = Activator.CreateInstance<T>();
            }
            else
            {
                _Instance = pNull;
            }
        }

        /// <summary>
        /// Each call clears and returns that same object, so any reference kept from an earlier
        /// call sees the reset.
        /// </summary>
        public static T AutoCreate()
        {
            _Instance.Clear();
            return _Instance;
        }
    }
}
