using System.Collections.Generic;
using UnityEngine.Events;

namespace selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic
{
    /// <summary>
    /// Watches the battle scores of one hero (kills, deaths, assists…). InitScore hands the current
    /// value at once and every later change; the battle side reports changes through SetScore.
    /// ClearAll drops this listener's callbacks (panels call it when they stop showing the hero).
    /// </summary>
    public class HeroScoreListener
    {
        private static readonly Dictionary<int, Dictionary<ScoreType, int>> s_scores = new Dictionary<int, Dictionary<ScoreType, int>>();
        private static readonly List<HeroScoreListener> s_listeners = new List<HeroScoreListener>();

        public readonly int HeroInstanceID;
        private readonly Dictionary<ScoreType, UnityAction<int>> m_callbacks = new Dictionary<ScoreType, UnityAction<int>>();

        private HeroScoreListener(int heroInstanceID)
        {
            HeroInstanceID = heroInstanceID;
        }

        /// <summary>A listener of the hero, or null for no hero (an id of 0 or below).</summary>
        public static HeroScoreListener Create(int heroInstanceID)
        {
            if (heroInstanceID <= 0)
                return null;
            HeroScoreListener listener = new HeroScoreListener(heroInstanceID);
            s_listeners.Add(listener);
            return listener;
        }

        public static int GetScore(int heroInstanceID, ScoreType type)
        {
            Dictionary<ScoreType, int> scores;
            int value;
            return s_scores.TryGetValue(heroInstanceID, out scores) && scores.TryGetValue(type, out value) ? value : 0;
        }

        /// <summary>The battle reports a hero's score; the hero's listeners hear it.</summary>
        public static void SetScore(int heroInstanceID, ScoreType type, int value)
        {
            Dictionary<ScoreType, int> scores;
            if (!s_scores.TryGetValue(heroInstanceID, out scores))
            {
                scores = new Dictionary<ScoreType, int>();
                s_scores.Add(heroInstanceID, scores);
            }
            int old;
            if (scores.TryGetValue(type, out old) && old == value)
                return;
            scores[type] = value;
            foreach (HeroScoreListener listener in s_listeners.ToArray())
            {
                if (listener.HeroInstanceID == heroInstanceID)
                    listener._Raise(type, value);
            }
        }

        /// <summary>Scores of a finished battle are forgotten.</summary>
        public static void ResetScores()
        {
            s_scores.Clear();
        }

        public void InitScore(ScoreType type, UnityAction<int> callback)
        {
            if (callback == null)
                return;
            UnityAction<int> cur;
            m_callbacks.TryGetValue(type, out cur);
            m_callbacks[type] = cur + callback;
            callback(GetScore(HeroInstanceID, type));
        }

        public void ClearAll()
        {
            m_callbacks.Clear();
            s_listeners.Remove(this);
        }

        private void _Raise(ScoreType type, int value)
        {
            UnityAction<int> callback;
            if (m_callbacks.TryGetValue(type, out callback) && callback != null)
                callback(value);
        }
    }
}
