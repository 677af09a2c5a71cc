/*
 * Holds a skill index, a slider control for the cooldown and a stored local scale.
 */
using UnityEngine;

public class XDataBlinkCD : MonoBehaviour {
	public int BlindSkillIndex;
	public selneRo.Project.Assets.Scripts.Utility.XDataSliderControl CDSlider;
	public Vector3 LocalScale;
	// Use this for initialization
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
