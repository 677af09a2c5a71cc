namespace cybeZo
{
    public delegate int TCalulatorI1(int arg0);

    public delegate int TCalulatorI2(int arg0, int arg1);

    public delegate int TCalulatorI3(int arg0, int arg1, int arg2);


    public delegate void NotifyHandlerString(string text);

    /// <summary>
    /// Returns long so that large memory figures do not overflow an int.
    /// </summary>
    public delegate long Delegate_PssMem();

    /// <summary>
    /// AB_MAX gives the number of bundle kinds, so any new kind must be added before it.
    /// </summary>
    public enum AB_e
    {
        /// <summary>
        /// shader
        /// </summary>
        AB_shader,
        /// <summary>
        /// 行为树组件--property
        /// </summary>
        AB_behaviour,
        /// <summary>
        /// 各种数据词典--property
        /// </summary>
        AB_configs,
        /// <summary>
        /// lua程序
        /// </summary>
        AB_LuaRoot,
        /// <summary>
        /// UI文件--property
        /// </summary>
        AB_UI,
        /// <summary>
        /// 多语言文件
        /// </summary>
        AB_UI_Lan,
        /// <summary>
        /// AB包数量
        /// </summary>
        AB_MAX,
    };
}
