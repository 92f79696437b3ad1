/*
 * Works out an association's season IDs and start dates from the start and end months of its
 * division-1 league, and gathers its clubs, players and top-division clubs from the global tables
 * on Game.instance. GetFirstSeasonDetails fixes the first season from the game start date.
 * GetAllSeasonIDsForDate counts yearly seasons on from that first season, and GetCurrentSeasonID
 * takes the newest of them. Init stores the first ID and hands it to Season.Init under a
 * temporarily swapped random seed. Season IDs read "YYYY" when a season fits in one calendar year
 * and "YYYY/YYYY+1" when it crosses the new year.
 */
using System;
using System.Collections.Generic;

namespace cyberio {
	public class Association {
		/// <summary>
		/// Holds the "NOT_INITIALISED" marker until Init writes the first season ID.
		/// </summary>
		public string CurrentSeason = "NOT_INITIALISED";
		public DateTime CurrentDate;

		public struct FirstSeasonDetails {
			public string SeasonID;
			public DateTime StartDate;
        }

		public Dictionary<int, int> MatchBan = new Dictionary <int, int>(); // PlayerID , Date
        public Dictionary<int, MatchBanHistoryArray> MatchBanHistory = new Dictionary<int, MatchBanHistoryArray>();

        /// <summary>
        /// In-place quicksort over a ClubPlayer's matchdayratings and players arrays, which stay
        /// aligned by index. The result runs from lowest rating to highest, and equal ratings put
        /// the higher player ID first.
        /// </summary>
        public class ClubPlayerSort
		{
            public ClubPlayerSort()
            {

            }
			/// <summary>
			/// Exchanges the entries at both indices in both arrays together, so each rating stays
			/// paired with its player; the rating is written back through a byte cast.
			/// </summary>
			public static void Swap(ClubPlayer array, int indexA, int indexB)
			{
				int a = 0; // store value

				var cPlayers = Game.instance.g_ClubPlayer;

                // swap values
                a = array.matchdayratings[indexA];
                array.matchdayratings[indexA] = array.matchdayratings[indexB];
                array.matchdayratings[indexB] = (byte)a;

                a = array.players[indexA];
                array.players[indexA] = array.players[indexB];
                array.players[indexB] = a;
			}

			/// <summary>
			/// Lomuto partition: the pivot's rating and player ID are saved before the pivot is
			/// parked at right. Every element that sorts before it is swapped down to pIndex, and
			/// finally the pivot is swapped into pIndex, which is returned as its settled position.
			/// </summary>
			public static int Partition(ClubPlayer array,int pivot, int left, int right)
			{
				int pIndex = left; // partition index

                // store values of pivot index 
		        int value_a = array.matchdayratings[pivot];
				int value_b = array.players[pivot];

                // swap values, push pivot to the right end.
				Swap(array, pivot, right);

				// sort ...
				for (int i = left; i < right; i++)
				{
                    // An element goes left when its rating is lower, or when ratings tie and its
                    // player ID is larger. For example, a pivot of (rating 7, ID 12) sends (7, 15)
                    // left and keeps (7, 9) right.
                    if(array.matchdayratings[i] < value_a || (array.matchdayratings[i] == value_a && array.players[i] > value_b))
					{
                        Swap(array, i, pIndex);
                        pIndex++;
                    }
				}

				Swap(array, right, pIndex);

				return pIndex;
			}

			public static void Sort(ClubPlayer clubplayer)
			{
                // Sorts the first NumPlys entries; with NumPlys of 0 or 1 the range has at most
                // one element and nothing moves.
                Sort(clubplayer, 0, clubplayer.NumPlys - 1);
            }

			public static void Sort(ClubPlayer clubplayer,int left, int right)
			{
				float pivot = 0f; // Pivot index

                if (left < right)
				{
                    // Middle pivot rounded up: left 0 and right 3 give 0 + ceil(1.5) = 2.
                    pivot = left + UnityEngine.Mathf.Ceil((right - left) * .5f);
                    int ppos = Partition(clubplayer, (int)pivot, left, right);
                    // The pivot at ppos is already in its final place, so both recursive ranges
                    // leave it out.
                    Sort(clubplayer, left, ppos - 1);		// 	Lower side
					Sort(clubplayer, ppos + 1, right);		// Right side
				}
			}
		}

		public static void BringUpToDate(int associd, DateTime thedate) {
			BringUpToDate(associd, thedate, null, null);
		}

		public static void BringUpToDate(int associd, DateTime thedate, bool? includeContinentalCompetitions) {
			BringUpToDate(associd, thedate, includeContinentalCompetitions, null);
		}

		/// <summary>
		/// The shorter overloads pass null for the flags they omit. This overload only calls
		/// Helpers.Deprecated and returns, so no association state is advanced.
		/// </summary>
		public static void BringUpToDate(int associd, DateTime thedate, bool? includeContinentalCompetitions, bool? forceTime) {
			Helpers.Deprecated();
			return;		
		}

		public static DateTime GetSeasonStartDate(int associd, string seasonid) {
			LeagueData top = GetTopDivision(associd);
			byte seasonOneStart = top.SeasonOneStart;
			// Only the first four characters are parsed, so "2018" and "2018/2019" both yield
			// 2018. The start date is the third Saturday of the top division's SeasonOneStart
			// month in that year. This needs a division-1 league and an ID that begins with four
			// digits.
			string seasonYear = seasonid.Substring(0, 4);
			
			DateTime startOfSeason =  Helpers.GetNthDayOfMonth(3, DayOfWeek.Saturday, seasonOneStart, int.Parse(seasonYear));

			return startOfSeason;
		}

		public static string GetCurrentSeasonID(int associd) {
			return GetCurrentSeasonID(associd, DateTime.MinValue);
		}

		public static string GetCurrentSeasonID(int associd, DateTime thedate) {
			// DateTime.MinValue is the sentinel for "use the game's current date".
			if (thedate == DateTime.MinValue) {
				thedate = Game.instance.CurrentDate;
			}

			List<string> seasonids = GetAllSeasonIDsForDate(associd, thedate);
			// Takes the newest season. The list is empty when the date's month falls before the
			// first season's month, and indexing then throws.
			return seasonids[seasonids.Count - 1];
		}

		public static List<string> GetAllSeasonIDsForDate(int associd, DateTime thedate) {
			List<string> seasons = new List<string>();
			DateTime thedatemonth = thedate.GetFirstOfMonthDate();

			LeagueData top = GetTopDivision(associd);
			int seasonOneStart = top.SeasonOneStart;
			int seasonOneEnd = top.SeasonOneEnd;

			// When SeasonTwoEnd is non-zero, it replaces SeasonOneEnd as the season's end month,
			// the same rule GetFirstSeasonDetails applies.
			if (top.SeasonTwoEnd != 0) {
				seasonOneEnd = top.SeasonTwoEnd;
			}

			FirstSeasonDetails fsd = GetFirstSeasonDetails(associd);
			DateTime firstDay = fsd.StartDate.GetFirstOfMonthDate();
			
			if (firstDay <= thedatemonth) {
				seasons.Add(fsd.SeasonID);

				DateTime nextDate = firstDay;
				// Adds one season for each whole year stepped on from the first season's month, as
				// long as that step stays on or before the target month.
				while (true) {
					nextDate = nextDate.AddYears(1);
					if (nextDate <= thedatemonth) {
						// A start month after the end month means the season crosses the new year.
						// With start 8 and end 5, the year 2019 gives "2019/2020"; with start 3
						// and end 11, it gives "2019".
						if (seasonOneStart > seasonOneEnd) {
							seasons.Add(nextDate.Year + "/" + (nextDate.Year + 1));
                        } else {
							seasons.Add(nextDate.Year.ToString());
                        }
                    } else {
						break;
                    }
                }
            }

			return seasons;
		}

		public static void Init(Association assoc, int assocID)
		{
			int seed;
			// A Seed of -1 means there is no game seed. Otherwise the association's latitude,
			// truncated to int, is added to the game seed, so each association gets its own
			// reproducible seed.
			if (Game.instance.Seed != -1) {
				seed = Game.instance.Seed + (int)CountryData.GetLatitude(assocID);
			} else {
				seed = (int)CountryData.GetLatitude(assocID);
			}
			// The prior seed is read first and set back after Season.Init, so the swapped seed
			// covers only the first season's setup.
			int origSeed = Game.instance.Random.GetSeed();
			Game.instance.Random.SetSeed(seed);
			FirstSeasonDetails fsd = GetFirstSeasonDetails(assocID);
			assoc.CurrentSeason = fsd.SeasonID;
			Season.Init(fsd.SeasonID, Game.instance.g_season, assocID, fsd.StartDate, true);
			Game.instance.Random.SetSeed(origSeed);

		}

		public static FirstSeasonDetails GetFirstSeasonDetails(int assocID) {
			FirstSeasonDetails fsd;
			fsd = new FirstSeasonDetails();
			fsd.StartDate = new DateTime();
			fsd.SeasonID = String.Empty;
			DateTime gameStartDate;
			if (Game.instance.StartDate == DateTime.MinValue) {
				// Falls back to a fixed epoch-seconds date when the game has no start date.
				gameStartDate = new DateTime().FromEpochSeconds(1531526400);
			} else {
				gameStartDate = Game.instance.StartDate;
            }
			int startYear = gameStartDate.Year;
			int startMonth = gameStartDate.Month;
			LeagueData top = Association.GetTopDivision(assocID);
			// With no division-1 league, the details stay at a default DateTime and an empty
			// SeasonID.
			if (top != null) {
				int seasonOneStart = top.SeasonOneStart;
				int seasonOneEnd = top.SeasonOneEnd;
				if (top.SeasonTwoEnd != 0) {
					seasonOneEnd = top.SeasonTwoEnd;
				}

				
				bool isSummerSeason = (seasonOneStart < seasonOneEnd);

				// Chooses the year the first season starts in. For a winter season (start 8, end
				// 5), a July 2018 game start takes this branch; since 7 is not after 8, the season
				// starts in August 2018 as "2018/2019". A March 2018 start instead falls to the
				// last branch and gives August 2017, "2017/2018". For a summer season (start 3,
				// end 11), a December 2018 start gives March 2019, "2019".
				if ((startMonth > seasonOneEnd && seasonOneStart < seasonOneEnd) ||
					(startMonth > seasonOneEnd && startMonth <= seasonOneStart)) {
					// year rollover scenario, so season will next year, and year after
					if (startMonth > seasonOneStart) {
						fsd.StartDate = Helpers.GetNthDayOfMonth(3, DayOfWeek.Saturday, seasonOneStart, (startYear + 1));

						if (isSummerSeason) {
							fsd.SeasonID = (startYear + 1).ToString();
						} else {
							fsd.SeasonID = (startYear + 1).ToString() + "/" + (startYear + 2).ToString();
						}
					} else {
						fsd.StartDate = Helpers.GetNthDayOfMonth(3, DayOfWeek.Saturday, seasonOneStart, startYear);

						if (isSummerSeason) {
							fsd.SeasonID = startYear.ToString();
						} else {
							fsd.SeasonID = startYear.ToString() + "/" + (startYear + 1).ToString();
						}
					}
				} else if (seasonOneStart <= startMonth) {
					fsd.StartDate = Helpers.GetNthDayOfMonth(3, DayOfWeek.Saturday, seasonOneStart, startYear);

					if (isSummerSeason) {
						fsd.SeasonID = startYear.ToString();
					} else {
						fsd.SeasonID = startYear.ToString() + "/" + (startYear + 1).ToString();
					}
				} else {
					fsd.StartDate = Helpers.GetNthDayOfMonth(3, DayOfWeek.Saturday, seasonOneStart, (startYear - 1));

					if (isSummerSeason) {
						fsd.SeasonID = (startYear - 1).ToString();
					} else {
						fsd.SeasonID = (startYear - 1).ToString() + "/" + startYear.ToString();
					}
				}
			}

				return fsd;
		}

		/// <summary>
		/// Linear scan that returns the first league, in dictionary order, with this association
		/// and Division 1, or null if none matches.
		/// </summary>
		public static LeagueData GetTopDivision(int assocID) {
			LeagueData top = null;
			foreach (int leaguedataid in Game.instance.g_LeagueData.Keys) {
				LeagueData ld = Game.instance.g_LeagueData[leaguedataid];
                if (ld.AssociationID == assocID && ld.Division == 1) {
					top = ld;
					break;
				}
			}

			return top;
		}

		/// <summary>
		/// Collects club IDs from every league of the association, in dictionary order and then
		/// listing order, skipping null leagues and IDs for which Club.Exists is false.
		/// </summary>
		public static List<short> GetClubList(int assocID) {
			List<short> clubList = new List<short>();
			int totalLeaguesInGame = Game.instance.g_LeagueData.Count;
            foreach(var i in Game.instance.g_LeagueData)
            {
                int lID = i.Key;
                LeagueData ld = i.Value;
				if (ld == null) { continue; }
                if (ld.AssociationID == assocID) {
                    int numClubs = ld.ClubIDs.Count;
                    for (int i1 = 0; i1 < numClubs; ++i1) {
						if (Club.Exists(ld.ClubIDs[i1])) {
							clubList.Add(ld.ClubIDs[i1]);
                        }
                    }
                }
            }

            return clubList;
		}
        /// <summary>
        /// returns a list of playerids that do not already belong to clubs
        /// will create a FM-esque pool of players who can move around
        /// </summary>
        /// <returns></returns>
        public static List<int> GetPlayerList(int assocID) {
			List<int> playerList = new List<int>();
			// For association 2, every player in g_PlayerData is checked rather than the clubs'
			// squads. Other associations concatenate Club.GetPlayers over GetClubList.
			if (assocID == 2) {
                // can't rely on clubsholding, as there are loads of association ids for unsigned players and other assocs will not be in use in this game
				// wont be so bad now we gratt all players and don't hold players from countries we don't have created
                Dictionary<int, PlayerData> players = Game.instance.g_PlayerData;
                int numplayers = players.Count;
                foreach (int playerid in players.Keys) {
                    if (playerid > 0 && players.ContainsKey(playerid)) {
                        PlayerData p = players[playerid];
                        // A player is kept only when not retired and when Player.GetClubID reports
                        // 0 for the current date.
                        if (!PlayerData.GetRetired(playerid) && Player.GetClubID(playerid, Game.instance.CurrentDate) == 0) {
                            playerList.Add(playerid);
                        }
                    }
                }
            } else {
				List<short> clubs = GetClubList(assocID);
				for (int x = 0; x < clubs.Count; ++x) {
					List<int> clubPlayers = Club.GetPlayers(clubs[x]);
                    playerList.AddRange(clubPlayers);
                }
            }
            return playerList;
		}

		public static Fixture GetManagedFixture(int clubid1, int clubid2, DateTime fixturetime) {
			List<ManagedFixture> mfixtures = Game.instance.g_managedFixtures;
			// The search is bounded by g_managedFixturesLength, not by the list's Count, so
			// entries past that length are never examined.
			for (int i = 0, n = Game.instance.g_managedFixturesLength; i < n; ++i) {
				ManagedFixture mf = mfixtures[i];
				short[] ms = mf.fixture.clubid;
				if (mf.date == fixturetime) {
					// The date must match exactly, but the clubs may be in either order, so (3, 5)
					// finds a fixture stored as (5, 3). Returns the first match, or null.
					if (ms[0] == clubid1 && ms[1] == clubid2 || ms[0] == clubid2 && ms[1] == clubid1) {
						return mf.fixture;
					}
				}
			}
			return null;
		}

		public static List<short> GetTopDivisionClubs(int associd) {
			LeagueData ld = GetTopDivision(associd);

			if (ld != null) {
				// With a season-log entry, clubs reporting division 0 on the current date are
				// taken in GetClubList order until NumTeams are found. Otherwise a copy of the
				// league's ClubIDs is returned, so callers can change it without altering the
				// league.
				if (Game.instance.g_association_seasonlog.ContainsKey(associd)) {
					List<short> divClubs = new List<short>();
					List<short> assocClubs = GetClubList(associd);
					short numTeams = ld.NumTeams;
					for (int i = 0, x = assocClubs.Count; i < x && divClubs.Count < numTeams; ++i) {
						if (Club.GetDivision(assocClubs[i], Game.instance.CurrentDate) == 0) {
							divClubs.Add(assocClubs[i]);
                        }
                    }
					return divClubs;
				} else {
					return new List<short>(ld.ClubIDs);
				}
			} else {
				// No top division gives an empty list rather than null.
				return new List<short>();
			}
		}
	}
}
