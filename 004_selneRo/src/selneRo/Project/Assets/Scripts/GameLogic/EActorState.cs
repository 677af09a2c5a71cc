using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic
{
    /// <summary>
    /// Unit states the battle buttons read through DynamicCharactor.GetState. A hero in the
    /// locked-target state may switch its target: the EACTORDATA state for changing target.
    /// </summary>
    public enum EActorState
    {
        ACTORSTATE_LOCKEDTARGET = CharactorDataDefine.EACTORDATA.STATE_CAN_CHANGE_TARGET,
    }
}
