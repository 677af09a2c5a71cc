/*
 * Holds one skill button object and binds by type name.
 */
using UnityEngine;

public class XDataSkillButtonShow : MonoBehaviour
{
	public GameObject objSkillButton;

	void Awake()
	{
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
