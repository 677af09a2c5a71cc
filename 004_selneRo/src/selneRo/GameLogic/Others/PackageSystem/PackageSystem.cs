using System;
using cybeZo;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>
    /// The award and activity side of the hall: sign-in, operator activities, daily tasks, kings
    /// activities, charge awards and double-award activities, plus the package red point.
    /// </summary>
    public class PackageSystem : TSingleton<PackageSystem>, IDisposable
    {
        public static PackageSystem Instance
        {
            get { return GetInstance(); }
        }

        public TSimpleNotifier<bool> hasGotWarn = new TSimpleNotifier<bool>();
        /// <summary>The story page URL the server sends with the activities.</summary>
        public string storyUrl = string.Empty;

        public SignActivityMgr signMgr;
        public OperatorActivityMgr operatorActivityMgr;
        public EverydayTaskMgr everydayTaskMgr;
        public KingsActivityMgr kingsMgr;
        public ChargeAwardMgr chargeMgr;
        public PackageWarnMgr warnMgr;
        public DoubleActivityMgr doubleMgr;

        public PackageSystem()
        {
            signMgr = new SignActivityMgr();
            operatorActivityMgr = new OperatorActivityMgr(this);
            everydayTaskMgr = new EverydayTaskMgr();
            kingsMgr = new KingsActivityMgr();
            chargeMgr = new ChargeAwardMgr();
            warnMgr = new PackageWarnMgr(this);
            doubleMgr = new DoubleActivityMgr();
        }

        public void Dispose()
        {
            warnMgr.RemoveOperatorActivityListener();
            signMgr.Clear();
            operatorActivityMgr.Clear();
            everydayTaskMgr.Clear();
            kingsMgr.Clear();
            chargeMgr.Clear();
            doubleMgr.Clear();
        }
    }
}
