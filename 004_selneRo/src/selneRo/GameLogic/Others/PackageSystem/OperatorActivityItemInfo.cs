/*
 * Pairs an operator activity's config with my progress on it, and derives from them whether it has
 * awards, a jump button, or an award ready to claim.
 */
using selneRo.DataManager.Others;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>An operator activity entry and my progress on it.</summary>
    public class OperatorActivityItemInfo
    {
        public int ID;
        public OperatorActivityData data;
        public int finishNum;
        public bool isGotAward;

        public bool hasAward
        {
            get { return data != null && data.awardList.Count > 0; }
        }

        public bool hasButton
        {
            get { return data != null && data.buttonJumpType != ButtonJumpType.Default; }
        }

        /// <summary>Done but not yet claimed.</summary>
        public bool isCanGet
        {
            // Example: conditionCount 5 with finishNum 5 or 6 gives true until isGotAward is set;
            // without data it is always false.
            get { return !isGotAward && data != null && finishNum >= data.conditionCount; }
        }
    }
}
