/*
 * Holds the sprite for a disabled-skill mask. Awake copies the icon and the enabled flag from
 * XDataDisableSkillMask, and UpdateIcon ignores empty names.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class DisableSkillMask : MonoBehaviour
	{	
		public UISprite skillIcon;
		
		void  UpdateIcon (string sprName) {
			if(string.IsNullOrEmpty (sprName))
				return;
			if(null != skillIcon)
			{
				skillIcon.spriteName = sprName;
			}
		}
		// Use this for initialization
		void Awake () {

			XDataDisableSkillMask pHelper = GetComponent<XDataDisableSkillMask>();
			if (null != pHelper)
			{
				enabled = pHelper.enabled;
				skillIcon = pHelper.skillIcon;
			}
		}

	}
	
}
