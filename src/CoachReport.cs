/*
 * Builds a coach's scouting report for one player and tells whether a stored report is still
 * running. GenerateReport fills a fresh report from several sources: the game's current date, the
 * coaching facility level, a coach scouting run and the managed club's squad. The instance it is
 * called on only supplies the 30-day duration. Finished reports are kept in
 * Game.instance.g_coachReports under the player ID, and the other public methods read or change
 * those stored entries, not this instance. A report counts as in progress until the game date
 * reaches its dateend, so moving dateend is how a boost ends it early.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace cyberio
{
	public class CoachReport
	{
		public DateTime datestart = DateTime.MinValue;
		public DateTime dateend = DateTime.MaxValue;
		public float CoachingFacilityRating = 0f;
		public string currentAbility;
		public int currentRating;
		public string potentialAbility;
		public int[] potentialRatingRange;   
		public int potentialRating;
		public string keyPosition;
		public string secondPosition;
		public int[] similarPlayerIDs;
		public bool reportBooastActivated = false;
		public bool inProgress = false;
		/// <summary>
		/// Length of a report in days; dateend is datestart plus this, so a report started on day 1
		/// ends on day 31.
		/// </summary>
		private double duration = 30.0f;

		public List<ScoutSearchPlayer> results = new List<ScoutSearchPlayer>();

		public CoachReport()
		{
		}

		/// <summary>
		/// Returns a new object and leaves this instance unchanged; the other public methods only
		/// see the report once it is stored in g_coachReports under the player's ID.
		/// </summary>
		public CoachReport GenerateReport(int playerID)
		{
			CoachReport report = new CoachReport();			
			report.datestart = Game.instance.CurrentDate;
			report.dateend = report.datestart.AddDays(duration);
			report.CoachingFacilityRating = GetCoachingFacilityRating();
			// The current and potential texts come from two separate coach scouting runs, one per
			// call of SetPlayerScoutResultString.
			report.currentAbility = GetCurrentAbilityString(playerID);
			report.currentRating = GetCurrentRating(playerID);
			report.potentialAbility = GetPotentialAbilityString(playerID);
			report.potentialRatingRange = GetPotentialRatings(playerID);
			report.keyPosition = GetKeyPosition(playerID);
			report.secondPosition = GetSecondaryPosition(playerID);
			report.similarPlayerIDs = GetSimilarPlayerIDs(playerID);
			return report;
		}

		public void SetPotentialRating(int playerID, int prediction)
		{
			// g_coachReports must already hold the player.
			Game.instance.g_coachReports[playerID].potentialRating = prediction;
		}

		/// <summary>
		/// Setting dateend to today ends the report at once, because IsReportInProgress needs
		/// currentDate &lt; dateend and equal dates give false. The entry must already exist in
		/// g_coachReports.
		/// </summary>
		public void ActivateReportBoost(int playerID)
		{			
			Game.instance.g_coachReports[playerID].dateend = Game.instance.CurrentDate;
			Game.instance.g_coachReports[playerID].reportBooastActivated = true;
		}

		/// <summary>
		/// True only while a stored report's end date is strictly later than the game date; a
		/// missing report, or one ending today, gives false.
		/// </summary>
		public bool IsReportInProgress(int playerID)
		{
			DateTime currentDate = Game.instance.CurrentDate;
			if (Game.instance.g_coachReports.ContainsKey(playerID))
			{
				CoachReport coachReport = Game.instance.g_coachReports[playerID];
				if (currentDate < coachReport.dateend)
				{
					return true;		
				} 
				else
				{
					return false;
				}
			} 
			else
			{
				return false;
			}		
		}
	

		#region Helper functions

		string GetSecondaryPosition(int playerID)
		{
			return Helpers.GetPlayerPositionString(Player.GetPosition(playerID, false));
		}

		/// <summary>
		/// Picks up to three players from the managed club (ManagedClub[0]) who share the player's
		/// position, highest overall rating first. Slots left unfilled keep the player's own ID, so
		/// a single match gives {match, playerID, playerID}. The player is counted too if they are
		/// in that squad.
		/// </summary>
		int[] GetSimilarPlayerIDs(int playerID)
		{
			int[] IDs = new int[3] { playerID, playerID, playerID };

			List<int> clubPlayerIDs = Club.GetPlayers(Game.instance.ManagedClub[0].ClubID);
			Dictionary<int, int> similarPlayers = new Dictionary<int, int>();
			foreach (var ID in clubPlayerIDs)
			{
				if (Player.GetPosition(playerID) == Player.GetPosition(ID))
				{
					// Dictionary.Add throws if Club.GetPlayers returns the same ID twice.
					similarPlayers.Add(ID, (int)Player.GetOverallRating(ID));
				}
			}

			// OrderByDescending is stable, so players with equal ratings keep their squad-list
			// order.
			similarPlayers = similarPlayers.OrderByDescending(kvp => kvp.Value).ToDictionary(i => i.Key, i => i.Value);

			int index = 0;
			// Take(3) never yields more than three keys, so index stays within the three-slot
			// array.
			foreach (var key in similarPlayers.Keys.Take(3))
			{
				IDs[index] = key;
				index++;
			}

			return IDs;
		}

		string GetKeyPosition(int playerID)
		{
			return Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
		}
		
		/// <summary>
		/// Both bounds are the same Player.GetPotential value, so the range is one value wide, for
		/// example {70, 70}.
		/// </summary>
		int[] GetPotentialRatings(int playerID)
		{
			int[] results = new int[2] { Player.GetPotential(playerID), Player.GetPotential(playerID) };
			int potential = PlayerData.GetPotential(playerID);
			int generatedPotential = PlayerData.GetGeneratedPotential(playerID);
			bool inDecline = PlayerData.GetIndecline(playerID);
			return results;
		}

		string GetPotentialAbilityString(int playerID)
		{
			return SetPlayerScoutResultString(false, playerID);
		}

		string GetCurrentAbilityString(int playerID)
		{			
			return SetPlayerScoutResultString(true, playerID);
		}
		int GetCurrentRating(int playerID)
		{
			PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID, null);
			int currentRating = 0;
			switch (Player.GetPosition(playerID))
			{
				case 0:
					currentRating = attributes.groupedAttrs[0];
					break;
				default:
					currentRating = attributes.groupedAttrs[0];
					break;
			}						
			return currentRating;
		}

		/// <summary>
		/// Scales the upgraded level of facility type 2 by 5/3 and then divides by 10, so level 3
		/// gives 0.5 and level 6 gives 1.0.
		/// </summary>
		public float GetCoachingFacilityRating()
		{
			float rating = 0f;
			float ratingPerLevel = 5f / 3f;
			int facilityLevel = 0;

			facilityLevel = Facilities.GetFacilityLevelsUpgraded(2);

			rating = facilityLevel * ratingPerLevel / 10f;

			return rating;
		}

		/// <summary>
		/// Runs a coach assignment and decodes its prediction into two codes: descriptions[0] for
		/// current rating and descriptions[1] for potential. currentRating picks which code becomes
		/// text. Every code fills {Player Name} with the surname, and code 1 also fills {level}
		/// with the world or league text.
		/// </summary>
		string SetPlayerScoutResultString(bool currentRating, int playerID)
		{
			Scout scout = new Scout(-1);
			ScoutSearchPlayer searchResult = scout.ProcessCoachAssignment(playerID);
			string result = string.Empty;
			int recommendation = searchResult.recommendation;
			int prediction = searchResult.prediction;
			int[] descriptions = Scouting.DecodeRatingAndPotentialDescriptions(prediction);
			int ratingDesc = descriptions[0];
			int potentialDesc = descriptions[1];
			result = result != string.Empty ? result + "\n" : result;
			if (currentRating)
			{
				if (ratingDesc == 1)
				{
					string toShow = GetPlayerRatingEstimateDescription(ratingDesc).Replace("{Player Name}", Player.GetSurname(playerID)).Replace("{level}", GetWorldClassOrLeagueClassLevelString(playerID));
					result += toShow;
				}
				else
				{
					result += GetPlayerRatingEstimateDescription(ratingDesc).Replace("{Player Name}", Player.GetSurname(playerID));
				}				
			}
			else
			{
				if (potentialDesc == 1)
				{
					result += GetPlayerPotentialEstimateDescription(potentialDesc).Replace("{Player Name}", Player.GetSurname(playerID)).Replace("{level}", GetWorldClassOrLeagueClassLevelString(playerID));
				}
				else
				{
					result += GetPlayerPotentialEstimateDescription(potentialDesc).Replace("{Player Name}", Player.GetSurname(playerID));
				}
			}
			return result;
		}

		/// <summary>
		/// A rating of 93 or more gives the "world" text, and 92 gives "league".
		/// </summary>
		string GetWorldClassOrLeagueClassLevelString(int playerID)
		{
			if (Player.GetRating(playerID) >= 93)
			{
				return Translation.GetText("world");
			}
			return Translation.GetText("league");				
		}

		/// <summary>
		/// Ranks the player within their own club by potential; index counts the players sorted
		/// ahead of them. With four players ahead, index is 4 and the ranking is 1. If the player
		/// is not in the squad, index ends equal to the squad size.
		/// </summary>
		int GetPotentialAbilityRanking(int playerID)
		{
			Dictionary<int, int> similarPlayers = new Dictionary<int, int>();
			List<int> SquadList = Club.GetPlayers(Player.GetClubID(playerID));
			int squadSize = SquadList.Count;
			foreach (var ID in SquadList)
			{
				similarPlayers.Add(ID, (int)Player.GetPotential(ID));
			}

			similarPlayers = similarPlayers.OrderByDescending(kvp => kvp.Value).ToDictionary(i => i.Key, i => i.Value);

			int index = 0;
			foreach (var key in similarPlayers.Keys)
			{
				if (key == playerID)
				{
					break;
				}
				index++;
			}

			return ConvertPercentileToRanking(index);
		}

		/// <summary>
		/// Maps a zero-based squad position to bands of five: 0–4 → 1, 5–9 → 2, 10–14 → 3, 15–19 →
		/// 4, 20–24 → 5, and 25 or more → 6. For example, 12 gives 3.
		/// </summary>
		int ConvertPercentileToRanking(int playerRanking)
		{
			if (playerRanking < 5)
			{
				return 1;
			}
			else if (playerRanking < 10)
			{
				return 2;
			}
			else if (playerRanking < 15)
			{
				return 3;
			}
			else if (playerRanking < 20)
			{
				return 4;
			}
			else if (playerRanking < 25)
			{
				return 5;
			}
			else
			{
				return 6;
			}
		}

		/// <summary>
		/// Same ranking as GetPotentialAbilityRanking, but ordered by Player.GetRating.
		/// </summary>
		int GetCurrentAbilityRanking(int playerID)
		{
			Dictionary<int, int> similarPlayers = new Dictionary<int, int>();
			List<int> SquadList = Club.GetPlayers(Player.GetClubID(playerID));
			int squadSize = SquadList.Count;
			foreach (var ID in SquadList)
			{
				similarPlayers.Add(ID, (int)Player.GetRating(ID));
			}

			similarPlayers = similarPlayers.OrderByDescending(kvp => kvp.Value).ToDictionary(i => i.Key, i => i.Value);

			int index = 0;
			foreach (var key in similarPlayers.Keys)
			{
				if (key == playerID)
				{
					break;
				}
				index++;
			}

			return ConvertPercentileToRanking(index);
		}

		/// <summary>
		/// For codes 2–6, num (0 or 1 from random.Next(2)) picks one of two text variants. Code 1
		/// has one text, and codes outside 1–6 fall back to the not-good-enough text. A new Random
		/// is made on each call, so repeated calls may return either variant.
		/// </summary>
		public static string GetPlayerRatingEstimateDescription(int ratingDesc)
		{
			string result = string.Empty;
			System.Random random = new System.Random();
			int num = random.Next(2);
			switch (ratingDesc)
			{
				case 1:
					result += Translation.GetText("coach-report-current-world-class");
					break;
				case 2:
					result += Translation.GetText("coach-report-current-excellent-" + num);
					break;
				case 3:
					result += Translation.GetText("coach-report-current-very-good-" + num);
					break;
				case 4:
					result += Translation.GetText("coach-report-current-good-" + num);
					break;
				case 5:
					result += Translation.GetText("coach-report-current-decent-" + num);
					break;
				case 6:
					result += Translation.GetText("coach-report-current-not-good-enough-" + num);
					break;
				default:
					result += Translation.GetText("coach-report-current-not-good-enough-" + num);
					break;
			}
			return result;
		}

		/// <summary>
		/// Same selection as GetPlayerRatingEstimateDescription, using the potential text keys.
		/// </summary>
		public static string GetPlayerPotentialEstimateDescription(int potentialDesc)
		{
			string result = string.Empty;
			System.Random random = new System.Random();
			int num = random.Next(2);
			switch (potentialDesc)
			{
				case 1:
					result += Translation.GetText("coach-report-potential-world-class"); //world class
					break;
				case 2:
					result += Translation.GetText("coach-report-potential-excellent-" + num); //excellent
					break;
				case 3:
					result += Translation.GetText("coach-report-potential-very-good-" + num); //very good
					break;
				case 4:
					result += Translation.GetText("coach-report-potential-good-" + num); //good
					break;
				case 5:
					result += Translation.GetText("coach-report-potential-decent-" + num); //decent
					break;
				case 6:
					result += Translation.GetText("coach-report-potential-not-good-enough-" + num); //not good enough
					break;
				default:
					result += Translation.GetText("coach-report-potential-not-good-enough-" + num); //not good enough
					break;
			}
			return result;
		}
		#endregion
	}
}
