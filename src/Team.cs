using System;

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

        public static int GetStrength(short clubid)
        {
            throw new NotImplementedException();
        }

        public static byte PickFormation(short clubid)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills tm.lineup for the formation from the club's players available on the date.
        /// </summary>
        public static void PickTeam(Team tm, int formationid, DateTime date, int teamIndex, int competitionType, int competitionID, bool newClub = false)
        {
            throw new NotImplementedException();
        }

        public static void PickTactics(Team tm, int teamIndex, bool managed, DateTime date, int moraleBooster)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads side teamIndex (0 home, 1 away) of a fixture into tm.
        /// </summary>
        public static void LoadTeam(Team tm, int teamIndex, short clubid, DateTime fixtureTime, bool managedMatch, int fatigueChance, int rotationChance, int competitionType, int competitionID, int moraleBooster)
        {
            throw new NotImplementedException();
        }
    }
}
