using System;
using System.Collections.Generic;
using System.Linq;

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

        // Tech tree indices of Constants.CONST_FACILITY_TECH_TREES, as the screens pass them to
        // DrawTechTree (the stadium 0, training 2, scouting 4).
        public const int TREE_STADIUM = 0;
        public const int TREE_YOUTH = 1;
        public const int TREE_TRAINING = 2;
        public const int TREE_MEDICAL = 3;
        public const int TREE_SCOUTING = 4;

        // Facilities of the scouting tree (read by Scout).
        public const int SCOUT_CONTINENTS = 40;
        public const int SCOUT_COUNTRIES = 41;
        public const int SCOUT_ROLES = 42;
        public const int SCOUT_POSITIONS = 43;
        public const int SCOUT_ATTRIBUTES = 44;
        public const int SCOUT_SPEED = 45;

        // Facilities of the training tree that unlock the drills after the basic ones
        // (TrainingDrills.Drill2FacilityID).
        public const int FIRST_DRILL_FACILITY = 12;

        static Dictionary<int, int> Levels
        {
            get { return Game.instance.g_FacilityLevels; }
        }

        public static int GetFacilityLevel(int facilityID)
        {
            int level;
            return Levels.TryGetValue(facilityID, out level) ? level : 0;
        }

        public static int GetFacilityNumLevels(int facilityID)
        {
            FacilityUnlockable unlockable = GetFacilityUnlockable(facilityID);
            return unlockable != null ? unlockable.NumLevels : 0;
        }

        /// <summary>
        /// The factor the facility puts on what it improves: 1 until it is built, then one step
        /// more for each level.
        /// </summary>
        public static float GetFacilityBoost(int facilityID)
        {
            FacilityUnlockable unlockable = GetFacilityUnlockable(facilityID);
            if (unlockable == null)
            {
                return 1f;
            }
            return 1f + GetFacilityLevel(facilityID) * unlockable.BoostPerLevel;
        }

        /// <summary>
        /// Index of the facility's tree in Constants.CONST_FACILITY_TECH_TREES, or -1.
        /// </summary>
        public static int GetFacilityTree(int facilityID)
        {
            for (int t = 0; t < Constants.CONST_FACILITY_TECH_TREES.Length; t++)
            {
                if (GetFacilityUnlockable(facilityID, Constants.CONST_FACILITY_TECH_TREES[t]) != null)
                {
                    return t;
                }
            }
            return -1;
        }

        public static string GetFacilityBranch(int facilityID)
        {
            foreach (FacilityTree tree in Constants.CONST_FACILITY_TECH_TREES)
            {
                foreach (FacilityBranch branch in tree.Branches)
                {
                    if (branch.Unlockables.Any(u => u.ID == facilityID))
                    {
                        return branch.ID;
                    }
                }
            }
            return null;
        }

        public static FacilityUnlockable GetFacilityUnlockable(int facilityID)
        {
            foreach (FacilityTree tree in Constants.CONST_FACILITY_TECH_TREES)
            {
                FacilityUnlockable unlockable = GetFacilityUnlockable(facilityID, tree);
                if (unlockable != null)
                {
                    return unlockable;
                }
            }
            return null;
        }

        public static FacilityUnlockable GetFacilityUnlockable(int facilityID, FacilityTree facilityTree)
        {
            foreach (FacilityBranch branch in facilityTree.Branches)
            {
                foreach (FacilityUnlockable unlockable in branch.Unlockables)
                {
                    if (unlockable.ID == facilityID)
                    {
                        return unlockable;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The highest tier of the branch whose facilities, and those of every tier below, are all
        /// at their top level; 0 when the first tier is not complete. The next tier up may be
        /// upgraded (RefreshFacilityUpgradeModal).
        /// </summary>
        public static int GetHighestFullyUnlockedFacilityTier(int facilityTreeID, string facilityBranchID)
        {
            FacilityBranch branch = Constants.CONST_FACILITY_TECH_TREES[facilityTreeID].Branches.First(b => b.ID == facilityBranchID);
            int highest = 0;
            foreach (int tier in branch.Unlockables.Select(u => u.Tier).Distinct().OrderBy(t => t))
            {
                if (branch.Unlockables.Where(u => u.Tier == tier).Any(u => GetFacilityLevel(u.ID) < u.NumLevels))
                {
                    break;
                }
                highest = tier;
            }
            return highest;
        }

        /// <summary>
        /// True when the facility's tier is open and it has a level left to build.
        /// </summary>
        public static bool CanUpgradeFacility(int facilityID)
        {
            FacilityUnlockable unlockable = GetFacilityUnlockable(facilityID);
            int highestTier = GetHighestFullyUnlockedFacilityTier(GetFacilityTree(facilityID), GetFacilityBranch(facilityID));
            return unlockable.Tier <= highestTier + 1 && GetFacilityLevel(facilityID) < unlockable.NumLevels;
        }

        /// <summary>
        /// Builds the facility's next level for its cost in club points. False, and nothing spent,
        /// when the tier is locked, the facility is complete or the points do not cover the cost.
        /// </summary>
        public static bool UpgradeFacility(int facilityID)
        {
            FacilityUnlockable unlockable = GetFacilityUnlockable(facilityID);
            if (!CanUpgradeFacility(facilityID) || Game.instance.ClubPoints < unlockable.Cost)
            {
                return false;
            }
            Game.instance.SpendClubPoints(unlockable.Cost);
            Levels[facilityID] = GetFacilityLevel(facilityID) + 1;
            return true;
        }

        /// <summary>
        /// One line per benefit: what the facility improves and by how much at the given level (the
        /// next level when option is set).
        /// </summary>
        public static string GetFacilityBenefitsString(FacilityUnlockable facilityUnlockable, int level, bool option)
        {
            if (option)
            {
                level = Math.Min(level + 1, facilityUnlockable.NumLevels);
            }
            string increase = facilityUnlockable.BoostPerLevel > 0
                ? "+" + Math.Round(level * facilityUnlockable.BoostPerLevel * 100) + "%"
                : "+" + level;
            string benefits = string.Empty;
            foreach (FacilityBenefit benefit in facilityUnlockable.Benefits)
            {
                benefits += " •\uFEFF " + Translation.TemplateReplace(Translation.GetText(benefit.TemplateText),
                    new Dictionary<string, string>
                    {
                        { "Beneficiary", Translation.GetText(benefit.Beneficiary) },
                        { "Increase", increase }
                    }) + Environment.NewLine;
            }
            return benefits;
        }

        /// <summary>
        /// Levels built over all the facilities of a tree.
        /// </summary>
        public static int GetFacilityLevelsUpgraded(int facilityTreeID)
        {
            return Constants.CONST_FACILITY_TECH_TREES[facilityTreeID].Branches.SelectMany(b => b.Unlockables).Sum(u => GetFacilityLevel(u.ID));
        }

        /// <summary>
        /// Facilities whose next level the club points would buy now.
        /// </summary>
        public static int GetFacilitiesBlobCount()
        {
            int count = 0;
            foreach (FacilityTree tree in Constants.CONST_FACILITY_TECH_TREES)
            {
                foreach (FacilityUnlockable unlockable in tree.Branches.SelectMany(b => b.Unlockables))
                {
                    if (CanUpgradeFacility(unlockable.ID) && Game.instance.ClubPoints >= unlockable.Cost)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Knocks every facility down to nothing and gives back the club points spent on them.
        /// </summary>
        public static void ResetFacilities()
        {
            foreach (KeyValuePair<int, int> facility in Levels)
            {
                FacilityUnlockable unlockable = GetFacilityUnlockable(facility.Key);
                if (unlockable != null)
                {
                    Game.instance.AddClubPoints(unlockable.Cost * facility.Value);
                }
            }
            Levels.Clear();
        }

        /// <summary>
        /// The tech trees (Constants.CONST_FACILITY_TECH_TREES): their branches and, in tier
        /// order, the facilities of each, with their cost a level in club points, their levels and
        /// the step each level adds to the facility's boost.
        /// </summary>
        public static FacilityTree[] CreateTechTrees()
        {
            return new FacilityTree[]
            {
                // Stadium
                new FacilityTree(new List<FacilityBranch>
                {
                    Branch("commercial",
                        Unlockable(55, 1, 1, 5, 0.05f, "merchandise"),
                        Unlockable(56, 2, 2, 5, 0.05f, "sponsorship"),
                        Unlockable(57, 3, 3, 3, 0.1f, "hospitality")),
                    Branch("matchday",
                        Unlockable(63, 1, 1, 5, 0.03f, "fan-appeal"),
                        Unlockable(59, 2, 2, 5, 0.03f, "season-tickets"),
                        Unlockable(58, 3, 3, 3, 0.05f, "league-ticketing"),
                        Unlockable(60, 3, 3, 3, 0.05f, "league-tv")),
                    Branch("grounds",
                        Unlockable(StaffAndFacilities.PitchManager, 1, 1, 3, 0f, "pitch-manager"),
                        Unlockable(65, 2, 2, 5, 0.04f, "groundskeeping"),
                        Unlockable(66, 3, 3, 3, 0.05f, "club-offices"))
                }),
                // Youth academy
                new FacilityTree(new List<FacilityBranch>
                {
                    Branch("intake",
                        Unlockable(FacilityType.YouthAcademyPlayersGenerated, 1, 2, 2, 0f, "youth-intake"),
                        Unlockable(FacilityType.YouthAcademyCapacity, 2, 2, 2, 0f, "youth-capacity"),
                        Unlockable(FacilityName.ElitePlacement, 3, 5, 1, 0f, "elite-placement")),
                    Branch("specialists",
                        Unlockable(FacilityType.YouthAcademyGoalkeeperSpecialist, 1, 1, 5, 0f, "gk-specialist"),
                        Unlockable(FacilityType.YouthAcademyDefenderSpecialist, 1, 1, 5, 0f, "def-specialist"),
                        Unlockable(FacilityType.YouthAcademyMidfielderSpecialist, 1, 1, 5, 0f, "mid-specialist"),
                        Unlockable(FacilityType.YouthAcademyAttackerSpecialist, 1, 1, 5, 0f, "att-specialist")),
                    Branch("development",
                        Unlockable(FacilityType.YouthAcademyGKDefStartingBoost, 1, 2, 5, 0f, "defensive-coaching"),
                        Unlockable(FacilityType.YouthAcademyDefStartingBoost, 1, 2, 5, 0f, "technical-coaching"),
                        Unlockable(FacilityType.YouthAcademyDefMidStartingBoost, 2, 2, 5, 0f, "attacking-coaching"),
                        Unlockable(FacilityType.YouthAcademyMidAttStartingBoost, 2, 3, 5, 0f, "general-coaching"))
                }),
                // Training
                new FacilityTree(new List<FacilityBranch>
                {
                    Branch("drills",
                        Unlockable(FIRST_DRILL_FACILITY, 1, 1, 3, 0f, "drill-crossing"),
                        Unlockable(FIRST_DRILL_FACILITY + 1, 1, 1, 3, 0f, "drill-finishing"),
                        Unlockable(FIRST_DRILL_FACILITY + 2, 2, 2, 3, 0f, "drill-tackling"),
                        Unlockable(FIRST_DRILL_FACILITY + 3, 2, 2, 3, 0f, "drill-goalkeeping"),
                        Unlockable(FIRST_DRILL_FACILITY + 4, 3, 3, 3, 0f, "drill-setpieces")),
                    Branch("preparation",
                        Unlockable(67, 1, 1, 3, 0.02f, "creativity"),
                        Unlockable(68, 1, 1, 3, 0.02f, "stamina"),
                        Unlockable(69, 2, 2, 3, 0.02f, "concentration"),
                        Unlockable(72, 2, 2, 3, 0.02f, "away-travel"),
                        Unlockable(70, 3, 3, 3, 0.02f, "opposition-analysis"),
                        Unlockable(71, 3, 3, 3, 0.02f, "pressure-tactics")),
                    Branch("grounds",
                        Unlockable(62, 1, 2, 3, 0.05f, "training-ground"))
                }),
                // Medical
                new FacilityTree(new List<FacilityBranch>
                {
                    Branch("medical",
                        Unlockable(64, 1, 2, 3, 0.05f, "medical-centre"))
                }),
                // Scouting
                new FacilityTree(new List<FacilityBranch>
                {
                    Branch("network",
                        Unlockable(SCOUT_CONTINENTS, 1, 1, 6, 0f, "scout-continents"),
                        Unlockable(SCOUT_COUNTRIES, 2, 2, 4, 0f, "scout-countries"),
                        Unlockable(SCOUT_SPEED, 2, 2, 3, 0f, "scout-speed")),
                    Branch("search",
                        Unlockable(SCOUT_ROLES, 1, 1, 2, 0f, "scout-roles"),
                        Unlockable(SCOUT_POSITIONS, 2, 1, 4, 0f, "scout-positions"),
                        Unlockable(SCOUT_ATTRIBUTES, 3, 2, 3, 0f, "scout-attributes"))
                })
            };
        }

        static FacilityBranch Branch(string id, params FacilityUnlockable[] unlockables)
        {
            return new FacilityBranch { ID = id, Unlockables = unlockables.ToList() };
        }

        // The texts are the keys "facility-<name>", "facility-<name>-desc" and the benefit's
        // "facility-<name>-benefit".
        static FacilityUnlockable Unlockable(int id, int tier, int cost, int numLevels, float boostPerLevel, string name)
        {
            return new FacilityUnlockable
            {
                ID = id,
                Tier = tier,
                Cost = cost,
                NumLevels = numLevels,
                BoostPerLevel = boostPerLevel,
                Name = "facility-" + name,
                Description = "facility-" + name + "-desc",
                imagePath = "Facilities/" + name,
                Benefits = new List<FacilityBenefit>
                {
                    new FacilityBenefit { TemplateText = "facility-benefit", Beneficiary = "facility-" + name + "-benefit" }
                }
            };
        }
    }
}
