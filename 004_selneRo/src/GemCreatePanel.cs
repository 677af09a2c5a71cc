/*
 * Shows a popup describing one battle prop, given its item id. Initialize, run through the base
 * panel, applies the XData enabled flag and binds the labels, textures and OK button by child
 * path. Show(itemId) opens the panel and fills those parts from BattlePropManager. Clicking OK
 * hides the panel.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;

public class GemCreatePanel : NGUIBasePanel
{
    private UILabel mNameLb;
    private UILabel mDescLb;
    private UITexture mIconTex;
    private UITexture mFrameTex;

	protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataGemCreatePanel xdata = GetComponent<XDataGemCreatePanel>();
        if (xdata != null)
        {
            // Only the enabled state is taken from the XData component; when the component is
            // absent the panel keeps its current enabled state.
            this.enabled = xdata.enabled;
        }
    }

    private void InitComponent()
    {
        Transform trans = this.transform;
        // Paths are relative to this panel's transform; Show checks both labels before writing to
        // them, so a missing Name or Desc child is tolerated there.
        mNameLb = UITools.GetUIComponent<UILabel>(trans, "Name");
        mDescLb = UITools.GetUIComponent<UILabel>(trans, "Desc");
        mIconTex = UITools.GetUIComponent<UITexture>(trans, "IconPosition/GemIcon/Texture");
        mFrameTex = UITools.GetUIComponent<UITexture>(trans, "IconPosition/GemIcon/Frame");

        GameObject okObj = UITools.GetUIGameObject(trans, "Button_OK");
        if (okObj)
        {
            // Without a Button_OK child no click handler is attached, and the panel closes only
            // when Hide is called from elsewhere.
            UIEventListener.Get(okObj).onClick = OnClickOK;
        }
    }

    public void Show(int itemId)
    {
        // The panel opens before the lookup, so an unknown itemId still shows it, with whatever
        // name, description and icon the previous Show left.
        base.Show();
        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        if (prop != null)
        {
            if (mNameLb)
            {
                mNameLb.text = prop.Name;
            }
            if (mDescLb)
            {
                mDescLb.text = prop.Description;
            }
            BaseAward.SetGemIcon(mIconTex, prop.Icon);
            // The frame is chosen from both the icon and the prop's SpellLevel, while the icon
            // texture uses the icon alone.
            BaseAward.SetGemFrame(mFrameTex, prop.Icon, prop.SpellLevel);
        }
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    private void OnClickOK(GameObject go)
    {
        Hide();
    }
}
