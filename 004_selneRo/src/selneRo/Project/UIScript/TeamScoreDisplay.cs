/*
 * Drives an in-match NGUI overlay that shows each team's hero and soldier kill counts, the current
 * target's name and HP, rows for teammates and for dead enemy heroes, a timed voice-talk button
 * and a screen-recording marker. Awake copies its widget references from an XDataTeamScoreDisplay
 * on the same object, and Start subscribes to both teams' kill statistics. Start also defers the
 * rest of the setup to the LevelDataLoaded event, whose handler binds to the main hero's target
 * changes, builds teammate rows and prepares the detail panel. Update runs the talk countdown and
 * polls the recording state, and OnDestroy removes the statistic, level-event, target and HP
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;  
using LevelConfig = selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using galvaTra.Audio;
using PlayerUIManager;
using static evvaRa.Charactor.CharactorDataDefine;
namespace selneRo.Project.UIScript
{
	/// <summary>
	/// Most references are set by Awake rather than the inspector, so Awake must run before Start
	/// uses them.
	/// </summary>
	public class TeamScoreDisplay : MonoBehaviour
	{
		public UILabel lbOurKillHeroNum;
		public UILabel lbEnemyKillHeroNum;
		public UILabel lbOurKillSoldierNum;
		public UILabel lbEnemyKillSoldierNum;
		public GameObject p1;
		public GameObject p2;
		public GameObject bg;

		private Transform enemyHeroRoot;
		private GameObject enemyHeroPrefab;
		private Transform battleMateRoot;
		private GameObject battleMatePrefab;
		private GameObject objChooseEnemyInfo;
		private UILabel enemyNameLabel;
		private UILabel enemyHPLabel;
		private UILabel enemyHPLimitLabel;

		public GameObject objMicPhoneButton;
		public UILabel voiceCDTimeLabel;
		public UISprite voiceCDTimeSprite;

		/// <summary>
		/// Filled by GetTeamStatics in Start; they stay null when that lookup fails, which is why
		/// OnDestroy checks them before removing listeners.
		/// </summary>
		private LevelConfig.TeamStatics myTeamStatis;
		private LevelConfig.TeamStatics enmTeamStatis;
		/// <summary>
		/// The main hero; its target-change events decide which character the enemy info panel
		/// follows.
		/// </summary>
		private DynamicCharactor m_actor;

		/// <summary>
		/// The one character whose CURRENT_HP listener is attached; OnTargetChanged detaches it
		/// before taking a new target, so updateBlood never receives two sources.
		/// </summary>
		private DynamicCharactor m_enemyActor;
		private UISlider enemyHpSlider;

		/// <summary>
		/// canCountDown is true while talking; CDTime counts down from 6 seconds and is set back to
		/// 6 when the talk ends.
		/// </summary>
		private bool canCountDown= false;
		private float CDTime = 6f;
		//保存音量
		private float audioVolume;
		/// <summary>
		/// These hold the volumes read in Start, and the end of each talk restores exactly these
		/// values after the countdown has forced all three to 0.
		/// </summary>
		private float soundVolume;
		private float actorVolume;

		private GameObject objRecordFlag;
		/// <summary>
		/// Accumulates frame time so the recording check in Update runs at most about twice a
		/// second.
		/// </summary>
		private float intervalTime;
		void Start()
		{
			// Listeners are added only when the statistics are found for the team; the hero entry
			// of m_KillRoles is read by indexer here, while OnDestroy checks the key first.
			var bGetTeam = LevelInfoManager.Instance.GetTeamStatics(LevelInfoManager.Instance.PlayerTeamID, out this.myTeamStatis);
			if (bGetTeam)
			{
				this.myTeamStatis.m_KillRoles[EACTORROLETYPE.EACTORROLE_HERO].AddListener(this.OnUpdateOurKillHeros);
				this.myTeamStatis.m_TeamHeroKillSoidler.AddListener(this.OnUpdateOurKillSoldiers);
			}

			bGetTeam = LevelInfoManager.Instance.GetTeamStatics(LevelInfoManager.Instance.EnmyTeamID, out this.enmTeamStatis);
			if (bGetTeam)
			{
				this.enmTeamStatis.m_KillRoles[EACTORROLETYPE.EACTORROLE_HERO].AddListener(this.OnUpdateEnemyKillHeros);
				this.enmTeamStatis.m_TeamHeroKillSoidler.AddListener(this.OnUpdateEnemyKillSoldiers);
			}
			// Clicking the background toggles the detail panel; see OnClick.
			UIEventListener.Get(bg).onClick = OnClick;

			// Target binding, teammate rows and the detail panel need level data, so they wait for
			// InitCommponent to run on this event.
			LevelEventManager.Instance.AddEventListener(LevelEventDefine.LevelDataLoaded, this.InitCommponent);
			// The mic button stays hidden until InitCommponent decides whether voice is allowed;
			// the countdown widgets start blank and empty.
			if (objMicPhoneButton)
				objMicPhoneButton.SetActive(false);
            if (voiceCDTimeLabel)
                voiceCDTimeLabel.text = string.Empty;
            if (voiceCDTimeSprite)
                voiceCDTimeSprite.fillAmount = 0;

            audioVolume = AudioController.GetInstance().AudioVolume;
            soundVolume = AudioController.GetInstance().SoundVolume;
            actorVolume = AudioController.GetInstance().ActorVolume;
		}

		/// <summary>
		/// 打开麦克风说话
		/// </summary>
		/// <param name="go"></param>
		private void MicPhoneButtonCilck(GameObject go)
        {
            // Starts the countdown that Update uses to mute game audio and end the talk after 6
            // seconds.
            canCountDown = true;
            ThirdPtfMgr.Instance.getVoiceHelper().StartTalk(false);
        }

		void Update()
		{
            #region 录音
            // Each frame subtracts deltaTime and shows the rest with one decimal, with the sprite
            // fill as its share of 6; after 1.5 seconds CDTime is 4.5, the label reads "4.5" and
            // the fill is 0.75. The three volumes are set to 0 every frame while counting.
            if (canCountDown)
            {
                CDTime -= Time.deltaTime;
                if (voiceCDTimeLabel)
                {
                    voiceCDTimeLabel.text = CDTime.ToString("0.0");
                }
                if (voiceCDTimeSprite)
                {
                    voiceCDTimeSprite.fillAmount = CDTime / 6;
                }
                AudioController.GetInstance().AudioVolume = 0;
                AudioController.GetInstance().SoundVolume = 0;
                AudioController.GetInstance().ActorVolume = 0;

                // Once CDTime reaches 0 or below, the countdown stops and resets to 6, the saved
                // volumes come back and the voice helper stops the talk; the sprite fill is not
                // reset here.
                if (CDTime <= 0)
                {
                    canCountDown = false;
                    if (voiceCDTimeLabel)
                    {
                        voiceCDTimeLabel.text = string.Empty;
                    }
                    Debug.Log("停止说话");
                    CDTime = 6f;
                    AudioController.GetInstance().AudioVolume = audioVolume;
                    AudioController.GetInstance().SoundVolume = soundVolume;
                    AudioController.GetInstance().ActorVolume = actorVolume;
                    ThirdPtfMgr.Instance.getVoiceHelper().StopTalk();
                }
            }
            #endregion

            #region 录屏
            // The check needs the marker object, more than 0.5 seconds since the last check and a
            // state other than INVAILID. intervalTime is reset only when the check runs, so it
            // keeps growing while those conditions fail. The marker is shown, and the state set to
            // RECORDED, when recording has started; it is hidden when recording stops.
            intervalTime += Time.deltaTime;
            if (objRecordFlag != null && intervalTime > 0.5f &&
                LevelInfoManager.Instance.videoRecordState != VideoRecordState.INVAILID)
            {
                intervalTime = 0f;

                if (!objRecordFlag.activeSelf)
                {
                    if (SysServer.IsRecording())
                    {
                        objRecordFlag.SetActive(true);
                        LevelInfoManager.Instance.videoRecordState = VideoRecordState.RECORDED;
                    }
                }
                else if (objRecordFlag.activeSelf && !SysServer.IsRecording())    
                {
                    objRecordFlag.SetActive(false);
                }
            }
            #endregion
        }

		/// <summary>
		/// cur is the new team total shown as is; last is not used by these count handlers.
		/// </summary>
		void OnUpdateOurKillHeros(int cur, int last)
		{
			if (lbOurKillHeroNum != null)
			{
				lbOurKillHeroNum.text = cur.ToString();
			}
		}

		void OnUpdateOurKillSoldiers(int cur, int last)
		{
			if (lbOurKillSoldierNum != null)
			{
				lbOurKillSoldierNum.text = cur.ToString();
				// Compares enum order, so the particle plays only in modes ordered before
				// THREE_V_THREE and only for a positive count.
				if (CombatDataRemoteManager.Instance.PlayerNumberMode < CombatPlayerNumberMode.THREE_V_THREE && cur > 0)
				{
					ShowParticle();
				}
			}
		}

		/// <summary>
		/// Adds a row for a dead enemy hero. The sender must be a DynamicCharactor whose role is
		/// hero; it is then replaced by the character found through its OwnerID, and the team check
		/// uses that character.
		/// </summary>
		void _OnActorDead(object sender, System.EventArgs param)
		{
			if (enemyHeroRoot == null)
				return;
			var grid = enemyHeroRoot.GetComponent<UITable>();
			var actor = sender as DynamicCharactor;
			var enmyTeamID = LevelInfoManager.Instance.EnmyTeamID;


			if (actor == null)
			{
				return;
			}

			if (actor.staticData.RoleType == EACTORROLETYPE.EACTORROLE_HERO)
			{
				actor = DynamicCharactorMgr.GetInstance().FindCharactor(actor.OwnerID);
				if (actor == null)
				{
					return;
				}
				if ((actor.TeamID == enmyTeamID) &&
					(enemyHeroRoot != null) &&
					(enemyHeroPrefab != null))
				{
					GameObject created = null;
					// Reuses the first inactive row under the root as a simple pool; a new prefab
					// instance is added only when every row is active.
					int countNumber = enemyHeroRoot.childCount;
					for (int i = 0; i < countNumber; i++)
					{
						GameObject row = enemyHeroRoot.GetChild(i).gameObject;
						if ((row != null) && (row.activeSelf == false))
						{
							row.SetActive(true);
							created = row;
							break;
						}
					}

					if(created == null)
					{
						created = NGUITools.AddChild(enemyHeroRoot.gameObject, enemyHeroPrefab);
					}
					if (grid != null)
					{
						grid.Reposition();
					}

					if(created != null)
					{
						EnemyHeroDeath hero = created.GetComponent<EnemyHeroDeath>();
						if(hero != null)
						{
							hero.InitInfo(actor);
						}
					}
				}
			}
		}

		void OnUpdateEnemyKillHeros(int cur, int last)
		{
			if (lbEnemyKillHeroNum != null)
			{
				lbEnemyKillHeroNum.text = cur.ToString();
			}
		}

		void OnUpdateEnemyKillSoldiers(int cur, int last)
		{
			if (lbEnemyKillSoldierNum != null)
			{
				lbEnemyKillSoldierNum.text = cur.ToString();
			}
		}

		/// <summary>
		/// Scans player tags 0 to 9 and adds a new row for each enemy that is already dead; unlike
		/// _OnActorDead it never reuses inactive rows.
		/// </summary>
		void InitEnemyData()
		{
			if (enemyHeroRoot == null)
				return;
			var gird = enemyHeroRoot.GetComponent<UITable>();
			var enmTeamID = LevelInfoManager.Instance.EnmyTeamID;
			for (var i = 0; i < 10; i ++) {
				var enmyTag = (PlayerTag) i;
				var instanceID = LevelInfoManager.Instance.GetPlayerInstanceIDByTag(enmyTag);
				var enmy = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
				if (enmy == null)
					continue;
				if(
					(enmy != null) &&
					(enmTeamID == enmy.TeamID) &&
					(enmy.Alive.Value == false) &&
					(enemyHeroRoot != null) &&
					(enemyHeroPrefab != null))
				{
					GameObject created;
					//布局重新排序
					created = NGUITools.AddChild(enemyHeroRoot.gameObject, enemyHeroPrefab);
					if (gird != null)
					{
						gird.Reposition();
					}

					if(created != null)
					{
						EnemyHeroDeath hero = created.GetComponent<EnemyHeroDeath>();
						if(hero != null)
						{
							hero.InitInfo(enmy);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs once level data is loaded. The mic button is shown only when the friend list is
		/// non-empty, the mode is above ONE_V_ONE and not PLAYERGUIDE, the player is not observing,
		/// voice is enabled and a voice room was entered; with an empty friend list it stays hidden
		/// from Start.
		/// </summary>
		void InitCommponent(object sender, System.EventArgs e)
		{

            if (LevelInfoManager.Instance.friendList != null && LevelInfoManager.Instance.friendList.Count > 0)
            {
                bool bEnable = CombatDataRemoteManager.Instance.PlayerNumberMode > CombatPlayerNumberMode.ONE_V_ONE
                && CombatDataRemoteManager.Instance.TeamMode != CombatTeamMode.PLAYERGUIDE
                && !LevelInfoManager.Instance.m_bObserverMode && UserData.Instance.YuYinEnable == true
                && LevelInfoManager.Instance.isEnterVoiceRoom;
                if (objMicPhoneButton)
                    objMicPhoneButton.SetActive(bEnable);
                if (objMicPhoneButton && objMicPhoneButton.activeSelf == true)
                {
                    UIEventListener.Get(objMicPhoneButton).onClick = MicPhoneButtonCilck;
                }
            }

			if (objChooseEnemyInfo != null)
				objChooseEnemyInfo.SetActive(false);

			var levelInfoManager = LevelInfoManager.Instance;
			// Without the main hero the method returns here, so no teammate rows are built and the
			// detail panel is not prepared until the first background click.
			var instanceID = levelInfoManager.GetMainHeroMasterID();
			m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
			if (m_actor == null)
				return;
			m_actor.AddTargetChangeListener(OnTargetChanged);
			if (battleMateRoot == null)
				return;
			var gird = battleMateRoot.GetComponent<UIGrid>();
			var teamID = LevelInfoManager.Instance.PlayerTeamID;
			CombatTeamInfo characterInfo;
			bool bGetTeam = CombatDataRemoteManager.Instance.GetTeamInfo(teamID, out characterInfo);
			if (bGetTeam && characterInfo != null)
			{
				// Each team entry gets a row except the player's own hero, matched by hero_id.
				// Rows are named by list index with four zero-padded digits, so index 3 becomes
				// "0003" and name order follows list order.
				for (int i = 0; i < characterInfo.teamCharList.Count; i++)
				{
					CombatCharInfo tempInfo = characterInfo.teamCharList[i];
					CombatCharInfo player = CombatDataRemoteManager.Instance.GetCombatCharByHeroInstanceID(levelInfoManager.GetMainHeroID());
					if (tempInfo == null || tempInfo.combatHero == null || player == null || player.combatHero == null)
						continue;

					if (tempInfo.combatHero.hero_id == player.combatHero.hero_id)
						continue;

					if ((battleMateRoot != null) &&
						(battleMatePrefab != null))
					{
						GameObject created = NGUITools.AddChild(battleMateRoot.gameObject, battleMatePrefab);
						if (created != null)
						{
							created.name = i.ToString("D4");
							BattleMate hero = created.GetComponent<BattleMate>();
							if (hero != null)
							{
								hero.InitInfo(tempInfo);
							}
						}
					}
				}

				if (gird != null)
				{
					gird.Reposition();
				}
			}

			this.InitDetailInfoPanel();
		}

        /// <summary>
        /// A null target hides the panel. A soldier or hero target shows it with its name and
        /// subscribes to its HP, and any other role hides it. When the target has no static data,
        /// the panel is left as it was. The HP labels and slider change only when the new target's
        /// CURRENT_HP next changes.
        /// </summary>
        void OnTargetChanged(DynamicCharactor Cur, DynamicCharactor Last)
		{
			if (m_enemyActor != null && m_enemyActor.DynamicData != null)
			{
				m_enemyActor.DynamicData.RemoveDataChangeListener((int)HeroPropertyType.CURRENT_HP, updateBlood);
				m_enemyActor = null;
			}

			if (Cur == null)
			{
				if (objChooseEnemyInfo != null)
					objChooseEnemyInfo.SetActive(false);
				return;
			}
			if (Cur.staticData != null)
			{
				if (Cur.staticData.RoleType == EACTORROLETYPE.EACTORROLE_SOLDIER || Cur.staticData.RoleType == EACTORROLETYPE.EACTORROLE_HERO)
				{
					m_enemyActor = Cur;
					if (objChooseEnemyInfo != null)
						objChooseEnemyInfo.SetActive(true);
					if (enemyNameLabel != null)
						enemyNameLabel.text = Cur.staticData.Name;

					if (m_enemyActor != null)
					{
						m_enemyActor.DynamicData.AddDataChangeListener((int)HeroPropertyType.CURRENT_HP, updateBlood);
					}
				}
				else
				{
					if (objChooseEnemyInfo != null)
						objChooseEnemyInfo.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Ignores the event values and reads current HP and TEMP_HP_MAX directly, returning if
		/// either read fails. A maximum of 0 or less becomes 1 to avoid dividing by zero. For
		/// example, 300 of 1200 sets the slider to 0.25, and HP at or below 0 hides the panel.
		/// </summary>
		void updateBlood(int cur, int last)
		{
			if (m_enemyActor == null || m_enemyActor.DynamicData == null)
				return;
			int enemyHp;
			bool bSucc = m_enemyActor.DynamicData.GetValue((int)HeroPropertyType.CURRENT_HP, out enemyHp);
			if (!bSucc)
			{
				return;
			}
			int hpMax;
			bSucc = m_enemyActor.DynamicData.GetValue((int)HeroPropertyType.TEMP_HP_MAX, out hpMax);
			if (!bSucc)
			{
				return;
			}
			if (hpMax <= 0)
				hpMax = 1;
			if (enemyHPLabel != null)
				enemyHPLabel.text = enemyHp.ToString();
			if (enemyHPLimitLabel != null)
				enemyHPLimitLabel.text = hpMax.ToString();

			if (enemyHpSlider != null)
				enemyHpSlider.value = ((float)enemyHp / hpMax);

			if ((enemyHp <= 0) && (objChooseEnemyInfo != null))
				objChooseEnemyInfo.SetActive(false);
		}

		/// <summary>
		/// Undoes what Start, InitCommponent and OnTargetChanged subscribed, checking each source
		/// because any of them may never have been set.
		/// </summary>
		void OnDestroy()
		{
			if (myTeamStatis != null)
			{
				if (myTeamStatis.m_KillRoles != null && myTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.EACTORROLE_HERO))
				{
					myTeamStatis.m_KillRoles[EACTORROLETYPE.EACTORROLE_HERO].RemoveListener(this.OnUpdateOurKillHeros);
				}
				if (myTeamStatis.m_TeamHeroKillSoidler != null)
				{
					myTeamStatis.m_TeamHeroKillSoidler.RemoveListener(this.OnUpdateOurKillSoldiers);
				}
			}
			if (enmTeamStatis != null)
			{
				if (enmTeamStatis.m_KillRoles != null && enmTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.EACTORROLE_HERO))
				{
					enmTeamStatis.m_KillRoles[EACTORROLETYPE.EACTORROLE_HERO].RemoveListener(this.OnUpdateEnemyKillHeros);
				}
				if (enmTeamStatis.m_TeamHeroKillSoidler != null)
				{
					enmTeamStatis.m_TeamHeroKillSoidler.RemoveListener(this.OnUpdateEnemyKillSoldiers);
				}
			}
			LevelEventManager.Instance.RemoveEventListener(LevelEventDefine.LevelDataLoaded, this.InitCommponent);
			if (m_actor != null)
			{
				m_actor.RemovetargetChangeListener(OnTargetChanged);
				m_actor = null;
			}
			if (m_enemyActor != null && m_enemyActor.DynamicData != null)
			{
				m_enemyActor.DynamicData.RemoveDataChangeListener((int)HeroPropertyType.CURRENT_HP, updateBlood);
				m_enemyActor = null;
			}
		}

		/// <summary>
		/// p1 shows at once, p2 joins after 0.5 seconds and both hide after another 0.5 seconds;
		/// each call starts its own coroutine chain.
		/// </summary>
		void ShowParticle()
		{
			p1.SetActive(true);
			StartCoroutine(HideParticle());
		}

		IEnumerator HideParticle()
		{
			yield return new WaitForSeconds(0.5f);
			p2.SetActive(true);
			StartCoroutine(HideParticle1());
		}

		IEnumerator HideParticle1()
		{
			yield return new WaitForSeconds(0.5f);
			p1.SetActive(false);
			p2.SetActive(false);
		}

		/// <summary>
		/// The panel usually exists after InitDetailInfoPanel; otherwise it is fetched by
		/// player-number mode, as in InitDetailInfoPanel, and shown.
		/// </summary>
		void OnClick(GameObject go)
		{
			if (this.detailInfoPanel != null)
			{
				if (this.detailInfoPanel.IsShow)
				{
					this.detailInfoPanel.Hide();
				}
				else
				{
					this.detailInfoPanel.Show();
				}
			}
			else
			{
				if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.TWO_V_TWO)
				{
					this.detailInfoPanel =
						PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel2v2"], true);
				}
				else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.ONE_V_ONE)
				{
					this.detailInfoPanel =
						PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
				}
				else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.THREE_V_THREE)
				{
					this.detailInfoPanel =
						PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel3v3"], true);
				}
				else if(CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.FIVE_V_FIVE)
				{
					this.detailInfoPanel =
						PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel5v5"], true);
				}
				else
				{
					this.detailInfoPanel =
						PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
				}

				this.detailInfoPanel.Show();
			}
		}

		void InitData()
		{
			// The recording marker is hidden here and shown only by the poll in Update.
			Transform t = transform.FindChild("TeamScoreRoot/RecPoint");
			if (t)
			{
				objRecordFlag = t.gameObject;
			}
			if (objRecordFlag)
			{
				objRecordFlag.SetActive(false);
			}
		}

		private NGUIBasePanel detailInfoPanel;

		/// <summary>
		/// The panel first found by type is replaced by the one for the current mode: 2v2, 3v3 and
		/// 5v5 each have their own prefab key, and 1v1 and any other mode use the default. It ends
		/// hidden, so the first background click shows it.
		/// </summary>
		private void InitDetailInfoPanel()
		{
			this.detailInfoPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>();
			if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.TWO_V_TWO)
			{
				this.detailInfoPanel =
                    PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel2v2"], true);
			}
			else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.ONE_V_ONE)
			{
				this.detailInfoPanel =
                    PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
			}
			else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.THREE_V_THREE)
			{
				this.detailInfoPanel =
                    PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel3v3"], true);
			}
			else if (CombatDataRemoteManager.Instance.PlayerNumberMode == CombatPlayerNumberMode.FIVE_V_FIVE)
			{
				this.detailInfoPanel =
                    PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel5v5"], true);
			}
			else
			{
				this.detailInfoPanel =
                    PlayerUIManager.UIManager.Instance.GetPanel<DetailInfoTipPanel>(UIPrefabManager.UIDefine["DetailInfoTipPanel"], true);
			}

			this.detailInfoPanel.Hide();
		}

		/// <summary>
		/// Takes the enabled state and all widget references from the data component when present,
		/// then gets the HP slider from the enemy info object. Doing this in Awake makes the fields
		/// ready before Start subscribes.
		/// </summary>
		void Awake()
		{
			var data = this.GetComponent<XDataTeamScoreDisplay>();
			if (data != null)
			{
				this.enabled = data.enabled;
				this.lbOurKillHeroNum = data.lbOurKillHeroNum;
				this.lbEnemyKillHeroNum = data.lbEnemyKillHeroNum;
				this.lbOurKillSoldierNum = data.lbOurKillSoldierNum;
				this.lbEnemyKillSoldierNum = data.lbEnemyKillSoldierNum;
				this.p1 = data.p1;
				this.p2 = data.p2;
				this.bg = data.bg;
				this.enemyHeroRoot = data.enemyHeroRoot;
				this.enemyHeroPrefab = data.enemyHeroPrefab;
				this.battleMatePrefab = data.battleMatePrefab;
				this.battleMateRoot = data.battleMateRoot;
				this.enemyHPLabel = data.enemyHPLabel;
				this.enemyHPLimitLabel = data.enemyHPLimitLabel;
				this.enemyNameLabel = data.enemyNameLabel;
				this.objChooseEnemyInfo = data.objChooseEnemyInfo;
				this.objMicPhoneButton = data.objMicPhoneButton;
				this.voiceCDTimeLabel = data.voiceCDTimeLabel;
				this.voiceCDTimeSprite = data.voiceCDTimeSprite;
			}

			if (objChooseEnemyInfo != null)
			{
				enemyHpSlider = objChooseEnemyInfo.GetComponent<UISlider>();
			}
			InitData();
		}

	}
}
