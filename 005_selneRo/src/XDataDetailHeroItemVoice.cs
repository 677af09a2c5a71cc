/*
 * Holds a PlayerTag value from the level-config namespace together with a voice-on object and a
 * voice-off object. In Awake it passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class XDataDetailHeroItemVoice : MonoBehaviour
{
	public PlayerTag playerTag;
	public GameObject objVoiceOn;
	public GameObject objVoiceOff;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
