/*
 * Exposes an Animation, name and time labels and a delay value for a bubble, and binds its
 * GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataActivityBubbleItem : MonoBehaviour
{
	public Animation animation;

    public UILabel name;
    public UILabel time;

    public float delayPlayTime;
	// Use this for initialization
	void Awake () 
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
