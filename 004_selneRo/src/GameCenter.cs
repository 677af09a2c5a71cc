/*
 * Reports a player's progress to the platform achievement service and handles the platform login.
 * Report1 gathers battle counts, honor, hero star totals, owned heroes, skins and head frames from
 * game singletons. It passes each number to a Report_* method, which maps it onto tiered
 * achievement IDs from GameCenterDefine as percentages and sends them through ReportProgress.
 * Login runs from the Social authentication callback into LoginWithUserId, which forwards the user
 * id to this GameObject only while the static mbLogined flag is false. CheckReport runs the first
 * full report once, guarded by b_report, and may show an evaluation prompt once per character and
 * server.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using cybeZo;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;

/// <summary>
/// Game center.
/// </summary>
///
public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; set in LoginWithUserId and never reset in this class, so a later
    /// successful authentication sends no second login.
    /// </summary>
    public static bool mbLogined = false;

    void Start()
    {
        UnityEngine.Debug.Log("gamecenter start ");
    }

    /// <summary>
    /// Callback given to Social.localUser.Authenticate; a failed authentication is ignored and
    /// nothing here retries it.
    /// </summary>
    private void HandleAuthenticated(bool success)
    {
        if (success)
        {
            LoginWithUserId (Social.localUser.id);
        }
    }

    /// <summary>
    /// Reruns the full report without touching b_report or asking CharInfoSystem for fresh battle
    /// info.
    /// </summary>
    public static void ReqGetInfo()
    {
        Report1();
    }

    /// <summary>
    /// The first call asks CharInfoSystem for battle info, sets b_report and reports at once;
    /// Report1 reads whatever CharBattleInformation holds at that moment. Later calls skip this
    /// block and only do the evaluation check.
    /// </summary>
    public static void CheckReport()
    {
        if (!b_report) 
        {
            TSingleton<CharInfoSystem>.GetInstance().RequestCharBattleInfo();            
            b_report = true;
            Report1();
        }
        // Above 500 honor, the evaluation prompt is offered once per key, where the key joins
        // charId and the formatted server id after the ShowEvaluate_ prefix.
        if (TSingleton<UserData>.GetInstance().charHonorValue > 500)
        {
            string keyWord = "ShowEvaluate_tt";
            if (TSingleton<UserData>.GetInstance() != null)
            {
                keyWord = string.Format("ShowEvaluate_{0}{1}", TSingleton<UserData>.GetInstance().charId, selneRo.GameLogic.UILogic.UIStringHelper.ServerIDString(TSingleton<UserData>.GetInstance().serverId));
            }
             // PlayerPrefs.GetString returns an empty string for a missing key, so a key never
             // stored falls through to the prompt.
             string result = PlayerPrefs.GetString(keyWord);
            if (result != null && result == "ok")
            {
                return;
            }
            UnityEngine.Debug.Log(keyWord);
            ThirdPtfMgr.Instance.ShowEvaluate();
            // The key is marked right after the call, so later CheckReport calls for this
            // character and server return early.
            PlayerPrefs.SetString(keyWord, "ok");
        }
    }

    /// <summary>
    /// Returns true only for item types that are not overlapped and whose item TimeLimitItemMgr
    /// reports as permanent; an overlapped type yields false without that lookup. Report1 uses it
    /// to count owned heroes and skins.
    /// </summary>
    static public bool CheckShowOwned(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType itemType, int itemID)
    {
        bool isOverlap = selneRo.Project.Assets.Scripts.Prop.GamePropHelper.Instance.IsOverlappedItem(itemType);
        
		if (!isOverlap)
        {
            bool isPermanent = TSingleton<selneRo.GameLogic.Store.TimeLimitItemMgr>.GetInstance().IsPermanentItem(itemType, itemID);
            return isPermanent;
        }
        return false;
    }

    /// <summary>
    /// Returns null when TalentSystem has no talent info for the hero; _GetHeroStars treats that as
    /// zero stars.
    /// </summary>
    public static List<int> _GetHeroActivedListByHeroID(int heroId)
    {
        selneRo.GameLogic.Others.TalentSystem.HeroTalentInfo info = cybeZo.TSingleton<selneRo.GameLogic.Others.TalentSystem.TalentSystem>.GetInstance().GetTalentInfoByHeroID(heroId);
        if (info == null)
        {
            return null;
        }
        return info.ActivedTalentList;
    }

    /// <summary>
    /// Stars come from the number of activated talents: a count other than five is returned as is,
    /// e.g. 3 talents give 3. Exactly five gives 5 when the hero's FiveStarsPVPTime in heroList is
    /// at least 100, otherwise 4, e.g. 80 gives 4. Five talents for a hero absent from heroList
    /// give 0.
    /// </summary>
    public static int _GetHeroStars(int heroId)
    {
        int maxCount = 5;
        int itr = 0;

        List<int> ActivedTalentList = _GetHeroActivedListByHeroID(heroId);
        if (ActivedTalentList != null)
        {
            int count = ActivedTalentList.Count;
            if (count == maxCount)
            {
                IList<CharHeroData> list = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().heroList;
                count = list.Count;
                // The loop does not stop at the first match, so if a hero_id appears more than
                // once the last entry decides.
                for (int i = 0; i < count; i++)
                {
                    CharHeroData data = list[i];
                    if (data.hero_id == heroId) 
                    {
                        if (data.FiveStarsPVPTime >= 100)
                        {
                            itr = maxCount;
                        } else {
                            itr = maxCount - 1;
                        }
                    }
                }
            } else {
                itr = count;
            }
        }

        return itr;
    }

    /// <summary>
    /// All values come from current singleton state, so calling again resends the same totals
    /// rather than adding to them. The battle-based reports run only when CharBattleInformation is
    /// not null; the head frame report runs either way.
    /// </summary>
    public static void Report1()
    {
        selneRo.DataManager.HonorData.PlayerHonorData PlayerTitleData = null;
        selneRo.GameLogic.Others.CharactorInfoSystem.CharBattleInfo info = null;
         info = TSingleton<CharInfoSystem>.GetInstance().CharBattleInformation;        

        if (info != null) 
        {
            // Report_battle is fed WinTimes and Report_wintimes is fed TotalTimes.
            Report_kill(info.KillHeroNum);
            Report_kill_s(info.KillSoldierNum);
            Report_battle(info.WinTimes);
            Report_wintimes(info.TotalTimes);

            // Honor is read from UserData, not from the battle info.
            Report_honor(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charHonorValue);

            int StarsCount = 0;
            int skinCount = 0;

            int heroCount = info.UseHeroList.Count;
            

            IList<CharHeroData> list = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().heroList;

            // heroCount is replaced by the length of heroList, so stars are summed over every hero in
            // heroList, not UseHeroList.
            heroCount = list.Count; 

            // Sums _GetHeroStars per hero, e.g. heroes with 3, 5 and 4 stars give 12, which
            // Report_gift then reports.
            for (int i = 0; i < heroCount; i++)
            {                    
                CharHeroData data = list [i];
                StarsCount += _GetHeroStars(data.hero_id);                
            }


            //Total Count
            int Ownedheroincount = 0;

            // Owned heroes and skins are counted from CanUseHeroList, a different list from
            // heroList; a null list leaves both counts at zero.
            IList<CharHeroData> heroList = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().CanUseHeroList;
            if (heroList != null)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    CharHeroData data = heroList[i];
                    bool Owned = CheckShowOwned(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.Hero, data.hero_id);
                    if (Owned)
                    {
                        Ownedheroincount++;

                        //skin statistics
                        List<selneRo.DataManager.HeroSkins.HeroSkinsData> skinList = cybeZo.TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager>.GetInstance().GetHeroSkinList(data.hero_id);
                        if (skinList != null)
                        {
                            for (int j = 0; j < skinList.Count; j++)
                            {
                                // Skins with SkinType 1 are never counted, and skins are only
                                // checked for heroes that passed CheckShowOwned.
                                if (skinList[j].SkinType == 1)
                                {
                                    continue;
                                }
                                bool Ownedinc = CheckShowOwned(selneRo.Project.Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.Skin, skinList[j].ID);                                
                                if (Ownedinc)
                                {
                                    skinCount++;
                                }
                            }
                        }
                    }
                }
            }
            // The star total feeds the gift ladder, the skin count the skin ladder and the owned
            // hero count the hero ladder.
            Report_gift(StarsCount);
            Report_skin(skinCount);        
            Report_hero(Ownedheroincount);
        }
        //decoration_personheadborder
        int[] frameList = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().ShapeFrameData.GetFrameListByType(selneRo.Project.Assets.Scripts.Prop.GameProp.PropSubClass_Decoration.PersonHeadBorder);
        // Counts person head border frames from ShapeFrameData; a null array skips the goods
        // report.
        if (frameList != null)
        {
            Report_goods(frameList.Length);            
        }
    }
    
    void OnGUI()
    {
   
    }

    /// <summary>
    /// Starts platform authentication; the result arrives later in HandleAuthenticated.
    /// </summary>
    private void Authenticate(GameObject go) {
        Social.localUser.Authenticate (HandleAuthenticated); 
    }

    /// <summary>
    /// Static guard for the one-time first report in CheckReport; nothing in this class resets it.
    /// </summary>
    public static bool b_report = false;

    #region Authentication
    // Handle loaded scores.
    void HandleScoresLoaded(IScore[] scores)
    {
        Debug.Log("*** HandleScoresLoaded");
        
        foreach (var score in scores)
        {
            Debug.Log("*   score = " + score);
        }
    }

    // Handle loaded friends.
    void HandleFriendsLoaded(bool success)
    {
        // Logs whatever friends localUser holds, even when success is false.
        Debug.Log("*** HandleFriendsLoaded: success = " + success);
        
        foreach (var friend in Social.localUser.friends)
        {
            Debug.Log("*   friend = " + friend);
        }
    }

    // Handle loaded achievements.
    void HandleAchievementsLoaded(IAchievement[] achievements)
    {
        Debug.Log("*** HandleAchievementsLoaded");
        
        foreach (var achievement in achievements)
        {
            Debug.Log("*   achievement = " + achievement);
        }
    }
    
    // Handle loaded achievement descriptions.
    void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions)
    {
        Debug.Log("*** HandleAchievementDescriptionsLoaded");
        
        foreach (var achievementDescription in achievementDescriptions)
        {
            Debug.Log("*   achievementDescription = " + achievementDescription);
        }
    }
    #endregion
    /// <summary>
    /// Runs only until mbLogined is set. SDKLoginIn goes by SendMessage to the scripts on this
    /// GameObject with the platform user id, a comma and a fixed literal; scores, friends,
    /// achievements and descriptions are then loaded only to be logged.
    /// </summary>
    private void LoginWithUserId(string id)
    {
        if (!mbLogined) 
        {
            UnityEngine.Debug.Log("gamecenter login " + id);
            string userInfo = string.Format("{0},{1}", Social.localUser.id, "Social.localUser.");
            
            gameObject.SendMessage("SDKLoginIn", userInfo);
            mbLogined = true;

            Social.LoadScores(string.Empty, HandleScoresLoaded);
            Social.localUser.LoadFriends(HandleFriendsLoaded);
            Social.LoadAchievements(HandleAchievementsLoaded);
            Social.LoadAchievementDescriptions(HandleAchievementDescriptionsLoaded);
        }
        
    }

    /// <summary>
    /// Does nothing when the local user is not authenticated.
    /// </summary>
    public static void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            // Show achievements
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Single-step achievements send 100 directly; the int converts to double.
    /// </summary>
    public static void Report_firstreward()
    {
        ReportProgress(GameCenterDefine.a_firstreward, 100);
    }
    public static void Report_guide()
    {
        ReportProgress(GameCenterDefine.a_guide, 100);
    }

    /// <summary>
    /// Tier ladder pattern shared by the Report_* methods below: t is compared with rising
    /// thresholds, lower tiers are sent as 100 and the current tier as t * 100 / threshold, e.g. t
    /// = 3 sends good1 100 and good2 60. Each percentage is of the full count, not of the distance
    /// from the previous threshold. Past the top threshold only the top achievement is sent, at
    /// 100.
    /// </summary>
    public static void Report_goods( int t)
    {
        // t = 0 still sends good1 at 0.
        if (t <= 1) 
        {
            ReportProgress(GameCenterDefine.a_good1, ((t) * 100.0 / 1.0));            
        } else if (t <= 5) 
        {
            
            ReportProgress(GameCenterDefine.a_good1, 100.0);            
            ReportProgress(GameCenterDefine.a_good2, ((t) * 100.0 / 5.0));
        } else if (t <= 10) 
        {                        
            ReportProgress(GameCenterDefine.a_good1, 100.0);            
            ReportProgress(GameCenterDefine.a_good2, 100.0);            
            ReportProgress(GameCenterDefine.a_good3, ((t) * 100.0 / 10.0));
        } else {
            ReportProgress(GameCenterDefine.a_good3, 100.0);
            return ;
        }
    }   

    /// <summary>
    /// Thresholds 5, 50, 100 and 300; e.g. t = 30 sends battle2 at 60 and then battle1 at 100, the
    /// reverse of the order used in the other tiers.
    /// </summary>
    public static void Report_battle(int t)
    {
        if (t <= 5) 
        {
            ReportProgress(GameCenterDefine.a_battle1, ((t) * 100.0 / 5.0)); 
        } else if (t <= 50) 
        {
            ReportProgress(GameCenterDefine.a_battle2, ((t) * 100.0 / 50.0));
            ReportProgress(GameCenterDefine.a_battle1, 100.0);
        } else if (t <= 100)
        {
            ReportProgress(GameCenterDefine.a_battle1, 100.0);
            ReportProgress(GameCenterDefine.a_battle2, 100.0);
            ReportProgress(GameCenterDefine.a_battle3, ((t) * 100.0 / 100.0));
            
        } else if (t <= 300)
        {
            ReportProgress(GameCenterDefine.a_battle1, 100.0);            
            ReportProgress(GameCenterDefine.a_battle2, 100.0);            
            ReportProgress(GameCenterDefine.a_battle3, 100.0);
            ReportProgress(GameCenterDefine.a_battle4, ((t) * 100.0 / 300.0));
            
        } else {
            ReportProgress(GameCenterDefine.a_battle4, 100.0);
            return ;
        }
    }

    /// <summary>
    /// Thresholds 50, 500, 1000 and 2000; e.g. t = 1500 sends kill1 to kill3 at 100 and kill4 at
    /// 75.
    /// </summary>
    public static void Report_kill(int t)
    {   
        if (t <= 50) 
        {
            ReportProgress(GameCenterDefine.a_kill1, ((t) * 100.0 / 50.0)); 
        } else if (t <= 500) 
        {            
            ReportProgress(GameCenterDefine.a_kill1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill2, ((t) * 100.0 / 500.0));
        } else if (t <= 1000) 
        {            
            ReportProgress(GameCenterDefine.a_kill1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill2, 100.0);            
            ReportProgress(GameCenterDefine.a_kill3, ((t) * 100.0 / 1000.0));

        } else if (t <= 2000) {
            
            ReportProgress(GameCenterDefine.a_kill1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill2, 100.0);            
            ReportProgress(GameCenterDefine.a_kill3, 100.0);
            ReportProgress(GameCenterDefine.a_kill4, ((t) * 100.0 / 2000.0));

            return ;
        } else {
            ReportProgress(GameCenterDefine.a_kill4, 100.0);            
            return ;
        }
    }
    
    /// <summary>
    /// Thresholds 50, 500, 5000 and 20000; e.g. t = 1000 sends kill_s3 at 20, since it is measured
    /// against 5000 from zero.
    /// </summary>
    public static void Report_kill_s(int t)
    {   
        if (t <= 50) 
        {
            ReportProgress(GameCenterDefine.a_kill_s1, ((t) * 100.0 / 50.0)); 
        } else if (t <= 500) 
        {            
            ReportProgress(GameCenterDefine.a_kill_s1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill_s2, ((t) * 100.0 / 500.0));
        } else if (t <= 5000) 
        {            
            ReportProgress(GameCenterDefine.a_kill_s1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill_s2, 100.0);            
            ReportProgress(GameCenterDefine.a_kill_s3, ((t) * 100.0 / 5000.0));
            
        } else if (t <= 20000) {
            
            ReportProgress(GameCenterDefine.a_kill_s1, 100.0);            
            ReportProgress(GameCenterDefine.a_kill_s2, 100.0);            
            ReportProgress(GameCenterDefine.a_kill_s3, 100.0);
            ReportProgress(GameCenterDefine.a_kill_s4, ((t) * 100.0 / 20000.0));
        } else {
            ReportProgress(GameCenterDefine.a_kill_s4, 100.0);            
        }

        
    }

    /// <summary>
    /// Marks the head achievement and then reruns the full report.
    /// </summary>
    public static void Report_head()
    {
        ReportProgress(GameCenterDefine.a_head, 100);
        Report1();
    }
    
    /// <summary>
    /// Private, so within this class only Report1 calls it. Thresholds 3, 10, 20 and 35; e.g. t = 2
    /// gives 66.67, which ReportProgress truncates to 66.
    /// </summary>
    static void Report_skin(int t)
    {                
        if (t <= 3) 
        {
            ReportProgress(GameCenterDefine.a_skin1, ((t) * 100.0 / 3.0)); 
        } else if (t <= 10) 
        {            
            ReportProgress(GameCenterDefine.a_skin1, 100.0);            
            ReportProgress(GameCenterDefine.a_skin2, ((t) * 100.0 / 10.0));
        } else if (t <= 20) 
        {            
            ReportProgress(GameCenterDefine.a_skin1, 100.0);            
            ReportProgress(GameCenterDefine.a_skin2, 100.0);            
            ReportProgress(GameCenterDefine.a_skin3, ((t) * 100.0 / 20.0));
            
        } else if (t <= 35) {
            
            ReportProgress(GameCenterDefine.a_skin1, 100.0);            
            ReportProgress(GameCenterDefine.a_skin2, 100.0);            
            ReportProgress(GameCenterDefine.a_skin3, 100.0);
            ReportProgress(GameCenterDefine.a_skin4, ((t) * 100.0 / 35.0));
        } else {
            ReportProgress(GameCenterDefine.a_skin4, 100.0);
        }
    }
    
    /// <summary>
    /// Thresholds 500, 1500, 3000 and 5000; e.g. t = 1200 sends honor1 at 100 and honor2 at 80.
    /// </summary>
    public static void Report_honor(int t)
    {
       
        if (t <= 500) 
        {
            ReportProgress(GameCenterDefine.a_honor1, ((t) * 100.0 / 500.0));
            
        } else if (t <= 1500) 
        {
            
            ReportProgress(GameCenterDefine.a_honor1, 100.0);            
            ReportProgress(GameCenterDefine.a_honor2, ((t) * 100.0 / 1500.0));

        } else if (t <= 3000) 
        {
            
            ReportProgress(GameCenterDefine.a_honor1, 100.0);            
            ReportProgress(GameCenterDefine.a_honor2, 100.0);            
            ReportProgress(GameCenterDefine.a_honor3, ((t) * 100.0 / 3000.0));

        } else if (t <= 5000) {
            
            ReportProgress(GameCenterDefine.a_honor1, 100.0);            
            ReportProgress(GameCenterDefine.a_honor2, 100.0);            
            ReportProgress(GameCenterDefine.a_honor3, 100.0);
            ReportProgress(GameCenterDefine.a_honor4, ((t) * 100.0 / 5000.0));

        } else {
            ReportProgress(GameCenterDefine.a_honor4, 100.0);
            return ;
        }
    }
    
    /// <summary>
    /// Thresholds 3, 10, 20 and 30 over the owned hero count; e.g. t = 25 sends hero1 to hero3 at
    /// 100 and hero4 at 83.
    /// </summary>
    public static void Report_hero(int t)
    {   
        if (t <= 3) 
        {
            ReportProgress(GameCenterDefine.a_hero1, ((t) * 100.0 / 3.0)); 
        } else if (t <= 10) 
        {
            ReportProgress(GameCenterDefine.a_hero1, 100.0);            
            ReportProgress(GameCenterDefine.a_hero2, ((t) * 100.0 / 10.0));            
        } else if (t <= 20) 
        {            
            ReportProgress(GameCenterDefine.a_hero1, 100.0);            
            ReportProgress(GameCenterDefine.a_hero2, 100.0);            
            ReportProgress(GameCenterDefine.a_hero3, ((t) * 100.0 / 20.0));

        } else if (t <= 30) {
            
            ReportProgress(GameCenterDefine.a_hero1, 100.0);            
            ReportProgress(GameCenterDefine.a_hero2, 100.0);            
            ReportProgress(GameCenterDefine.a_hero3, 100.0);
            ReportProgress(GameCenterDefine.a_hero4, ((t) * 100.0 / 30.0));            
        } else {
            ReportProgress(GameCenterDefine.a_hero4, 100.0);
        }
    }
    /// <summary>
    /// Thresholds 5, 50, 100 and 200 over the hero star total; e.g. t = 120 sends gift1 to gift3 at
    /// 100 and gift4 at 60.
    /// </summary>
    public static void Report_gift(int t)
    {
        
        if (t <= 5) 
        {
            ReportProgress(GameCenterDefine.a_gift1, ((t) * 100.0 / 5.0)); 
        } else if (t <= 50) 
        {
            ReportProgress(GameCenterDefine.a_gift2, ((t) * 100.0 / 50.0));            
            ReportProgress(GameCenterDefine.a_gift1, 100.0);
            
        } else if (t <= 100) 
        {
            ReportProgress(GameCenterDefine.a_gift1, 100.0);            
            ReportProgress(GameCenterDefine.a_gift2, 100.0);            
            ReportProgress(GameCenterDefine.a_gift3, ((t) * 100.0 / 100.0));
            
        } else if (t <= 200) {
            
            ReportProgress(GameCenterDefine.a_gift1, 100.0);            
            ReportProgress(GameCenterDefine.a_gift2, 100.0);            
            ReportProgress(GameCenterDefine.a_gift3, 100.0);
            ReportProgress(GameCenterDefine.a_gift4, ((t) * 100.0 / 200.0));
            
        } else {
            ReportProgress(GameCenterDefine.a_gift4, 100.0);
            return ;
        }
    }
    
    /// <summary>
    /// Thresholds 100, 200, 500 and 1000; e.g. t = 150 sends wintimes1 at 100 and wintimes2 at 75.
    /// </summary>
    public static void Report_wintimes(int t)
    {
        if (t <= 100) 
        {
            ReportProgress(GameCenterDefine.a_wintimes1, ((t) * 100.0 / 100.0)); 
        } else if (t <= 200) 
        {
            ReportProgress(GameCenterDefine.a_wintimes1, 100.0);            
            ReportProgress(GameCenterDefine.a_wintimes2, ((t) * 100.0 / 200.0));
        } else if (t <= 500) 
        {            
            ReportProgress(GameCenterDefine.a_wintimes1, 100.0);            
            ReportProgress(GameCenterDefine.a_wintimes2, 100.0);            
            ReportProgress(GameCenterDefine.a_wintimes3, ((t) * 100.0 / 500.0));
        } else if (t <= 1000) 
        {            
            ReportProgress(GameCenterDefine.a_wintimes1, 100.0);            
            ReportProgress(GameCenterDefine.a_wintimes2, 100.0);            
            ReportProgress(GameCenterDefine.a_wintimes3, 100.0);
            ReportProgress(GameCenterDefine.a_wintimes4, ((t) * 100.0 / 1000.0));
        } else {
            ReportProgress(GameCenterDefine.a_wintimes4, 100.0);
            return ;
        }
    }


    /// <summary>
    /// Every report funnels through here. The cast to int truncates, so 66.67 becomes 66 and 99.9
    /// becomes 99. For a non-negative t the tier callers stay within 0 to 100, since t never
    /// exceeds the threshold it is divided by.
    /// </summary>
    public static void ReportProgress(string achievementId, double progress)
    {
        ThirdPtf.ReportProgress (achievementId, (int)progress);
    }

    static void HandleProgressReported(bool success)
    {
        UnityEngine.Debug.Log("*** HandleProgressReported: success = " + success);
    }

    /// <summary>
    /// Sends the account id and score as strings to ThirdPtfMgr, then submits the score to the
    /// leaderboard through ThirdPtf; both calls run on each report.
    /// </summary>
    public static void ReportScore(string leaderboardId, long score)
    {
        ThirdPtfMgr.Instance.EventNotifyLevelUpChar(cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().accountId + "", score + "");
        ThirdPtf.ReportScore (leaderboardId,score);
    }

    public static void HandleScoreReported(bool success)
    {
        UnityEngine.Debug.Log("*** HandleScoreReported: success = " + success);
    }

    private long score1 = 50;

    /// <summary>
    /// Does nothing unless the local user is authenticated.
    /// </summary>
    public static void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            // Show leaderboard
            Social.ShowLeaderboardUI();
        }
    }


    private double ach1 = 0.0;
}
