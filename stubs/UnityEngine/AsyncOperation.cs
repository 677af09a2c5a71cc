// Stand-in for the Unity engine (UnityEngine.dll): AsyncOperation and ResourceRequest.
using System;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction, IEngineWaitable
    {
        volatile bool m_IsDone;
        internal float m_Progress;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// Unity calls a handler added after the operation is done right away; here it is only
        /// stored, so it never runs for the requests this stub completes at creation.
        /// </summary>
        public event Action<AsyncOperation> completed;

        bool IEngineWaitable.IsReady { get { return m_IsDone; } }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
            var c = completed;
            if (c != null) c(this);
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
