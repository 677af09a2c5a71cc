/*
 * Wraps a battle object spawned for a unit as a Charactor with its own data type, tracking the
 * owning unit, the path length travelled and a Normal or Dead state. The scene calls OnAddToSecne
 * and OnRemoveFromScene to switch it on and off. Update adds movement each frame, and Reset clears
 * the object for reuse.
 */
using UnityEngine;
using evvaRa.Charactor.ConcreteCharactor.AICharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.Project.Assets.Scripts.AIObject
{
    /// <summary>
    /// An object a unit puts in the battle (a missile, a ward, a trap): its data, the unit it
    /// belongs to, how far it has moved and whether it still stands.
    /// </summary>
    public class AICharactor : galvaTra.Charactor.Charactor
    {
        public int AIIntanceID;
        public float MoveDistance = 0f;
        public EAIObjectState State = EAIObjectState.Normal;

        private DynamicCharactor m_Context = null;
        private Vector3 m_LastPos = Vector3.zero;

        public AICharactor(AICharactorData data, GameObject go, int instanceID, DynamicCharactor context)
            : base(data, go)
        {
            AIIntanceID = instanceID;
            // Both ids hold the same value.
            InstanceID = instanceID;
            m_Context = context;
            if (go != null)
                m_LastPos = go.transform.position;
        }

        public new AICharactorData staticData
        {
            // Null when the data isn't an AICharactorData.
            get { return m_staticData as AICharactorData; }
        }

        /// <summary>
        /// The unit the object belongs to.
        /// </summary>
        public DynamicCharactor GetContext()
        {
            return m_Context;
        }

        public override void Update(float fTime, float fElapseTime)
        {
            base.Update(fTime, fElapseTime);
            if (transform != null)
            {
                // Adds path length, not displacement: moving 3 units out and 3 back makes 6.
                MoveDistance += Vector3.Distance(m_LastPos, transform.position);
                m_LastPos = transform.position;
            }
        }

        public override void FixUpdate(float fTime, float fElapseTime)
        {
            UpdateMove(fElapseTime);
        }

        public override bool OnAddToSecne(object[] paramters)
        {
            Enable = true;
            State = EAIObjectState.Normal;
            return true;
        }

        public override void OnRemoveFromScene(object[] paramters)
        {
            Enable = false;
            State = EAIObjectState.Dead;
        }

        public override int CompareTo(object obj)
        {
            AICharactor other = obj as AICharactor;
            // Orders by AIIntanceID; anything that isn't an AICharactor returns 1.
            return other == null ? 1 : AIIntanceID.CompareTo(other.AIIntanceID);
        }

        public override void Reset()
        {
            MoveDistance = 0f;
            State = EAIObjectState.Normal;
            m_Context = null;
        }
    }
}
