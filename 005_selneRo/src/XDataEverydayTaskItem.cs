/*
 * One row of the everyday task list, with audio IDs, labels and state objects; bound to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataEverydayTaskItem : MonoBehaviour
{
    /// <summary>
    /// These four audio fields are plain integers that Unity serializes, so their values come from
    /// the scene or prefab.
    /// </summary>
    public int defaultAudio;    //默认语音
    public int jumpModeAudio;    //跳转模式语音
    public int jumpFusionAudio;    //跳转融合语音
    public int jumpStoreAudio;    //跳转商店语音

    public UILabel title;
    public UILabel lbAwardScore;

    public GameObject objState;
    public UILabel mStateLabel;     //任务状态

    public GameObject got;
    public GameObject go;

    private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
