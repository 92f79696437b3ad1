using System;

namespace cyberio
{
    /// <summary>
    /// The managed club's facility levels, looked up by facility id.
    /// </summary>
    public class Facilities
    {
        // Facility ids by name. The callers pass 55-72 as bare numbers for the stadium, finance,
        // medical and match facilities; the youth academy takes 1-11 (FacilityName.ElitePlacement
        // is 11) and the pitch manager the id after 72.
        public static class FacilityType
        {
            public const int YouthAcademyPlayersGenerated = 1;
            public const int YouthAcademyCapacity = 2;
            public const int YouthAcademyGoalkeeperSpecialist = 3;
            public const int YouthAcademyDefenderSpecialist = 4;
            public const int YouthAcademyMidfielderSpecialist = 5;
            public const int YouthAcademyAttackerSpecialist = 6;
            public const int YouthAcademyGKDefStartingBoost = 7;
            public const int YouthAcademyDefStartingBoost = 8;
            public const int YouthAcademyDefMidStartingBoost = 9;
            public const int YouthAcademyMidAttStartingBoost = 10;
        }

        public static class StaffAndFacilities
        {
            public const int PitchManager = 73;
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
