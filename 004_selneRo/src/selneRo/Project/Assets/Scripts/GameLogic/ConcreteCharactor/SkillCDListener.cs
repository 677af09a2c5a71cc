/*
 * Subscribes the callback to the model's CurrCDTime when built and removes it on Dispose, so the
 * callback hears cooldown updates only while the listener is alive.
 */
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Passes one hero skill's cooldown (left, total) to a callback until disposed.
    /// </summary>
    public class SkillCDListener : System.IDisposable
    {
        private DynamicCharactor m_Actor;
        private HeroSkillModel m_Model;
        private UnityAction<float, float> m_Callback;

        public SkillCDListener(DynamicCharactor actor, HeroSkillModel model, UnityAction<float, float> callback)
        {
            m_Actor = actor;
            m_Model = model;
            m_Callback = callback;
            // With a null model or callback nothing is subscribed, and Dispose then removes
            // nothing.
            if (m_Model != null && m_Callback != null)
                m_Model.CurrCDTime.AddListener(m_Callback);
        }

        public void Dispose()
        {
            if (m_Model != null && m_Callback != null)
                m_Model.CurrCDTime.RemoveListener(m_Callback);
            // Nulled so that a second Dispose skips the removal.
            m_Model = null;
            m_Actor = null;
            m_Callback = null;
        }
    }
}
