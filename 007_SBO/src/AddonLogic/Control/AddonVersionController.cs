using System;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// Decides which upgrade steps a start runs, from the version that ran before and the one
    /// running now.
    /// </summary>
    public static class AddonVersionController
    {
        /// <summary>
        /// True when the upgrade crosses the given version: the previous version is below it and
        /// the running one has reached it. A first install (no previous version) runs no steps.
        /// </summary>
        public static bool ShouldDoUpgradeLogic(Version previousVersion, Version runningVersion, Version upgradeVersion)
        {
            return previousVersion != null && previousVersion < upgradeVersion && runningVersion >= upgradeVersion;
        }
    }
}
