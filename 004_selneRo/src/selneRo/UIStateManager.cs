using System;
using selneRo.GameLogic.UILogic.UIStateManager;

namespace selneRo
{
    /// <summary>
    /// Interface states shared by several panels: the steps of the many-times gem polish.
    /// </summary>
    public class UIStateManager : cybeZo.TSingleton<UIStateManager>, IDisposable
    {
        public ManyPolishStateController manyPolishCtrl = new ManyPolishStateController();

        public void Dispose()
        {
            manyPolishCtrl = new ManyPolishStateController();
        }
    }
}
