using UnityEngine;

/// <summary>
/// Holds the target and cameras for positioning an HP bar; registers on Awake.
/// </summary>
public class XDataHPFollowTarget : MonoBehaviour
{
    /// <summary>
    /// The target this object follows.
    /// </summary>

    public Transform target;

    /// <summary>
    /// The game camera used to calculate the world position of the target.
    /// </summary>

    public Camera gameCamera;

    /// <summary>
    /// The UI camera used to calculate where to place the object in the UI layer.
    /// </summary>

    public Camera uiCamera;

    /// <summary>
    /// Whether the children are hidden, and the position no longer updated, while the target is out of the game camera's view.
    /// </summary>

    public bool disableIfInvisible;
    // Use this for initialization
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
    }
}
