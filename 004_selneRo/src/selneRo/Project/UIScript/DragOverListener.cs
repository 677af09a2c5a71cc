/*
 * Forwards drag-over and drag-out events on this object to another object by calling the
 * configured method names on it. Awake can overwrite that configuration with values from an
 * XDataDragOverListener on the same object.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class DragOverListener : MonoBehaviour {
		public GameObject dragOverEventTarget;
		public string dragOverFunc;
		public string dragOutFunc;
		
		void OnDragOver()
		{
			// An empty name turns that direction off.
			if (string.IsNullOrEmpty (dragOverFunc))
				return;
			
			if(dragOverEventTarget)
			{
				// With DontRequireReceiver, a target that has no such method is ignored without an
				// error.
				dragOverEventTarget.SendMessage(dragOverFunc, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		void OnDragOut()
		{
			if (string.IsNullOrEmpty (dragOutFunc))
				return;
			
			if(dragOverEventTarget)
			{
				dragOverEventTarget.SendMessage(dragOutFunc, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		void Awake()
		{
			XDataDragOverListener extraData = this.GetComponent<XDataDragOverListener>();
			if (extraData != null)
			{
				this.enabled = extraData.enabled;
				
				this.dragOverEventTarget = extraData.dragOverEventTarget;
				this.dragOverFunc = extraData.dragOverFunc;
				this.dragOutFunc = extraData.dragOutFunc;
			}
		}
	}
}
