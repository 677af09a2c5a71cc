/*
 * Update check outcomes numbered from 1, so the value 0 names no outcome.
 */
namespace selneRo.Project.Assets.Scripts.DataManager
{
    /* 升级状态 */
    public enum UPDATE_TYPE
    {
        UPDATE_TYPE_NONE = 1,//=========无需升级=========
        UPDATE_TYPE_HAS = 2,    //=========有升级=========
        UPDATE_TYPE_FORCE = 3,  //=========强制升级=========
    }   
}
