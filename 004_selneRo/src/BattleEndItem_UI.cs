/*
 * Fills one player's row on a battle-end scoreboard. Awake first copies the widget references from
 * an XDataBattleEndItem_UI component and wraps the equipment sprites. Init(tag) then loads the
 * equipment icons for the tag. Through _InitComponent it resolves the character, names, icons, MVP
 * flags and praise icon, and it wires up, greys out or hides the add-friend and report buttons.
 * Scores come by a separate path: ShowPve binds live score listeners in PVE, and UpdateItemInfo
 * writes a BattleEndData in PVP. CurrentCharID is set while the character is resolved, and the
 * friend, report and praise logic all key on it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UIManager = PlayerUIManager.UIManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using LevelConfig = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.RemoteScript;
using galvaTra.Charactor;
using evvaRa.Charactor;
using cybeZo;


public class BattleEndItem_UI : MonoBehaviour
{
    private GameObject AddFriendButton;
    private GameObject mReportButton;
    private UILabel CharName;
    private UILabel HeroName;
    private UILabel KillHeroNum;
    private UILabel KillSoldierNum;
    private UILabel DeadNum;
    private UILabel MoneyNum;
    private UILabel AssistNum;
    private UITexture CharIcon;
    private UITexture HeadFrame;
    private UITexture HeroIcon;
    private GameObject winMvpFlag;
    private GameObject loseMvpFlag;
    public UISprite countryIconSprite = null;
    private const int MaxEquipmentNum = 6;
    /// <summary>
    /// Awake replaces this array with the XData one and reads indices 0 to 5, so the assigned array
    /// needs at least MaxEquipmentNum entries.
    /// </summary>
    public UISprite[] iconSprites = new UISprite[MaxEquipmentNum];
    private UITexture mPraiseIcon;

    /// <summary>
    /// Set once this row has sent a quick-add request. Later passes through
    /// _SetAddFriendButtonInfo, for example from SwitchAddFriend(true), then keep the add button
    /// hidden.
    /// </summary>
    private bool mIsQuickAddFriend = false;
    /// <summary>
    /// Set by CloseReportButton once this player has been reported. SwitchAddFriend(false) then
    /// leaves the report button hidden.
    /// </summary>
    private bool mIsReport = false;
    /// <summary>
    /// Kept so OnDestroy can remove OnReportCallback from the panel's event. Otherwise the panel
    /// would keep calling into this row after it is gone.
    /// </summary>
    private ReportPanel mReportPanel = null;
    private UISprite addFriendSprite = null;
    private UILabel mReportLabel = null;
    private UIButtonOffset mReportButtonOffset = null;
    /// <summary>
    /// Passed by reference to GetGloableParam in _InitComponent. 50 is its value before that call.
    /// </summary>
    private int default_maxFriendsCount = 50;

    /// <summary>
    /// One wrapper per equipment sprite, built in Awake. _SetHeroEquip indexes it by bag slot.
    /// </summary>
    private selneRo.Project.UIScript.ItemIcon[] equipIcons = new selneRo.Project.UIScript.ItemIcon[MaxEquipmentNum];

    public LevelConfig.PlayerTag CurrentPlayerTag { get; private set; }

    public int CurrentCharID { get; private set; }

    /// <summary>
    /// Holds hero kills from whichever score path last wrote it: the PVE listener callback or the
    /// PVP data.
    /// </summary>
    public int killHeroNum { get; private set; }
         
    public DynamicCharactor CurrentCharactor { get; private set; }

    public CombatCharInfo CurrentCombatCharInfo { get; private set; }

    private void OnDestroy()
    {
        if(mReportPanel != null)
        {
            mReportPanel.OnReportCallback -= OnReportCallback;
        }
        CharIcon = null;
        HeadFrame = null;
        HeroIcon = null;
        countryIconSprite = null;
        iconSprites = null;
        mPraiseIcon = null;
    }

    /// <summary>
    /// Acts only in PVP. PVE scores are bound through ShowPve instead.
    /// </summary>
    public void UpdateItemInfo( BattleEndData data )
    {
        if( CombatDataRemoteManager.Instance.comBatModel == CombatModel.CombatModel_PVP )
        {
            _SetBattleScroePVP(data);
        }
    }
    
    /// <summary>
    /// When true, it re-evaluates the add-friend button only if a character id is known (above 0),
    /// and always hides the report button. When false, it swaps back outside PVE for other players:
    /// the report button shows unless already reported, and the add-friend button hides.
    /// </summary>
    public void SwitchAddFriend(bool bAddFriend)
    {
        if(bAddFriend)
        {
            if( CurrentCharID > 0 )
            {
                _SetAddFriendButtonInfo( CurrentCharID );
            }

            if( mReportButton != null)
            {
                mReportButton.SetActive(false);
            }
            
		}else
		{
            if(CombatDataRemoteManager.Instance.comBatModel != CombatModel.CombatModel_PVE && UserData.Instance.charId != CurrentCharID && mReportButton != null)
			{
				mReportButton.SetActive(!mIsReport);
				AddFriendButton.SetActive(false);
			}
		}
    }

    public void CloseReportButton()
    {
        if (mReportButton != null)
        {
            mReportButton.SetActive(false);
            mIsReport = true;
        }
    }

    /// <summary>
    /// Resolves the tag to an instance id, then to a DynamicCharactor, then to its combat record.
    /// If no character is found, nothing on the row changes and CurrentCharID keeps its previous
    /// value (0 initially).
    /// </summary>
    private void _GetDynamicCharactorByTag( LevelConfig.PlayerTag tag)
    {
        DynamicCharactor charactor = DynamicCharactorMgr.Instance.FindCharactor(LevelInfoManager.Instance.GetPlayerInstanceIDByTag(tag));
        if (null != charactor)
        {
            CurrentCharactor = charactor;

            // The combat info can be null. The MVP checks just below test it before they
            // read from it.
            CurrentCombatCharInfo = CombatDataRemoteManager.Instance.GetCombatCharByHeroInstanceID(charactor.InstanceID);

            if (null != HeroName)
            {
                HeroName.text = string.Format("{0}", charactor.staticData.Name);
            }

            //胜利方
            if (winMvpFlag && null != CurrentCombatCharInfo)
            {
                winMvpFlag.SetActive(LevelInfoManager.Instance.CurrentCombatReporterData.MVPCharID ==
                                                    CurrentCombatCharInfo.charId);
            }

            //惜败方
            if (loseMvpFlag && null != CurrentCombatCharInfo)
            {
                loseMvpFlag.SetActive(LevelInfoManager.Instance.CurrentCombatReporterData.LoseMVPCharID ==
                                                    CurrentCombatCharInfo.charId);
            }

            // The hero head arrives through a callback. The Unity bool check on HeroIcon is false
            // once the widget is destroyed, so a late callback writes nothing.
            HeroPictureManager.Instance.GetHeroHeadTexture2(CurrentCharactor.staticData.RoleID,
                delegate(Texture2D tex)
                {
                    if (HeroIcon)
                    {
                        HeroIcon.mainTexture = tex;
                    }
                });

            if (null != CurrentCombatCharInfo)
            {
                if (CharName != null)
                {
                    // In tutorial team or map modes, hero characters other than the main hero show
                    // a fixed UI string in place of their combat name.
                    if( (CombatDataRemoteManager.Instance.TeamMode == CombatTeamMode.CombatTeamMode_Tutorial 
                        || CombatDataRemoteManager.Instance.MapMode == CombatMapMode.CombatMapMode_Tutorial) 
                        && charactor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.HERO 
                        && charactor.InstanceID != LevelInfoManager.Instance.GetMainHeroID())
                    {
                        CharName.text = UIStringHelper.GetUIStringInfo((int)EUIStringTable.UIStringTable_ID_347);
                    }
                    else
                    {
                        CharName.text = string.Format("{0}", CurrentCombatCharInfo.charName);
                    }
                        
                }

                // Uses the cached summoner icon when available. Otherwise it requests CharIcon +
                // ".jpg" for that server, and _OnHttpDownloadComplete re-reads the cache when the
                // request finishes.
                if (CharIcon)
                {
                    int serverID = CurrentCombatCharInfo.ServerID;
                    Texture2D tex2 = UIManager.Instance.GetSummonerIcon(serverID, CurrentCombatCharInfo.CharIcon.ToString());
                    if (null != tex2)
                    {
                        CharIcon.mainTexture = tex2;
                    }
                    else
                    {
                        SummonerIconMgr.GetInstance().requestGetSummonerIcon(serverID, (CurrentCombatCharInfo.CharIcon + ".jpg").ToString(), ( _OnHttpDownloadComplete));
                    }
                }

                if (HeadFrame)
                {
                    HeadFrame.mainTexture = TextureResMgr.Instance.GetShapeFrameTex(CurrentCombatCharInfo.HeadFrame);
                }
                
                CurrentCharID = CurrentCombatCharInfo.charId;

                if (countryIconSprite)
                {
                    // Stays 0 unless one of two cases applies. In PVE, the local player's own row
                    // uses the user's country. In PVP, every row uses the combat record's country.
                    // Other players in PVE and other modes get country 0.
                    int countryID = 0;
                    
                    countryIconSprite.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
                    if (CombatDataRemoteManager.Instance.comBatModel == CombatModel.CombatModel_PVE
                        && CurrentCharID == UserData.Instance.charId)
                    {
                        countryID = UserData.Instance.charCountry;
                    }
                    if (CombatDataRemoteManager.Instance.comBatModel == CombatModel.CombatModel_PVP)
                    {
                        countryID = CurrentCombatCharInfo.CountryID;
                    }

                    CountryFlag.SetCountryFlag(countryIconSprite, countryID);
                }
                // Reached only when a combat record exists, so the button state always uses the
                // freshly set CurrentCharID.
                _SetAddFriendButtonInfo( CurrentCharID );
            }
        }
    }

    /// <summary>
    /// Registers one callback per score type. Each callback rewrites its label whenever the
    /// listener reports, and the kill callback also updates killHeroNum.
    /// </summary>
    private void _SetBattleScroePVE(LevelConfig.PlayerTag tag)
    {
        HeroScoreListener listener = HeroScoreListener.Create( LevelInfoManager.Instance.GetPlayerInstanceIDByTag(tag));
        if (null != listener)
        {
            listener.InitScore(ScoreType.Score_KillHero, delegate(int score)
                {
                    killHeroNum = score;
                    if (null != KillHeroNum)
                    {
                        KillHeroNum.text = string.Format("{0}", score);
                    }
                }
            );

            listener.InitScore(ScoreType.Score_Dead, delegate(int score)
                {
                    if (null != DeadNum)
                    {
                        DeadNum.text = string.Format("{0}", score);
                    }
                }
            );

            listener.InitScore(ScoreType.Score_KillSoldier, delegate(int score)
                {
                    if (null != KillSoldierNum)
                    {
                        KillSoldierNum.text = string.Format("{0}", score);
                    }
                }
            );
        }

        int battleMoney = LevelInfoManager.Instance.GetPlayerStatics(LevelInfoManager.Instance.GetPlayerInstanceIDByTag(tag)).BattleMoney.Value;
        if (null != MoneyNum)
        {
            // Money is shown in thousands with two decimals. For example, 1500 becomes 1.5 and
            // shows as "1.50k".
            MoneyNum.text = string.Format("{0}k", (battleMoney * 0.001).ToString("0.00"));
        }
    }

    /// <summary>
    /// PVP values are printed as given, including money, which gets no thousands scaling here.
    /// </summary>
    private void _SetBattleScroePVP(BattleEndData data)
    {
        killHeroNum = data.killHeroNum;
        if (null != KillHeroNum)
        {
            KillHeroNum.text = string.Format("{0}", data.killHeroNum);
        }

        if (null != KillSoldierNum)
        {
            KillSoldierNum.text = string.Format("{0}", data.killSoldierNum);
        }

        if (null != DeadNum)
        {
            DeadNum.text = string.Format("{0}", data.deadNum);
        }

        if (null != MoneyNum)
        {
            MoneyNum.text = string.Format("{0}", data.battleMoney);
        }

        if (null != AssistNum)
        {
            AssistNum.text = string.Format("{0}", data.assistNum);
        }
    }

    /// <summary>
    /// The button is hidden for the local player, in PVE, and for anyone already in the friend list
    /// (matched on CharID only). Otherwise it shows unless a quick add was already sent from this
    /// row.
    /// </summary>
    private void _SetAddFriendButtonInfo(int charId)
    {
        if (UserData.Instance.charId == charId)
        {
            if (null != AddFriendButton)
            {
                AddFriendButton.SetActive(false);
            }
	        return;
        }
        if (CombatDataRemoteManager.Instance.comBatModel == CombatModel.CombatModel_PVE)
        {
            if (null != AddFriendButton)
            {
                AddFriendButton.SetActive(false);
            }
            return;
        }

        // List.Find returns null when no friend matches, which leads to the branch that may show
        // the button.
        FriendData data = FriendSystem.Instance.FriendList.Find(
            delegate(FriendData d)
            {
                return d.CharID == charId;
            });

        if (null != data)
        {
            if (null != AddFriendButton)
            {
                AddFriendButton.SetActive(false);
            }
        }
        else
        {
            if (null != AddFriendButton)
            {
                if(!mIsQuickAddFriend)
                {
                    AddFriendButton.SetActive(true);
                }else
                {
                    AddFriendButton.SetActive(false);
                }
                
            }
        }
    }

    /// <summary>
    /// go is the clicked add button. The request and hiding happen only when a combat record
    /// exists, and the flag keeps the button hidden on later refreshes.
    /// </summary>
    private void _OnClickQuickAddFriend(GameObject go)
    {
        if (null != CurrentCombatCharInfo)
        {
            int charId = CurrentCombatCharInfo.charId;
            int serverId = CurrentCombatCharInfo.ServerID;

            _QuickAddFriend(charId, serverId);
			go.SetActive(false);
			mIsQuickAddFriend = true;
        }
    }

    /// <summary>
    /// Sends the request as a UI event carrying both character and server id, since a character id
    /// alone is not paired with its server here.
    /// </summary>
    private void _QuickAddFriend(int charId, int serverId)
    {
        UILogicManager.Instance.RaiseUIEvent( UILogicEventDefine.EUILogicEvent.EUILogicEvent_Friend_QuickAdd
            , new FriendSystem.PlayerID(charId, serverId));
    }

    /// <summary>
    /// Opens the report panel for this row's character and listens for its result. A reply for the
    /// same id closes this row's report button.
    /// </summary>
    private void OnClickReport(GameObject go)
    {
        mReportPanel = UIManager.Instance.GetPanel<ReportPanel>(UIPrefabManager.UIDefine["BattleReportPrefab"], true);
        if (mReportPanel != null)
        {
            mReportPanel.Show(CurrentCharID);
            mReportPanel.OnReportCallback += OnReportCallback;
        }
    }

    /// <summary>
    /// The panel's callback carries a character id, and only the row showing that id reacts.
    /// </summary>
    private void OnReportCallback(int charId)
    {
        if (CurrentCharID == charId)
        {
            CloseReportButton();
        }
    }

    /// <summary>
    /// Walks every slot of the battle equipment bag. A filled slot shows its item icon, and an
    /// empty one is cleared. Slots index equipIcons directly, so the bag's MaxCount must not exceed
    /// MaxEquipmentNum (6).
    /// </summary>
    private void _SetHeroEquip( LevelConfig.PlayerTag tag)
    {
        int iInstanceId = LevelInfoManager.Instance.GetPlayerInstanceIDByTag(tag);
        PlayerBag heroBag = BattlePlayerBagManager.Instance.GetPlayerBag(iInstanceId, BattleBagType.Battle_Equipment);
        if (null != heroBag)
        {
            for (int i = 0; i < heroBag.MaxCount; ++i )
            {
                if (null != heroBag.getSlot(i).PropItem)
                {
                    equipIcons[i].SetSprite(heroBag.getSlot(i).PropItem.Icon);
                }
                else
                {
                    equipIcons[i].SetNull();
                }
            }
        }
    }

    private void SetPraise()
    {
        // Looked up by CurrentCharID, so this depends on _GetDynamicCharactorByTag having run
        // first, as _InitComponent arranges.
        PraiseType type = LevelInfoManager.Instance.CurrentCombatReporterData.GetPlayerPraise( CurrentCharID);
        if (mPraiseIcon != null)
        {
            string praiseName = EnumHelper.BattlePraiseName(type);
            // A praise type with no name clears the texture, so a reused row shows no stale icon.
            if (string.IsNullOrEmpty(praiseName))
            {
                mPraiseIcon.mainTexture = null;
            }
            else
            {
                mPraiseIcon.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetTexture(TextureResType.CommonIcon, praiseName);
            }
        }
    }
    
    //回调
    void _OnHttpDownloadComplete(System.Object param)
    {
        // The download result in param is not used. The icon is re-read from the summoner icon
        // cache for the current combat record and applied only if it is now present.
        if (CharIcon != null)
        {
            int serverID = CurrentCombatCharInfo.ServerID;
            Texture2D tex = UIManager.Instance.GetSummonerIcon(serverID, CurrentCombatCharInfo.CharIcon.ToString());
            if (null != tex)
            {
                CharIcon.mainTexture = tex;
            }
        }
    }

    private void Awake()
    {
        XDataBattleEndItem_UI xdataItem = GetComponent<XDataBattleEndItem_UI>();
        if (xdataItem != null)
        {
            enabled = xdataItem.enabled;
            CurrentPlayerTag = (LevelConfig.PlayerTag)xdataItem.CurrentPlayerTag;
            AddFriendButton = xdataItem.AddFriendButton;
            mReportButton = xdataItem.reportButton;
            CharName = xdataItem.CharName;
            HeroName = xdataItem.HeroName;
            KillHeroNum = xdataItem.KillHeroNum;
            KillSoldierNum = xdataItem.KillSoldierNum;
            DeadNum = xdataItem.DeadNum;
            MoneyNum = xdataItem.MoneyNum;
            AssistNum = xdataItem.AssistNum;
            CharIcon = xdataItem.CharIcon;
            HeadFrame = xdataItem.HeadFrame;
            HeroIcon = xdataItem.HeroIcon;
            iconSprites = xdataItem.iconSprites;
            countryIconSprite = xdataItem.countryIconSprite;
            mPraiseIcon = xdataItem.praiseIcon;
        }

        // The row prefab must contain the children HeroHead/Mvp_win and HeroHead/Mvp_lose, because
        // .gameObject is read from the Find result directly.
        winMvpFlag = transform.Find("HeroHead/Mvp_win").gameObject;
        loseMvpFlag = transform.Find("HeroHead/Mvp_lose").gameObject;

        // Wraps the first six sprites, which is the fixed equipment slot count, whether they came
        // from XData or the default array.
        for (int i = 0; i < MaxEquipmentNum; ++i)
        {
            UISprite uiSprite = iconSprites[i];
            equipIcons[i] = new selneRo.Project.UIScript.ItemIcon(uiSprite);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Loads equipment before character info. Scores are not set here; they come from ShowPve or
    /// UpdateItemInfo.
    /// </summary>
    public void Init(LevelConfig.PlayerTag tag)
    {
        CurrentPlayerTag = tag;
        _SetHeroEquip( CurrentPlayerTag );
        _InitComponent();
    }

    /// <summary>
    /// Kept apart from Init so PVE score listeners are bound when the caller chooses.
    /// </summary>
    public void ShowPve()
    {
        if (CombatDataRemoteManager.Instance.comBatModel == CombatModel.CombatModel_PVE)
		{
			_SetBattleScroePVE( CurrentPlayerTag );
		}
    }

    private void _InitComponent()
    {
        LevelInfoManager.Instance.GetGloableParam( GlobalDefine.LUA_PARAM_FRIENDS_DEFAULT_MAXFRIENDSCOUNT, ref default_maxFriendsCount);
        // With no map mode, the character, names, icons and praise are skipped, and CurrentCharID
        // stays unset.
        if(CombatDataRemoteManager.Instance.MapMode != CombatMapMode.CombatMapMode_None)
        {
            _GetDynamicCharactorByTag(CurrentPlayerTag);
            SetPraise();
        }

		// In tutorial team mode, both buttons are dimmed and the report button's offset effect is
		// turned off, and no click handlers are attached. Observer mode hides both buttons and
		// returns early. Any other mode wires the quick-add and report clicks.
		if( CombatDataRemoteManager.Instance.TeamMode == CombatTeamMode.CombatTeamMode_Tutorial )
        {
            // 50/255 is about 0.196, giving the same dark grey on each RGB channel.
            float color = 50.0f/255.0f;
            if(AddFriendButton != null)
            {
                addFriendSprite = AddFriendButton.GetComponent<UISprite>();
            }

            if(addFriendSprite != null)
            {
                addFriendSprite.color = new Color(color,color,color);
            }

            if ( mReportButton != null)
            {
                mReportLabel = mReportButton.transform.FindChild("Label").GetComponent<UILabel>();
                mReportButtonOffset = mReportButton.GetComponent<UIButtonOffset>();
            }

            if(mReportLabel != null)
            {
                mReportLabel.color = new Color(color,color,color);
            }
            if (mReportButtonOffset != null)
            {
                mReportButtonOffset.enabled = false;
            }
        }
        else if (LevelInfoManager.Instance.m_bObserverMode )
        {
            if(AddFriendButton != null)
            {
                AddFriendButton.SetActive(false);                
            }
            if (mReportButton != null)
            {
                mReportButton.SetActive(false);
            }
            return;
        }
        else
        {
            if (null != AddFriendButton)
            {
                UIEventListener.Get(AddFriendButton).onClick = _OnClickQuickAddFriend;
            }

            if (mReportButton != null)
            {
                UIEventListener.Get(mReportButton).onClick = OnClickReport;
            }
            
        }
    }
}
