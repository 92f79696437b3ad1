using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A branch of a facility tech tree: its facilities, tier by tier.
    /// </summary>
    public class FacilityBranch
    {
        public string ID;
        public List<FacilityUnlockable> Unlockables;
    }
}
