using System;

namespace cyberio
{
    /// <summary>
    /// The managed club's facility levels, looked up by facility id.
    /// </summary>
    public class Facilities
    {
        // Facility ids by name; src does not give their values.
        public static class FacilityType
        {
            public static int YouthAcademyPlayersGenerated { get { throw new NotImplementedException(); } }
            public static int YouthAcademyCapacity { get { throw new NotImplementedException(); } }
            public static int YouthAcademyGoalkeeperSpecialist { get { throw new NotImplementedException(); } }
            public static int YouthAcademyDefenderSpecialist { get { throw new NotImplementedException(); } }
            public static int YouthAcademyMidfielderSpecialist { get { throw new NotImplementedException(); } }
            public static int YouthAcademyAttackerSpecialist { get { throw new NotImplementedException(); } }
            public static int YouthAcademyGKDefStartingBoost { get { throw new NotImplementedException(); } }
            public static int YouthAcademyDefStartingBoost { get { throw new NotImplementedException(); } }
            public static int YouthAcademyDefMidStartingBoost { get { throw new NotImplementedException(); } }
            public static int YouthAcademyMidAttStartingBoost { get { throw new NotImplementedException(); } }
        }

        public static class StaffAndFacilities
        {
            public static int PitchManager { get { throw new NotImplementedException(); } }
        }

        public static int GetFacilityLevel(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static int GetFacilityNumLevels(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static float GetFacilityBoost(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static int GetFacilityTree(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static string GetFacilityBranch(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static FacilityUnlockable GetFacilityUnlockable(int facilityID)
        {
            throw new NotImplementedException();
        }

        public static FacilityUnlockable GetFacilityUnlockable(int facilityID, FacilityTree facilityTree)
        {
            throw new NotImplementedException();
        }

        public static int GetHighestFullyUnlockedFacilityTier(int facilityTreeID, string facilityBranchID)
        {
            throw new NotImplementedException();
        }

        public static string GetFacilityBenefitsString(FacilityUnlockable facilityUnlockable, int level, bool option)
        {
            throw new NotImplementedException();
        }

        public static int GetFacilityLevelsUpgraded(int facilityTreeID)
        {
            throw new NotImplementedException();
        }

        public static int GetFacilitiesBlobCount()
        {
            throw new NotImplementedException();
        }

        public static void ResetFacilities()
        {
            throw new NotImplementedException();
        }
    }
}
