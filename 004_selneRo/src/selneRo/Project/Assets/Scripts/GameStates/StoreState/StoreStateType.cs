/*
 * Store tabs; StoreStateManager compares their integer values to detect a change.
 */
namespace selneRo.Project.Assets.Scripts.GameStates.StoreState
{
    /// <summary>Tabs of the prop store.</summary>
    public enum StoreStateType
    {
        STORE_PROP = 0,
        STORE_DIAMOND = 1,
        STORE_POINT = 2,
        STORE_COUPLES = 3,
        STORE_COIN = 4,
    }
}
