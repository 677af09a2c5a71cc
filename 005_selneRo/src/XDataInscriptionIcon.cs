/*
 * Inscription icon with icon and frame textures and a background widget; bound in Awake.
 */
using UnityEngine;

public class XDataInscriptionIcon : MonoBehaviour
{
    public UITexture IconTexture;
    public UITexture FrameTexture;
    public UIWidget IconBackground;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

    void Start()
    {
    }
}
