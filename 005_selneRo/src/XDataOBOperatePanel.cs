using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

/// <summary>
/// Spectator control panel with camera, shadow, quit and schedule references. It registers with the
/// code-update manager under its class name.
/// </summary>
public class XDataObOperatePanel : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    // The button switch auto camera or hand.
    public GameObject button_Auto = null;

    // Root to record hero score panel.
    public Transform leftHeroRoot = null;
    public Transform rightHeroRoot = null;

    // Hero panel template.
    public GameObject battleHeroRightPrefab = null;
    public GameObject battleHeroLeftPrefab = null;

    // 阴影的显示与隐藏
    public GameObject button_Shadow = null;

    public GameObject battleQuitButton = null;

    public GameObject QuitMask = null;

    public GameObject ObSchedulePanel = null;
    public GameObject obj_ScheduleOffButton = null;
    public Animation ObSchedulePanelAnimation = null;
}
