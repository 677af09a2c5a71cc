/*
 * Attack button data with up and down sound IDs, a sphere collider, two animations, a language
 * panel and press-time sprites.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataNormalAttackButton : MonoBehaviour {
		public int UpSound;
		public int DownSound;
		public SphereCollider	buttonCollider;
		
		public Animation anim;
		public Animation mAnimation;
		
		public GameObject objLanguagePanel;
		public UISprite[] spPressTimeCD;


		void Awake()
		{
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
		}
	}

}
