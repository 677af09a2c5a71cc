using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Unit states that enable the common battle buttons, each under its CharactorDataDefine.EACTORDATA key.
    /// </summary>
    public enum ECommonButtonStateType
    {
        COMMONBUTTONSTATE_EQUIPMENT = CharactorDataDefine.EACTORDATA.STATE_SHOP,
    }
}
