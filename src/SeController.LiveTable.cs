/*
 * Builds and refreshes the match-screen overlay panels for live scores: a latest-events list, an
 * all-games scoreboard, a live league table, and home and away lists of goal and card rows. Each
 * panel clones a template child ("DetailsHelper" or "Scorer1"), fills its Text and Image children
 * by path, and activates the copy. Rows are named so that later updates can find them again:
 * all-games rows by home club ID, table rows by club name, and event rows by a state word plus the
 * player index. Data comes from the shared lists seLiveScores (read at liveScoresCounter),
 * seAllGames and seLiveTable. The update methods re-sort seLiveTable and write currentPosition
 * back into its entries, so the draw methods must create rows before UpDateAllCurrentGamesPlayed,
 * UpdateLivetable or UpdateMatchEvents look them up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = System.Random;
using Stopwatch = System.Diagnostics.Stopwatch;
using TimeSpan = System.TimeSpan;
using System.Linq;
using UnityEngine.Networking;


// Put simulation into Unity UI

namespace cyberio
{
	public partial class SeController : MonoBehaviour
	{
		//Functions

		//This will draw the live goal and cards events
		void DrawLiveGoalEvent(int minute)
		{
			// When the live-scores flag is off the method returns before touching the scene, so no
			// row is created.
			if (!Constants.LIVE_SCORES_ENABLED)
			{
				return;
			}

			// The panel is found by walking down from the "OverlayCanvasMatch" root;
			// Transform.Find with a plain name searches direct children only, so every level must
			// exist or reading .gameObject throws a NullReferenceException.
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject ScoresContainer = statsPanel.transform.Find("LatestScores").gameObject;
			GameObject ScoresPanel = ScoresContainer.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;

			//setup the text variables
			bool bWasFixtureOfInterest = false, bIsFixtureOfInterest = false;

			GameObject DetailsRowCopy, Obj, parent;

			// The hidden template row is cloned once per call, so event rows build up in the
			// scroll panel in call order while the template itself stays untouched here.
			DetailsRowCopy = Instantiate(DetailsRow, DetailsRow.transform.parent, false);
			RectTransform rt = DetailsRowCopy.GetComponent<RectTransform>();


			DetailsRowCopy.transform.SetParent(ScoresPanel.transform);
			// The local position is taken from this controller's world x and y, with z forced to
			// 0.
			rt.localPosition = new Vector3(transform.position.x, transform.position.y, 0);
			DetailsRowCopy.transform.localScale = DetailsRow.transform.localScale;


			// Every field is read from seLiveScores at liveScoresCounter, so the caller must point
			// that index at a valid entry before calling.
			Obj = DetailsRowCopy.transform.Find("HomeTeamName").gameObject;
			Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeClubName;

			Obj = DetailsRowCopy.transform.Find("AwayTeamName").gameObject;
			Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayClubName;

			Obj = DetailsRowCopy.transform.Find("HomeScore").gameObject;
			Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeScore.ToString();

			Obj = DetailsRowCopy.transform.Find("AwayScore").gameObject;
			Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayScore.ToString();

			// A goal is placed under the home or away team according to HomeEvent, and the row
			// name gets a "goalscorer " prefix.
			if (seLiveScores[liveScoresCounter].goalEvent == true)
			{
				DetailsRowCopy.name = "goalscorer " + seLiveScores[liveScoresCounter].playerName;
				if (seLiveScores[liveScoresCounter].HomeEvent == true)
				{
					Obj = DetailsRowCopy.transform.Find("HomeTeamName/GoalScorerNameHome").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
					Obj = DetailsRowCopy.transform.Find("HomeTeamName/GoalTime").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
					// Type 4 shows the translated "player-own-goals" text in brackets and type 1
					// shows the translated "p" text; any other type leaves the GoalType child as
					// the template had it.
					if (seLiveScores[liveScoresCounter].type == 4)
					{
						Obj = DetailsRowCopy.transform.Find("HomeTeamName/GoalScorerNameHome/GoalType").gameObject;
						Obj.GetComponent<Text>().text = "(" + Translation.GetText("player-own-goals") + ")";
					}
					else if (seLiveScores[liveScoresCounter].type == 1)
					{
						Obj = DetailsRowCopy.transform.Find("HomeTeamName/GoalScorerNameHome/GoalType").gameObject;
						Obj.GetComponent<Text>().text = "(" + Translation.GetText("p") + ")";
					}
				}
				else
				{
					Obj = DetailsRowCopy.transform.Find("AwayTeamName/GoalScorerNameAway").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
					Obj = DetailsRowCopy.transform.Find("AwayTeamName/GoalTime").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
					if (seLiveScores[liveScoresCounter].type == 4)
					{
						Obj = DetailsRowCopy.transform.Find("AwayTeamName/GoalScorerNameAway/GoalType").gameObject;
						Obj.GetComponent<Text>().text = "(" + Translation.GetText("player-own-goals") + ")";
					}
					else if (seLiveScores[liveScoresCounter].type == 1)
					{
						Obj = DetailsRowCopy.transform.Find("AwayTeamName/GoalScorerNameAway/GoalType").gameObject;
						Obj.GetComponent<Text>().text = "(" + Translation.GetText("p") + ")";
					}
				}
				Obj = DetailsRowCopy.transform.Find("Image").gameObject;
				Obj.GetComponent<Image>().sprite = goalIcon;
			}
			else if (seLiveScores[liveScoresCounter].goalEvent == false)
			{
				// Every non-goal event is drawn as a card row with the redCard sprite; this method
				// has no yellow-card branch.
				DetailsRowCopy.name = "Carded Player " + seLiveScores[liveScoresCounter].playerName;

				if (seLiveScores[liveScoresCounter].HomeEvent == true)
				{
					Obj = DetailsRowCopy.transform.Find("HomeTeamName/RedCardNameHome").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
					Obj = DetailsRowCopy.transform.Find("HomeTeamName/GoalTime").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
				}
				else
				{
					Obj = DetailsRowCopy.transform.Find("AwayTeamName/RedCardNameAway").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].playerName;
					Obj = DetailsRowCopy.transform.Find("AwayTeamName/GoalTime").gameObject;
					Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].eventTime.ToString();
				}
				Obj = DetailsRowCopy.transform.Find("Image").gameObject;
				Obj.GetComponent<Image>().sprite = redCard;
			}

			Obj = DetailsRowCopy.transform.Find("Versus").gameObject;
			Obj.GetComponent<Text>().text = Translation.GetText("Versus");

			// The clone is activated only after all its fields are set; it copies the template's
			// active state, so without this step it may stay hidden.
			DetailsRowCopy.SetActive(true);
	}

		//This funciton while draw an additional UI on the city show all the games that are on going today
		void DrawAllCurrentGamesPlayed()
		{
			if (!Constants.LIVE_SCORES_ENABLED)
			{
				return;
			}


			// This uses the same path walk as above, but under "AllGames".
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject ScoresContainer = statsPanel.transform.Find("AllGames").gameObject;
			GameObject ScoresPanel = ScoresContainer.transform.Find("GamesContainer/ScrollView/GamesPanel").gameObject;
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;



			// One row is drawn per fixture in seAllGames, with both scores starting at "0"; among
			// the methods here, only UpDateAllCurrentGamesPlayed changes those scores later.
			for (int i = 0; i < seAllGames.Count; i++)
			{
				GameObject DetailsRowCopy, Obj, parent;

				DetailsRowCopy = Instantiate(DetailsRow, DetailsRow.transform.parent, false);
				RectTransform rt = DetailsRowCopy.GetComponent<RectTransform>();

				DetailsRowCopy.transform.SetParent(ScoresPanel.transform);
				rt.localPosition = new Vector3(transform.position.x, transform.position.y, 0);
				DetailsRowCopy.transform.localScale = DetailsRow.transform.localScale;
				int HomeID = seAllGames[i].homeClubID;
				int AwayID = seAllGames[i].awayClubID;
				// The row is named by the home club ID alone, and UpDateAllCurrentGamesPlayed
				// finds rows by that name, so each home club should appear in at most one fixture.
				DetailsRowCopy.name = HomeID.ToString();

				Obj = DetailsRowCopy.transform.Find("HomeName").gameObject;
				Obj.GetComponent<Text>().text = seAllGames[i].homeClubName;

				Obj = DetailsRowCopy.transform.Find("AwayName").gameObject;
				Obj.GetComponent<Text>().text = seAllGames[i].awayClubName;


				Obj = DetailsRowCopy.transform.Find("HomeScore").gameObject;
				Obj.GetComponent<Text>().text = "0";

				Obj = DetailsRowCopy.transform.Find("AwayScore").gameObject;
				Obj.GetComponent<Text>().text = "0";


				Obj = DetailsRowCopy.transform.Find("Versus").gameObject;
				Obj.GetComponent<Text>().text = Translation.GetText("Versus");
				
				DetailsRowCopy.SetActive(true);
			}
		}


		/// <summary>
		/// Builds the live league table from seLiveTable, one row per entry in list order, with the
		/// shown position set to i + 1, so entry 0 displays as 1.
		/// </summary>
		void DrawLeagueTablesTesting(bool continentalCup)
		{
			if (!Constants.LIVE_SCORES_ENABLED)
			{
				return;
			}

			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject Container = statsPanel.transform.Find("Table").gameObject;
			GameObject ScoresPanel = Container.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject;
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;
			// managedClubID is passed to drawLeagueRow as the club whose row gets highlighted.
			short managedClubId = managedClubID;

			int ManagedClubPos = (Club.GetLeaguePosition(managedClubId) - 1);
			int leagueSeasonId = Club.GetLeagueDataId(managedClubId);
			int division = Club.GetDivision(managedClubId);
			League league = Helpers.GetLeagueFromSeason(leagueSeasonId);

			for (int i = 0; i < seLiveTable.Count; i++)
			{
				GameObject DetailsRowCopy, Obj, parent;

				DetailsRowCopy = Instantiate(DetailsRow, DetailsRow.transform.parent, false);
				RectTransform rt = DetailsRowCopy.GetComponent<RectTransform>();

				DetailsRowCopy.transform.SetParent(ScoresPanel.transform);
				rt.localPosition = new Vector3(transform.position.x, transform.position.y, 0);
				// For continental cups the panel's top padding is set to 0 while left, right and
				// bottom keep their values; it is reassigned on each loop pass with the same
				// result.
				if (continentalCup)
				{
					VerticalLayoutGroup LayoutGroup = ScoresPanel.GetComponent<VerticalLayoutGroup>();
					LayoutGroup.padding = new RectOffset(LayoutGroup.padding.left, LayoutGroup.padding.right, 0, LayoutGroup.padding.bottom);
				}
				DetailsRowCopy.transform.localScale = DetailsRow.transform.localScale;

				int iClubPos = i + 1;
				short ClubID = seLiveTable[i].clubID;
				string name = Club.GetName(ClubID);
				// Each row is named after its club, and UpdateLivetable later finds rows by
				// seLiveTable clubName, so the two names must match exactly.
				DetailsRowCopy.name = name;

				drawLeagueRow(DetailsRowCopy, managedClubId, i, iClubPos);
			}
		}

		/// <summary>
		/// Fills one table row. ClubID is the club to highlight, not this row's club; the row's own
		/// data comes from seLiveTable[index].
		/// </summary>
		void drawLeagueRow(GameObject currRow, short ClubID, int index, int pos)
		{
			if (!Constants.LIVE_SCORES_ENABLED)
			{
				return;
			}

			GameObject Obj = currRow.transform.Find("GoalDiff").gameObject;
			// Goal difference shows StartingGD at first; UpdateLivetable later overwrites this
			// cell with currentGoalDifference for the clubs whose match changes.
			Obj.GetComponent<Text>().text = seLiveTable[index].StartingGD.ToString();

			Obj = currRow.transform.Find("Points").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[index].currentPoints).ToString();

			Obj = currRow.transform.Find("Pos").gameObject;
			Obj.GetComponent<Text>().text = (pos).ToString();

			Obj = currRow.transform.Find("Played").gameObject;
			Obj.GetComponent<Text>().text = seLiveTable[index].played.ToString();

			Obj = currRow.transform.Find("ClubName").gameObject;
			Obj.GetComponent<Text>().text = seLiveTable[index].clubName;

			string filename = Game.instance.g_ClubData[seLiveTable[index].clubID].LogoFilename;

			// The logo is loaded by a coroutine started on Game.instance, so the row appears
			// before its image and the Image component is filled once loading finishes.
			Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(filename), filename, currRow.transform.Find("ClubImage/Image").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://clubimages.example/images/logos/clubs/"));

			// The highlight is matched by name, comparing this row's clubName with the name of the
			// highlighted club, and it is switched off on every other row.
			if (seLiveTable[index].clubName == Club.GetName(ClubID))
			{
				Obj = currRow.transform.Find("TeamHighlight").gameObject;
				Obj.SetActive(true);
			}
			else
			{
				Obj = currRow.transform.Find("TeamHighlight").gameObject;
				Obj.SetActive(false);
			}

			// firstDraw is false here, so currentPosition is compared with StartPosition directly,
			// with no added one.
			DrawleaguePositionChange(currRow, index, false);



			currRow.SetActive(true);
		}

		//this function keeps track of the time and updates the UI accordingly
		void UpDateAllCurrentGamesPlayed(int minute, float time)
		{
			// Refreshes, in the all-games panel, the score of the fixture that the current live
			// event at seLiveScores[liveScoresCounter] belongs to.
			if (!Constants.LIVE_SCORES_ENABLED)
			{
				return;
			}

			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject Statspanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject ScoresContainer = Statspanel.transform.Find("AllGames").gameObject;
			GameObject ScoresPanel = ScoresContainer.transform.Find("GamesContainer/ScrollView/GamesPanel").gameObject;
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;

			cMatch match = sm.match;

			// 60 serves both as the second-half offset in minutes and, squared, as the 3600
			// threshold that time is compared against to tell the halves apart.
			int TimeChange = 60;

			// Only the inner pass with j equal to liveScoresCounter does any work, so the same row
			// is written once per outer pass with the same values; break leaves only the inner
			// loop.
			for (int i = 0; i < seAllGames.Count; i++)
			{
				for (int j = 0; j < seLiveScores.Count; j++)
				{
					if (j == liveScoresCounter)
					{
						// Example: an event at minute 75 matches the second branch when minute is
						// 15 and time is above 3600, and an event at 20 matches the first branch
						// when minute is 20 and time is below 3600. A time of exactly 3600 matches
						// neither branch.
						if ((minute == seLiveScores[liveScoresCounter].eventTime && time < TimeChange * TimeChange) || //First Half
							(seLiveScores[liveScoresCounter].eventTime == TimeChange + minute && time > TimeChange * TimeChange))	//Second Half
						{
							GameObject DetailsRowCopy;
							// The row is looked up by the home-club-ID name given in
							// DrawAllCurrentGamesPlayed; if no such row exists, reading
							// .gameObject throws.
							DetailsRowCopy = ScoresPanel.transform.Find(seLiveScores[liveScoresCounter].homeClubID.ToString()).gameObject;
							int HomeID = seLiveScores[liveScoresCounter].homeClubID;
							int AwayID = seLiveScores[liveScoresCounter].awayClubID;

							GameObject Obj;
							Obj = DetailsRowCopy.transform.Find("HomeScore").gameObject;
							Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].homeScore.ToString();
							Obj = DetailsRowCopy.transform.Find("AwayScore").gameObject;
							Obj.GetComponent<Text>().text = seLiveScores[liveScoresCounter].awayScore.ToString();

							break;
						}
					}
				}

			}
	}


		//this function keeps track of the time and updates the UI accordingly
		void UpdateLivetable(short[] ClubID, int livesScoresIndex, bool continentalCup)
		{
			// Continental version: it redraws points and goal difference for the two clubs of a
			// match, re-sorts seLiveTable by points and then goal difference, reorders the row
			// objects to match, and rewrites positions and arrows.
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject ScoresContainer = statsPanel.transform.Find("Table").gameObject;
			GameObject ScoresPanel = ScoresContainer.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject; //connect this to the table UI
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;

			int[] IndexClub = new int[2];

			// With a live-score index, both clubs are found by comparing names from ClubID[0] and
			// ClubID[1]; otherwise they are found by the home and away names of the engine's
			// current match. A club that matches no entry leaves its index at 0.
			if (livesScoresIndex != -1)
			{
				for (int i = 0; i < seLiveTable.Count; i++)
				{
					if (seLiveTable[i].clubName == Club.GetName(ClubID[0]))
					{
						IndexClub[0] = i;
					}

					if (seLiveTable[i].clubName == Club.GetName(ClubID[1]))
					{
						IndexClub[1] = i;
					}
				}


				// When neither name matched, both indices stay 0 and the method returns without
				// redrawing; the -1 branch has no such early exit.
				if(IndexClub[0] == 0 && IndexClub[1] == 0)
				{
					return;
				}
			}
			else
			{
				cMatch match = sm.match;
				for (int i = 0; i < seLiveTable.Count; i++)
				{
					if (seLiveTable[i].clubName == match.fixtureInfo.home.name)
					{
						IndexClub[0] = i;
					}

					if (seLiveTable[i].clubName == match.fixtureInfo.away.name)
					{
						IndexClub[1] = i;
					}
				}
			}


			GameObject ClubRows, Test;
			ClubRows = ScoresPanel.transform.Find(seLiveTable[IndexClub[0]].clubName).gameObject;
			Test = ScoresPanel.transform.Find(seLiveTable[IndexClub[1]].clubName).gameObject;

			GameObject Obj;

			Obj = ClubRows.transform.Find("Points").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[0]].currentPoints).ToString();

			Obj = ClubRows.transform.Find("GoalDiff").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[0]].currentGoalDifference).ToString();

			Obj = Test.transform.Find("Points").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[1]].currentPoints).ToString();

			Obj = Test.transform.Find("GoalDiff").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[1]].currentGoalDifference).ToString();





			// Entries are reference objects, since their fields are assigned through the list
			// indexer below, so these two variables still point to the same clubs after the sort
			// replaces the list.
			var homeEntry = seLiveTable[IndexClub[0]];
			var awayEntry = seLiveTable[IndexClub[1]];

			//so now we need to order the list
			seLiveTable = seLiveTable.OrderByDescending(value => value.currentPoints).ThenByDescending(value => value.currentGoalDifference).ToList();

			bool clubNotPresent = false;

			// LINQ ordering is stable, so clubs level on points and goal difference keep their
			// previous relative order. SetSiblingIndex(i) then moves each row so the panel's child
			// order matches the list, pushing the template behind them.
			for (int i = 0; i < seLiveTable.Count; i++)
			{
				ClubRows = ScoresPanel.transform.Find(seLiveTable[i].clubName).gameObject;
				ClubRows.transform.SetSiblingIndex(i);
			}



			int numClubs = 0;
			// The number of rows to renumber comes from the first group of the next fixture's
			// continental competition, not from seLiveTable.Count, so the list must hold at least
			// that many entries.
			ContinentalComp comp = Game.instance.g_continentalCompetitions[Game.instance.g_matchday_nextfix.competitionid];
			numClubs = comp.groups[0].numclubs;
			int listpos = 1;
			for (int i = 0; i < numClubs; i++)
			{
				ClubRows = ScoresPanel.transform.Find(seLiveTable[i].clubName).gameObject;
				Obj = ClubRows.transform.Find("Pos").gameObject;
				Obj.GetComponent<Text>().text = (listpos).ToString();

				// currentPosition is stored zero-based; with firstDraw true,
				// DrawleaguePositionChange adds one before comparing it with StartPosition.
				seLiveTable[i].currentPosition = i;
				DrawleaguePositionChange(ClubRows, i, true);
				listpos++;
			}

			// These flags are cleared on the entries found before the sort.
			homeEntry.redraw = false;
			awayEntry.redraw = false;
		}

		//this function keeps track of the time and updates the UI accordingly
		void UpdateLivetable(short[] ClubID, int livesScoresIndex)
		{
			// League version: it follows the same flow as the continental one, adding a check on
			// club IDs, a club-name tiebreak in the sort, and a row count taken from the league.
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			GameObject OverviewMode = OverlayCanvasMatch.transform.Find("OverviewMode").gameObject;
			GameObject statsPanel = OverviewMode.transform.Find("statsPanel").gameObject;
			GameObject ScoresContainer = statsPanel.transform.Find("Table").gameObject;
			GameObject ScoresPanel = ScoresContainer.transform.Find("ScoresContainer/ScrollView/ScoresPanel").gameObject; //connect this to the table UI
			GameObject DetailsRow = ScoresPanel.transform.Find("DetailsHelper").gameObject;


			//find the index in the list for both the clubs that need updating.
			//if the index in the list does not equal the clubs id then loop through to find the index for the next match

			//the indexclub holds the list postion
			int[] IndexClub = new int[2];

			if (livesScoresIndex != -1)		//The user is currently watching a match
			{
				for (int i = 0; i < seLiveTable.Count; i++)
				{
					if (seLiveTable[i].clubName == Club.GetName(ClubID[0]))
					{
						IndexClub[0] = i;
					}

					if (seLiveTable[i].clubName == Club.GetName(ClubID[1]))
					{
						IndexClub[1] = i;
					}
				}


				// If the entry found by name does not carry the live event's home club ID, the
				// table is searched by ID instead, and the index is taken from that entry's
				// currentPosition as stored at the last re-sort.
				if (seLiveTable[IndexClub[0]].clubID != seLiveScores[livesScoresIndex].homeClubID)
				{
					//loop through the new table
					for (int i = 0; i < seLiveTable.Count; i++)
					{
						if (seLiveTable[i].clubID == seLiveScores[livesScoresIndex].homeClubID)
						{
							IndexClub[0] = seLiveTable[i].currentPosition;
						}
					}
				}

				// The same ID fallback applies to the away club.
				if (seLiveTable[IndexClub[1]].clubID != seLiveScores[livesScoresIndex].awayClubID)
				{
					//loop through the new table
					for (int i = 0; i < seLiveTable.Count; i++)
					{
						if (seLiveTable[i].clubID == seLiveScores[livesScoresIndex].awayClubID)
						{
							IndexClub[1] = seLiveTable[i].currentPosition;
						}
					}
				}
			}
			else							//The user is not currently watching a match so we need to get the index from the match engine
			{
				cMatch match = sm.match;
				for (int i = 0; i < seLiveTable.Count; i++)
				{
					if (seLiveTable[i].clubName == match.fixtureInfo.home.name)
					{
						IndexClub[0] = i;
					}

					if (seLiveTable[i].clubName == match.fixtureInfo.away.name)
					{
						IndexClub[1] = i;
					}
				}
			}



			//then update the contents of that table with the correct information
			GameObject ClubRows, Test;
			ClubRows = ScoresPanel.transform.Find(seLiveTable[IndexClub[0]].clubName).gameObject;
			Test = ScoresPanel.transform.Find(seLiveTable[IndexClub[1]].clubName).gameObject;

			GameObject Obj;

			Obj = ClubRows.transform.Find("Points").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[0]].currentPoints).ToString();

			Obj = ClubRows.transform.Find("GoalDiff").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[0]].currentGoalDifference).ToString();

			Obj = Test.transform.Find("Points").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[1]].currentPoints).ToString();

			Obj = Test.transform.Find("GoalDiff").gameObject;
			Obj.GetComponent<Text>().text = (seLiveTable[IndexClub[1]].currentGoalDifference).ToString();
		



			var homeEntry = seLiveTable[IndexClub[0]];
			var awayEntry = seLiveTable[IndexClub[1]];

			//so now we need to order the list
			seLiveTable = seLiveTable.OrderByDescending(value => value.currentPoints).ThenByDescending(value => value.currentGoalDifference).ThenByDescending(value => value.clubName).ToList();



			// Ties on points and goal difference fall to clubName in descending order, so "B" sits
			// above "A"; the rows are then moved to match the list order.
			for (int i = 0; i < seLiveTable.Count; i++)
			{
				ClubRows = ScoresPanel.transform.Find(seLiveTable[i].clubName).gameObject;
				ClubRows.transform.SetSiblingIndex(i);
			}





			// The league and its club count come from the first entry's leagueID, so the whole
			// list is treated as one league holding at least NumClubs entries.
			League league = Helpers.GetLeagueFromSeason(seLiveTable[0].leagueID);
			int numClubs = league.NumClubs;
			int listpos = 1;
			for (int i = 0; i < numClubs; i++)
			{
				ClubRows = ScoresPanel.transform.Find(seLiveTable[i].clubName).gameObject;
				Obj = ClubRows.transform.Find("Pos").gameObject;
				Obj.GetComponent<Text>().text = (listpos).ToString();

				seLiveTable[i].currentPosition = i;
				DrawleaguePositionChange(ClubRows, i, true);
				listpos++;
			}

			// Clearing redraw on the captured entries reaches the same objects that now sit at new
			// places in the sorted list.
			homeEntry.redraw = false;
			awayEntry.redraw = false;
		}

		/// <summary>
		/// Sets a row's arrow by comparing the club's adjusted currentPosition with StartPosition.
		/// Example: with firstDraw true, currentPosition 4 becomes 5, and against a StartPosition
		/// of 3 gives "morale_05_very_poor"; currentPosition 2 becomes 3, which is equal, giving
		/// "morale_03_ok".
		/// </summary>
		void DrawleaguePositionChange(GameObject currRow, int index, bool firstDraw) 
		{
			int firstDrawAdjust = 0;
			if (firstDraw)
			{
				firstDrawAdjust = 1;
			}
			if(seLiveTable[index].currentPosition + firstDrawAdjust > seLiveTable[index].StartPosition)
			{
				// The sprites are loaded by name from a Resources folder on each call.
				currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_05_very_poor");
			}
			else if(seLiveTable[index].currentPosition + firstDrawAdjust < seLiveTable[index].StartPosition)
			{
				currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_01_very_good");
			}
			else
			{
				currRow.transform.Find("ArrowImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("morale_03_ok");
			}

		}

		/// <summary>
		/// Adds a row to the home or away scorer list for a card or goal event, naming it with the
		/// state word plus playerIx so that UpdateMatchEvents can find it later.
		/// </summary>
		void CreateMatchEventUI(string team, int playerIx, int state, int goalType = 0)
		{
			#region Local Variables
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			// statsPanel here is the class field, not a local, so this call replaces whatever
			// panel the field held before.
			statsPanel = OverlayCanvasMatch.transform.Find("OverviewMode/Goalscorers").gameObject;

			// Scorer1 under each list is the template that every new event row is cloned from.
			GameObject cardContainerHome = statsPanel.transform.Find("ScrollViewHome/HomeScorers/Scorer1").gameObject;
			GameObject cardContainerAway = statsPanel.transform.Find("ScrollViewAway/AwayScorers/Scorer1").gameObject;
			GameObject cardContainerUsed;
			#endregion
			// The shown minute is hours * 60 + minutes + 1 of the converted match time; for
			// example, 45 min 30 s gives 46, and 61 min gives 60 + 2 = 62. time is a member of
			// this class.
			TimeSpan t = TimeSpan.FromSeconds(sm.match.simTimeToMatchTime(time));
			string ms = (t.Hours * 60 + (t.Minutes + 1)).ToString();
			// Any team string other than "home" goes to the away list.
			if (team == "home")
			{
				cardContainerUsed = Instantiate(cardContainerHome, cardContainerHome.transform.parent, false);
				cardContainerUsed.transform.localScale = cardContainerHome.transform.localScale;
				// playerIx indexes the team's players in the engine's fixture info, and the minute
				// is appended after the player's short name.
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text = Player.GetShortName(sm.match.fixtureInfo.home.players[playerIx].id);
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += " " + ms;
			}
			else
			{
				cardContainerUsed = Instantiate(cardContainerAway, cardContainerAway.transform.parent, false);
				cardContainerUsed.transform.localScale = cardContainerAway.transform.localScale;
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text = Player.GetShortName(sm.match.fixtureInfo.away.players[playerIx].id);
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += " " + ms;
			}

			switch (state)
			{
				// The states are a yellow card, a red card and a goal. Any other state
				// still shows the row, but with no name prefix or icon set.
				case engineStates.YELLOW_CARD:
					cardContainerUsed.transform.name = "yellow" + playerIx;
					cardContainerUsed.transform.Find("Image").GetComponent<Image>().sprite = yellowCard;
					break;
				case engineStates.RED_CARD:
					cardContainerUsed.transform.name = "red" + playerIx;
					cardContainerUsed.transform.Find("Image").GetComponent<Image>().sprite = redCard;
					break;
				case engineStates.GOAL:
					// goalType 300 appends "(OG)" and 2 appends "(pen)", with no leading space;
					// any other value adds no tag.
					if (goalType == 300)
					{
						cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += "(OG)";
					}
					else if (goalType == 2)
					{
						//penalty
						cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += "(pen)";
					}
					cardContainerUsed.transform.name = "goal" + playerIx;
					cardContainerUsed.transform.Find("Image").GetComponent<Image>().sprite = goalIcon;
					break;
			}
			cardContainerUsed.SetActive(true);
		}

		/// <summary>
		/// Appends a further minute to an existing event row, so "Name 23" becomes "Name 23, 67".
		/// state must be "yellow", "red" or "goal" to match a name set by CreateMatchEventUI, and
		/// that row must exist or the lookup throws.
		/// </summary>
		void UpdateMatchEvents(string team, int playerIx, string state, int goalType = 0)
		{
			#region Local Variables
			GameObject OverlayCanvasMatch = GameObject.Find("OverlayCanvasMatch");
			statsPanel = OverlayCanvasMatch.transform.Find("OverviewMode/Goalscorers").gameObject;

			GameObject cardContainerHome = statsPanel.transform.Find("ScrollViewHome/HomeScorers").gameObject;
			GameObject cardContainerAway = statsPanel.transform.Find("ScrollViewAway/AwayScorers").gameObject;
			GameObject cardContainerUsed;
			#endregion
			cardContainerUsed = team == "home" ? cardContainerHome.transform.Find(state + playerIx).gameObject : cardContainerAway.transform.Find(state + playerIx).gameObject;
			TimeSpan t = TimeSpan.FromSeconds(sm.match.simTimeToMatchTime(time));
			string ms = (t.Hours * 60 + (t.Minutes + 1)).ToString();
			cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += ", " + ms;
			// A second yellow swaps the icon to secondYellow, while the row keeps its "yellow"
			// name.
			if (state == "yellow")
			{
				cardContainerUsed.transform.Find("Image").GetComponent<Image>().sprite = secondYellow;
			}
			// Unlike in CreateMatchEventUI, these tags get a leading space, and they are appended
			// whatever state is given.
			if (goalType == 300)
			{
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += " (OG)";
			}
			else if (goalType == 2)
			{
				//penalty
				cardContainerUsed.transform.Find("Player").GetComponent<Text>().text += " (pen)";
			}
		}
	}
}
