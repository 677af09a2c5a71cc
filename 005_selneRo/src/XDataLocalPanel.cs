/*
 * Holds animation names as plain strings next to the Animation components they go with, plus room
 * list objects, create and return buttons and a room scroll view. Awake binds the GameObject to
 * CodeUpdateManager by runtime type name.
 */
using UnityEngine;
using selneRo;

public class XDataLocalPanel : XDataNGUIBasePanel
{

    public string AnimSearchName;
    public string MoveUpName1;
    public string MoveUpName2;
    /// <summary>
    /// RowAnimations and AddAnimationNames are two separate arrays.
    /// </summary>
    public UnityEngine.Animation[] RowAnimations;
    public string[] AddAnimationNames;

    // Search Label 
    public UnityEngine.Animation SearchLabelAnimation;
    public GameObject[] RoomList;
    public GameObject CreateRoom;
    public GameObject ReturnBtn;

    public UIScrollView RoomScrollView;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
    void Start()
    {

    }
}
