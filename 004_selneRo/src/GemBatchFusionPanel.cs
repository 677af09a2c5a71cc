/*
 * Runs batch gem fusion for several gem levels at once. It collects the GemBatchFusionType entries
 * listed on its XData component and registers their levels with the fusion manager. It then
 * refreshes each entry's state and plays an animation for the level the manager reports after a
 * batch fusion. Setup is deferred to the end of a frame by DelayInit, which sets mInitFinished.
 * Until then, InitShow restarts DelayInit instead of refreshing. When the result animation ends,
 * the new-gem list panel shows the manager's newGemsDict and InitShow runs again so the counts
 * reflect the fusion.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra.Audio;
using cybeZo;


public class GemBatchFusionPanel : NGUIBasePanel
{
    private GameObject[] mValidType;
    private GameObject mBatchFusionBtn;

    private UILabel mFusionResultLb;

    /// <summary>
    /// Set only at the end of DelayInit; InitShow uses it to choose between starting the deferred
    /// setup and refreshing the entries directly.
    /// </summary>
    private bool mInitFinished = false;
    /// <summary>
    /// Parallel to mValidLevels, one slot per mValidType entry; an entry without a
    /// GemBatchFusionType leaves null here and 0 in mValidLevels.
    /// </summary>
    private GemBatchFusionType[] mBatchType;
    private int[] mValidLevels;

    /// <summary>
    /// Animation clip names that PlayFusionAnimation picks for fusion result levels 2, 3 and 4.
    /// </summary>
    private string mFusionBronze = "GemBatchFusion_Green";
    private string mFusionSliver = "GemBatchFusion_Blue";
    private string mFusionGold = "GemBatchFusion_Yellow";

    private UIWidget mBatchBtnWgt;
    private Collider mBatchBtnCollider;
    private GemNewListPanel mNewListPanel;

    private Animation mAnimation;


    public override void Show()
    {
        base.Show();

        InitShow();
    }


    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();

        // Coroutines cannot start on an inactive GameObject, so in that case the deferred setup
        // waits until InitShow runs while the panel is active.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine("DelayInit");
        }

        AddListener();
    }


    /// <summary>
    /// The listener is removed before base teardown so the fusion manager's event no longer calls
    /// into this destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();

        base.OnDestroy();
    }


    void InitXData()
    {
        XDataGemBatchFusionPanel data = GetComponent<XDataGemBatchFusionPanel>();

        if (data != null)
        {
            this.enabled = data.enabled;
            mValidType = data.validType;
        }
    }


    void InitComponent()
    {
        Transform trans = this.transform;

        // May be null; FreshUI and PlayFusionAnimation both check it before reading clip lengths.
        mAnimation = trans.animation;
    }


    void AddListener()
    {
        cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.onBatchFusionResult += OnBatchFusionResult;
    }

    void RemoveListener()
    {
        cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.onBatchFusionResult -= OnBatchFusionResult;

        // onHide is only subscribed once the list panel has been fetched in
        // DelayShowNewGemListPanel, hence the null check.
        if (mNewListPanel != null)
        {
            mNewListPanel.onHide -= OnNewListPanelHide;
        }
    }


    IEnumerator DelayInit()
    {
        // Waiting until the end of the frame gives the child entries time to set themselves up
        // before their components and levels are read.
        yield return new WaitForEndOfFrame();

        if (mValidType != null)
        {
            int count = mValidType.Length;
            mBatchType = new GemBatchFusionType[count];
            mValidLevels = new int[count];

            for (int i = 0; i < count; i++)
            {
                mBatchType[i] = mValidType[i].GetComponent<GemBatchFusionType>();
                if (mBatchType[i] != null)
                {
                    // The enum level is stored as an int because that is the form
                    // SetValidBatchFusionLevel takes.
                    mValidLevels[i] = (int)mBatchType[i].level;
                }
                else
                {
                    Debug.LogError("The Batch Type Component is null!");
                }
            }
        }

        mInitFinished = true;
        SetBatchValidLevels();

        // The manager recomputes batch fusion data first, so that each entry's CheckState reads
        // current counts.
        cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.CheckBatchFusion();
        CheckState();
    }

    void InitShow()
    {
        if (!mInitFinished)
        {
            if (this.gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }
        else
        {
            cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.CheckBatchFusion();
            CheckState();
        }

        // The immediate refresh runs whether or not setup has finished.
        FreshUI();
    }

    void FreshUI()
    {
        UIHelper.FreshUI(this.transform);

        if (mAnimation != null)
        {
            // The second refresh is scheduled at half the clip length; for a 0.8 s clip it runs
            // after 0.4 s.
            float time = mAnimation.clip.length;

            // Stopping any pending refresh first keeps at most one delayed refresh queued when the
            // panel is shown repeatedly.
            StopCoroutine("DelayFreshUI");
            StartCoroutine("DelayFreshUI", time * 0.5f);  //hacks to fresh UI, because uiDrawCall show wrong if we show the widget that has not the mesh
        }
    }

    IEnumerator DelayFreshUI(float time)
    {
        yield return new WaitForSeconds(time);
        UIHelper.FreshUI(this.transform);  //hacks to fresh UI, because uiDrawCall show wrong if we show the widget that has not the mesh
    }



    void SetBatchValidLevels()
    {
        if (mValidLevels != null)
        {
            cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.SetValidBatchFusionLevel(mValidLevels);
        }
    }

    void CheckState()
    {
        for (int i = 0; i < mBatchType.Length; i++)
        {
            if (mBatchType[i] != null)
            {
                mBatchType[i].CheckState();
            }
        }
    }


    void OnBatchFusionResult(int level)
    {
        PlayFusionAnimation(level);
    }

    void OnNewListPanelHide(GemNewListPanel.NewType type)
    {
        if (type == GemNewListPanel.NewType.BatchFusion)
        {
        }
    }



    /// <summary>
    /// Only levels 2, 3 and 4 have a clip; any other level plays nothing and never opens the
    /// new-gem list.
    /// </summary>
    void PlayFusionAnimation(int level)
    {
        string animaName = string.Empty;

        switch (level)
        {
            case 2:
                animaName = mFusionBronze;
                break;
            case 3:
                animaName = mFusionSliver;
                break;
            case 4:
                animaName = mFusionGold;
                break;
        }

        if (!string.IsNullOrEmpty(animaName))
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, animaName, true, 1.0f);

            if (mAnimation != null)
            {
                // The list panel opens only after the full length of the chosen clip has passed.
                var time = mAnimation[animaName].length;
                StartCoroutine("DelayShowNewGemListPanel", time);
            }
        }
    }


    IEnumerator DelayShowNewGemListPanel(float time)
    {
        yield return new WaitForSeconds(time);

        // The list panel is fetched once and cached, so onHide is subscribed only one time.
        if (mNewListPanel == null)
        {
            mNewListPanel = PlayerUIManager.UIManager.Instance.GetPanel<GemNewListPanel>(UIPrefabManager.UIDefine["GemPolishGivePanel"], true);
            if (mNewListPanel != null)
            {
                mNewListPanel.onHide += OnNewListPanelHide;
            }
        }

        if (mNewListPanel != null)
        {
            mNewListPanel.Show(GemNewListPanel.NewType.BatchFusion, cybeZo.TSingleton<InscriptionSystem>.GetInstance().fusionMgr.newGemsDict);
        }

        // Re-running InitShow refreshes the entry counts after the fusion result has been shown.
        InitShow();
    }


}
