/*
 * Holds the skill level-up buttons and registers on Awake.
 */
using UnityEngine;

public class XDataBvSkillLevelUp : MonoBehaviour {
 
    /// <summary>
    /// The const MaxSkillNum sizes this default array to 3 slots.
    /// </summary>
    public GameObject [] levelUpButtons = new GameObject[MaxSkillNum];
    private const int MaxSkillNum = 3;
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
