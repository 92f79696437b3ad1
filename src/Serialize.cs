/*
 * Holds league and manager records parsed from split text rows, and turns the managed club's
 * league, cup, media and money figures into confidence scores. LeagueData is built from a row of
 * league fields plus club and honour id arrays, then reshaped against the continental competitions
 * in Game.instance, and LoadNamePack gives it its display name afterwards. Static helpers look
 * leagues and managers up in the Game.instance dictionaries, and league ratings are cached once
 * per game day. ManagerProfile sums per-season tallies from CareerEntry and SeasonHistory; the
 * league and cup methods write 0 to 1 values into Game.instance.ManagedProfile, which
 * CalculateResultsConfidence reads back. Board confidence mixes the other scores, so it is
 * computed last; the remaining classes are small containers for best teams, awards, fixture turns
 * and injuries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;

namespace cyberio
{
    /// <summary>
    /// One league's static setup: promotion and relegation counts, round count, season and break
    /// timing, transfer window, continental places, member club ids and honours by year.
    /// </summary>
    public class LeagueData
    {
        public short LeagueID;
        public string Name;
        public bool SpecialChars;
        public string PhotoFilename;
        /// <summary>
        /// Zero unless LoadNamePack receives a row of exactly five columns, in which case it holds
        /// the parsed fifth column.
        /// </summary>
        public short BaseImgURLType = 0;
        public short AssociationID;
        public byte Division;
        public byte NumPromoted;
        public byte NumRelegated;
        public byte NumPlayoffPromoted;
        public byte NumPlayoffRelegated;
        public byte NumRounds;
        public byte NumTeams;
        public byte SeasonOneStart;
        public byte SeasonOneEnd;
        public byte SeasonOneBreak;
        public byte SeasonOneBreakLength;
        public byte SeasonTwoStart;
        public byte SeasonTwoEnd;
        public byte SeasonTwoBreak;
        public byte SeasonTwoBreakLength;
        public short BeginTransferMonth;
        public short BeginTransferDay;
        public short EndTransferMonth;
        public short EndTransferDay;
        public byte TopTierContAuto;
        public byte TopTierContQual;
        public byte SecTierContAuto;
        public byte SecTierContQual;
        public byte transferTier;

        /// <summary>
        /// Starts empty in both constructors; nothing in this class adds to it.
        /// </summary>
        public List<KeyValuePair<int, DateTime>> GameTimes;
        /// <summary>
        /// Filled from the clubIDs array in the parsing constructor; GetRating divides by its
        /// count.
        /// </summary>
        public List<short> ClubIDs;

        /// <summary>
        /// Maps a year (the odd-index honour value) to the value just before it; null unless the
        /// parsing constructor got an even-length honours array.
        /// </summary>
        public Dictionary<short, short> Honours;

        /// <summary>
        /// Empty league with zeroed fields; Honours stays null here.
        /// </summary>
        public LeagueData()
        {
            LeagueID = 0;
            Name = string.Empty;
            SpecialChars = false;
            PhotoFilename = null;
            BaseImgURLType = 0;
            AssociationID = 0;
            Division = 0;
            NumPromoted = 0;
            NumRelegated = 0;
            NumPlayoffPromoted = 0;
            NumPlayoffRelegated = 0;
            NumRounds = 0;
            NumTeams = 0;
            SeasonOneStart = 0;
            SeasonOneEnd = 0;
            SeasonOneBreak = 0;
            SeasonOneBreakLength = 0;
            SeasonTwoStart = 0;
            SeasonTwoEnd = 0;
            SeasonTwoBreak = 0;
            SeasonTwoBreakLength = 0;
            BeginTransferMonth = 0;
            BeginTransferDay = 0;
            EndTransferMonth = 0;
            EndTransferDay = 0;
            TopTierContAuto = 0;
            TopTierContQual = 0;
            SecTierContAuto = 0;
            SecTierContQual = 0;
            transferTier = 0;
            GameTimes = new List<KeyValuePair<int, DateTime>>();
            ClubIDs = new List<short>();
        }

        /// <summary>
        /// Reads fixed column positions from one league row: 0 id, 3 association, 4 division, 5 to
        /// 15 and 17 to 22 season, break and transfer values, 16 an optional season end, 29 to 32
        /// continental places and 37 the transfer tier. Columns 1, 2 and 23 to 28 are not read.
        /// Each Parse throws on empty or non-numeric text.
        /// </summary>
        public LeagueData(string[] fields, short[] clubIDs, short[] honours)
        {
            LeagueID = short.Parse(fields[0]);
            // Gives the league a name built from the division text, e.g. "League 2"; LoadNamePack
            // overwrites it later.
            Name = "League " + fields[4];
            SpecialChars = false;
            PhotoFilename = null;
            BaseImgURLType = 0;
            AssociationID = short.Parse(fields[3]);
            Division = byte.Parse(fields[4]);
            NumPromoted = byte.Parse(fields[5]);
            NumRelegated = byte.Parse(fields[6]);
            NumRounds = byte.Parse(fields[7]);
            NumPlayoffRelegated = byte.Parse(fields[8]);
            NumPlayoffPromoted = byte.Parse(fields[9]);
            NumTeams = byte.Parse(fields[10]);
            SeasonOneStart = byte.Parse(fields[11]);
            // Shifts the start down by one, so a raw 1 becomes 0, which the check further down
            // then turns into 12.
            SeasonOneStart--;
            SeasonOneEnd = byte.Parse(fields[12]);
            SeasonOneBreak = byte.Parse(fields[13]);    //Calc the date of the first match affected by the break.
            // A break of 0 stays 0. Otherwise the value is rescaled from a 48 scale to a 52 scale
            // and rounded up: 24 gives 26, 47 gives ceil(50.92) = 51, and 48 gives 52.
            if (SeasonOneBreak > 0)
                SeasonOneBreak = Math.Min((byte)Math.Ceiling(SeasonOneBreak / 48.0f * 52.0f), (byte)52);  //1 math in Database match every one ending with 0 or 8 in the season calendar. (104 matches in season calendar divided by 2 input data values per match = 52)
            SeasonOneBreakLength = byte.Parse(fields[14]);
            SeasonTwoStart = byte.Parse(fields[15]);
            SeasonTwoStart--;
            // Only the first half gets an end value; the second half's end is always 0 here.
            SeasonTwoEnd = 0;
            SeasonTwoBreak = byte.Parse(fields[17]);
            if (SeasonTwoBreak > 0)
                SeasonTwoBreak = Math.Min((byte)Math.Ceiling((SeasonTwoBreak / 48m) * (decimal)52), (byte)52);  //Calc the date of the first match affected by the break.
            SeasonTwoBreakLength = byte.Parse(fields[18]);
            BeginTransferMonth = short.Parse(fields[19]);
            BeginTransferDay = short.Parse(fields[20]);
            EndTransferMonth = short.Parse(fields[21]);
            EndTransferDay = short.Parse(fields[22]);
            TopTierContAuto = byte.Parse(fields[29]);
            TopTierContQual = byte.Parse(fields[30]);
            SecTierContAuto = byte.Parse(fields[31]);
            SecTierContQual = byte.Parse(fields[32]);
            transferTier = byte.Parse(fields[37]);

            GameTimes = new List<KeyValuePair<int, DateTime>>();
            ClubIDs = new List<short>();

            // The league keeps its own list, so later changes to the clubIDs array do not reach
            // ClubIDs.
            ClubIDs.AddRange(clubIDs);

            // A non-zero column 16 replaces the end read from column 12; "0" leaves column 12's
            // value in place.
            if (fields[16] != ("0"))
            {
                SeasonOneEnd = byte.Parse(fields[16]);
            }

            // An odd-length array leaves Honours null, so readers must expect a missing honours
            // map.
            if (honours.Length % 2 == 0)
            {
                Honours = new Dictionary<short, short>();

                // Walks the array back to front in pairs: index i is the year key and index i - 1
                // the value. For a length of 4 the pairs are (3,2) and then (1,0).
                for (int i = honours.Length - 1; i > 0; i -= 2)
                {
                    int minYearFlag = Constants.CONST_GAME_START_YEAR;                    

                    // If the first half of the season is after the second half then this must be for the southern
                    // hemisphere. In that case they will get a flag in the previous year.
                    if (SeasonOneStart < SeasonOneEnd)
                    {
                        if (honours[i] >= minYearFlag)
                            continue;
                    }
                    else
                    {
                        if (honours[i] > minYearFlag)
                            continue;
                    }
                    // Dictionary.Add throws if two kept pairs share the same year.
                    Honours.Add(honours[i], honours[i - 1]);
                }
            }

            // Runs after the honours filter, so that filter compared the shifted, not yet
            // corrected start.
            if (SeasonOneStart == 0)
                SeasonOneStart = 12;

            if (SeasonTwoStart == 0)
                SeasonTwoStart = 12;

            // Any round count other than 2, 3 or 4, including 0, becomes 2.
            if (NumRounds != 2 && NumRounds != 3 && NumRounds != 4)
                NumRounds = 2;

            // fix the leagues where the year start and year end is not formatted correctly to accomodate the
            // end of the season being in the next year
            if (AssociationID == 13)
                SeasonOneEnd = 11;
            else if (AssociationID == 68 || AssociationID == 107)
                SeasonOneEnd = 6;
            else if (AssociationID == 232)
                SeasonOneEnd = 11;
            else if (AssociationID == 32)
                SeasonOneEnd = 1;
            else if (AssociationID == 41)
                SeasonOneEnd = 9;

            // fix continental competition to work properly for no matter what league is being used for the
            // first half of the season. By breaking the year into two halves we can fit other domestic leagues
            // into the confederation competitions without messing up the fixture list
            foreach (ContinentalComp cc in Game.instance.g_continentalCompetitions.Values)
            {
                // Reads Game.instance.g_continentalCompetitions, so the result depends on those
                // competitions being loaded before leagues are built. Any competition that lists
                // this association overrides the start and end set above, including the
                // per-association overrides.
                for (int i = 0; i < cc.associations.Count; ++i)
                {
                    if (AssociationID == cc.associations[i].associd)
                    {
                        // Continent 1 and any unlisted number give start 7 and end 6, continents 2
                        // and 3 give 1 and 11, and continents 4 and 6 give 3 and 10.
                        switch (CountryData.GetContinent(AssociationID))
                        {
                            // Europe
                            case 1:
                            default:
                                SeasonOneStart = 7;
                                SeasonOneEnd = 6;
                                break;
                            // Africa
                            case 2:
                            case 3: // Asia
                                SeasonOneStart = 1;
                                SeasonOneEnd = 11;
                                break;
                            case 4: // Oceania
                            case 6: // Americas
                                SeasonOneStart = 3;
                                SeasonOneEnd = 10;
                                break;
                        }
                    }
                }
            }

            // Scotland fix! League 3 and 40 need their promotion cut in half or there will be no games played
            if (LeagueID == 3 || LeagueID == 40)
                NumPromoted = 2;
        }

        /// <summary>
        /// Returns link text for the league's name, or the plain text "UNKNOWN" when the id is not
        /// in g_LeagueData.
        /// </summary>
        public static string GetLink(int ID)
        {
            string returnVal = "UNKNOWN";

            if (Game.instance.g_LeagueData.ContainsKey(ID))
            {
                returnVal = Helpers.GetLinkText(GetName(ID), Helpers.LinkTextType.League, ID);
            }

            return returnVal;
        }

        /// <summary>
        /// Same "UNKNOWN" fallback as GetLink for ids that are not loaded.
        /// </summary>
        public static string GetName(int id)
        {
            if (Game.instance.g_LeagueData.ContainsKey(id))
            {
                return Game.instance.g_LeagueData[id].Name;
            }
            else
                return "UNKNOWN";
        }

        /// <summary>
        /// Integer mean of Club.GetAverageRating over every club in the league; the dictionary
        /// lookup throws for an unknown id.
        /// </summary>
        public static int GetRating(int id)
        {
            int topTeamAverage = 0;
            foreach (short cID in Game.instance.g_LeagueData[id].ClubIDs)
            {

                topTeamAverage += Club.GetAverageRating(cID);
            }

            // Integer division truncates: ratings 70 and 71 give 141 / 2 = 70.
            topTeamAverage /= Game.instance.g_LeagueData[id].ClubIDs.Count;

            return topTeamAverage;
        }

        /// <summary>
        /// Per-league rating keyed by league id and stamped with the game date it was computed on;
        /// shared by every caller of GetRatingQuick.
        /// </summary>
        public static Dictionary<short, IntValueCache> LeagueRatingCache = new Dictionary<short, IntValueCache>();
   
        /// <summary>
        /// Reuses a cached rating only when its stored date has the same calendar day as
        /// Game.instance.CurrentDate; otherwise recomputes it through GetRating and stores the new
        /// value.
        /// </summary>
        public static int GetRatingQuick(short id)
        {
            int topTeamAverage = 0;

            IntValueCache cacheValue;
            // On a miss TryGetValue leaves cacheValue null, which the branch below uses to choose
            // between updating in place and adding a new entry.
            if (LeagueRatingCache.TryGetValue(id, out cacheValue) && cacheValue.date.Date == Game.instance.CurrentDate.Date)
            {    
                return cacheValue.value;
            }        

            topTeamAverage = LeagueData.GetRating(id);

            // A stale entry is overwritten in place, so the dictionary keeps one entry per league.
            if (cacheValue != null)
            {
                cacheValue.date = Game.instance.CurrentDate;
                cacheValue.value = topTeamAverage;
            }
            else
            {
                LeagueRatingCache.Add(id, new IntValueCache{date = Game.instance.CurrentDate, value = topTeamAverage});
            }            

            return topTeamAverage;
        }

        /// <summary>
        /// Highest GetRating over all loaded leagues; starts from 0, so with no leagues, or only
        /// lower ratings, it returns 0.
        /// </summary>
        public static int GetTopLeagueRating()
        {
            int topTeamAverage = 0;

            foreach (int id in Game.instance.g_LeagueData.Keys)
            {
                int rating = GetRating(id);
                if (rating > topTeamAverage)
                {
                    topTeamAverage = rating;
                }
            }

            return topTeamAverage;
        }

        /// <summary>
        /// Same maximum as GetTopLeagueRating, but through the per-day cache; keys are cast to
        /// short to match the cache's key type.
        /// </summary>
        public static int GetTopLeagueRatingQuick()
        {
            int topTeamAverage = 0;

            foreach (int id in Game.instance.g_LeagueData.Keys)
            {
                int rating = LeagueData.GetRatingQuick((short)id);
                if (rating > topTeamAverage)
                {
                    topTeamAverage = rating;
                }
            }

            return topTeamAverage;
        }

        /// <summary>
        /// Takes a list of fields from the league name pack file and applies them to this league.
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            // Uses column 1 as the name, replacing 'ş' with 's' and the HTML entity &#39; with an
            // apostrophe.
            Name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
            // True only when column 2 is exactly "1".
            SpecialChars = (fields[2].Length > 0 && (fields[2] == "1"));
            PhotoFilename = fields[3];

            // When column 4 is "1", the photo file name gets Game.instance.NamePackLeagueImageURL
            // as a prefix; otherwise column 3 is used as it stands.
            if (fields.Length > 4 && fields[4] == "1") //If NamePack file has baseURL type 1 for icon filename
            {
                PhotoFilename = Game.instance.NamePackLeagueImageURL + fields[3]; 
            }

            // On the China build a translated name keyed by LeagueID replaces the name-pack name.
            if (Game.instance.IsChinaBuild && Translation.chineseBuildLeagueNames.ContainsKey(LeagueID))
            {
                Name = Translation.chineseBuildLeagueNames[LeagueID];
            }

            //if NP league file supports new BaseURLType column
            if (fields.Length == 5)
            {
                // Only rows of exactly five columns set this; longer rows leave BaseImgURLType as
                // it was.
                BaseImgURLType = short.Parse(fields[4]); 
            }
        }

        /// <summary>
        /// Linear search for the league with this division and association; returns null when none
        /// matches.
        /// </summary>
        public static LeagueData GetLeague(int division, int associd)
        {
            Dictionary<int, LeagueData> data = Game.instance.g_LeagueData;

            foreach (int i in data.Keys)
            {
                if (data[i].Division == division && data[i].AssociationID == associd)
                    return data[i];
            }

            return null;
        }

        /// <summary>
        /// Returns -1 when the league id is not loaded, which is why the return type is signed
        /// short rather than the byte Division.
        /// </summary>
        public static short GetDivision(int leagueID)
        {
            Dictionary<int, LeagueData> data = Game.instance.g_LeagueData;

            if (data.ContainsKey(leagueID))
                return data[leagueID].Division;

            return -1;
        }

        /// <summary>
        /// Returns -1 for an unknown league id.
        /// </summary>
        public static int GetAssocID(int leagueID)
        {
            Dictionary<int, LeagueData> data = Game.instance.g_LeagueData;

            if (data.ContainsKey(leagueID))
                return data[leagueID].AssociationID;

            return -1;
        }
    }

    /// <summary>
    /// Tallies for one manager in one season, kept by CareerEntry under a season id; rep methods
    /// divide gamePoints by gamesPlayed.
    /// </summary>
    public class SeasonHistory
    {
        public byte wins = 0;
        public byte loses = 0;
        public byte draws = 0;
        public byte gamesPlayed = 0;
        /// <summary>
        /// Points total that the rep methods turn into points per game, e.g. 30 over 15 games is 2.
        /// </summary>
        public double gamePoints = 0;
        public byte mediaQuestionsReceived = 0;
        public byte mediaQuestionsAnswered = 0;
    }

    /// <summary>
    /// One spell at a club, with a tally per season id.
    /// </summary>
    public class CareerEntry
    {
        public short ClubID;
        public DateTime StartDate;
        public DateTime EndDate;

        /// <summary>
        /// Keyed by season id, e.g. Game.instance.g_season.SeasonID; the media, season rep and
        /// games-played methods look the current season up here.
        /// </summary>
        public Dictionary<string, SeasonHistory> seasonHistory = new Dictionary<string, SeasonHistory>();

        public CareerEntry()
        {
            ClubID = 0;
            seasonHistory = new Dictionary<string, SeasonHistory>();
        }

        /// <summary>
        /// Opens a spell with an empty tally for its first season; EndDate keeps its default value.
        /// </summary>
        public CareerEntry(short clubID, DateTime startDate, string seasonID)
        {
            ClubID = clubID;
            StartDate = startDate;
            seasonHistory.Add(seasonID, new SeasonHistory());
        }
    }

    /// <summary>
    /// The user's job status: 0 to 100 confidence scores that start at 50, cup expectations, and
    /// career spells keyed by club id.
    /// </summary>
    public class ManagerProfile
    {
        // Manager Stuff
        public short clubID = 0;
        public string managerName = string.Empty;

        /// <summary>
        /// The 0 to 100 scores use 50 as neutral; the Calculate methods floor them at 0 but do not
        /// cap them.
        /// </summary>
        public double boardConfidence = 50;
        public double resultsConfidence = 50;
        /// <summary>
        /// These four hold 0 to 1 values; -1 means the competition is not being tracked, and
        /// CalculateResultsConfidence then hands its weight to another part.
        /// </summary>
        public float leagueConfidence = -1;
        public float tier1Confidence = -1;
        public float tier2Confidence = -1;
        public float contConfidence = -1;
        public double financialConfidence = 50;
        public double fansConfidence = 50;
        public double mediaConfidence = 50;
        public double transferConfidence = 50;
        /// <summary>
        /// Indexed by cup type minus one: 0 for domestic priority 1, 1 for priority 2 and 2 for
        /// continental.
        /// </summary>
        public short[] expectedCupResults = new short[3];
        public byte expectedCupFinal = 0;

        public Dictionary<short, CareerEntry> CareerHistory = new Dictionary<short, CareerEntry>();

        public ManagerProfile()
        {
            clubID = 0;
            managerName = string.Empty;
        }

        /// <summary>
        /// Besides storing the club and name, fills expectedCupResults for every cup in the current
        /// season, so Game.instance.g_season must be loaded first.
        /// </summary>
        public ManagerProfile(short cludID, string name)
        {
            this.clubID = cludID;
            this.managerName = name;

            // Expected finish for Domestic Cups (FAC, EFL, Supercup)
            // expected result will either be 0, 1 or 2 depending on the overall strength of the team vs the
            // number of opposition teams with higher priority then current club.
            foreach (Cup cup in Game.instance.g_season.Cups)
            {
                byte cupType = GetCupType(cup);

                // Type 0 cups are not tracked, and the check also keeps the index from becoming
                // -1.
                if (cupType != 0)
                    this.expectedCupResults[cupType - 1] = Club.GetExpectedCupPosition(this.clubID, cup);
            }
        }
        
        /// <summary>
        /// Results must be computed first, because the board score reads resultsConfidence.
        /// </summary>
        public void UpdateResultsAndBoardConfidence()
        {
            resultsConfidence = CalculateResultsConfidence();
            boardConfidence = CalculateBoardConfidence();
        }

        /// <summary>
        /// Board confidence combines results, financial, media and transfer, so it comes last;
        /// media needs a tally for the current club and season or the lookup throws.
        /// </summary>
        public void UpdateAllConfidence()
        {
            financialConfidence = CalculateFinancialConfidence();
            resultsConfidence = CalculateResultsConfidence();
            mediaConfidence = CalculateMediaConfidence();
            fansConfidence = CalculateFansConfidence();
            transferConfidence = CalculateTransferConfidence();
            boardConfidence = CalculateBoardConfidence();
        }

        /// <summary>
        /// Sets every score back to neutral 50 and marks all cup expectations as -1, but leaves the
        /// league, tier and continental confidences and the career history as they are.
        /// </summary>
        public void ResetConfidenceAndExpectations()
        {
            financialConfidence = 50;
            resultsConfidence = 50;
            mediaConfidence = 50;
            fansConfidence = 50;

            //Board confidence is listed as "Other" on profile
            boardConfidence = 50;
            transferConfidence = 50;

            expectedCupResults = new short[3] { -1, -1, -1 };
            expectedCupFinal = 0;
        }

        /// <summary>
        /// Points per game over every season of every spell, plus Game.instance.ManagerLevel: 60
        /// points in 30 games at level 2 gives 4.
        /// </summary>
        public double CalculateCareerManagerRep()
        {
            double totalPoints = 0;
            double totalGames = 0;

            foreach (KeyValuePair<short, CareerEntry> e in CareerHistory)
            {
                foreach (KeyValuePair<string, SeasonHistory> s in e.Value.seasonHistory)
                {
                    totalPoints += s.Value.gamePoints;
                    totalGames += s.Value.gamesPlayed;
                }
            }

            return (totalPoints / totalGames) + Game.instance.ManagerLevel;
        }

        /// <summary>
        /// Same formula as the career rep, limited to the spell at the current user club; the
        /// lookup throws if that club has no entry.
        /// </summary>
        public double CalculateCurrentClubManagerRep()
        {
            double totalPoints = 0;
            double totalGames = 0;

            foreach (KeyValuePair<string, SeasonHistory> s in CareerHistory[Game.GetCurrentUserClubID()].seasonHistory)
            {
                totalPoints += s.Value.gamePoints;
                totalGames += s.Value.gamesPlayed;
            }

            return (totalPoints / totalGames) + Game.instance.ManagerLevel;
        }

        /// <summary>
        /// Sums gamesPlayed over the current club's seasons, or returns 0 when the manager has no
        /// spell there.
        /// </summary>
        public byte GetGamesPlayedCurrentClub()
        {
            byte gamesPlayed = 0;

            if (CareerHistory.ContainsKey(Game.GetCurrentUserClubID()))
            {
                foreach (KeyValuePair<string, SeasonHistory> s in CareerHistory[Game.GetCurrentUserClubID()].seasonHistory)
                {
                    gamesPlayed += s.Value.gamesPlayed;
                }

                return gamesPlayed;
            }
            
            return 0;
        }

        /// <summary>
        /// Points per game for the current season at the current club plus ManagerLevel; both
        /// dictionary lookups throw if either entry is missing.
        /// </summary>
        public double CalculateSeasonRep()
        {
            return (CareerHistory[Game.GetCurrentUserClubID()].seasonHistory[Game.instance.g_season.SeasonID].gamePoints / CareerHistory[Game.GetCurrentUserClubID()].seasonHistory[Game.instance.g_season.SeasonID].gamesPlayed) + Game.instance.ManagerLevel;
        }

        public double CalculateBoardConfidence()
        {
            // Weights results 90%, transfer 5%, and financial and media 2.5% each. Results 60,
            // financial 50, media 50 and transfer 40 give 54 + 1.25 + 1.25 + 2 = 58.5.
            var value = ((float)resultsConfidence / 100f) * 90f + ((float)financialConfidence / 100f) * 2.5 + ((float)mediaConfidence / 100f) * 2.5 + ((float)transferConfidence /100f)*5f;

            return value > 0 ? value : 0;
        }

        /// <summary>
        /// Compares the managed club's squad now with its state at takeover, using the start
        /// potential and rating stored on Game.instance.ManagedClub for the current user.
        /// </summary>
        public float CalculateTransferConfidence()
        {
            var currClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            var currAvgPotential = Club.GetAveragePotenial(currClubID);
            var startPotential = Game.instance.ManagedClub[Game.instance.g_currUser].StartPotential;

            // An unchanged average potential gives (1 - 0.5) * 100 = 50, and a 10% rise gives 60.
            var potentialConfidenceDelta = (currAvgPotential / startPotential - 0.5f)*100f;
            
            var currSquadAvgRating = Club.GetAverageRatingPrecise(currClubID);
            var startSquadAvgRating = Game.instance.ManagedClub[Game.instance.g_currUser].StartRating;

            var ratingConfidenceDelta = (currSquadAvgRating / startSquadAvgRating - 0.5f) * 100f;
            
            // Weights the rating change 70% and the potential change 30%: rating ratio 1.1 (60)
            // and potential ratio 1.0 (50) give 42 + 15 = 57.
            var transferConfidence = (ratingConfidenceDelta/100f) * 70f +(potentialConfidenceDelta/100f) * 30f;

            // After a mid-season takeover the score cannot drop below 50; there is no upper cap.
            return (Game.instance.jobApplicationManager.midSeasonTakeover && transferConfidence<50f) ? 50f:transferConfidence;
        }

        /// <summary>
        /// Weights league 60, first domestic cup 10, second cup 5 and continental 25, out of 100.
        /// </summary>
        public float CalculateResultsConfidence()
        {
            float leagueResultsConfidence = CalculateLeagueResultsConfidence();
            int leagueResultsConfidenceWeight = 60;
            int tier1ResultsConfidenceWeight = 10;
            int tier2ResultsConfidenceWeight = 5;
            int contResultsConfidenceWeight = 25;

            // The confidence inputs come from Game.instance.ManagedProfile, not from this
            // instance's fields.
            float tier1Confidence = Game.instance.ManagedProfile.tier1Confidence;
            float tier2Confidence = Game.instance.ManagedProfile.tier2Confidence;
            float contConfidence = Game.instance.ManagedProfile.contConfidence;
            short[] expectedCupResults = Game.instance.ManagedProfile.expectedCupResults;

            // The order matters: an untracked second cup gives its 5 to the first cup before the
            // first cup is checked, so if both are untracked the league gains 15.
            if (Game.instance.ManagedProfile.tier2Confidence == -1)
            {
                tier1ResultsConfidenceWeight += tier2ResultsConfidenceWeight;
                tier2ResultsConfidenceWeight = 0;
            }
            if (Game.instance.ManagedProfile.tier1Confidence == -1)
            {
                leagueResultsConfidenceWeight += tier1ResultsConfidenceWeight;
                tier1ResultsConfidenceWeight = 0;
            }
            if (Game.instance.ManagedProfile.contConfidence == -1)
            {
                leagueResultsConfidenceWeight += contResultsConfidenceWeight;
                contResultsConfidenceWeight = 0;
            }

            // The parts are 0 to 1 values times weights summing to 100, divided by 100, so the sum
            // is 0 to 1. An untracked -1 part has weight 0 and adds nothing. League 0.8 and first
            // cup 0.5 with the others untracked give 0.8 * 0.85 + 0.5 * 0.15 = 0.755.
            float result = (leagueResultsConfidence / 100f * leagueResultsConfidenceWeight)
                 + (Game.instance.ManagedProfile.tier1Confidence / 100f * tier1ResultsConfidenceWeight)
                 + (Game.instance.ManagedProfile.tier2Confidence / 100f * tier2ResultsConfidenceWeight)
                 + (Game.instance.ManagedProfile.contConfidence / 100f * contResultsConfidenceWeight);

            // Scales to 0 to 100, e.g. 0.755 becomes 75.5; after a mid-season takeover a sum below
            // 0.5 becomes 50.
            return (Game.instance.jobApplicationManager.midSeasonTakeover && result < 0.5) ? 50f : result * 100f;
        }

        /// <summary>
        /// Compares the managed club's league points with the points of the club at its expected
        /// table position, scaled by relative squad rating, and returns a value clamped to 0 to 1.
        /// </summary>
        public float CalculateLeagueResultsConfidence()
        {
            short managedClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

            int leagueDataID = Club.GetLeagueDataId(managedClubID);
            League currentLeague = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(managedClubID));

            // Both positions become zero-based so they can index ClubIX, which maps a table
            // position to the index used by ClubID, GamesWon, GamesDrawn and GamesPld.
            int positionInLeague = Club.GetLeaguePosition(managedClubID) - 1;
            int positionInLeagueExpected = Club.GetExpectedLeaguePosition(Club.GetExpectedLeagueObjective(managedClubID, leagueDataID), leagueDataID) - 1;

            // Above 1 when the managed squad rates higher than the club at the expected position,
            // which raises the points bar below.
            float positionRatio = Club.GetAverageRatingPrecise(managedClubID) / Club.GetAverageRatingPrecise(currentLeague.ClubID[currentLeague.ClubIX[positionInLeagueExpected]]);

            // Points (3 per win, 1 per draw) of the club at the expected position divided by the
            // ratio, truncated to a whole number: 40 points at ratio 1.25 gives 32.
            float maxPointsAtPosition = (int)((currentLeague.GamesWon[currentLeague.ClubIX[positionInLeagueExpected]] * 3 + currentLeague.GamesDrawn[currentLeague.ClubIX[positionInLeagueExpected]]) / positionRatio);

            float position = currentLeague.GamesWon[currentLeague.ClubIX[positionInLeague]] * 3 + currentLeague.GamesDrawn[currentLeague.ClubIX[positionInLeague]];

            float result = position / maxPointsAtPosition;

            // Squares the ratio and subtracts 0.5, so matching the target gives 0.5 and reaching
            // 71% of it gives about 0.
            result = (float)Math.Pow(result, 2) - 0.5f;

            int leaguePlayedGames = currentLeague.GamesPld[currentLeague.ClubIX[positionInLeague]];
            int seasonRounds = Game.instance.g_LeagueData[leagueDataID].NumRounds;

            // At the end of the season up the result
            if (currentLeague.GamesPld[currentLeague.ClubIX[positionInLeague]] >= (Game.instance.g_LeagueData[leagueDataID].NumTeams - 1) *
                  Game.instance.g_LeagueData[leagueDataID].NumRounds / 2)
            {
                // Reached once the club has played at least (NumTeams - 1) * NumRounds / 2 games
                // in integer arithmetic, 19 for 20 teams and 2 rounds. Positions return to 1-based
                // so first place can be tested; first place adds 50% and meeting the expected
                // position adds 25%.
                positionInLeague++;
                positionInLeagueExpected++;

                if (positionInLeague == 1)
                {
                    result += (result / 2);
                }
                else if (positionInLeague <= positionInLeagueExpected)
                {
                    result += (result / 4);
                }
            }
            else if(currentLeague.GamesPld[currentLeague.ClubIX[positionInLeague]] >= (Game.instance.g_LeagueData[leagueDataID].NumTeams - 1) *
                 Game.instance.g_LeagueData[leagueDataID].NumRounds / 4)
            {
                // The earlier stage starts at a quarter of (NumTeams - 1) * NumRounds, 9 for 20
                // teams and 2 rounds, and adds 15% when the club is at or above its expected
                // position.
                if (positionInLeague <= positionInLeagueExpected)
                    result += (result * 0.15f);
            }

            // The bonuses can push the value past 1 or leave a negative one lower still, so it is
            // clamped to 0 to 1 here.
            if (result > 1)
            {
                result = 1;
            }
            else if (result < 0)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Returns 1 or 2 when the cup's name matches the first or second entry in g_CupData for
        /// its association's code, and 0 for later entries. Otherwise it returns 3 when the managed
        /// club is in any continental competition's cup, whichever cup was passed in, and 0 if not.
        /// </summary>
        public byte GetCupType(Cup cup)
        {
            string code = CountryData.GetCode(cup.AssocID);

            for (int i = 0; i < Game.instance.g_season.Cups.Count; ++i)
            {
                for (int j = 0; j < 2; ++j)
                {
                    // Only the first g_season.Cups.Count entries of the association's cup list are
                    // compared, so a cup further down that list falls through to the continental
                    // check.
                    if (Game.instance.g_CupData[code].ElementAt(i) != null && Game.instance.g_CupData[code].ElementAt(i).Name == cup.Name)
                    {
                        if (i == 0)
                            return 1; // Domestic priority 1
                        if (i == 1)
                            return 2; // Domestic priority 2
                        if (i >= 2)
                            return 0; // not one of the cups we keep track of results for
                    }
                }
            }

            foreach (ContinentalComp cc in Game.instance.g_continentalCompetitions.Values)
            {
                if (cc.cup.InCup.Contains(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
                    return 3; // Continental Cup
            }

            return 0;
        }

        // Calculate how well the managed club is doing in any given cup
        public void CalculateCupResultsConfidence(Cup cup)
        {
            // Scores the managed club's progress in one cup from 0 to 1 and stores it in the
            // tier1, tier2 or continental confidence of Game.instance.ManagedProfile; a type 0 cup
            // is scored but not stored.
            byte cupType = GetCupType(cup);

            float cupRating = cup.GetRoundRating();
            Dictionary<short, float> cupTeamsRating = new Dictionary<short, float>();

            foreach (short cID in cup.InCup)
            {
                cupTeamsRating.Add(cID, Club.GetAverageRatingPrecise(cID));
            }

            // Sorts the remaining clubs from the highest average rating down, so the cut below
            // keeps the strongest ones.
            cupTeamsRating = cupTeamsRating.OrderByDescending(kpv => kpv.Value).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

            // Now cut off all teams that are below the expected finish
            int cupExpectedFinish = Club.GetExpectedCupPosition(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, cup);
            // The trim happens only when at least that many clubs are still in the cup; otherwise
            // every remaining club counts in the average.
            if (cupTeamsRating.Count >= cupExpectedFinish)
                cupTeamsRating = cupTeamsRating.ToList().Slice(0, cupExpectedFinish).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

            // Get average team rating of all the teams in the cup
            float averageCupRating = 0;

            foreach(short key in cupTeamsRating.Keys)
            {
                averageCupRating += cupTeamsRating[key];
            }

            // Plain mean of the kept ratings, used as the yardstick for cupRating.
            averageCupRating /= cupTeamsRating.Count();

            // The ratio is cubed, so small gaps weigh more than in the league formula: equal
            // ratings give 0.5, and a ratio of 0.8 gives 0.512 - 0.5 = 0.012.
            float result = (float)Math.Pow(cupRating / averageCupRating, 3) - 0.5f;

            // How far through the cup are we and are they progressing well?
            int expectedCupFinish = Club.GetExpectedCupPosition(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, cup);
            // Rounds still to play. With 1 left the value rises by 50%; with more left than the
            // expected finish it rises by 15%, and with exactly that many by 5%.
            int roundDelta = (cup.NumRounds - cup.CurrentRound);
            if (roundDelta == 1)
            {
                result += (result / 2);
            }
            else if (roundDelta > expectedCupFinish)
            {
                result += (result * 0.15f);
            }
            else if (roundDelta == expectedCupFinish)
            {
                result += (result * 0.05f);
            }

            // Because the cup results offset everything else - make every cup score give a 20% bonus point
            result += 0.2f;

            if (result > 1)
            {
                result = 1;
            }
            else if (result < 0)
            {
                result = 0;
            }

            // Only these three types map to a field; for type 0 the computed score is dropped.
            if (cupType == 1)
                Game.instance.ManagedProfile.tier1Confidence = result;
            else if (cupType == 2)
                Game.instance.ManagedProfile.tier2Confidence = result;
            else if (cupType == 3)
                Game.instance.ManagedProfile.contConfidence = result;
        }

        /// <summary>
        /// Copies resultsConfidence floored at 0, so it must run after the results score has been
        /// updated.
        /// </summary>
        public double CalculateFansConfidence()
        {
            var value = resultsConfidence;

            return value > 0 ? value : 0;
        }

        /// <summary>
        /// Income and outgoings are summed over every balance sheet of the managed club for the
        /// current user.
        /// </summary>
        public double CalculateFinancialConfidence()
        {
            // Easy Method that probably doesn't work, using BalanceSheet data:
            double totalIncome = 0;
            double totalOutgoing = 0;

            foreach (BalanceSheet b in Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet)
            {
                totalIncome += b.Merchandise + b.GateReceipts + b.SeasonTicketReceipts + b.Sponsor + b.TVRevenue + b.OtherIncome;
                totalOutgoing += b.GroundMaintenance + b.PlayerWages + b.OtherOutgoings + b.StaffWages + b.TrainingGround + b.YouthAcademy + b.Administration + b.Overheads;
            }

            // Confidence is a ratio of income to outgoing. 
            double value = ((totalIncome / totalOutgoing) - 1) * 100 + 50;

            // Income 110 against outgoings 100 gives (1.1 - 1) * 100 + 50 = 60, and equal sums
            // give 50. The score is floored at 0 but has no upper cap.
            if (value < 0)
                value = 0;

            // After a mid-season takeover the score is held at 50 or more.
            return (Game.instance.jobApplicationManager.midSeasonTakeover && value <50)? 50:value;
        }

        public double CalculateMediaConfidence()
        {
            // Take into account an anti struggle mechanism where things like first, second or third question can cause a great deal of confidence
            // to be restored or destroyed
            int confidenceMod = Game.instance.Random.GetRand(9);

            // Answered divided by received questions, moved to a scale where all answered gives
            // 100 and half answered gives 50; 6 of 8 gives 75.
            double rawScore;

            // Take the ratio of answers / questions and produce a confidence score
            rawScore = (((((double)CareerHistory[Game.GetCurrentUserClubID()].seasonHistory[Game.instance.g_season.SeasonID].mediaQuestionsAnswered)
            / ((double)CareerHistory[Game.GetCurrentUserClubID()].seasonHistory[Game.instance.g_season.SeasonID].mediaQuestionsReceived)) - 0.5) * 100) + 50;

            // Change the zero weighting to have maximum impact
            if (confidenceMod == 5)
            {
                // When the random modifier is 5 the score drops by 23% (75 becomes 57.75), and
                // when it is 6 by 14%.
                rawScore *= 0.77;
            }
            else if (confidenceMod == 6)
            {
                rawScore *= 0.86;
            }

            // Took out of the formula to allow for more dynamic factors
            if (CareerHistory[Game.GetCurrentUserClubID()].seasonHistory[Game.instance.g_season.SeasonID].mediaQuestionsReceived < 4)
            {
                // With fewer than 4 questions received the result is a flat 50, whatever the ratio
                // or random modifier.
                return rawScore = 50;
            }

            if (rawScore < 0)
            {
                rawScore = 0;
            }

            // Floored at 0, and held at 50 or more after a mid-season takeover.
            return (Game.instance.jobApplicationManager.midSeasonTakeover && rawScore < 50) ? 50 : rawScore;
        }

        /// <summary>
        /// Career spells of a manager from g_ManagerData, or null when the id is unknown or the
        /// record's list was never assigned.
        /// </summary>
        public static List<CareerEntry> GetCareerHistory(int managerID)
        {
            List<CareerEntry> history = null;

            Dictionary<int, ManagerData> data = Game.instance.g_ManagerData;

            if (data.ContainsKey(managerID))
            {
                history = data[managerID].CareerHistory;
            }

            return history;
        }
    }

    /// <summary>
    /// A manager record read from the manager data file: name, nationality, birth date, club and
    /// id.
    /// </summary>
    public class ManagerData
    {
        public string Forename;
        public string Surname;
        public int CountryDataID;
        public bool SpecialChars;
        public DateTime DateOfBirth;
        public short ClubID;
        public string PhotoFilename;
        public int ManagerDataID;
        /// <summary>
        /// Neither constructor assigns this, so it stays null until something sets it.
        /// </summary>
        public List<CareerEntry> CareerHistory;

        public ManagerData()
        {
            Forename = "Forename";
            Surname = "Surname";
            CountryDataID = 0;
            SpecialChars = false;
            DateOfBirth = DateTime.MinValue;
            ClubID = 0;
            PhotoFilename = string.Empty;
            ManagerDataID = 0;
        }

        /// <summary>
        /// Reads columns 1 to 5, 8 and 9; columns 6 and 7 are not used.
        /// </summary>
        public ManagerData(string[] fields)
        {
            if (int.Parse(fields[0]) != 0)
            {
                // Single and double quotes are removed from both names.
                Forename = fields[1].Replace("'", string.Empty).Replace("\"", string.Empty);
                Surname = fields[2].Replace("'", string.Empty).Replace("\"", string.Empty);
            }
            else
            {
                Forename = fields[1].Replace("'", string.Empty).Replace("\"", string.Empty);
                Surname = fields[2].Replace("'", string.Empty).Replace("\"", string.Empty);
            }

            CountryDataID = int.Parse(fields[3]);
            SpecialChars = fields[8] == "1";
            // Column 4 holds seconds, turned into a DateTime by the FromEpochSeconds extension.
            DateOfBirth = DateTime.MinValue.FromEpochSeconds(int.Parse(fields[4]));
            ClubID = short.Parse(fields[5]);
            PhotoFilename = string.Empty;
            ManagerDataID = int.Parse(fields[9]);
        }

        /// <summary>
        /// ID 0 stands for the user: returns the name saved in PlayerPrefs, or the translated
        /// "Squad-Manager" label, and writes the result back. Other ids give "Forename Surname", or
        /// the label for unknown ids.
        /// </summary>
        public static string GetName(int ID = 0)
        {
            string mName = Translation.GetText("Squad-Manager");

            if (ID == 0)
            {
                // make sure any username that the player uses is stored in preference file  so it can be remembered when game is moved
                if (PlayerPrefs.HasKey("playerusernamekey1234"))
                {
                    string s = PlayerPrefs.GetString("playerusernamekey1234");
                    // A stored literal "null" is treated as no name, so the translated label is
                    // kept and saved instead.
                    if (s != null && s != "null")
                    {
                        mName = PlayerPrefs.GetString("playerusernamekey1234");
                    }
                }

                // Saves on every call for ID 0, so the key exists afterwards even if it was
                // missing.
                PlayerPrefs.SetString("playerusernamekey1234", mName);
            }
            else if (Game.instance.g_ManagerData.ContainsKey(ID))
            {
                mName = Game.instance.g_ManagerData[ID].Forename + " " + Game.instance.g_ManagerData[ID].Surname;
            }


            return mName;
        }

        /// <summary>
        /// Returns 0 for an unknown manager id.
        /// </summary>
        public static int GetCountryDataID(int ID)
        {
            if (Game.instance.g_ManagerData.ContainsKey(ID))
                return Game.instance.g_ManagerData[ID].CountryDataID;

            return 0;
        }

        /// <summary>
        /// Unlike the other lookups, this one has no fallback and throws for an unknown manager id.
        /// </summary>
        public static short GetClubID(int managerID)
        {
            return Game.instance.g_ManagerData[managerID].ClubID;
        }
    }

    // Manager Objects

    public class Manager : System.Object
    {
        /// <summary>
        /// One entry for a manager ranking: division, club, score and name.
        /// </summary>
        public byte division = 0;
        public short clubID = 0;
        // Record the top 10 clubs by league rating by division
        public int points = 0;
        public string managerName;
    }

    public class ManagerList
    {
        /// <summary>
        /// Thin wrapper over List&lt;Manager&gt;; Count is a method here, not a property.
        /// </summary>
        public List<Manager> List = new List<Manager>();

        public void Add(Manager item)
        {
            List.Add(item);
        }

        public Manager this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        public void Insert(int i, Manager set)
        {
            List.Insert(i, set);
        }

        public int Count()
        {
            return List.Count;
        }
    }

    // Player For Best Team objects

    //Used in GameBestTeam.cs
    public class PlayerForBestTeam
    {
        /// <summary>
        /// One candidate for a best-team slot: player, position code and label, average and club.
        /// </summary>
        public int playerID = 0;
        public int playerPosition = 0;
        public float playerAvg = 0;
        public short clubID = 0;
        public string posString = string.Empty;
    }

    /// <summary>
    /// Best-team lists keyed by a string. Add throws on an existing key, while the indexer's setter
    /// adds or replaces.
    /// </summary>
    public class BestTeamDictionary
    {
        public Dictionary<string, PlayerForBestTeamList> List = new Dictionary<string, PlayerForBestTeamList>();

        public void Add(string key, PlayerForBestTeamList value)
        {
             List.Add(key, value);
        }

        public PlayerForBestTeamList this[string key]
        {
            get { return List[key]; }
            set { List[key] = value; }
        }

        public int Count()
        {
            return List.Count;
        }

        public bool ContainsKey(string key)
        {
            return List.ContainsKey(key);
        }
    }

    /// <summary>
    /// Ordered list of best-team candidates, with Insert for placing one at a given rank.
    /// </summary>
    public class PlayerForBestTeamList
    {
        public List<PlayerForBestTeam> List = new List<PlayerForBestTeam>();

        public void Add(PlayerForBestTeam item)
        {
            List.Add(item);
        }
        public PlayerForBestTeam this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        public void Insert(int i, PlayerForBestTeam set)
        {
            List.Insert(i, set);
        }

        public int Count()
        {
            return List.Count;
        }
    }

    /// <summary>
    /// Best-player entry with club, average points and league name.
    /// </summary>
    public class BestPlayer
    {
        public int playerID = 0;
        public short clubID = 0;
        public int averagePoints = 0;
        public string leagueName = string.Empty;
    }

    /// <summary>
    /// Best players keyed by an int; Add throws on a duplicate key, and the indexer's setter adds
    /// or replaces.
    /// </summary>
    public class BestPlayerDictionary
    {
        public Dictionary<int, BestPlayer> List = new Dictionary<int, BestPlayer>();

        public void Add(int key, BestPlayer value)
        {
            List.Add(key, value);
        }

        public BestPlayer this[int key]
        {
            get { return List[key]; }
            set { List[key] = value; }
        }

        public int Count()
        {
            return List.Count;
        }

        public bool ContainsKey(int key)
        {
            return List.ContainsKey(key);
        }
    }

    /// <summary>
    /// One entry for the golden awards: goal and clean-sheet totals, league, competition and
    /// average performance.
    /// </summary>
    public class GoldenAwardsPlayer
    {
        public int playerID = 0;
        public string playerName = string.Empty;
        public byte totalGoals = 0;
        public byte totalCleanSheets = 0;
        public byte leagueDivision = 0;
        public string leagueName = string.Empty;
        public string compName = string.Empty;
        public float averagePerf = 0;
    }

    /// <summary>
    /// One game date with the fixtures played on it; the fixture list starts empty.
    /// </summary>
    [System.Serializable]
    public class Turn
    {
        public DateTime Date;
        public List<Fixture> Fixture;

        public Turn()
        {
            Fixture = new List<Fixture>();
        }

        /// <summary>
        /// Count of fixtures on this date.
        /// </summary>
        public int NumFixtures
        {
            get
            {
                return Fixture.Count;
            }
        }
    }

    /// <summary>
    /// Three parallel maps that share the same int key: injury start dates, end dates and injury
    /// types.
    /// </summary>
    public class InjuredPlayers
    {
        public Dictionary<int, ListDate> InjuryStart = new Dictionary<int, ListDate>();
        public Dictionary<int, ListDate> InjuryEnd = new Dictionary<int, ListDate>();
        public Dictionary<int, ListInt> InjuryType = new Dictionary<int, ListInt>();
    }
}
