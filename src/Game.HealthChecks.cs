using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Facebook.Unity;
using System.Linq;

namespace cyberio
{
public partial class Game	: MonoBehaviour
{
	public static string				latestVersion = string.Empty;
	public static bool					checkForAutoDownload = true;

	public static string				loginResultString = string.Empty;
	private static bool					runAuthenticate = true;
	
	public static string				CurrencySymbol = "£";
	public static double				CurrencyConversionRate = 1.0;
	
	public enum DebugForceResults { OFF = 0, WIN = 1, LOSE = 2 };
	
	public enum PackState { WaitForNextPack = 0, PackAvailable = 1, Offline = 2 };
	
	public struct PlayedGameInfo
	{
		public int homeScore;
		public int awayScore;
	}	
	
	[HideInInspector]
	public static int			AdInterval = 2147483647;

	public enum					MatchAdvertProvider { NO_EXTERNAL_ADS = 0, SELF_HOSTED = 1, BIDSTACK = 2, OTHER = 99 }

	public void SquadHealthCheck()
	{
		short TeamClubID = GetCurrentUserClubID();
		List<int> playerList = Club.GetPlayers(TeamClubID);
		
		List<int> playersOutOfTeam = new List<int>();
		// first team state could be messed up, fill the team up
		// first: count first team players
		
		NextFixtureInfo nextFixture = instance.GetNextFixture(TeamClubID);		//The next fixture for this team
		
		int firstTeamCount = 0;
		int numPlayers = playerList.Count;
		int first11Goalkeeper = 0;								// number of goalkeepers in first 11
		int goalkeeperCount = 0;								// total number of goalkeepers
		int numLoanedPlayers = 0;								// the number of players currently on loan
		int numLoanedGoalkeepers = 0;							// the number of goalkeepers on loan
		
		// The China rules apply only to a China build when the managed club has country data ID
		// 42. Only non-position-1 players of that country count toward realplayerCount.
		bool chinaSpecial = (IsChinaBuild && Club.GetCountryDataID(TeamClubID) == 42);
		int realplayerCount = 0;
		
		foreach (int playerID in playerList) {
			// Injured and suspended players are never counted as first team or out of team, so
			// they are never moved by the fills below.
			if (!Player.IsInjured(playerID, CurrentDate)) {
				// see if a player is blocked from the first team (suspension)
				bool canPlay = true;
				if (nextFixture != null) {
					if (Player.IsSuspended(playerID, Player.GetAssociationID(playerID), nextFixture.fixture.competitiontype, nextFixture.fixture.competitionid)) {
						canPlay = false;
					}
				}
				
				// fill first team
				if (canPlay) {
					if (Player.GetFirstTeam(playerID)) {
						if (Player.GetPosition(playerID) == 1) {
							first11Goalkeeper++;
						}
						firstTeamCount++;
					} else {
						playersOutOfTeam.Add(playerID);
					}
				
					// count goalkeepers
					if (Player.GetPosition(playerID) == 1) {
						goalkeeperCount++;
					}
					
					if (chinaSpecial && PlayerData.GetCountryDataID(playerID) == 42 && Player.GetPosition(playerID) != 1) {
						realplayerCount++;
					}
				}
			}
			
			//count loaned out
			if (PlayerData.GetOnLoan(playerID)) {
				numLoanedPlayers++;
				
				if (Player.GetPosition(playerID) == 1) {
					numLoanedGoalkeepers++;
				}
			}
		}		
		
		//sort playerlist by rating
		playersOutOfTeam.Sort((int x, int y) => Player.GetRatingQuick(y, CurrentDate).CompareTo(Player.GetRatingQuick(x, CurrentDate)));
		
		//check if the team has enough goalkeepers, give them 1 if they're low
		if ((goalkeeperCount - numLoanedGoalkeepers) < 2) {
			int newPlayer = Transfers.giveRespawnToManagedClub(TeamClubID, 1);
			playersOutOfTeam.Add(newPlayer);
			numPlayers++;
		}		
		
		//check if the team has enough backup goalkeepers for their first 11		
		if (first11Goalkeeper < 2) {
			//find somewhere in firstteamplayers		
			for (int i = 0; i < playersOutOfTeam.Count; i++) {
				int playerID = playersOutOfTeam[i];
				if (Player.GetPosition(playerID) == 1) {
					//do the swap
					Player.SetFirstTeam(playerID, false);
					playersOutOfTeam.Remove(playerID);
					firstTeamCount++;
					break;
				}
			}
		}
		
		//make sure there are at least 22 players at the club, not counting the players out on loan
		bool completeSquadCheck = (numPlayers - numLoanedPlayers) < 22;
		if (completeSquadCheck)
		{
			int numPlayersNeeded = 22 - (numPlayers - numLoanedPlayers);			
			for (int i = 0; i < numPlayersNeeded; i++) {
				// GetRand() % 3 picks one of the three entries in outfieldPos.
				int rn = Random.GetRand();
				
				int newPlayer = Transfers.giveRespawnToManagedClub(TeamClubID, Constants.outfieldPos[rn % 3]);
				playersOutOfTeam.Add(newPlayer);
				// Squad-fill respawns are also counted toward the China quota of 15, so the China
				// fill below does not double up.
				realplayerCount++;
			}
		}
		
		// add some more outfield players in China
		if (chinaSpecial) {
			// If realplayerCount is already 15 or more, the result is zero or negative and the
			// loop does not run.
			int numPlayersNeeded = 15 - realplayerCount;			
			for (int i = 0; i < numPlayersNeeded; i++)
			{
				//keep filling the squad with  outfield players
				int newPlayer = Transfers.giveRespawnToManagedClub(TeamClubID, Constants.outfieldPos[Random.GetRand() % 3]);
				playersOutOfTeam.Add(newPlayer);
			}
		}
		
		// reshuffle first team if chinese
		if (chinaSpecial) {
			int numFirstTeamPlayers = 0;

			List<int> availPlayers = new List<int>();
			List<int> excludePlayers = new List<int>();
			
			int limit = 15;
			
			foreach (int playerID in playerList) {
				bool team = Player.GetFirstTeam(playerID);
				
				if (PlayerData.GetPosition(playerID) != 1 && !Player.IsInjured(playerID, CurrentDate) && !(nextFixture != null && Player.IsSuspended(playerID, Player.GetAssociationID(playerID), nextFixture.fixture.competitiontype, nextFixture.fixture.competitionid)) && PlayerData.GetCountryDataID(playerID) == 42) {
					if (team) {
						numFirstTeamPlayers++;
					} else {
						excludePlayers.Add(playerID);
					}
				} else if (PlayerData.GetPosition(playerID) != 1) {
					availPlayers.Add(playerID);
				}
			}
			
			// Reshuffling runs only when fewer than 15 eligible country-42 outfield players are in
			// the first team. The index k runs over both lists together.
			if (numFirstTeamPlayers < limit) {
				availPlayers.Sort((int x, int y) => Player.GetRatingQuick(x, CurrentDate).CompareTo(Player.GetRatingQuick(y, CurrentDate)));
				excludePlayers.Sort((int x, int y) => Player.GetRatingQuick(y, CurrentDate).CompareTo(Player.GetRatingQuick(x, CurrentDate)));

				for (int k = 0; k < limit - numFirstTeamPlayers && k < availPlayers.Count && k < excludePlayers.Count; k++) {
					Player.SetReserveTeam(availPlayers[k], false);
					Player.SetFirstTeam(excludePlayers[k], false);
				}
			}
		}

		//swap players until there's at least 20
		if (firstTeamCount < 20) {
			int numPlayersNeeded = 20 - firstTeamCount;	
			for (int i = 0; i < numPlayersNeeded; i++) {
				if (playersOutOfTeam.Count > 0) {
					Player.SetFirstTeam(playersOutOfTeam[0], false);
					playersOutOfTeam.RemoveAt(0);
				}
			}
		}
	}
	
	public void LeaguePlayoffHealthCheck()
	{
		// This flag is held true only while playoffs are being rebuilt. It is reset at the end, so
		// an exception here would leave it set.
		leagueHealthCheck = true;
		
		List<int> interestedCountriesLeft = new List<int>(instance.ChosenCountries);
		
		// we only worry about scheduled fixtures from now
		for (int i = g_season.Schedule.schedule.List.Count - 1; i >= 0 && interestedCountriesLeft.Count > 0; i--) 
		{
			FixtureSet fixtureSet = g_season.Schedule.schedule.List[i];
			
			for (int j = 0; j < fixtureSet.Fixtures.Count && interestedCountriesLeft.Count > 0; j++) 
			{
				
				if (fixtureSet.Fixtures[j].possession[0] == 0 && interestedCountriesLeft.Contains(fixtureSet.Fixtures[j].countryid) && fixtureSet.Fixtures[j].clubid[0] != 0 && fixtureSet.Fixtures[j].competitiontype == 2)
				{
					interestedCountriesLeft.Remove(fixtureSet.Fixtures[j].countryid);
				}	
			}							
		}
		
		if (interestedCountriesLeft.Count > 0) {
			for (int i = 0; i < interestedCountriesLeft.Count; i++)
			{
				// Countries still left have no pending playoff fixture, so their playoffs are
				// generated here.
				Season.ProcessLeaguePlayoffs(interestedCountriesLeft[i], true);
			}
			
			// make sure to update the schedule to schedule the fixtures! They already exist but aren't glued down to a schedule date
			g_season.Schedule.UnplayedScheduleDate = DateTime.MinValue;
			g_season.Schedule.BringUpToDate();
		}
		
		leagueHealthCheck = false;
	}
	
	/** 
	 * Checks that the clubs in a match have enough available players for the fixture they're about to play. 
	 */
	public void MatchClubsSquadHealthCheck(short[] clubIds, int associationId, int competitionType = 0, int competitionId = 0) {
		
		DateTime today = instance.CurrentDate;
		
		// foreach club in the match
		for (int i = 0; i < clubIds.Length; i++) {
			
			short clubId = clubIds[i];
			
			int chineseRespawns = 0;
			bool chinaSpecial = (IsChinaBuild && Club.GetCountryDataID(clubId) == 42);
			
			if (g_ClubPlayer.ContainsKey(clubId)) {
				int firstTeamCount = 0;
				int numberPlayers = 0;
				
				for(int j = 0; j < g_ClubPlayer[clubId].players.Length; j++) {
					int playerId = g_ClubPlayer[clubId].players[j];
					
					// if 0 then we've reached the end of the array
					if(playerId != 0) {
						// count those who could play in this game
						if (!Player.IsInjured(playerId, today) && !Player.IsSuspended(playerId, associationId, competitionType, competitionId)) {
							numberPlayers++;
						
							// count available goalkeepers
							if (Player.GetPosition(g_ClubPlayer[clubId].players[j]) == 1) {
								// In spite of its name, this counts available players in position
								// 1.
								firstTeamCount++;
							}
							// count Chinese outfield players
							else if (chinaSpecial && PlayerData.GetCountryDataID(playerId) == 42) {
								chineseRespawns++;
							}
						}
					
					// end of array
					} else {
						break;
					}
				}
				
				// respawn a goalkeeper if none is available
				if (firstTeamCount == 0) {
					// Respawns for match clubs use level 75, unlike the managed-club fill above.
					Transfers.giveRespawnToClub(clubId, 1, 75);
					numberPlayers++;
				}
				
				// check if the team has enough players to pick a team?
				if (numberPlayers < 20) {
					//keep filling the squad with outfield players
					while (numberPlayers < 20) {
						int rn = Random.GetRand();
					
						int newPlayerId = Transfers.giveRespawnToClub(clubId, Constants.outfieldPos[rn % 3], 75);
						Player.SetFirstTeam(newPlayerId, true);
						numberPlayers++;
						chineseRespawns++;
					}
				}
				
				// add some more outfield players in China
				if (chinaSpecial) {
					// The 20-player fill counts toward the China 15, so the extra fill covers only
					// the rest.
					int numPlayersNeeded = 15 - chineseRespawns;			
					for (int j = 0; j < numPlayersNeeded; j++) {
						//keep filling the squad with  outfield players
						Transfers.giveRespawnToClub(clubId, Constants.outfieldPos[Random.GetRand() % 3], 75);
					}
				}
			}
		}
	}
	
	public void SeasonLogHealthCheck()
	{
		//
		// Ensure season logs are not missing
		//
		Season season = g_season;
		if (season.CountriesBetweenSeasons.Count > 0)
		{
			for (int i = 0; i < season.CountriesBetweenSeasons.Count; i++)
			{
				int countryID = season.CountriesBetweenSeasons[i];
				
				// Determine if season log exists
				List<string> seasonIDs = Association.GetAllSeasonIDsForDate(countryID, instance.CurrentDate);
				// The last season ID for the date is taken as current. An empty list would throw
				// here.
				string seasonID = seasonIDs[seasonIDs.Count - 1];		// assume that the last season is the correct one
				bool logFound = Season.SeasonLogExists(countryID, seasonID);

				// There's an empty season log, so use the health check to make it up with the data we have
				if (!logFound)
				{
					instance.processEndOfSeasonErrorLogMessage = "Season log never got created for countryID " + countryID + " in Season::ProcessEndOfSeason()";
					instance.showErrorReportBugModal = true;
					
					// The ID is removed before ProcessEndOfSeason, so the loop index then skips
					// the next country in this pass.
					season.CountriesBetweenSeasons.Remove(countryID);

					Season.ProcessEndOfSeason(countryID);
				}
			}
		}
	}
	
	// Checks that after loading players, none of the players in the managed club are meant to be in other clubs (ie they've been bugged out of their currently assigned cub)
	public static void CheckManagedClubPlayers() {
		
		short managedClubId = GetCurrentUserClubID();
		List<int> playerList = Club.GetPlayers(managedClubId);
		
		foreach (int playerID in playerList) {				
			
			// Check if player is in another club
			if (instance.g_playerclub.ContainsKey(playerID) && instance.g_playerclub[playerID] != managedClubId) {
				
				short oldClubId = instance.g_playerclub[playerID];
				
				ClubPlayer.RemovePlayer(oldClubId, playerID);
				instance.g_playerclub[playerID] = managedClubId;
								
				// Find the first transfer which may have caused this (i.e. a transfer which sold the player to the old club)
				Transfer foundTransfer = null;
				
				// Only the first matching transfer into the old club is removed from the history.
				foreach(Transfer transfer in instance.g_transferhistory) {
					if (transfer.PlayersIn[0] == playerID && transfer.ClubIDNew == oldClubId) {
						foundTransfer = transfer;
						break;
					}
				}
				
				if (foundTransfer != null)
				{			
					instance.g_transferhistory.Remove(foundTransfer);
				} 
			}
		}
	}
	
	// Checks that after loading players, none of the players in the managed club are meant to be retired
	public static void CheckManagedRetiredPlayers() {
		
		short managedClubId = GetCurrentUserClubID();
		List<int> playerList = Club.GetPlayers(managedClubId);
		
		for (int i = 0; i < playerList.Count; i++) {
			int playerId = playerList[i];
			
			if (PlayerData.GetRetired(playerId)) {
				// Status 0 clears the retired state for players still in the managed club.
				instance.g_PlayerData[playerId].Status = 0;
			}			
		}
	}

	public static void LogConsole(string log) {
	}
	
	/** A special offer is daily now. */
	public static bool CanHaveSpecialOffer() {
		
		bool canHaveSpecialOffer = false;
		
		// The "0000-00-00 00:00:00" value marks no stored offer date. China builds and players in
		// the tutorial never get offers.
		if ((PlayerPrefs.GetString("prefofferdate") != "0000-00-00 00:00:00") && !instance.IsChinaBuild && PlayerPrefs.GetInt("showtutorial") != 1) {
			
			DateTime prefofferdatetime = DateTime.Parse(PlayerPrefs.GetString("prefofferdate"));
			DateTime result = prefofferdatetime;
			result = prefofferdatetime.AddDays(1);		
			// An offer can be shown for 24 hours after the stored date, which is compared to UTC.
			if (result > DateTime.UtcNow) {
				canHaveSpecialOffer = true;
			}
		}
		
		return canHaveSpecialOffer;
	}
	
	public static DateTime GetSpecialOfferDate() {
		
		DateTime nextSpecialOfferDate = DateTime.MinValue;
		DateTime prefOfferDate = DateTime.MinValue;
		
		// With no stored date, MinValue plus one day is in the past, so MinValue is returned.
		if (PlayerPrefs.GetString("prefofferdate") != "0000-00-00 00:00:00") {
			prefOfferDate = DateTime.Parse(PlayerPrefs.GetString("prefofferdate"));
		}
		
		if(prefOfferDate.AddDays(1) > DateTime.UtcNow) {
			nextSpecialOfferDate  = prefOfferDate;
		}
		
		return nextSpecialOfferDate;
	}
	
	//#############################################################
	public void TrackCustomEvent(int perSaveValue, int perAccountValue, string eventName, Dictionary<string, string> extraData = null)
	{
		// Each event is sent twice: per save slot under eventName, and per account under eventName
		// + "Total".
		string custId = PlayerPrefs.GetString("prefservercid");
		Dictionary<string, object> eventVariables = new Dictionary<string, object>() 
		{ 
			{ "custId", custId },
			{ "SlotNum", Save.currentSlot },
			{ "Value", perSaveValue }
		};
		Dictionary<string, string> eventVariablesStr = new Dictionary<string, string>()
		{
			{ "custId", custId },
			{ "SlotNum", Save.currentSlot.ToString() },
			{ "Value", perSaveValue.ToString() }
		};

		//add extradata to the events list, as well as updating what parameter for the Appsflyer tracking system
		if (extraData != null)
		{
			//add the keys and values of the extraData dictionary to this event's tracking data
			foreach (string key in extraData.Keys)
			{
				// Dictionary.Add throws if extraData repeats a built-in key such as custId,
				// SlotNum or Value.
				eventVariables.Add(key, extraData[key]);
				eventVariablesStr.Add(key, extraData[key]);
			}
		}
		AppsFlyerPluginWrapper.TrackRichEvent(eventName, eventVariablesStr);
		Analytics.CustomEvent(eventName, eventVariables);
		FacebookManager.CustomEvent(eventName, eventVariables);
		
		//also track it Account-based
		eventVariables = new Dictionary<string, object>() 
		{ 
			{ "custId", custId },
			{ "Value", perAccountValue }
		};			
		// The Total string payload and the object payload both carry perAccountValue under
		// Value.
		eventVariablesStr = new Dictionary<string, string>() 
		{ 
			{ "custId", custId },
			{ "SlotNum", Save.currentSlot.ToString() },
			{ "Value", perAccountValue.ToString() }
		};
		Dictionary<string, string> eventExtraData = new Dictionary<string, string>() { { "TotalValue", perAccountValue.ToString() }, { "SaveFileValue", perSaveValue.ToString() }, {"clubid", GetCurrentUserClubID().ToString()} };

		//add extradata to the events list, as well as updating what parameter for the Appsflyer tracking system
		if (extraData != null)
		{
			//add the keys and values of the extraData dictionary to this event's tracking data
			foreach (string key in extraData.Keys)
			{
				eventVariables.Add(key, extraData[key]);
				eventVariablesStr.Add(key, extraData[key]);
			}
		}
		AppsFlyerPluginWrapper.TrackRichEvent(eventName + "Total", eventVariablesStr);
		Analytics.CustomEvent(eventName + "Total", eventVariables);
		FacebookManager.CustomEvent(eventName + "Total", eventVariables);
		// The database gets the totals, the per-save value and the club ID, plus the fields that
		// SendTrackingToDatabase adds.
		SendTrackingToDatabase(eventName, eventExtraData);
	}
	
	//#############################################################
	public void SendTrackingToDatabase(string eventName, Dictionary<string, string> trackingData)
	{
		//sends the tracking information to the database
		int saveSlot = Save.currentSlot;
		
		string custId = PlayerPrefs.GetString("prefservercid");
		// The start date is stored per customer and slot under the key "Slot_{custId}_{slot}", and
		// reads as 0 if it is missing.
		int gameStartDate = PlayerPrefs.GetInt("Slot_" + custId + "_" + saveSlot);
		
		// These keys are added to the caller's dictionary, so reusing one that already has them
		// would throw.
		trackingData.Add("action", eventName);
		trackingData.Add("startdate", gameStartDate.ToString());
		trackingData.Add("custid", custId);
		trackingData.Add("slotnum", saveSlot.ToString());
		
		AjaxRequest postRequest = new AjaxRequest();
		postRequest.Post(trackingData, SendTrackingToDatabaseCallback);
	}
	
	//#############################################################
	private void SendTrackingToDatabaseCallback(WWW response)
	{
		//do nothing
	}
	
	public static void TrackEvent(string eventName, int playerid = 0)
	{
		AppsFlyerPluginWrapper.TrackRichEvent(eventName, new Dictionary<string, string>() 
		{ 
			{ "PlayerDataID", PlayerData.GetPlayerDataID(playerid).ToString() },
			{ "ClubDataID", Club.GetClubDataID(GetCurrentUserClubID()).ToString() }
		});		
		Analytics.CustomEvent(eventName, new Dictionary<string, object>() 
		{ 
			{ "PlayerDataID", PlayerData.GetPlayerDataID(playerid).ToString() },
			{ "ClubDataID", Club.GetClubDataID(GetCurrentUserClubID()).ToString() }
		});	
		FacebookManager.CustomEvent(eventName, new Dictionary<string, object>() 
		{ 
			{ "PlayerDataID", PlayerData.GetPlayerDataID(playerid).ToString() },
			{ "ClubDataID", Club.GetClubDataID(GetCurrentUserClubID()).ToString() }
		});	
	}

	void OnApplicationQuit()
	{
		try 
		{
			// The club image cache is saved on quit. A failure is ignored, and the cache is
			// rebuilt when needed.
			ES2.Save<string, Cache>(instance.cachedClubImages, "SM2019_club_image_cache");
		}
		catch (Exception)
		{
			// if this fails its not the end of the world, the cache will be refreshed when needed
		}
	}
}

public class CoroutineWithData
{
	public Coroutine coroutine {
		get;
		private set;
	}
	public object result;
	private IEnumerator target;
	
	/// <summary>
	/// The coroutine starts at once, and result holds the last value the target yielded.
	/// </summary>
	public CoroutineWithData(MonoBehaviour owner, IEnumerator target) {
		this.target = target;
		this.coroutine = owner.StartCoroutine(Run());
	}
	
	private IEnumerator Run() {
		// Each yielded value is stored before it is passed back to Unity, so result is current
		// while the coroutine is waiting.
		while (target.MoveNext()) {
			result = target.Current;
			
			yield return result;
		}
	}
}

public class NextFixtureInfo
{
    public int? leaguedataid;
	public DateTime date;
	public Fixture fixture;
}

[Serializable]
public class FacebookInviteData
{
	public Dictionary<string,object> fromString;
	public Dictionary<string,object> toString;
	
	public string fromFacebookID;
	public string toFacebookID;
	public string fromFacebookName;
	public string objectID;
	
	public int numOfFacebookInvites;
	public int acceptedInvite;
}

[Serializable]
public class FacebookAcceptedInvites
{
	public int acceptedInvite;
	public int userID;
	
	public string requestID;
	
	public List<string> facebookID;
	public int numOfAcceptedInvites;
}

public class Generator : MonoBehaviour
{
	public static int RollThroughRespawns(int playerid, DateTime thedate, short age, short nationality, int respawnindex)
	{
		int oldseed = Game.instance.Random.GetSeed();
		// The seed mixes the current seed with the player ID, age and nationality, then scales by
		// 1234 and keeps it below 32768, so the same inputs under the same seed give the same
		// draws. For example, seed 100, player 5, age 20 and nationality 3 give (128 * 1234) %
		// 32768 = 26176.
		Game.instance.Random.SetSeed((oldseed + playerid + (int)age + (int)nationality) * 1234 % 32768);

		if (PlayerData.PlayerExists(playerid) && age > 0 && nationality > 0)
		{
			DateTime dob = GetPlayerDOB(thedate, age);
			
			short club_countrydataid = nationality;
			
			byte playerPotential = PlayerData.GetPotential(playerid);
			byte playerRating = 60;
			
			if (playerPotential >= 85)	{
				playerRating = 75;
			} else if (playerPotential >= 75) {
				playerRating = 70;
			} else if (playerPotential >= 70) {
				playerRating = 65;
			}
			
			Game.instance.g_PlayerData[respawnindex].CountryDataID = club_countrydataid;
			Game.instance.g_PlayerData[respawnindex].Rating = playerRating;
			Game.instance.g_PlayerData[respawnindex].DateOfBirth = dob;
			Game.instance.g_PlayerData[respawnindex].SpecialChars = false;
			Game.instance.g_PlayerData[respawnindex].Potential = playerPotential;
			Game.instance.g_PlayerData[respawnindex].InDecline = false;
			Game.instance.g_PlayerData[respawnindex].Status = 2;
		}
		// Restore the caller's seed so this local reseed does not change the random sequence the
		// rest of the game sees. The restore runs even when the guard above fails.
		Game.instance.Random.SetSeed(oldseed);
        return respawnindex;
	}
	
	public static void VIPRespawn()
	{
	}

	public static int RespawnPlayer(int playerid, DateTime thedate, int age, int nationality, int respawnindex = -1)
	{
		int oldseed = Game.instance.Random.GetSeed();
		// Same seeding as RollThroughRespawns: (seed + player + age + nationality) * 1234 % 32768.
		// The old seed is put back before returning.
		Game.instance.Random.SetSeed((oldseed + playerid + age + nationality) * 1234 % 32768);
		
		int g_PlayerData_NextPlayerIDDB = 0;
		
		if (PlayerData.PlayerExists(playerid) && age > 0 && nationality > 0)
		{
			DateTime dob = GetPlayerDOB(thedate, age);

			int club_countrydataid = nationality;

			int playerPotential = PlayerData.GetPotential(playerid);
			int playerRating = 60;
			
			if (playerPotential >= 85)	{
				playerRating = 75;
			} else if (playerPotential >= 75) {
				playerRating = 70;
			} else if (playerPotential >= 70) {
				playerRating = 65;
			}
			
			// A respawn index of -1 means take the next free ID and advance the counter. Any other
			// value overwrites that slot in place.
			if (respawnindex != -1) 
			{
				g_PlayerData_NextPlayerIDDB = respawnindex;
			}
			else 
			{
				g_PlayerData_NextPlayerIDDB = Game.instance.g_PlayerData_NextPlayerID;
				Game.instance.g_PlayerData_NextPlayerID++;
			}
			
			// The name pack does not name him: he is named once, from the players of his country.
			string[] name = GetPlayerName(g_PlayerData_NextPlayerIDDB, dob, club_countrydataid).Split(',');
			Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB] = new PlayerData(new string[]{
				string.Empty,
				name[0],
				name[1],
				PlayerData.GetPosition(playerid).ToString(),
				PlayerData.GetPreferredPosition(playerid).ToString(),
				club_countrydataid.ToString(),
				playerRating.ToString(),
				dob.GetEpochSeconds().ToString(),
				PlayerData.GetFoot(playerid).ToString(),
				string.Empty,
				PlayerData.GetHeight(playerid).ToString(),
				PlayerData.GetWeight(playerid).ToString(),
				PlayerData.GetPotential(playerid).ToString(),
				string.Empty,
				PlayerData.GetDescription(playerid).ToString(),
				string.Empty,
				g_PlayerData_NextPlayerIDDB.ToString(),
				PlayerData.GetHairColour(playerid).ToString(),
				PlayerData.GetHairStyle(playerid).ToString(),
				PlayerData.GetSkinColour(playerid).ToString(),
				PlayerData.GetFacialHair(playerid).ToString()});
			
			if (PlayerData.GetAttributesRank(playerid) != null && PlayerData.GetAttributesRank(playerid) != string.Empty)
			{
				Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB].SetAttributeData(new string[]{string.Empty, PlayerData.GetAttributesRankVotes(playerid).ToString(), PlayerData.GetAttributesRank(playerid).ToString()});
				
			}
			
			Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB].GeneratedPotential = Player.GetPotential(playerid);
			Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB].CacheRating = (byte)playerRating;
			Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB].Status = 2;
			Game.instance.g_PlayerData[g_PlayerData_NextPlayerIDDB].RespawnDate = thedate;

			Game.instance.g_PlayerData[playerid].IsRespawned = true;
		}

		Game.instance.Random.SetSeed(oldseed);
		// Returns 0 when the player does not exist or age or nationality is not positive, because
		// no slot was assigned.
		return g_PlayerData_NextPlayerIDDB;
	}
	
	public static DateTime GetPlayerDOB(DateTime playerdob, int age)
	{	
		// The date of birth is the given date moved back by age years, then back by a random
		// number of days so birthdays spread across the year. Leap years allow one more day of
		// offset.
		DateTime dob = playerdob.AddYears(-age);
        DateTime dobResult;
        if (DateTime.IsLeapYear(dob.Year))
        {
            dobResult = dob.AddDays(-Game.instance.Random.GetRand(365));
        }
        else
        {
            dobResult = dob.AddDays(-Game.instance.Random.GetRand(364));
        }
        return dobResult;
	}

	public static string GetPlayerName(int playerid, DateTime dob, int countrydataid)
	{
		string name = string.Empty;
		int oldseed = Game.instance.Random.GetSeed();
		// The name seed depends only on the player ID and date of birth, so the same player always
		// gets the same name. The caller's seed is restored at the end.
		Game.instance.Random.SetSeed((playerid + dob.GetEpochSeconds())* 1234 % 32768);
		
		Dictionary<int, PlayerData> proref_PlayerData = Game.instance.g_PlayerData;
		int num_player_respawnprofile = Game.instance.g_player_respawnprofile.firstRespawnPlayerId;
		// Names are sampled only from IDs below firstRespawnPlayerId, so earlier generated players
		// are never used as a name source. A zero count here would make the modulo throw.
		int randomindex = (int)(Game.instance.Random.GetRand() % num_player_respawnprofile);
        bool atLeastOnePlayerSampled = false;

		// get forename
		for (int i=0; i<num_player_respawnprofile; i++)
		{
			if ( randomindex > 0 && PlayerData.PlayerExists(randomindex) && 
			     proref_PlayerData[randomindex].CountryDataID == countrydataid && proref_PlayerData[randomindex].SpecialChars == false &&
			     proref_PlayerData[randomindex].Forename != string.Empty)
			{
				name += proref_PlayerData[randomindex].Forename + ","; 
                atLeastOnePlayerSampled = true;
				break;
			}
			else
			{
				randomindex = (randomindex+1) % num_player_respawnprofile;
			}
		}

        // fall back to a default forename if no player matched
        if (!atLeastOnePlayerSampled)
        {
            name += "John,";
        }

        // reset flag for surname
        atLeastOnePlayerSampled = false;
		randomindex = (int)(Game.instance.Random.GetRand() % num_player_respawnprofile);
		
		for (int i=0; i<num_player_respawnprofile; i++)
		{
			if ( randomindex > 0 && PlayerData.PlayerExists(randomindex) && 
			    proref_PlayerData[randomindex].CountryDataID == countrydataid && proref_PlayerData[randomindex].SpecialChars == false &&
			    proref_PlayerData[randomindex].Surname != string.Empty)
			{
				name += proref_PlayerData[randomindex].Surname + ","; 
				atLeastOnePlayerSampled = true;
				break;
			}
			else
			{
				randomindex = (randomindex+1) % num_player_respawnprofile;
			}
		}
		
		// fall back to a default surname if no player matched
		if (!atLeastOnePlayerSampled)
		{
			name += "Smith,";
		}

		// The result is "forename,surname,0". Callers split on commas, so the order of the parts
		// must stay as it is.
		name += "0";

		Game.instance.Random.SetSeed(oldseed);
		return name;
	}
}

}
