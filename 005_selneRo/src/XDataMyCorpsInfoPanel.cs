/*
 * Own corps info panel: icon, name, team score, level and exp sprites, member count, type, minimum
 * honor, description, point count, corps id, invite button, and bj name and icon; bound in Awake.
 */
using UnityEngine;

public class XDataMyCorpsInfoPanel : XDataNGUIBasePanel
{
    public UITexture icon;
    public UILabel name;
    public UILabel teamScore;
    public UISprite level;
    public UILabel memberNum;
    public UILabel type;
    public UILabel minHonor;
    public UILabel desc;
    public UILabel lab_Point_Count;
    public UISprite exp;
    public UILabel corpsId;
    public UIWidget inviteBtn;
    public UILabel bjName;
    public UITexture bjIcon;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
