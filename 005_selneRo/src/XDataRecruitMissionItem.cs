/*
 * One recruit mission row: four int audio fields (default, and jump to mode, fusion or store),
 * title and award labels, award positions, got, canGet and go objects, and a progress slider.
 * Bound on Awake.
 */
using UnityEngine;

public class XDataRecruitMissionItem : MonoBehaviour
{
	public int defaultAudio;

	public int jumpModeAudio;

	public int jumpFusionAudio;

	public int jumpStoreAudio;

	public UILabel title;

	public UILabel awardDes;

	public Transform[] awardsPos;

	public GameObject got;

	public GameObject canGet;

	public GameObject go;

	public UISlider sdProgressBar;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
