/*
 * Subscribes to the unit's mEnableRenderer when built and sets every renderer under the unit's
 * GameObject to that value, both at once and on each change. Dispose unsubscribes.
 */
using System;
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.SightController
{
    /// <summary>
    /// A unit's controller for its renderers: they follow the unit's mEnableRenderer, so a unit
    /// out of the player's sight is not drawn.
    /// </summary>
    public class CharactorRendererController : IDisposable
    {
        private DynamicCharactor m_Actor;

        public CharactorRendererController(DynamicCharactor actor)
        {
            m_Actor = actor;
            m_Actor.mEnableRenderer.AddListener(_OnEnableRendererChange);
            // Applied once up front, so the renderers match the current value before any change
            // arrives.
            _Apply(m_Actor.mEnableRenderer.Value);
        }

        private void _OnEnableRendererChange(bool cur, bool last)
        {
            _Apply(cur);
        }

        private void _Apply(bool enable)
        {
            if (m_Actor == null || m_Actor.gameObject == null)
                return;
            // includeInactive is true, so renderers on inactive children are set too and are
            // already right when those children are activated. Renderers added later wait for the
            // next change.
            Renderer[] renderers = m_Actor.gameObject.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = enable;
            }
        }

        public void Dispose()
        {
            if (m_Actor != null)
            {
                m_Actor.mEnableRenderer.RemoveListener(_OnEnableRendererChange);
                m_Actor = null;
            }
        }
    }
}
