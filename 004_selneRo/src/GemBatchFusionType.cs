/*
 * Represents one batch-fusion entry for a single gem level. Awake reads the level, count label and
 * button from XData. It fetches the fusion manager's info object for that level and wires the
 * button click. CheckState, called by the owning panel, sets canBatchFusion from newCount, writes
 * the count label and clears the shared mIsFusioning flag. A click either requests a batch fusion
 * for the level, or, when nothing can be fused, opens a prompt that can jump to the store's gem
 * page.
 */
using UnityEngine;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.Project.Helper;
using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using galvaTra.Audio;

public class GemBatchFusionType : MonoBehaviour
{
    private UILabel mNewCountLb;
    private GameObject mBatchBtn;

    private UIWidget mWgt;

    /// <summary>
    /// Static, so it is shared by every entry: after a request from any level, further clicks on
    /// all levels are ignored until some entry's CheckState clears it.
    /// </summary>
    private static bool mIsFusioning;

    public GemLevelType level { get; private set; }
    public bool canBatchFusion { get; private set; }
    public GemBatchFusionInfo batchFusionInfo
    {
        get { return mBatchFusion; }
    }

    private GemBatchFusionInfo mBatchFusion;
    void Awake()
    {
        XDataGemBatchFusionType data = GetComponent<XDataGemBatchFusionType>();
        if (data != null)
        {
            this.enabled = data.enabled;
            level = data.level;
            mNewCountLb = data.newCount;
            mBatchBtn = data.batchBtn;
        }

        Init();
    }


    private void Init()
    {
        // Fetched once in Awake; later counts are read through this same object.
        mBatchFusion = cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.GetBatchFusionInfoByLevel((int)level, true);

        InitComponet();

        if (mBatchBtn != null)
        {
            UIEventListener.Get(mBatchBtn).onClick = OnClickBatchFusion;
        }
    }

    void InitComponet()
    {
        mWgt = this.transform.GetComponent<UIWidget>();
    }


    public void CheckState()
    {
        if (mBatchFusion != null)
        {
            // A newCount of 0 makes a click open the store prompt instead of sending a request.
            canBatchFusion = mBatchFusion.newCount > 0;

            if (mNewCountLb != null)
            {
                mNewCountLb.text = string.Format(UIStringHelper.GetUIStringInfo(4275), mBatchFusion.newCount);
            }
        }

        // Cleared even when no info object exists for this level.
        mIsFusioning = false;
    }

    void OnClickBatchFusion(GameObject go)
    {
        if (canBatchFusion)
        {
            if (!mIsFusioning)
            {
                cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.RequestBatchFusion((int)level);
                
                cybeZo.TSingleton<AudioController>.GetInstance().PlayAudio((int)AudioIdDefine.AUDIOIDDEFINE_QIANGHUABANTIAO01);

                // Set only after the request is sent and reset only by CheckState, which blocks
                // repeated requests while waiting.
                mIsFusioning = true;
            }
        }
        else
        {
            Debug.Log(string.Format("Can not batch fusion of {0}", level));

            JumpStoreBuyGem();
        }
    }
    
    /// <summary>
    /// Static and built on first use, so one delegate is reused by every entry and every prompt.
    /// </summary>
    private static BaseMessage.OnClickHandler gotoBuyGem;

    void JumpStoreBuyGem()
    {
        //提示界面
        MessageCheckPanel ppanel = PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true);
        string desc = UIStringHelper.GetUIStringInfo(3265);
        if (gotoBuyGem == null)
        {
            gotoBuyGem = () =>
            {
                //跳转商城界面,直接传入type
                cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = selneRo.DataManager.UI.UIMenuData.StoreItemType.STORE_TYPE_GEM_COUMSUMALBE;
                cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GAME_STATE_STORE);
            };
        }

        ppanel.ShowMessage(desc, gotoBuyGem, null, MessageTipType.Default);
    }
}
