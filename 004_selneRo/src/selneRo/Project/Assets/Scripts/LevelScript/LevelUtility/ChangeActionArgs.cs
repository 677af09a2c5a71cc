using System;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// An action change asked of a unit (ON_ACTOR_ACTIONCHANGE): the new action, who asked, which
    /// input started it and the point it goes to.
    /// </summary>
    public class ChangeActionArgs : EventArgs, IClear
    {
        public int actionStatus;
        public RequestSource source;
        public OperationTypeSource operationt_changesource;
        public Vector3 vDesPos;

        public void Clear()
        {
            actionStatus = 0;
            source = RequestSource.Control;
            operationt_changesource = OperationTypeSource.OPERATIONT_INPUT;
            vDesPos = Vector3.zero;
        }
    }
}
