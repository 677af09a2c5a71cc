/*
 * Shows a player head-frame award as a frame texture with an optional effect object, drawn through
 * ShapeFrameDisplay. Awake copies the texture and effect root from an XDataAwardUserFrame3D on the
 * same object. Init packs them into one ShapeFrameDisplay.Param, which ShowItemInfo and the
 * type-filtered SetScale both hand to ShapeFrameDisplay. The plain SetScale scales only the
 * effect's particles.
 */
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;
using selneRo.Project.UIScript;

/// <summary>
/// 
/// 
/// 类描述:用户头像框,采用模型显示
/// 创建时间: 2015/3/8 20:39:45
/// </summary>
/// 
public class AwardUserFrame3D : BaseAward
{
    private UITexture mIconTex;
    private UnityEngine.GameObject mEffectObj;
    private selneRo.Project.UIScript.ShapeFrameDisplay.Param mShapeFrameParam;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardUserFrame3D pXData = this.GetComponent<XDataAwardUserFrame3D>();
        if (null != pXData)
        {
            this.enabled = pXData.enabled;
            mIconTex = pXData.icon;
            mEffectObj = pXData.effect;
        }
        // Init runs even when the data component is missing, so the param then carries null
        // texture and effect references.
        Init();
    }

    private void Init()
    {
        mShapeFrameParam = new selneRo.Project.UIScript.ShapeFrameDisplay.Param();
        mShapeFrameParam.texHeadFrame = mIconTex;
        mShapeFrameParam.objEffectRoot = mEffectObj;
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        base.ShowItemInfo(itemId, itemCount);
        // The frame is drawn only for a positive id that BattlePropManager knows; otherwise only
        // the base behaviour runs and the frame stays as it was.
        if (itemId > 0)
        {
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if (prop != null)
            {
                selneRo.Project.UIScript.ShapeFrameDisplay.ShowFrameInfo(mShapeFrameParam, itemId);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
    }

    //type解决 传递给页面的缩放比被共用的问题
    public override void SetScale(AwardItemType type, UnityEngine.Vector3 scale)
    {
        if (mType != type)
        {
            return;
        }

        selneRo.Project.UIScript.ShapeFrameDisplay.SetFrameScale(mShapeFrameParam, scale);
    }

    public override void SetScale(UnityEngine.Vector3 scale)
    {
        // Without an effect root, or without a ParticleScaler on it, this overload changes
        // nothing.
        if (mShapeFrameParam.objEffectRoot != null)
        {
            UnityEngine.GameObject pEffectObj = mShapeFrameParam.objEffectRoot;
            ParticleScaler _ps = pEffectObj.GetComponent<ParticleScaler>();
            if (_ps != null)
            {
                // Only the x component is used, as a uniform ratio: a scale of (1.5, 2, 1) gives
                // particleScale 1.5 and, when alsoScaleGameobject is set, a local scale of (1.5,
                // 1.5, 1.5).
                float fScaleRatio = scale.x;
                _ps.particleScale = fScaleRatio;
                _ps.ReSet();
                if (_ps.alsoScaleGameobject)
                {
                    UnityEngine.Transform t = mShapeFrameParam.objEffectRoot.transform;
                    t.localScale = new UnityEngine.Vector3(fScaleRatio, fScaleRatio, fScaleRatio);
                }
            }
        }
    }
}
