/*
 * Holds Transform references for the map, two each of roles, towers, gods, homes and chests, plus
 * a single chest and a select target, and registers its class name on Awake.
 */
using UnityEngine;
public class XDataSmallMapScript : MonoBehaviour {
    public Transform Map;
    public Transform role1;
    public Transform role2;
    public Transform tower1;
    public Transform tower2;
    public Transform God1;
    public Transform God2;
    public Transform Home1;
    public Transform Home2;
    public Transform Chest1;
    public Transform Chest2;
    public Transform Chest;
    public Transform SelectTarget;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start () {
       
	}
}
