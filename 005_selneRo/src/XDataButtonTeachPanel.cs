using UnityEngine;

/// <summary>
/// Keeps twelve GameObject button references, from playButton to PVPRoomButton, all assigned in the
/// Inspector. On Awake it passes its runtime type name and GameObject to CodeUpdateManager's bind,
/// like the other XData components.
/// </summary>
public class XDataButtonTeachPanel : XDataNGUIBasePanel
{
    public GameObject playButton;
    public GameObject PVEMenuButton;
    public GameObject PVP1v1Button;

    public GameObject PVP2v2Button;
    public GameObject PVP3v3Button;
    public GameObject PVPTianTiMenuButton;
    public GameObject PVP3v3TianTiButton;
    public GameObject PVP5v5TianTiButton;
    public GameObject PVP5v5MenuButton;
	public GameObject PVP5v5Button;
	public GameObject PVP5v5NewButton;
	public GameObject PVPRoomButton;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 	
}
