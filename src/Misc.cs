/*
 * Holds the sort comparers, the per-league economy figures and the state kept for a career club
 * and its squad. CustomSort supplies static comparison callbacks for List.Sort, and
 * ManagedClub.Init uses SortByRatingDesc to choose first-team players. LeagueEconomy derives
 * ticket, TV and prize figures from the wages of every club in a league. ManagedClub sets up and
 * rolls over a user's club, moving money between its wage and transfer budgets and mirroring the
 * result in the bottom bar. ClubPlayer keeps each club's squad as packed fixed-size arrays in
 * Game.instance.g_ClubPlayer, which Refresh rebuilds from Game.instance.g_playerclub.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace cyberio {
    /// <summary>
    /// Each method is a Comparison callback: a negative result puts a before b, a positive result
    /// puts b first, and zero means equal. Most of them first test whether the ids exist, so
    /// missing entries end up at a fixed end of the list.
    /// </summary>
    public class CustomSort : MonoBehaviour {

		#region shortlists



		/// <summary>
		/// If only a is missing it returns -1, so in this descending sort missing players go first.
		/// After that, higher Player.GetRating(a) values go first; for example, ratings 70 for a
		/// and 75 for b give 75 - 70 = 5, so b goes first. Equal ratings fall back to surname
		/// order.
		/// </summary>
		public static int SortByOriginalRatingDesc(int a, int b)
		{
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
			{
				return -1;
			}
            if (!PlayerData.PlayerExists(b))
			{
				return 1;
			}

			int ap = Player.GetRating(a);
			int bp = Player.GetRating(b);

            if (ap != bp)
			{
				return bp - ap;
			}

			string as_ = Player.GetSurname(a);
			string bs = Player.GetSurname(b);

			return String.Compare(as_, bs);
		}


        /// <summary>
        /// Uses the quick rating at the game's current date with the same rules: missing players go
        /// first, then higher ratings, then surnames in ascending order.
        /// </summary>
        public static int SortByRatingQuickDesc(int a, int b)
        {
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
            {
                return -1;
            }
            if (!PlayerData.PlayerExists(b))
            {
                return 1;
            }

            int ap = Player.GetRatingQuick(a, Game.instance.CurrentDate);
            int bp = Player.GetRatingQuick(b, Game.instance.CurrentDate);

            if (ap != bp)
            {
                return bp - ap;
            }

            string as_ = PlayerData.GetSurname(a);
            string bs = PlayerData.GetSurname(b);

            return String.Compare(as_, bs);
        }

        /// <summary>
        /// Has no surname tie-break, so equal quick ratings return 0. List.Sort is not stable, so
        /// such players can come out in any order.
        /// </summary>
        public static int SortByRatingQuickOnlyDesc(int a, int b)
        {
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
            {
                return -1;
            }
            if (!PlayerData.PlayerExists(b))
            {
                return 1;
            }

            int ap = Player.GetRatingQuick(a, Game.instance.CurrentDate);
            int bp = Player.GetRatingQuick(b, Game.instance.CurrentDate);

            return bp - ap;
        }

		/// <summary>
		/// Uses the full dated rating. This is the comparer ManagedClub.Init uses to pick the 25
		/// first-team players.
		/// </summary>
		public static int SortByRatingDesc(int a, int b)
		{
           if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
			{
				return -1;
			}
            if (!PlayerData.PlayerExists(b))
			{
				return 1;
			}

            int ap = Player.GetRating(a, Game.instance.CurrentDate);
            int bp = Player.GetRating(b, Game.instance.CurrentDate);

			if (ap != bp)
			{
				return bp - ap;
			}

            string as_ = PlayerData.GetSurname(a);
            string bs = PlayerData.GetSurname(b);

			return String.Compare(as_, bs);
		}

		/// <summary>
		/// Ascending mirror of the quick-rating sort: ap - bp puts lower ratings first, and missing
		/// players return the opposite signs, so they go last.
		/// </summary>
		public static int SortByRatingQuickAsc(int a, int b)
		{
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
            {
                return 1;
            }
            if (!PlayerData.PlayerExists(b))
            {
                return -1;
            }

            int ap = Player.GetRatingQuick(a, Game.instance.CurrentDate);
            int bp = Player.GetRatingQuick(b, Game.instance.CurrentDate);

            if (ap != bp)
            {
                return ap - bp;
            }

            string as_ = PlayerData.GetSurname(a);
            string bs = PlayerData.GetSurname(b);

            return String.Compare(as_, bs);
        }

		/// <summary>
		/// Ascending by full dated rating with missing players last. Ties are ordered by surname.
		/// </summary>
		public static int SortByRatingAsc(int a, int b)
		{
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(a))
			{
				return 1;
			}
            if (!PlayerData.PlayerExists(b))
			{
				return -1;
			}

            int ap = Player.GetRating(a, Game.instance.CurrentDate);
            int bp = Player.GetRating(b, Game.instance.CurrentDate);

			if (ap != bp)
			{
				return ap - bp;
			}

            string as_ = PlayerData.GetSurname(a);
            string bs = PlayerData.GetSurname(b);

			return String.Compare(as_, bs);
		}

		/// <summary>
		/// Has no existence checks. Higher Player.GetRating goes first. On equal ratings, the
		/// player whose age is closer to 28 goes first; for ages 26 and 30, both distances are 2,
		/// so the age comparison puts the 26-year-old first.
		/// </summary>
		public static int ExpectedNumberOfGamesSort(int a, int b)
		{
			int rc = Player.GetRating(b).CompareTo(Player.GetRating(a));

			if (rc == 0)
			{
				int age_a = Player.GetAge(a);
				int age_b = Player.GetAge(b);

				int ac = (Math.Abs(28 - age_a).CompareTo(Math.Abs(28 - age_b)));

				if (ac == 0)
				{
					return Player.GetAge(a).CompareTo(Player.GetAge(b));
				}
				else
				{
					return ac;
				}
			}
			else
			{
				return rc;
			}
		}

		#endregion
		#region clubs
		/// <summary>
		/// Here b is checked before a, so a missing club goes after an existing one. Existing clubs
		/// are ordered by name.
		/// </summary>
		public static int SortClubsByName(short a, short b)
		{
            if (!Club.Exists(a) && !Club.Exists(b))
            {
                return 0;
            }
            if (!Club.Exists(b))
			{
				return -1;
			}
            if (!Club.Exists(a))
			{
				return 1;
			}

			string ap = Club.GetName(a);
			string bp = Club.GetName(b);

			return String.Compare(ap, bp);
		}
        #endregion
        #region players
        /// <summary>
        /// Returns the lowest set bit among bits 0 to 15 of a position bit mask. For 12 (binary
        /// 1100) the checks against 1 and 2 fail and 4 matches, so 4 is returned. A mask with none
        /// of those bits set ends the loop with shift at 32768.
        /// </summary>
        public static int GetBasePosition(int position)
		{
			int shift = 1;

			for (int i = 0; i < 16; i++)
			{
				if (i > 0) { shift = shift << 1; }
				if ((position & shift) > 0) { return shift; }
			}

			return shift;
		}

		/// <summary>
		/// Missing players go last. The rest are ordered by their lowest position bit in ascending
		/// order, so a player whose mask has bit 2 comes before one whose lowest bit is 3. Players
		/// with the same base position are ordered by quick rating, highest first.
		/// </summary>
		public static int SortPlayersByPosition(int a, int b)
		{
            if (!PlayerData.PlayerExists(a) && !PlayerData.PlayerExists(b))
            {
                return 0;
            }
            if (!PlayerData.PlayerExists(b))
			{
				return -1;
			}
            if (!PlayerData.PlayerExists(a))
			{
				return 1;
			}

			int apos = GetBasePosition(PlayerData.GetPosition(a));
			int bpos = GetBasePosition(PlayerData.GetPosition(b));

			if (apos == bpos)
			{
                int a_rating = Player.GetRatingQuick(a, Game.instance.CurrentDate);
                int b_rating = Player.GetRatingQuick(b, Game.instance.CurrentDate);

				return  b_rating - a_rating;
			}
			else
			{
				return apos - bpos;
			}
		}
        #endregion
        #region search


		




        /// <summary>
        /// Orders continents by their translated names, looked up with the key "string-continent-"
        /// followed by the id. The order therefore follows the active language.
        /// </summary>
        public static int SearchSortContinents(int a, int b)
        {
            return string.Compare(Translation.GetText("string-continent-" + a), Translation.GetText("string-continent-" + b));
        }
        /// <summary>
        /// Orders countries by CountryData name with string.Compare. Ids are not checked for
        /// existence.
        /// </summary>
        public static int SearchSortCountries(int a, int b)
		{
			return string.Compare(CountryData.GetName(a), CountryData.GetName(b));
		}
		/// <summary>
		/// Missing clubs go last. The rest go by reputation, highest first, with ties ordered by
		/// club name.
		/// </summary>
		public static int searchSortClubs(short a, short b)
		{
            if (!Club.Exists(a) && !Club.Exists(b))
            {
                return 0;
            }
			if (!Club.Exists(b)) return -1;
            if (!Club.Exists(a)) return 1;

			if (Club.GetReputation(a) != Club.GetReputation(b))
			{
				return Club.GetReputation(b) - Club.GetReputation(a);
			}
			else
			{
				return string.Compare(Club.GetName(a), Club.GetName(b));
			}
		}
		/// <summary>
		/// A manager whose club id is 0 goes after managers who have a club. Two managers with club
		/// id 0 compare equal, and everyone else is ordered by name.
		/// </summary>
		public static int searchSortManagers(int a, int b)
		{
            if(ManagerData.GetClubID(a) == 0 && ManagerData.GetClubID(b) == 0)
            {
                return 0;
            }
			if (ManagerData.GetClubID(b) == 0) return -1;
			if (ManagerData.GetClubID(a) == 0) return 1;

			return string.Compare(ManagerData.GetName(a), ManagerData.GetName(b));
        }
		/// <summary>
		/// League ids missing from g_LeagueData go last. Leagues are grouped by the economy value
		/// of their association, richest first, and then by country name. Within one country the
		/// larger Division number comes first: for divisions 1 and 2, b - a gives 1, so division 2
		/// goes ahead.
		/// </summary>
		public static int searchSortLeagues(int a, int b)
		{
			if (!Game.instance.g_LeagueData.ContainsKey(a) && !Game.instance.g_LeagueData.ContainsKey(b))
            {
                return 0;
            }
            if (!Game.instance.g_LeagueData.ContainsKey(b))
			{
				return -1;
			}
            if (!Game.instance.g_LeagueData.ContainsKey(a))
			{
				return 1;
			}

			int assa = Game.instance.g_LeagueData[a].AssociationID;
			int assb = Game.instance.g_LeagueData[b].AssociationID;


			if (CountryData.GetEconomy(assa) != CountryData.GetEconomy(assb))
			{
				return CountryData.GetEconomy(assb) - CountryData.GetEconomy(assa);
			}
			else if (CountryData.GetName(assa) != CountryData.GetName(assb))
			{
				return String.Compare(CountryData.GetName(assa), CountryData.GetName(assb));
			}
			else
			{
				return Game.instance.g_LeagueData[b].Division - Game.instance.g_LeagueData[a].Division;
			}
		}

		/// <summary>
		/// Sorts by Value in descending order; equal values compare as 0.
		/// </summary>
		public static int ClubSortByValue(League.ClubValue a, League.ClubValue b)
		{
			if (a.Value < b.Value)
			{
				return 1;
			}
			else if (a.Value > b.Value)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Compares index 0, then index 1, then index 2, each in descending order. A later key is
		/// read only when the earlier ones are equal, so every array needs at least three elements.
		/// </summary>
		public static int ClubSortRatingMatchdayRatingAge(int[] a, int[] b)
		{
			if (a[0] < b[0])
			{
				return 1;
			}
			else if (a[0] > b[0])
			{
				return -1;
			}
			else
			{
				if (a[1] < b[1])
				{
					return 1;
				}
				else if (a[1] > b[1])
				{
					return -1;
				}
				else
				{
					// Equal third keys return 0.
					if (a[2] < b[2])
					{
						return 1;
					}
					else if (a[2] > b[2])
					{
						return -1;
					}
					else
					{
						return 0;
					}
				}
			}
		}




		#endregion
	}

    /// <summary>
    /// A serializable container of per-key money figures keyed by short id. No code here reads or
    /// writes it.
    /// </summary>
    [Serializable]
	public class LeagueFinances
	{
		public Dictionary<short, double> keyValues;
	}

    /// <summary>
    /// Holds the league-wide money figures derived from wages. They are computed once when the
    /// object is built and stored in ManagedClub.LeagueEconomy at start-up and at each new season.
    /// </summary>
    [Serializable]
	public class LeagueEconomy
	{
		public int AveTicketPrice, AveAttendace, WeeklyTVMoney, PrizeMoneyPot;
	
		/// <summary>
		/// The parameterless constructor leaves every figure at 0. It is the constructor a
		/// serializer can call.
		/// </summary>
		public LeagueEconomy()
		{

		}

		public LeagueEconomy(short clubid)
			: this (clubid, Game.instance.CurrentDate)
		{
		}

        /// <summary>
        /// The league is found through the club's league data id. A DateTime.MinValue date is
        /// replaced by the current game date.
        /// </summary>
        public LeagueEconomy(short clubid, DateTime thedate)
        {
			if (thedate == DateTime.MinValue) thedate = Game.instance.CurrentDate;

			int leaguedata_id = Club.GetLeagueDataId(clubid);
			LeagueData assoiationInfo = Game.instance.g_LeagueData[leaguedata_id];
			int assoid = assoiationInfo.AssociationID;
			int numrounds = assoiationInfo.NumRounds;
			int numteams = assoiationInfo.NumTeams;
			int leaguewages = 0;

			// Find league that user team is in.
			int clubindex = 0;
			// The first season league with a matching LeagueDataID is used. If none matches,
			// clubindex stays 0 and the first league in the season is summed.
			for (int ii=0; ii<Game.instance.g_season.Leagues.Count; ii++)
			{
				League league = Game.instance.g_season.Leagues[ii];
				if (league.LeagueDataID == leaguedata_id)
				{
					clubindex = ii;
					break;
				}
			}

			// Find wages of all players in the league.
			for (int ii=0; ii<numteams; ii++)
			{
				short tempClubId = Game.instance.g_season.Leagues[clubindex].ClubID[ii];
				int wages = Club.GetWages(tempClubId);
				leaguewages += wages;
			}

			// 50% of the wages is paid to clubs as TV rights.
			int tvcost = (int)(leaguewages*0.5f);

			// The rest than becomes the match day economy.
			int matchcost = (int)(leaguewages*0.5f);

			// Find average atendance of all clubs.
			AveAttendace = Economy.CalcLeagueAveAttendance(leaguedata_id);

			// Total attendance of all the league matches in a season.
			int totalattendance = AveAttendace*((numteams/2));

			// Calculate an average ticket price in the league.
			AveTicketPrice = matchcost/totalattendance;

			// Calculate how much TV money each club should make every week.
            WeeklyTVMoney = tvcost/numteams;

			// Calculate prizemoney.
			PrizeMoneyPot = (int)(leaguewages * 14 * ( ( numrounds * numteams)/40d));
        }
    }

    #region Managed Club
    /// <summary>
    /// Per-user career state for one club, covering its finances, budgets, tactics, per-player
    /// status and the markers of the latest fixtures and cup draws. Game.instance.ManagedClub is
    /// indexed by g_currUser, and the budget methods write through that entry.
    /// </summary>
    [Serializable]
	public class ManagedClub
	{
		public short ClubID;
		public int AssociationID;

        /// <summary>
        /// Holds the current season's balance sheets. CurrentBalanceSheet indexes into this list,
        /// and NewSeason sums every sheet and then resets the list to a single entry.
        /// </summary>
        public List<BalanceSheet> BalanceSheet = new List<BalanceSheet>();
	
		public double StartBalance, Balance;
		public double WageBudget, TransferBudget;
		/// <summary>
		/// The wage share of the combined wage and transfer budget, from 0 to 1. For example, a
		/// wage budget of 600,000 with a transfer budget of 400,000 gives 0.6. The budget methods
		/// keep it in step with the bottom-bar slider.
		/// </summary>
		public float BudgetSplit;
		
		public int CurrentBalanceSheet, TicketPrice, TvMoney, Attendance, StartWages;
		public float StartRating, StartPotential;

		public byte expectedCupFinal;
		
		public cTactics currentTactics = new cTactics(true);
		
		public Dictionary<int, int> TrainingSession = new Dictionary<int, int>();
        public Dictionary<int, PlayerShortlist> PlayerShortlist = new Dictionary<int, PlayerShortlist>();
		public int MatchdayType = 1;

		public LeagueEconomy LeagueEconomy;

		public List<Message> messages = new List<Message>();
	
		public bool sacked = false;
	
		public bool ScoutKeepersWarned, ScoutDefendersWarned, ScoutMidfieldersWarned, ScoutForwardsWarned;

		public Int32 LatestCupRoundDrawn;
		public DateTime LatestFirstFixtureDate;
		public DateTime LatestSeasonStartDate;
		public DateTime LatestFixturePlayedDate;
		/// <summary>
		/// Keyed by player id. Init creates one entry for each squad player before it flags the
		/// first team.
		/// </summary>
		public Dictionary<int, PlayerStatusInfo> PlayerStatus;
		public int TacticsSquadView = 0;

		public bool AssociationUpToDate = false;

		public int FacilityScore;


        /// <summary>
        /// Sets up a club for a user. When no player list or team is given, it uses the club's
        /// current squad and Game.instance.g_tm[0]. It also resets the PlayerPrefs key
        /// "spotlightseed" to 0 on every call.
        /// </summary>
        public static void Init(ManagedClub managedClub, short clubID, List<int> player = null, Team tm = null, bool takeover = false)
        {
			if(player == null)
			{
				player = ClubPlayer.GetPlayers(clubID);
			}
			if(tm == null)
			{
				tm = Game.instance.g_tm[0];
			}
            PlayerPrefs.SetInt("spotlightseed", 0);
            // init for new team.
            if (clubID == 0)
			{
				managedClub.ClubID = 0;
				managedClub.AssociationID = 2;
				managedClub.Balance = 0d;

				managedClub.StartBalance = 0;

				managedClub.PlayerStatus = new Dictionary<int, PlayerStatusInfo>();
                
				Messages.Add(Message.SPECIAL_CAREER_CLUBLESS);
			}
			else
			{
                int AssociationID = Club.GetAssociationID(clubID);

                managedClub.ClubID = clubID;
				managedClub.AssociationID = AssociationID;
	
				managedClub.PlayerStatus = new Dictionary<int, PlayerStatusInfo>();

				// Adds a status entry for each player with a 1-based order byte, so the first
				// player in the list gets 1.
				for (int i = 0; i < player.Count; ++i)
				{
					PlayerStatusInfo.Init(managedClub.PlayerStatus, player[i], (byte)(i+1));
				}
				// Sorts a copy so that the order of the caller's list is kept. The 25
				// highest-rated players by SortByRatingDesc are flagged as first team, and each of
				// them must already have a status entry from the loop above.
				List<int> rCheck = new List<int>();
				rCheck.AddRange(player);
				rCheck.Sort(CustomSort.SortByRatingDesc);

				for(int i = 0; i < rCheck.Count; ++i)
				{
					if(i < 25)
					{
						managedClub.PlayerStatus[rCheck[i]].firstTeam = true;
					}
				}

				// The formation is chosen before PickTeam runs, because PickTeam receives it as
				// its formation argument.
				managedClub.currentTactics.inst.formationid = Team.PickFormation(clubID);
                Game.instance.SquadHealthCheck();
           
                tm.clubid = clubID;
				tm.aim = 1;

				Team.PickTeam(tm,
                              (int)managedClub.currentTactics.inst.formationid,
                              Game.instance.CurrentDate,
                              0,
                              -1,
                              -1,
                              true);
				
				Team.PickTactics(tm, 0, false, Game.instance.CurrentDate, 0);

				// Copies the 18 line-up slots from the team that was just picked, then clears the
				// 11 individual instructions and roles.
				for (int i=0; i<18; i++)
				{
					managedClub.currentTactics.lineUp[i] = tm.lineup[i];
				}

				for (int i=0; i<11; i++)
				{
					managedClub.currentTactics.inst.plyrinst[i] = 0;
				}
				for (int i=0; i<11; i++)
				{
					managedClub.currentTactics.inst.playerRoles[i] = 0;
				}

				managedClub.currentTactics.inst.tacklingstyle = tm.tacklingstyle;
				managedClub.currentTactics.inst.mentality = tm.mentality;
				managedClub.currentTactics.inst.passingstyleid = tm.passingstyleid;
				managedClub.currentTactics.inst.attackingstyle = tm.attackingstyle;
				managedClub.currentTactics.inst.tempoid = tm.tempoid;
				managedClub.currentTactics.inst.pressingid = tm.pressingid;
				managedClub.currentTactics.inst.counterattack = tm.counterattack;
				managedClub.currentTactics.inst.menbehindball = tm.menbehindball;
				managedClub.currentTactics.inst.tightmarking = tm.tightmarking;
				managedClub.currentTactics.inst.playoffside = tm.playoffside;
				managedClub.currentTactics.inst.useplaymaker = tm.useplaymaker;
				managedClub.currentTactics.inst.usetargetman = tm.usetargetman;
				managedClub.currentTactics.inst.captain = tm.captain;

				managedClub.currentTactics.inst.penaltytaker = tm.penaltytaker;
				managedClub.currentTactics.inst.deadballtakerleft = tm.deadballtakerleft;
				managedClub.currentTactics.inst.deadballtakerright = tm.deadballtakerleft;
				managedClub.currentTactics.inst.cornertakerleft = tm.cornertakerleft;
				managedClub.currentTactics.inst.cornertakerright = tm.cornertakerleft;

				// captain, penaltytaker and the set-piece fields hold line-up slot indexes. These
				// lines turn them into player ids through lineUp, so they have to run after the
				// line-up copy above.
				managedClub.currentTactics.inst.captainid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.captain];
				managedClub.currentTactics.inst.penaltytakerid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.penaltytaker];
				managedClub.currentTactics.inst.deadballtakerleftid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.deadballtakerleft];
				managedClub.currentTactics.inst.deadballtakerrightid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.deadballtakerright];
				managedClub.currentTactics.inst.cornertakerleftid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.cornertakerleft];
				managedClub.currentTactics.inst.cornertakerrightid = managedClub.currentTactics.lineUp[managedClub.currentTactics.inst.cornertakerright];

				managedClub.currentTactics.inst.width = tm.width;
				managedClub.currentTactics.inst.creativity = tm.creativity;
				managedClub.currentTactics.inst.backline = tm.backline;
				managedClub.currentTactics.inst.attforwards = tm.attforwards;
				managedClub.currentTactics.inst.attmidfielders = tm.attmidfielders;
				managedClub.currentTactics.inst.attwingers = tm.attwingers;

				// Empty all balance sheets.
				managedClub.BalanceSheet.Clear();
				managedClub.BalanceSheet.Add(new BalanceSheet());
				managedClub.CurrentBalanceSheet = 0;

				// Save wages of club.
				managedClub.StartWages = Club.GetWages(clubID);

				managedClub.LeagueEconomy = new LeagueEconomy(clubID, Game.instance.StartDate);

				// Save league stats from clubid;
				managedClub.TicketPrice = Economy.CalcClubTicketPrice(clubID, Game.instance.StartDate);
				managedClub.Attendance = Economy.CalcClubAttendance(clubID, Game.instance.StartDate);
				managedClub.TvMoney = Economy.CalcWeeklyTvMoney(clubID, Game.instance.StartDate);

				managedClub.StartBalance = Economy.CalcStartBalance(clubID, Game.instance.CurrentDate);
		
				// The running balance starts equal to StartBalance. NewSeason later compares these
				// two values.
				managedClub.Balance = managedClub.StartBalance;
		
				managedClub.WageBudget = Economy.GetWageBudget(clubID, true);
                managedClub.TransferBudget = Economy.GetTransferBudget(clubID);
	
				// Clears the next matchday fixture and switches the matchday flow off, so no
				// fixture from earlier state carries over to the new club.
				Game.instance.g_matchday_nextfix = null;
				Game.instance.g_matchday_flowpos = MatchDay.FLOW_POS_OFF;
			

				// Set up messages to be shown 'later' when a Manager has been loaded.
				Messages.Add(Message.SPECIAL_CAREER_CLUBFOUND, clubID, (int)managedClub.Balance);


				// Takeover-only messages: contract warnings, a TV money notice and the list of
				// players out on loan.
				if (takeover)
				{
					Player.CreatePlayerContractWarnings();
					
					// Bug when using values due to rounding numbers and it would take the club into the red 
					int tempTvmoney = managedClub.TvMoney;
					// TV money is passed to Helpers.toNearest with a step of 10,000 when it is at
					// least 10,000, and a step of 1,000 otherwise. The message is sent only when
					// that result is not zero.
					if (tempTvmoney >= 10000)
                    {
						tempTvmoney = Helpers.toNearest(managedClub.TvMoney, 10000);
					}
					else
                    {
						tempTvmoney = Helpers.toNearest(managedClub.TvMoney, 1000);
					}
					if (tempTvmoney != 0)
					{
						Messages.Add(Message.SPECIAL_CAREER_TVMONEYCHANGE, Game.instance.g_season.SeasonID, tempTvmoney);

					}
					ListString loanedOutPlayers = Transfers.GetLoanedOutPlayerList(managedClub.ClubID, DateTime.MinValue);
					if (loanedOutPlayers.Count() > 0)
					{
						Messages.Add(Message.SPECIAL_CAREER_PLAYERSONLOAN, managedClub.ClubID, loanedOutPlayers);
					}

				}
			}
		}

		/// <summary>
		/// New wage and transfer figures are computed for the current user's club, not from
		/// managedclub.ClubID, so the caller is expected to pass that user's club. A negative
		/// transfer figure is clamped to 0.
		/// </summary>
		public static void NewBudgets(ManagedClub managedclub, bool takeover = false)
        {
            double newWageBudget = Economy.GetWageBudget(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, true);
            double newTransferBudget = Economy.GetTransferBudget(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
			if(newTransferBudget <= 0)
            {
				newTransferBudget = 0;
            }

            // Outside a takeover, new budgets are applied only when the new transfer figure is at
            // least the current one, so a season rollover never lowers the transfer budget this
            // way. A takeover always applies them.
            if (newTransferBudget >= managedclub.TransferBudget && takeover == false)
            {

				if(managedclub.Balance > managedclub.StartBalance)
                {
					if(newTransferBudget < managedclub.TransferBudget)
                    {
						MonoBehaviour.print("Recalculated budgets error");

                    }
                    else
                    {
						managedclub.TransferBudget = newTransferBudget;
						managedclub.WageBudget = newWageBudget;
						RecalculateBudgets(managedclub);
					}

				}
                else
                {
					managedclub.TransferBudget = newTransferBudget;
					managedclub.WageBudget = newWageBudget;
					RecalculateBudgets(managedclub);
				}

            }
            else if(takeover == true)
            {
				managedclub.TransferBudget = newTransferBudget;
				managedclub.WageBudget = newWageBudget;
				RecalculateBudgets(managedclub);
			}
        }

        /// <summary>
        /// Makes sure the wage budget covers a year of wages, counting 52 times Club.GetWages. Any
        /// shortfall is taken from the transfer budget, and the transfer budget cannot go below 0.
        /// </summary>
        public static void RecalculateBudgets(ManagedClub managedclub)
        {
            int clubWages = Club.GetWages(managedclub.ClubID);
            double approxWeeklyWageBudget = managedclub.WageBudget / 52;
            if (Club.GetWages(managedclub.ClubID) > managedclub.WageBudget / 52)
            {
                // For wages of 10,000 and a wage budget of 400,000, the shortfall is 520,000 -
                // 400,000 = 120,000. A transfer budget of 1,000,000 then becomes 880,000 and the
                // wage budget becomes 520,000. If the transfer budget were only 50,000, all of it
                // would move across and the wage budget would end at 450,000.
                double additionalWageBudgetNeeded = Club.GetWages(managedclub.ClubID) * 52 - managedclub.WageBudget;
                if (additionalWageBudgetNeeded >= managedclub.TransferBudget)
                {
                    managedclub.WageBudget = managedclub.WageBudget + managedclub.TransferBudget;
                    managedclub.TransferBudget = 0;
                }
                else
                {
                    managedclub.TransferBudget -= additionalWageBudgetNeeded;
                    managedclub.WageBudget += additionalWageBudgetNeeded;
                }
                // Shows the money left after a year of wages on the bottom bar, and only when that
                // bar exists. The figure is read from the current user's club.
                if (UI.GetInstance().bottomBar != null)
                {
                    double budgetRemaining = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget + Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget - Club.GetWages(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID) * 52;
                    UI.GetInstance().bottomBar.transform.Find("CurrencyBar/ClubCash/TeamMoney").GetComponent<UnityEngine.UI.Text>().text = Helpers.GetValueText(budgetRemaining, true);
                }
            }
            else
            {
                // BudgetSplit is set only on this branch, as the wage share 1 - T/(W+T). For
                // example, W = 600,000 and T = 400,000 give 0.6.
                Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit = 1f - (float)((managedclub.TransferBudget) / (managedclub.WageBudget + managedclub.TransferBudget));
            }
        }

        /// <summary>
        /// Raises the transfer budget to exactly playerCost when the current transfer budget falls
        /// short but the spare wage budget can cover the gap. For example, with T = 300,000, W =
        /// 800,000 and wages of 10,000 (520,000 a year), the spare is 280,000. A cost of 500,000
        /// then sets T to 500,000 and W to 600,000. If the condition fails, nothing changes.
        /// </summary>
        public static void AdjustTransferBudget(ManagedClub managedClub,double playerCost, UnityEngine.UI.Slider slider)
        {
            double excessWageBudget = (managedClub.WageBudget - Club.GetWages(managedClub.ClubID) * 52);

            if (managedClub.TransferBudget < playerCost && managedClub.TransferBudget + excessWageBudget >= playerCost)
            {
                double oldTransferBudget = managedClub.TransferBudget;
                // These writes go through the current user's entry, while the checks read
                // managedClub, so the two are expected to be the same object.
                Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget = playerCost;
                Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget -= (Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget - oldTransferBudget);
                RecalculateBudgets(managedClub);
                double budgetRemaining = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget + Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget - Club.GetWages(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID) * 52;
                UI.GetInstance().bottomBar.transform.Find("CurrencyBar/ClubCash/TeamMoney").GetComponent<UnityEngine.UI.Text>().text = Helpers.GetValueText(budgetRemaining, true);
                // Sets the split again as the direct wage share W/(W+T), after RecalculateBudgets.
                // In the example above this gives 600,000/1,100,000 ≈ 0.545. The slider is updated
                // only when one is passed in.
                double totalBudget = managedClub.WageBudget + managedClub.TransferBudget;
                Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit = (float)(managedClub.WageBudget / totalBudget);
                if (slider != null)
                {
                    slider.value = Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit;
                }
                if (managedClub.TransferBudget != playerCost)
                {
                    managedClub.TransferBudget = playerCost; // if no rounding error will happen when budget is displayed 
                }
            }
        }

        /// <summary>
        /// Moves money from the transfer budget when the total budget can pay a year of the new
        /// wage but the spare wage budget cannot. With wages of 10,000, a player wage of 3,000, W =
        /// 600,000 and T = 400,000, the total of 1,000,000 covers 676,000 while the spare 80,000 is
        /// below 156,000. The shortfall of 76,000 then gives W = 676,000 and T = 324,000.
        /// </summary>
        public static void AdjustWageBudget(ManagedClub managedClub, int playerWage, UnityEngine.UI.Slider slider)
        {
            int clubWages = Club.GetWages(managedClub.ClubID);
            if (managedClub.WageBudget + managedClub.TransferBudget >= (clubWages + playerWage) * 52 && managedClub.WageBudget - clubWages * 52 < playerWage * 52)
            {
                double wageShortfall = (clubWages + playerWage) * 52 - managedClub.WageBudget;
				Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget += wageShortfall;
                Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget -= wageShortfall;
                RecalculateBudgets(managedClub);
                double budgetRemaining = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget + Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget - Club.GetWages(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID) * 52;
                UI.GetInstance().bottomBar.transform.Find("CurrencyBar/ClubCash/TeamMoney").GetComponent<UnityEngine.UI.Text>().text = Helpers.GetValueText(budgetRemaining, true);
                double totalBudget = managedClub.WageBudget + managedClub.TransferBudget;
                Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit = (float)(managedClub.WageBudget / totalBudget);
                slider.value = Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit;
                // Sets the wage budget to exactly the annual wages including the new player,
                // whatever RecalculateBudgets left it at.
                if (managedClub.WageBudget != clubWages * 52 + playerWage * 52)
                {
                    managedClub.WageBudget = clubWages * 52 + playerWage * 52; // if no rounding error will happen when budget is displayed 
                }
            }
        }
        public static void NewSeason(ManagedClub managedClub)
        {
            NewSeason(managedClub, DateTime.MinValue);
        }
        /// <summary>
        /// Rolls a club over into a new season. A DateTime.MinValue date means the current game
        /// date, and club id 0 is skipped. The old season's sheets are summed before they are
        /// cleared, and the profit deduction and NewBudgets both run before StartBalance is reset.
        /// Without that order they would compare against the new season's figures.
        /// </summary>
        public static void NewSeason(ManagedClub managedclub, DateTime thedate)
		{
			if (thedate == DateTime.MinValue) thedate = Game.instance.CurrentDate;

			short clubid = managedclub.ClubID;
            bool initialSeason = false;
			if (clubid > 0)
			{
				 Player.CreatePlayerContractWarnings();
				 short assid = Club.GetAssociationID(clubid);

                managedclub.StartRating = Club.GetAverageRatingPrecise(clubid);
                managedclub.StartPotential = Club.GetAveragePotenial(clubid);
                managedclub.LeagueEconomy = new LeagueEconomy(clubid, thedate);
                managedclub.TicketPrice = Economy.CalcClubTicketPrice(clubid, thedate);
                managedclub.Attendance = Economy.CalcClubAttendance(clubid, thedate);
                managedclub.TvMoney = Economy.CalcWeeklyTvMoney(clubid, thedate);

                double seasonincome = 0;
                double seasonoutgoings = 0;

                // Totals income and outgoings over every balance sheet of the season that is
                // ending. CashInjection is not part of either total.
                foreach (BalanceSheet bs in managedclub.BalanceSheet)
                {
                    seasonincome += bs.GateReceipts + bs.Merchandise + bs.OtherIncome + bs.PrizeMoney + bs.SeasonTicketReceipts +
                        bs.Sponsor + bs.TransfersIn + bs.TVRevenue;

                    seasonoutgoings += bs.Administration + bs.GroundMaintenance + bs.OtherOutgoings + bs.Overheads +
                        bs.PlayerWages + bs.StaffWages + bs.TransfersOut + bs.TrainingGround + bs.YouthAcademy;
                }

                // For income of 5,000,000 and outgoings of 4,000,000, the balance loses 100,000. A
                // loss-making season deducts nothing.
                if (seasonincome > seasonoutgoings)
                {
                    // Souce away 10% of excess income to cover maintenance of club
                    managedclub.Balance -= ((seasonincome - seasonoutgoings) / 10);
                }

                NewBudgets(managedclub);
                managedclub.StartBalance = managedclub.Balance;

                // Must be read before CurrentBalanceSheet is reset below. The chairman injection
                // is skipped when CurrentBalanceSheet is still 0.
                if (managedclub.CurrentBalanceSheet == 0)
                {
                    initialSeason = true;
                }
				//Make sure to stop takeovers happening more than once - stop exploits from people spamming Start Season
                Game.instance.jobApplicationManager.midSeasonTakeover = false;
                // Replaces the sheet list with one new sheet. Season ticket income is booked on
                // that sheet and added to the balance straight away.
                managedclub.CurrentBalanceSheet = 0;
                managedclub.BalanceSheet = new List<BalanceSheet>();
                managedclub.BalanceSheet.Add(new BalanceSheet());
                managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].SeasonTicketReceipts = Economy.CalcSeasonTicketSales(clubid, thedate);
                managedclub.Balance += managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].SeasonTicketReceipts;

                if (initialSeason == false)
                {
                    // A quarter of the chairman injection figure is booked on the sheet and added
                    // to the balance.
                    managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].CashInjection = Economy.CalcChairmanInjection(clubid, thedate) / 4;
                    managedclub.Balance += managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].CashInjection;

                    Messages.Add(Message.SPECIAL_CAREER_INJECTIONSEASON, managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].CashInjection, clubid);
                }


                Messages.Add(Message.SPECIAL_CAREER_SEASONTICKETSALES, clubid, managedclub.BalanceSheet[managedclub.CurrentBalanceSheet].SeasonTicketReceipts);
				Messages.Add(Message.SPECIAL_CAREER_BOARDEXPECTATIONS, Game.instance.CalculateBoardExpectations(thedate));

	

				// Sends cup messages only for cups of the club's own association in which the club
				// is still entered. Null cup entries are skipped.
				if (Game.instance.g_association.ContainsKey(assid))
				{
					List<Cup> competition = Game.instance.g_season.Cups;
					int competitionCount = competition.Count;

					for (int i=0; i<competitionCount; i++)
					{
						Cup cup = competition[i];
						if(cup == null)
						{
							continue;
						}
							
						if (cup.AssocID == assid && cup.InCup.IndexOf(clubid) != -1)
						{	
							// Looks for the club in either slot of the current round's fixtures.
							// The opponent is the club in the other slot, and the round is passed
							// as CurrentRound+1 because CurrentRound indexes Turn from zero.
							Turn turn = cup.Turn[cup.CurrentRound];
							List<Fixture> fix = turn.Fixture;
	
							bool inCup = false;
							int fixtureCount = fix.Count;

							for (int j=0; j<fixtureCount; j++)
							{
								int h = -1;

								if (fix[j].clubid[0] == clubid) h = 0;
								else if (fix[j].clubid[1] == clubid) h = 1;

								if (h != -1)
								{
									inCup = true;
									Messages.Add(Message.SPECIAL_CAREER_CUPROUNDWITHNAME, clubid, assid, cup.CompetitionID, cup.CurrentRound+1, h == 0 ? fix[j].clubid[1] : fix[j].clubid[0], cup.NumRounds);
									RandomEvent.SendMediaQuestion(RandomEvent.QuestionType.Cup,
                                                                  fix[j],
																  assid,
                                                                  cup.CurrentRound+1,
                                                                  clubid,
                                                                  h == 0 ? fix[j].clubid[1] : fix[j].clubid[0]);
									break;
								}
							}

							// The club is still in the cup but has no fixture this round, so the
							// message is sent without an opponent.
							if (!inCup)
							{
								Messages.Add(Message.SPECIAL_CAREER_CUPROUND, clubid, assid, cup.CompetitionID, cup.CurrentRound+1);
							}
						}
					}
				}
			}
		}
	}

    #endregion

    #region Club Player

    /// <summary>
    /// Stores one club's squad in two parallel arrays of 150 slots, filled from index 0 with no
    /// gaps. The first 0 marks the end, and matchdayratings[i] belongs to players[i].
    /// </summary>
    [Serializable]
	public class ClubPlayer
	{
		public int[] players = new int[150];
		public byte[] matchdayratings = new byte[150];

		/// <summary>
		/// Counts entries up to the first 0, so [5, 9, 0, 7] gives 2. Ids after a gap are not
		/// counted.
		/// </summary>
		public int NumPlys
		{
			get
			{
				int result = 0;

				foreach (int p in players)
				{
					if (p != 0)
					{
						result++;
					}
					else
					{
						break;
					}
				}

				return result;
			}
		}

		#region static
		/// <summary>
		/// Returns a new list with the first NumPlys ids, or an empty list when the club has no
		/// entry. Changing the result does not touch the stored arrays.
		/// </summary>
		public static List<int> GetPlayers(short clubid)
		{
			List<int> players = new List<int>();

			if (Game.instance.g_ClubPlayer.ContainsKey(clubid))
			{
				players = new List<int>(Game.instance.g_ClubPlayer[clubid].players.Take(Game.instance.g_ClubPlayer[clubid].NumPlys));
			}

			return players;
		}

		public List<int> GetPlayersNonStatic()
		{
			return new List<int>(players.Take(this.NumPlys));
		}

		/// <summary>
		/// Does nothing when the club has no entry. Otherwise the scan returns early if the id is
		/// already among the filled slots, and it leaves z at the first empty slot. The rating is
		/// stored only for a real date and only for clubs in Game.instance.ChosenCountries, and
		/// Association.ClubPlayerSort then reorders the squad.
		/// </summary>
		public static void AddPlayer(short clubid, int playerid, DateTime thedate)
		{
			if (Game.instance.g_ClubPlayer.ContainsKey(clubid))
			{
				ClubPlayer cp = Game.instance.g_ClubPlayer[clubid];
	
				int z = 0;
				foreach (int e in cp.players) 
				{
					if (e == playerid) return; // already exists
					if (e == 0) break; // empty
					else z++;
				}
	
				cp.players[z] = playerid;

				if (thedate != DateTime.MinValue)
				{
					if (Game.instance.ChosenCountries.Contains(Club.GetAssociationID(clubid)))
					{
						cp.matchdayratings[z] = Player.GetMatchDayRating(playerid, thedate);
					}
				}

				Helpers.NotFullyPorted();
				Association.ClubPlayerSort.Sort(cp);

			}
		}

		/// <summary>
		/// Fills the removed slot with the last filled entry and clears the last slot, so no gap
		/// opens up. For example, removing 4 from [4, 8, 6] gives [6, 8, 0] before the sort.
		/// </summary>
		public static void RemovePlayer(short clubid, int playerid)
		{
			if (Game.instance.g_ClubPlayer.ContainsKey(clubid))
			{
				ClubPlayer cp = Game.instance.g_ClubPlayer[clubid];

				int numplys = cp.NumPlys;

				for (int i=0; i<numplys; i++)
				{
					if (cp.players[i] == playerid)
					{
						if (i == numplys-1)
						{
							cp.players[i] = 0;
							cp.matchdayratings[i] = 0;
						}
						else
						{
							cp.players[i] = cp.players[numplys-1];
							cp.matchdayratings[i] = cp.matchdayratings[numplys-1];
							cp.players[numplys-1] = 0;
							cp.matchdayratings[numplys-1] = 0;
						}

						Association.ClubPlayerSort.Sort(cp);
					}

				}
			}
		}

		/// <summary>
		/// Rebuilds every squad from the player-to-club map. Entries with club id 0 are skipped,
		/// and each club gets its ClubPlayer just before its first AddPlayer, because AddPlayer
		/// ignores clubs that have no entry.
		/// </summary>
		public static void Refresh()
		{
			Game.instance.g_ClubPlayer = new Dictionary<short, ClubPlayer>();

			Dictionary<int, short> playerclub = Game.instance.g_playerclub;

			DateTime thedate = Game.instance.CurrentDate;

			foreach (KeyValuePair<int, short> kvp in playerclub)
			{
				int plyid = kvp.Key;
				short clubid = kvp.Value;

				if (clubid != 0)
				{
					if (!Game.instance.g_ClubPlayer.ContainsKey(clubid)) Game.instance.g_ClubPlayer.Add(clubid, new ClubPlayer());
					ClubPlayer.AddPlayer(clubid, plyid, thedate);
				}
			}
		}

		/// <summary>
		/// Recomputes matchday ratings for each filled slot at the current date. This applies to
		/// clubs from chosen countries, and also to clubs found in any continental competition's
		/// clubs, qualifiers or automatic play-off list. When the current date is DateTime.MinValue
		/// nothing is updated.
		/// </summary>
		public static void RefreshRatings()
		{
			DateTime thedate = Game.instance.CurrentDate;

			if (thedate != DateTime.MinValue)
			{
				Dictionary<short, ClubPlayer> cpd = Game.instance.g_ClubPlayer;

				foreach (KeyValuePair<short, ClubPlayer> kvp in cpd)
				{
					bool inContinentalCompetition = false;
					foreach(ContinentalComp cc in Game.instance.g_continentalCompetitions.Values)
					{
						if(cc.clubs.Contains(kvp.Key) || cc.qualifiers.InCup.Contains(kvp.Key) || cc.playoffAutoQualifyClubs.Contains(kvp.Key))
						{
							inContinentalCompetition = true;
						}
					}
					if (Game.instance.ChosenCountries.Contains(Club.GetAssociationID(kvp.Key)) || inContinentalCompetition)
					{
						ClubPlayer cp = kvp.Value;

						for (int i = 0; i < cp.players.Length; ++i)
						{
							if (cp.players[i] == 0)
							{ break; }
							cp.matchdayratings[i] = Player.GetMatchDayRating(cp.players[i], thedate);
						}
					}
				}
			}
		}

		#endregion static
	}
    #endregion
}
