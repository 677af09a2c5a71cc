/*
 * Holds an Animation reference and a SoundId, and in Awake binds its game object to
 * CodeUpdateManager by class name.
 */
using UnityEngine;

public class XDataJiDiEffectController : MonoBehaviour
{
	public Animation Anim ;

	public int SoundId;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
    }
}
