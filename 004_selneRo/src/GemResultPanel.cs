/*
 * Shows the result of producing one gem. It fills a name, a description and an icon from the item
 * data for the given ID, plays the result animation and sets a title from the inscription system's
 * fixed-gem info. Show registers the panel for the platform back key and starts the fill
 * coroutine. The OK button or Escape runs _OnClickOK, which hides once per showing and then fires
 * OnHideCallback. Hide plays the result animation with its third argument set to false and waits
 * the clip's length before calling the base Hide, so the panel stays up until that animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;

public class GemResultPanel : NGUIBasePanel
{
    public string strResultAnim = "InsResultAnimation";

    private Transform IconPosition;
    private UILabel Name;
    private UILabel Desc;
    private GameObject IconPrefab;

    public UnityAction OnHideCallback;
    /// <summary>
    /// Set by _Init the first time Show runs, so the button handler and the animation reference are
    /// looked up only once.
    /// </summary>
    bool bInit =  false;
    /// <summary>
    /// Guards _OnClickOK so one showing fires OnHideCallback at most once; Show clears it again.
    /// </summary>
    bool bClick = false;

    // Title
    private UILabel mTitleLb;
    public enum ProduceType
    {
        Fusion,
        Polish,
    }
    private ProduceType CurrentProduceType;
    private Animation mAnimation;

    /// <summary>
    /// Fields come from an XData component on the same object when present; without it they stay
    /// null and the null checks in _InitWhenShow skip those widgets.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        XDataGemResultPanel XData = GetComponent<XDataGemResultPanel>();

        if(XData != null)
        {
            this.enabled = XData.enabled;
            IconPosition = XData.IconPosition;
            Name = XData.Name;
            Desc = XData.Desc;
            IconPrefab = XData.IconPrefab;
        }
    }

    public void Show(int newGemID, ProduceType type)
    {
        Show();

        if (!bInit)
        {
            _Init();
        }

        bClick = false;

        CurrentProduceType = type;
        
        // Paired with ResetKeyCheck in Hide; Update reacts to Escape only while this instance ID
        // is registered.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        
        // _Init has already run by this point, so the coroutine's bInit check does not wait a
        // frame.
        StartCoroutine("_InitWhenShow", newGemID);
    }

    void Update()
    {
        // Escape behaves like pressing OK, including the single-click guard.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            _OnClickOK(null);
        }
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);

        // Coroutines cannot start on an inactive object, so an inactive panel only resets the key
        // check. Stopping first keeps repeated Hide calls from running two exit timers.
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("_PlayExitAnimation");
            StartCoroutine("_PlayExitAnimation");
        }

        return true;
    }

    protected override void OnDestroy()
    {
        _RemoveListener();
        OnHideCallback = null;

        base.OnDestroy();
    }

    private void _Init()
    {
        _InitComponent();

        _InitListener();

        bInit = true;
    }

    private void _InitComponent()
    {
        var t = transform;
        mAnimation = animation;
        var btn_OK = t.Find("Button_OK").gameObject;

        if (btn_OK != null)
        {
            UIEventListener.Get(btn_OK).onClick = _OnClickOK;
        }

        mTitleLb = UITools.GetUIComponent<UILabel>(t, "Title");
    }

    void _InitListener()
    {
        
    }

    private void _RemoveListener()
    {
        
    }

    IEnumerator _InitWhenShow(int newGemID)
    {
        if (!bInit)
        {
            yield return new WaitForEndOfFrame();
        }

        BattleProp Item = TSingleton<BattlePropManager>.GetInstance().GetData(newGemID);

        if (Item != null)
        {
            if (Name != null)
            {
                Name.text = string.Format("{0}", Item.Name);
            }

            if (Desc != null)
            {
                Desc.text = string.Format("{0}", Item.Description);
            }

            if (IconPosition != null)
            {
                // An icon left under IconPosition by an earlier showing is reused and updated;
                // only the first showing instantiates IconPrefab.
                if (IconPosition.childCount > 0)
                {
                    Transform Icon = IconPosition.GetChild(0);

                    if (Icon != null)
                    {
                        Icon.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(Item);
                    }
                }
                else
                {
                    GameObject Icon = NGUITools.AddChild(IconPosition.gameObject, IconPrefab);

                    if (Icon != null)
                    {
                        Icon.GetComponent<InscriptionIcon>().UpdataInscriptionIconInfo(Item);
                    }
                }
            }
        }

        // Both produce types play the same animation; the type only changes the title text in
        // ShowTitleInfo.
        if (CurrentProduceType == ProduceType.Fusion)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, this.strResultAnim, true, 1.0f);
        }
        else if (CurrentProduceType == ProduceType.Polish)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, this.strResultAnim, true, 1.0f);
        }

        ShowTitleInfo();
    }

    void ShowTitleInfo()
    {
        // The title comes from the fixed-gem parameters, not from newGemID. The string-table
        // template for the produce type is formatted with that item's name as {0} and ItemCount as
        // {1}, and nothing is written when the lookup fails or the label was not found.
        FixedGemParam mPanelParam = TSingleton<InscriptionSystem>.GetInstance().FixedGemInfo;
        int ItemID = mPanelParam.ItemID;
        int ItemCount = mPanelParam.ItemCount;
        BattleProp mFixedItem = TSingleton<BattlePropManager>.GetInstance().GetData(ItemID);

        if (mFixedItem != null && mTitleLb)
        {
            if (CurrentProduceType == ProduceType.Fusion)
            {
                mTitleLb.text = string.Format(UIStringHelper.GetUIStringInfo(562), mFixedItem.Name, ItemCount);
            }
            else if (CurrentProduceType == ProduceType.Polish)
            {
                mTitleLb.text = string.Format(UIStringHelper.GetUIStringInfo(603), mFixedItem.Name, ItemCount);
            }
        }
    }

    IEnumerator _PlayExitAnimation()
    {
        if (mAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, strResultAnim, false, 1.0f);
        }

        float animLength = mAnimation.animation[strResultAnim].length;

        // Waits the clip's full length in scaled time before the base Hide runs.
        yield return new WaitForSeconds(animLength);

        base.Hide();
    }

    public void AddOnHideCallback(UnityAction callback)
    {
        if (OnHideCallback == null)
        {
            OnHideCallback = callback;
        }
        else
        {
            OnHideCallback += callback;
        }
    }

    public void RemoveOnHideCallback(UnityAction callback)
    {
        if (OnHideCallback != null)
        {
            OnHideCallback -= callback;
        }
    }


    void _OnClickOK(GameObject go)
    {
        if (bClick)
        {
            return;
        }

        bClick = true;
        
        // Hide only starts the exit coroutine, so the callbacks run while the exit animation is
        // still playing.
        Hide();

        if (OnHideCallback != null)
        {
            OnHideCallback();
        }
    }
}
