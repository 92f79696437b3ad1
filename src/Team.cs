using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A side picked for a fixture: line-up and instructions (Game.g_tm[0] home, [1] away). The
    /// instruction fields match cInstructions, which LoadTeamToSE fills from them.
    /// </summary>
    public class Team
    {
        public short clubid;
        public int aim;
        public byte formationid;
        /// <summary>
        /// Player ids: the starting eleven, then the substitutes.
        /// </summary>
        public int[] lineup;
        public int[] plyrinst;
        public int[] playerRoles;

        public byte captain;
        public byte penaltytaker;
        public byte deadballtakerleft;
        public byte deadballtakerright;
        public byte cornertakerleft;
        public byte cornertakerright;

        public byte passingstyleid;
        public byte mentality;
        public byte tacklingstyle;
        public byte pressingid;
        public byte tempoid;
        public byte attackingstyle;

        public bool counterattack;
        public bool menbehindball;
        public bool tightmarking;
        public bool playoffside;
        public bool useplaymaker;
        public bool usetargetman;

        public byte width;
        public byte backline;
        public byte creativity;
        public byte attforwards;
        public byte attmidfielders;
        public byte attwingers;

        // A line-up holds the eleven starters and seven substitutes (ManagedClub.Init copies 18).
        public const int LINEUP_SIZE = 18;
        public const int NUM_STARTERS = 11;

        /// <summary>
        /// How far (0 natural, up to 100) the player is from a grid cell, over all the positions
        /// he plays (FormationData.Grid_outtapos_multi).
        /// </summary>
        static int GetOutOfPosition(int playerID, int[] pos)
        {
            int position = PlayerData.GetPosition(playerID);
            int best = 100;
            for (int bit = 0; bit < 16; bit++)
            {
                if ((position & (1 << bit)) != 0)
                {
                    best = Math.Min(best, FormationData.Grid_outtapos_multi[bit, pos[1], pos[0]]);
                }
            }
            return best;
        }

        /// <summary>
        /// The rating a player brings to a slot: his matchday rating cut by how far out of position
        /// he is.
        /// </summary>
        static int GetSlotRating(int playerID, int[] pos, DateTime date)
        {
            return Player.GetMatchDayRating(playerID, date) * (100 - GetOutOfPosition(playerID, pos)) / 100;
        }

        /// <summary>
        /// Fills the formation's slots from the players, the keeper's first and then slot by
        /// slot, each with the unused player who brings it the most. Empty slots stay 0. Returns
        /// the total the starters bring.
        /// </summary>
        static int FillStarters(int formationid, List<int> players, int[] lineup, DateTime date)
        {
            FormationPosData[] formation = FormationData.g_formations[formationid];
            List<int> unused = new List<int>(players);
            int total = 0;
            for (int slot = 0; slot < formation.Length && slot < lineup.Length; slot++)
            {
                int best = 0;
                int bestRating = -1;
                foreach (int playerID in unused)
                {
                    int rating = GetSlotRating(playerID, formation[slot].pos, date);
                    if (rating > bestRating)
                    {
                        best = playerID;
                        bestRating = rating;
                    }
                }
                lineup[slot] = best;
                if (best != 0)
                {
                    unused.Remove(best);
                    total += bestRating;
                }
            }
            return total;
        }

        /// <summary>
        /// The club's players who can play on the date: not injured, not banned for the
        /// competition (competitionType -1 for none) and, at the managed club, in the first team
        /// unless the club is new to the manager.
        /// </summary>
        static List<int> GetAvailablePlayers(short clubid, DateTime date, int competitionType, int competitionID, bool newClub)
        {
            List<int> available = new List<int>();
            bool managed = clubid == Game.GetCurrentUserClubID();
            foreach (int playerID in Club.GetPlayers(clubid))
            {
                if (Player.IsInjured(playerID, date))
                {
                    continue;
                }
                if (competitionType != -1 && Player.IsSuspended(playerID, Player.GetAssociationID(playerID), competitionType, competitionID))
                {
                    continue;
                }
                if (managed && !newClub && !Player.GetFirstTeam(playerID))
                {
                    continue;
                }
                available.Add(playerID);
            }
            return available;
        }

        /// <summary>
        /// What the club's best eleven bring in their best formation on the current date (the
        /// total that PickFormation compares): the sum of the starters' ratings in their slots.
        /// </summary>
        public static int GetStrength(short clubid)
        {
            List<int> players = GetAvailablePlayers(clubid, Game.instance.CurrentDate, -1, -1, true);
            int[] lineup = new int[NUM_STARTERS];
            int best = 0;
            for (int formationid = 0; formationid < FormationData.g_formations.Length; formationid++)
            {
                if (FormationData.g_formations[formationid].Length == NUM_STARTERS)
                {
                    best = Math.Max(best, FillStarters(formationid, players, lineup, Game.instance.CurrentDate));
                }
            }
            return best;
        }

        public static byte PickFormation(short clubid)
        {
            // The formation in which the club's best eleven bring the most.
            List<int> players = GetAvailablePlayers(clubid, Game.instance.CurrentDate, -1, -1, true);
            int[] lineup = new int[NUM_STARTERS];
            byte best = 0;
            int bestTotal = -1;
            for (int formationid = 0; formationid < FormationData.g_formations.Length; formationid++)
            {
                if (FormationData.g_formations[formationid].Length != NUM_STARTERS)
                {
                    continue;
                }
                int total = FillStarters(formationid, players, lineup, Game.instance.CurrentDate);
                if (total > bestTotal)
                {
                    best = (byte)formationid;
                    bestTotal = total;
                }
            }
            return best;
        }

        /// <summary>
        /// Fills tm.lineup for the formation from the club's players available on the date.
        /// </summary>
        public static void PickTeam(Team tm, int formationid, DateTime date, int teamIndex, int competitionType, int competitionID, bool newClub = false)
        {
            // The eleven slot by slot, then the seven substitutes: a keeper if one is left, then
            // the best rated of the rest. Each starter gets the role of his description where his
            // slot allows it (as TacticsScreen.AutoPickTeam does).
            List<int> players = GetAvailablePlayers(tm.clubid, date, competitionType, competitionID, newClub);
            tm.formationid = (byte)formationid;
            tm.lineup = new int[LINEUP_SIZE];
            tm.plyrinst = new int[NUM_STARTERS];
            tm.playerRoles = new int[NUM_STARTERS];
            FillStarters(formationid, players, tm.lineup, date);

            List<int> bench = players.FindAll(p => Array.IndexOf(tm.lineup, p) == -1);
            bench.Sort((a, b) => Player.GetMatchDayRating(b, date).CompareTo(Player.GetMatchDayRating(a, date)));
            int keeper = bench.Find(PlayerData.IsGoalKeeper);
            if (keeper != 0)
            {
                bench.Remove(keeper);
                bench.Insert(0, keeper);
            }
            for (int i = NUM_STARTERS; i < LINEUP_SIZE && i - NUM_STARTERS < bench.Count; i++)
            {
                tm.lineup[i] = bench[i - NUM_STARTERS];
            }

            FormationPosData[] formation = FormationData.g_formations[formationid];
            for (int i = 0; i < NUM_STARTERS && i < formation.Length; i++)
            {
                if (tm.lineup[i] != 0)
                {
                    Tactics.TacticalPos tacticalPos = Tactics.GetTacticalPosFromPosition(formation[i].pos);
                    int index = Array.IndexOf(Tactics.AvailableRoles[tacticalPos], (Tactics.PlayerRoles)PlayerData.GetDescription(tm.lineup[i]));
                    tm.playerRoles[i] = Math.Max(0, index);
                }
            }
        }

        public static void PickTactics(Team tm, int teamIndex, bool managed, DateTime date, int moraleBooster)
        {
            // The normal setting of every instruction (TacticInfo's defaults: neutral mentality,
            // normal passing, tackling, tempo and pressing, mixed attack; the middle of width,
            // back line and creativity), and the set-piece takers from the starters: the best
            // rated captains, the most attacking of the best rated takes penalties, and the best
            // rated midfielder or forward takes dead balls and corners on both sides.
            tm.mentality = tm.tacklingstyle = tm.width = tm.backline = 3;
            tm.passingstyleid = tm.tempoid = tm.pressingid = tm.creativity = 2;
            tm.attackingstyle = tm.attforwards = tm.attmidfielders = tm.attwingers = 1;
            tm.counterattack = tm.menbehindball = tm.tightmarking = tm.playoffside = tm.useplaymaker = tm.usetargetman = false;

            byte captain = 0;
            byte penaltyTaker = 0;
            byte deadBallTaker = 0;
            int captainScore = -1;
            int penaltyScore = -1;
            int deadBallScore = -1;
            for (byte i = 0; i < NUM_STARTERS; i++)
            {
                int playerID = tm.lineup[i];
                if (playerID == 0)
                {
                    continue;
                }
                int rating = Player.GetRatingQuick(playerID, date);
                int position = PlayerData.GetPosition(playerID);
                if (rating > captainScore)
                {
                    captain = i;
                    captainScore = rating;
                }
                int attacking = (position & Constants.CONST_POSITION_MASK_FWD) != 0 ? 2 : ((position & Constants.CONST_POSITION_MASK_MID) != 0 ? 1 : 0);
                if (attacking * 100 + rating > penaltyScore)
                {
                    penaltyTaker = i;
                    penaltyScore = attacking * 100 + rating;
                }
                if (!PlayerData.IsGoalKeeper(playerID) && (position & (Constants.CONST_POSITION_MASK_MID | Constants.CONST_POSITION_MASK_FWD)) != 0 && rating > deadBallScore)
                {
                    deadBallTaker = i;
                    deadBallScore = rating;
                }
            }
            tm.captain = captain;
            tm.penaltytaker = penaltyTaker;
            tm.deadballtakerleft = tm.deadballtakerright = tm.cornertakerleft = tm.cornertakerright = deadBallTaker;
        }

        /// <summary>
        /// Loads side teamIndex (0 home, 1 away) of a fixture into tm.
        /// </summary>
        public static void LoadTeam(Team tm, int teamIndex, short clubid, DateTime fixtureTime, bool managedMatch, int fatigueChance, int rotationChance, int competitionType, int competitionID, int moraleBooster)
        {
            // The managed club plays the line-up and instructions set on the tactics screen
            // (ManagedClub.currentTactics); every other club picks its best formation and side of
            // the players available for the fixture, and the normal instructions.
            tm.clubid = clubid;
            tm.aim = 1;
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            if (clubid == managedClub.ClubID)
            {
                cTactics tactics = managedClub.currentTactics;
                cInstructions inst = tactics.inst;
                tm.formationid = inst.formationid;
                tm.lineup = new int[LINEUP_SIZE];
                Array.Copy(tactics.lineUp, tm.lineup, Math.Min(LINEUP_SIZE, tactics.lineUp.Length));
                tm.plyrinst = (int[])inst.plyrinst.Clone();
                tm.playerRoles = (int[])inst.playerRoles.Clone();
                tm.captain = inst.captain;
                tm.penaltytaker = inst.penaltytaker;
                tm.deadballtakerleft = inst.deadballtakerleft;
                tm.deadballtakerright = inst.deadballtakerright;
                tm.cornertakerleft = inst.cornertakerleft;
                tm.cornertakerright = inst.cornertakerright;
                tm.passingstyleid = inst.passingstyleid;
                tm.mentality = inst.mentality;
                tm.tacklingstyle = inst.tacklingstyle;
                tm.pressingid = inst.pressingid;
                tm.tempoid = inst.tempoid;
                tm.attackingstyle = inst.attackingstyle;
                tm.counterattack = inst.counterattack;
                tm.menbehindball = inst.menbehindball;
                tm.tightmarking = inst.tightmarking;
                tm.playoffside = inst.playoffside;
                tm.useplaymaker = inst.useplaymaker;
                tm.usetargetman = inst.usetargetman;
                tm.width = inst.width;
                tm.backline = inst.backline;
                tm.creativity = inst.creativity;
                tm.attforwards = inst.attforwards;
                tm.attmidfielders = inst.attmidfielders;
                tm.attwingers = inst.attwingers;
                return;
            }

            PickTeam(tm, PickFormation(clubid), fixtureTime, teamIndex, competitionType, competitionID);
            PickTactics(tm, teamIndex, managedMatch, fixtureTime, moraleBooster);
        }
    }
}
