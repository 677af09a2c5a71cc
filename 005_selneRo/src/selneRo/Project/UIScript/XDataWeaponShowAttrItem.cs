/*
 * Holds buff and debuff roots with name, value, added-value and debuff labels, and binds its
 * GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
public class XDataWeaponShowAttrItem : MonoBehaviour
{
	public GameObject objBuffRoot;
	public GameObject objDebuffRoot;
	public UILabel lbAttrName;
	public UILabel lbAttrValue;
	public UILabel lbAddValue;
	
	public UILabel lbDebuffLabel; //不能改造标识
	public UILabel lbDebuffSubLabel; //副标
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
}
}
