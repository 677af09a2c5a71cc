using System.IO;

namespace cybeZo
{
    /// <summary>
    /// <para>控制器接口</para>
    /// <list type="bullet">
    ///     <item>IDispose必须实现</item>
    ///     <item>队列管理器最好带Service结尾。因为规范统一</item>
    ///     <item>控制器没有Do的。会直接符合主循环Update结构</item>
    /// </list>
    /// </summary>
    public interface IController<T> : IDisposable2
    {
        /// <summary>
        /// Context is settable, so a controller can be rebound without creating a new one.
        /// </summary>
        T Context { get; set; }
        /// <summary>
        /// 每帧维护
        /// </summary>
        /// <param name="fElpaseTime">更新用时</param>
        /// <returns></returns>
        int Update(float fElpaseTime);

        /// <summary>
        /// Returns an int like Update, but is driven by the fixed timestep rather than the frame.
        /// </summary>
        int FixedUpdate(float fElpaseTime);

        bool Enable { get; set; }

        void onCVisible(bool bCVisible);

        void Reset();

        /// <summary>
        /// 存档方法
        /// </summary>
        /// <param name="bw"></param>
        void Save(BinaryWriter bw);
        /// <summary>
        /// 加载方法
        /// </summary>
        /// <param name="br"></param>
        bool Load(BinaryReader br);
    }
}
