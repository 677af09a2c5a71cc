using System;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev
{
    /// <summary>
    /// Goes with UserData's "UPDATE_ITEM" event: the depot item the server changed (0 when the
    /// whole depot was replaced).
    /// </summary>
    public class UpdatePlayerDepotArg : EventArgs
    {
        public int UpdatedItemInstanceID;

        public UpdatePlayerDepotArg(int instanceID)
        {
            UpdatedItemInstanceID = instanceID;
        }
    }
}
