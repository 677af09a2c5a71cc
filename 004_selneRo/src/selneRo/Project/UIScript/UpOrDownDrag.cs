/*
 * Classifies a touch drag on a button as up, down or neither, for callers that read LastDrag.
 * OnDragStart resets the state, OnDrag records each large enough vertical move, and OnDragOut
 * cancels the gesture.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.UIScript
{
    public class UpOrDownDrag
    {
        public enum DragType
        {
            None,
            DragUp,
            DragDown
        }

        private DragType mLastDrag;
        public DragType LastDrag
        {
            get { return mLastDrag; }
        }
        private bool mInvalidDrag;
        private GameObject mMainButton;

        public UpOrDownDrag(GameObject dragButton)
        {
            mMainButton = dragButton;
        }

        public void OnDrag(Vector2 delta)
        {
            if (mInvalidDrag)
            {
                return;
            }
            // Only a vertical delta beyond 10 units in a single event changes the result, and the
            // latest such event wins; for example, 12 sets DragUp and a later 5 keeps it.
            if (delta.y > 10)
            {
                mLastDrag = DragType.DragUp;
            }
            else if (delta.y < -10)
            {
                mLastDrag = DragType.DragDown;
            }
        }

        public void OnDragStart()
        {
            mLastDrag = DragType.None;
            mInvalidDrag = false;
        }
        public void OnDragOut()
        {
            // Once the touch is over another object, the drag stays invalid and ignores further
            // movement until the next OnDragStart.
            if (mMainButton != null && UICamera.currentTouch.current != mMainButton)
            {
                mInvalidDrag = true;
                mLastDrag = DragType.None;
            }
        }
    }

}
