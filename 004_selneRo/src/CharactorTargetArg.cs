using System;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;

/// <summary>
/// A new target for the player's hero and how it was chosen.
/// </summary>
public class CharactorTargetArg : EventArgs
{
    public int TargetInstanceID;
    public TargetType targetType = TargetType.AUTO;
}
