/*
 * Keeps Unity tag names as constants so code compares tags without repeating literals.
 */
using UnityEngine;

namespace galvaTra.GloableDefines
{
    /// <summary>
    /// Tags.cs
    /// </summary>
    public static class Tags
    {

        public const string mainCamera = "MainCamera";
		public const string player = "Player";
        public const string alarm = "Alarm";
        public const string siren = "Siren";
		public const string gameController = "GameController";
        public const string mainLight = "MainLight";
        public const string fader = "Fader";
        public const string enemy = "Enemy";
        /// <summary>
        /// The field name differs from the stored text; tags in the scene must match the string
        /// value, not the field name.
        /// </summary>
        public const string spawn = "Respawn";
		public const string level_grass = "LevellGrass";

    }
}
