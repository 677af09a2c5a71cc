/*
 * Displays one seat of the hero-pick screen: the hero portrait, a confirm marker, a pick
 * percentage and a mic icon for the player at this team and seat position. Awake copies the seat
 * settings from a sibling XDataPlayerSelectInfo. OnEnable looks up that seat's SeatInfo and
 * subscribes to its observable hero ID, confirm state and, in Select map mode only, its
 * percentage. OnDisable removes the same listeners. Each handler redraws its widget from the new
 * value and ignores the previous one passed alongside it.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    using cybeZo;
    using selneRo.GameLogic.UILogic;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using selneRo.Project.Assets.Scripts.DataManager;

    public class PlayerSelectInfo : MonoBehaviour
    {
        public TeamType teamType;               // 队伍
        public int      seatPosition;           // 座位
        public UITexture heroIcon;              // 英雄头像
        public GameObject  objConfirmState;     // 确认锁定标志
        UISprite   mMicStatusIcon;
        public UILabel    percentLabel;     // 选人百分比

        /// <summary>
        /// The seat found by the last InitEvent, kept so RemoveEvent unsubscribes from the same
        /// object; if a later lookup returns null, the earlier seat stays here.
        /// </summary>
        SeatInfo mSeatInfo;

        void Awake()
        {
            // Without the XData component, the public fields keep their serialized values and
            // mMicStatusIcon stays null.
            XDataPlayerSelectInfo XInfo = GetComponent<XDataPlayerSelectInfo>();
            if (null != XInfo)
            {
                this.enabled = XInfo.enabled;
                teamType = (TeamType)XInfo.teamType;
                seatPosition = XInfo.seatPosition;
                heroIcon = XInfo.heroIcon;
                objConfirmState = XInfo.objConfirmState;
                mMicStatusIcon = XInfo.micStatusIcon;
            }
        }

        void OnEnable()
        {
            // The Percentage child is looked up only in Select map mode, and its text is cleared
            // until the first percent update arrives.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Select
                && transform.FindChild("Percentage"))
            {
                percentLabel = transform.FindChild("Percentage").GetComponent<UILabel>();
                percentLabel.text = string.Empty;
            }

            InitEvent();
        }

        void OnDisable()
        {
            RemoveEvent();
        }

        void InitEvent()
        {
            SeatInfo seat = TSingleton<SelectHeroSystem>.GetInstance().PlayerSelectMgr.GetSeatInfo(teamType, seatPosition);
            if (null != seat)
            {
                mSeatInfo = seat;
                mSeatInfo.SelectHeroID.AddListener(OnSelectHeroChanged);
                mSeatInfo.ConfirmState.AddListener(OnConfirmStateChanged);

                // The Percent listener is added only in Select map mode, and RemoveEvent tests the
                // same mode, so the add and remove stay paired only while MapMode is unchanged.
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Select)
                {
                    mSeatInfo.Percent.AddListener(OnSelectPercentChanged);
                }
            }

            // Mic registration needs an initialised voice manager, voice turned on in user data,
            // and a seat; the player ID becomes a string by appending string.Empty.
            if (Voice.VoiceMgr.HasInited && TSingleton<UserData>.GetInstance().YuYinOpen && null != mSeatInfo)
            {
                Voice.VoiceMgr.GetInstance().RegisterMicEvent(mSeatInfo.PlayerID + string.Empty, delegate(string userid)
                {
                    Debug.Log("VoiceMgr.OnItemMicEventCallback() userid" + userid);
                    // Returns this seat's mic icon only when the id equals this seat's player ID
                    // string, and null for any other id.
                    if (userid != null && null != mSeatInfo && userid.Equals(mSeatInfo.PlayerID + string.Empty))
                    {
                        return mMicStatusIcon;
                    }

                    return null;
                });
            }
        }

        void RemoveEvent()
        {
            if (null != mSeatInfo)
            {
                mSeatInfo.SelectHeroID.RemoveListener(OnSelectHeroChanged);
                mSeatInfo.ConfirmState.RemoveListener(OnConfirmStateChanged);

                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Select)
                {
                    mSeatInfo.Percent.RemoveListener(OnSelectPercentChanged);
                }
            }
        }

        // 选择的英雄变化
        void OnSelectHeroChanged(int cur, int last)
        {
            if (null == heroIcon)
            {
                return;
            }
            // Zero or negative IDs mean no hero, so the portrait is cleared instead of loaded.
            if (cur <= 0)       // 设置头像为空
            {
                heroIcon.mainTexture = null;
            }
            else
            {
                // The texture arrives through a callback, which assigns it to heroIcon when it is
                // ready.
                HeroPictureManager.Instance.GetHeroHeadTexture2(cur, delegate(Texture2D tex)
                {
                    heroIcon.mainTexture = tex;
                });
            }
        }

        // 确认状态变化
        void OnConfirmStateChanged(bool cur, bool last)
        {
            // Friend seats tint the portrait, enemy seats toggle a separate marker, and any other
            // team type is left unchanged.
            if (teamType == TeamType.FriendTeam)
            {
                SetFriendTeamConfirmState(cur);
            }
            else if (teamType == TeamType.EnemyTeam)
            {
                SetEnemyTeamConfirmState(cur);
            }
        }

        // 选择百分比变化
        void OnSelectPercentChanged(float cur, float last)
        {
            // Negative values are ignored and the previous text stays; for example, 37.5 is shown
            // as "37.5%".
            if (percentLabel && cur >= 0)
            {
                percentLabel.text = string.Empty + cur + "%";
            }
        }

        // 设置友方(本方),确认状态
        void SetFriendTeamConfirmState(bool confirm)
        {
            if (null == heroIcon)
            {
                return;
            }

            // An unconfirmed friend seat is drawn grey, and a confirmed one is drawn at full
            // colour.
            if (confirm)        // 确认
            {
                heroIcon.color = Color.white;
            }
            else
            {
                heroIcon.color = Color.gray;
            }
        }

        // 设置敌方,确认状态
        void SetEnemyTeamConfirmState(bool confirm)
        {
            if (objConfirmState)
            {
                objConfirmState.SetActive(confirm);
            }
        }
    }
}
