using UnityEngine;

/// <summary>
/// Holds an arrow panel and a collider object, and binds to CodeUpdateManager by type name on
/// Awake.
/// </summary>
public class XDataBattleTeachTPPanel : MonoBehaviour 
{
	public GameObject objArrowPanel;

	public GameObject objBoxCollider;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
