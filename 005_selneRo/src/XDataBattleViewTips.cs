/*
 * Holds a HUDText reference and registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleViewTips : MonoBehaviour
{
	public HUDText hudText;
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	void Start () {
	
	}
}
