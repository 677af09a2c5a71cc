// Stand-in for the Unity engine (UnityEngine.dll): Social and UnityEngine.SocialPlatforms. No platform is signed in:
// authentication fails, lists load empty, as on a device without a game service.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }
    public enum UserScope { Global = 0, FriendsOnly = 1 }
    public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }

    public partial interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public partial interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public partial interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public partial interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public partial interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    /// <summary>The local user of a device with no game service: never authenticated, no friends.</summary>
    internal sealed class OfflineLocalUser : ILocalUser
    {
        /// <summary>
        /// Authenticate always reports false to the callback, whereas Unity passes the request to
        /// the active social platform.
        /// </summary>
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }
        public string userName { get { return "Lerpz"; } }
        public string id { get { return "0"; } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return UserState.Offline; } }
        public Texture2D image { get { return null; } }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static partial class Social
    {
        static readonly ILocalUser s_User = new OfflineLocalUser();

        public static ILocalUser localUser { get { return s_User; } }
        /// <summary>
        /// These loads always hand back empty arrays, and the reports below always answer false,
        /// without asking any platform as Unity does.
        /// </summary>
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        /// <summary>
        /// These show nothing, whereas Unity opens the platform's own view where it has one.
        /// </summary>
        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
    }
}
