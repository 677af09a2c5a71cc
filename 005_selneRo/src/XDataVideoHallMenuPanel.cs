/*
 * Holds lists of menu buttons, their on flags, their off flags and their child panels, along with
 * a button grid, a child-panel root, a back button and a background, all set in the Inspector.
 * Awake binds the GameObject to CodeUpdateManager by type name.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataVideoHallMenuPanel : MonoBehaviour
{
    public List<GameObject> obj_VideoHallMenuButton;

    public List<GameObject> obj_VideoHallMenuButtonOnFlag;

    public List<GameObject> obj_VideoHallMenuButtonOffFlag;

    public List<GameObject> obj_VideoHallChildPanel;

    public UIGrid grid_VideoHallMenuButtonRoot;

    public GameObject obj_VideoHallChildPanelRoot;

    public GameObject obj_BackButton;

    public GameObject obj_background;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

}
