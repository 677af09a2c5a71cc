/*
 * Group member slot: name, icon, head frame and frame effect, waiting and ready objects, close
 * button, corps object and icon, and country sprite; bound in Awake.
 */
using UnityEngine;

public class XDataGroupPlayerItem : MonoBehaviour
{

    public UILabel Name;

    public UITexture Icon;

    public UITexture HeadFrame;

    public GameObject objFrameEffect;

    public GameObject objWaitting;

    public GameObject objReady;

    public GameObject BtnClose;

    public GameObject corps;

    public UITexture corpsIcon;

    public UISprite countryIcon;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
