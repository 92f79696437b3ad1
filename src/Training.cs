using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
    /// <summary>
    /// The managed club's training: once a day the drills in the training slots work on their
    /// attributes. What a player gains is kept in his Game.g_TrainingPlayer entry
    /// (attributeAlterations) and the day's changes in Game.g_LastTrainingReport.
    /// </summary>
    public class Training
    {
        // Chance a day that a drill raises one of its attributes for a player, before his age and
        // his room to grow (potential above rating) are counted.
        const double BASE_IMPROVEMENT_CHANCE = 0.03;
        // Most a player's attribute can gain from training.
        const int MAX_ATTRIBUTE_ALTERATION = 20;
        // Chance a day that a player in training is injured, and the days an injury lasts.
        const double INJURY_CHANCE = 0.002;
        const int MIN_INJURY_DAYS = 3;
        const int MAX_INJURY_DAYS = 21;
        // Injury types of training injuries (text "injury-type-N").
        static readonly int[] TRAINING_INJURY_TYPES = { 1, 2, 3 };
        // Message of a training injury: { player name, days out }.
        public const int MESSAGE_TRAINING_INJURY = 702;

        /// <summary>
        /// Daily training job (hour 10 of Game.Continue): the day's session, when there are drills
        /// in the slots and none has run today.
        /// </summary>
        public static void Process()
        {
            if (CanTrainingBeRun())
            {
                RunTraining();
            }
        }

        /// <summary>
        /// A drill that can be trained is in a slot, and no session has run today.
        /// </summary>
        public static bool CanTrainingBeRun()
        {
            return GetSlotDrills().Length > 0 && Game.instance.g_LastTrainingReport.lastTrainingRun.Date < Game.instance.CurrentDate.Date;
        }

        /// <summary>
        /// The day's session: each fit player of the managed club works through the drills in the
        /// slots; each drill may raise each of its attributes by 1 up to the drill's level.
        /// </summary>
        public static void RunTraining()
        {
            int[] drills = GetSlotDrills();
            LastTrainingReport report = new LastTrainingReport();
            report.lastTrainingRun = Game.instance.CurrentDate;
            report.lastTrainingDrills = drills;
            foreach (int drillID in drills)
            {
                report.lastAttributeChanges[drillID] = new PlayerTrainingAttributeReportList();
            }

            foreach (int playerID in Club.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
            {
                if (Player.IsInjured(playerID, Game.instance.CurrentDate))
                {
                    continue;
                }
                if (!Game.instance.g_TrainingPlayer.ContainsKey(playerID))
                {
                    AddTrainingPlayer(playerID);
                }
                TrainingPlayer trainingPlayer = Game.instance.g_TrainingPlayer[playerID];
                double chance = GetImprovementChance(playerID);
                bool isKeeper = PlayerData.IsGoalKeeper(playerID);
                foreach (int drillID in drills)
                {
                    if (TrainingDrills.IsKeeperDrill(drillID) != isKeeper)
                    {
                        continue;
                    }
                    int level = TrainingDrills.GetDrillLevel(drillID);
                    foreach (int attributeID in TrainingDrills.DRILL_ATTRIBUTES[drillID])
                    {
                        if (Game.instance.Random.GetRand(0.0, 1.0) >= chance)
                        {
                            continue;
                        }
                        int change = Math.Min(Game.instance.Random.GetRand(1, level), MAX_ATTRIBUTE_ALTERATION - trainingPlayer.attributeAlterations[attributeID]);
                        if (change <= 0)
                        {
                            continue;
                        }
                        trainingPlayer.attributeAlterations[attributeID] += change;
                        report.lastAttributeChanges[drillID].list.Add(new PlayerTrainingAttributeReport
                        {
                            playerId = playerID,
                            attributeId = attributeID,
                            fullAttributeChange = change
                        });
                    }
                }
            }
            Game.instance.g_LastTrainingReport = report;
        }

        // Young players and those far below their potential come on fastest; the old slowly.
        static double GetImprovementChance(int playerID)
        {
            double chance = BASE_IMPROVEMENT_CHANCE * (1 + Math.Max(0, Player.GetPotential(playerID) - Player.GetRating(playerID)) / 10.0);
            int age = Player.GetAge(playerID);
            if (age <= 21)
            {
                chance *= 1.5;
            }
            else if (age >= 30)
            {
                chance *= 0.5;
            }
            return chance;
        }

        /// <summary>
        /// The drills in the slots that can be trained (a locked drill is skipped).
        /// </summary>
        public static int[] GetSlotDrills()
        {
            return Game.instance.g_TrainingDrillSlots.Where(d => d != TrainingDrills.NO_DRILL && TrainingDrills.GetDrillLevel(d) > 0).ToArray();
        }

        /// <summary>
        /// Adds the player's entry to Game.g_TrainingPlayer.
        /// </summary>
        public static void AddTrainingPlayer(int playerID)
        {
            int numAttributes = Attributes.allAttributesOutfield.Count;
            Game.instance.g_TrainingPlayer[playerID] = new TrainingPlayer
            {
                attributeAlterations = new int[numAttributes],
                youthAcademyBoosts = new int[numAttributes]
            };
        }

        /// <summary>
        /// On a day without a match (hour 11): while the club trains, a player may pick up an
        /// injury; the medical facility (64) shortens it as it does a match injury.
        /// </summary>
        public static void randomlyInjuryPlayerTraining()
        {
            if (GetSlotDrills().Length == 0)
            {
                return;
            }
            DateTime today = Game.instance.CurrentDate;
            foreach (int playerID in Club.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
            {
                if (Player.IsInjured(playerID, today) || Game.instance.Random.GetRand(0.0, 1.0) >= INJURY_CHANCE)
                {
                    continue;
                }
                int days = Game.instance.Random.GetRand(MIN_INJURY_DAYS, MAX_INJURY_DAYS);
                days -= days * Facilities.GetFacilityLevel(64) / 10;
                int type = TRAINING_INJURY_TYPES[Game.instance.Random.GetRand(TRAINING_INJURY_TYPES.Length)];

                InjuredPlayers injured = Game.instance.g_injuredPlayers;
                if (!injured.InjuryStart.ContainsKey(playerID))
                {
                    injured.InjuryStart.Add(playerID, new ListDate());
                    injured.InjuryEnd.Add(playerID, new ListDate());
                    injured.InjuryType.Add(playerID, new ListInt());
                }
                injured.InjuryStart[playerID].Add(today);
                injured.InjuryEnd[playerID].Add(today.AddDays(days));
                injured.InjuryType[playerID].Add(type);

                Messages.Add(MESSAGE_TRAINING_INJURY, new object[] { Player.GetName(playerID, false), days });
            }
        }

        /// <summary>
        /// Empties the training slots and forgets the last session.
        /// </summary>
        public static void ResetTraining()
        {
            Game.instance.g_TrainingDrillSlots = Enumerable.Repeat(TrainingDrills.NO_DRILL, TrainingDrills.NUM_SLOTS).ToArray();
            Game.instance.g_LastTrainingReport = new LastTrainingReport();
        }

        /// <summary>
        /// Training slots left empty.
        /// </summary>
        public static int GetNumTraingingBlobs()
        {
            return Game.instance.g_TrainingDrillSlots.Count(d => d == TrainingDrills.NO_DRILL);
        }
    }
}
