using System;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// A team's controlled hero changed (PlayerChangeHero, Present_HeroChanged): the team, the new hero and the one before.
    /// </summary>
    public class ActiveActorChangeArgs : EventArgs
    {
        public int TeamID;
        public int ActorInstID;
        public int LastInstID;
    }
}
