/*
 * Holds target line objects in five slots by default, and registers its class name on Awake.
 */
using UnityEngine;

public class XDataSkillSelectTargetPanel : MonoBehaviour
{
    public GameObject[] Targetlineobj = new GameObject[5];
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
