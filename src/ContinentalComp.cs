using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A continental competition (data file section 10), kept in Game.g_continentalCompetitions
    /// under its competition id.
    /// </summary>
    public class ContinentalComp
    {
        public int competitionid;
        public string name;
        public string LogoFilename;
        public int numclubs;
        public int numgroups;
        public int startmonth;
        public List<int> continents = new List<int>();
        public List<ContinentalCompAssocInfo> associations = new List<ContinentalCompAssocInfo>();
        // Entrants by data file team type: 0 qualifiers, 1 play-off auto qualifiers, 2 group stage.
        public Cup qualifiers = new Cup();
        public List<short> playoffAutoQualifyClubs = new List<short>();
        public List<short> clubs = new List<short>();
        public List<int> stadiums = new List<int>();
        public string SeasonID;
        public ContinentalCompStatus Status;
        public List<CupGroup> groups = new List<CupGroup>();
        public Cup cup = new Cup();
        public int CurrentCupTurnID;
        public Dictionary<int, int> matchban = new Dictionary<int, int>();

        /// <summary>
        /// Takes the name-pack record of the competition (section 3 of the name pack): [0] cup data id
        /// (Constants.CUP_DATA_ID_MAP), [1] name, [2] special characters, [3] logo file, [4] base-URL
        /// type (1: the logo file is prefixed with the pack's cup image URL).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
            LogoFilename = fields[3];

            if (fields.Length > 4 && fields[4] == "1")
            {
                LogoFilename = Game.instance.NamePackCupImageURL + fields[3];
            }
        }

        public void Init(string seasonID)
        {
            throw new NotImplementedException();
        }

        public void DrawPlayoffRound(string seasonID)
        {
            throw new NotImplementedException();
        }

        public static string GetName(int competitionID)
        {
            return Game.instance.g_continentalCompetitions[competitionID].name;
        }

        public static int GetCompetitionForClub(short clubID)
        {
            throw new NotImplementedException();
        }

        public static void DrawCupFromGroups(int competitionID)
        {
            throw new NotImplementedException();
        }

        public static void DrawNextRound(int competitionID, string seasonID, int turnID)
        {
            throw new NotImplementedException();
        }

        public static void PostFixture(Fixture fixture, DateTime fixturetime)
        {
            throw new NotImplementedException();
        }

        public static void RefreshScheduleAfterGameLoad()
        {
            throw new NotImplementedException();
        }
    }
}
