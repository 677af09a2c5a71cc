/*
 * Holds one hero icon texture; Awake binds it and Start has no body.
 */
using UnityEngine;

public class XDataHonorHeroItem : MonoBehaviour
{
    public UITexture HeroIcon;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

    void Start()
    {
    }
}
