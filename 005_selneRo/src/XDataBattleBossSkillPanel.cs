/*
 * Holds boss skill button objects, a sphere collider and a speed that defaults to 1000 unless the
 * Inspector overrides it.
 */
using UnityEngine;

public class XDataBattleBossSkillPanel : MonoBehaviour {
	public GameObject mAttackSkill;
	public GameObject mEffect;
	public GameObject mPos;
	public GameObject mbuttonEffect;
	public SphereCollider	buttonCollider;
	
	public float mSpeed = 1000;
    void Awake()
    {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
