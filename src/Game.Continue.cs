/*
 * Advances the game clock one hour per pass inside a Thread Ninja coroutine and runs the club,
 * player, transfer, cup and finance tasks due at each hour, until a task asks for the player's
 * attention, the pass limit is reached or time is locked. Passes share state on the Game instance.
 * nextScreen, cup and competition carry the screen choice out of the loop, while
 * g_matchday_flowpos and SaveNextContinue carry matchday progress and the auto-save request. After
 * the loop, Continue refreshes the bars, saves if asked, changes screen and shows any pending
 * tutorial step or modal. ScheduleMessage fills a date-sorted message queue that
 * sendScheduledMessages drains on each pass, and the other methods are lookups over league,
 * country and fixture data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using CielaSpike;
namespace cyberio
{
	public partial class Game : MonoBehaviour
	{
		/// <summary>
		/// Ninja.JumpToUnity moves the coroutine onto the Unity main thread and Ninja.JumpBack
		/// returns it to a background thread. Calls that touch Unity objects therefore sit after a
		/// JumpToUnity.
		/// </summary>
		public IEnumerator Continue()
		{

			yield return Ninja.JumpToUnity;

			LogConsole("Game::Continue() - Current hour: " + CurrentDate.Hour);

			bool stopLooping = false;
			bool stopLooping2 = false;
			int counter = 0;

			// hourOfDay is a local copy of the clock hour that the switch below dispatches on. It
			// advances with CurrentDate and wraps from 23 back to 0.
			int hourOfDay = CurrentDate.Hour;

			// These are cleared so that a screen choice made during an earlier Continue is not
			// reused.
			nextScreen = -1;
			cup = null;
			competition = null;

			var assocId = ManagedClub[0].AssociationID;
			var seasonStartDate = Association.GetSeasonStartDate(assocId,Association.GetCurrentSeasonID(assocId));
			do
			{
				// The counter is incremented before the test, so 71 passes run in full and the
				// 72nd exits at once. When time is not locked, this caps a single Continue at 71
				// simulated hours.
				if (++counter == 72)
				{
					stopLooping = true;
					break;
				}//PREVENT INFINITE LOOPING


				// While time is locked the date stays put, the matchday is processed whatever the
				// hour, and the loop exits after one pass at the timeLocked check near the end.
				if (!timeLocked)
				{
					//move the date forward

					LogConsole("Game::continue() - adding an hour to current time - was: " + CurrentDate);
					CurrentDate = CurrentDate.AddHours(1);

					AppInterface.UpdateSpinnerDate(CurrentDate);

					LogConsole("Added hour to date, now: " + CurrentDate);

					if (hourOfDay == 23)
					{
						hourOfDay = 0;
					}
					else
					{
						hourOfDay++;
					}
				}

				LogConsole("Game::continue() - current matchday flowpos is : " + Helpers.MATCHDAY_debug_getFlowPosName(g_matchday_flowpos));

				//check if any league we are processing has a match due to be played around now
				bool processMatchDay = false;
				// The hour is cast to byte so it can be looked up in CONST_FIXTURE_HOURS. Matchday
				// work runs only at listed hours, or on every pass while time is locked.
				if (Array.IndexOf(Constants.CONST_FIXTURE_HOURS,(byte)hourOfDay) != -1 || timeLocked)
				{
					//sometime fixtures come through a day late in the future the matchday will be played next game not this game?
					//which is fine as current time always be greater than or equal to matchtime
					processMatchDay = true;
				}


				yield return Ninja.JumpToUnity;

				//move games along
				stopLooping = processMatchDay && Matchday.Process();
					if (stopLooping)
					{
						// Order matters: a fresh matchday at OFF is moved to FIXTURES before the FINISH check,
						// and resetting FINISH to OFF after the OFF check keeps a finished matchday from
						// restarting in the same pass.
						if (g_matchday_flowpos == MatchDay.FLOW_POS_OFF)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;
							g_matchday_flowpos++;
						}
						if(g_matchday_flowpos == MatchDay.FLOW_POS_FINISH)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;
						    g_matchday_flowpos = MatchDay.FLOW_POS_OFF;
							// The managed club's matchday is over: saved at the end of this Continue while Auto-Save is on.
							if (PlayerPrefs.GetInt("Auto-Save") == 1)
							{
								SaveNextContinue = true;
							}
						}
						if (g_matchday_flowpos == MatchDay.FLOW_POS_BREAKOUT){
							// At the breakout position, the local hour counter jumps two ahead of
							// CurrentDate.Hour for the switch below and for later passes, while
							// the date still moves one hour per pass. Example: at 15:00 the switch
							// dispatches case 17.
							hourOfDay = hourOfDay + 2;
						}
					}

				LogConsole("Game::continue() - current date: " + CurrentDate + " hour of day: " + hourOfDay);

				// This runs on every pass, so a queued message is delivered in the hour its date
				// is reached.
				sendScheduledMessages();

				if (CurrentDate.Day == 1 && hourOfDay == 0)
				{
					LogConsole("DEBUG: Current date is: " + CurrentDate);
				}
				// On the 1st and 15th at hour 0, a limited-time offer may be shown and coach
				// reports are deleted.
				if (CurrentDate.Day == 1 || CurrentDate.Day == 15)
				{
					if (hourOfDay == 0)
					{
						if (CanHaveSpecialOffer())
						{
							ModalController.Instance().showLimitedTimeOffer(GetSpecialOfferDate());
						}
						Scout.DeleteCoachReports();
					}
				}


				yield return Ninja.JumpToUnity;
				// If the cup draw screen is showing, it is created if missing, and a continental
				// draw it still holds (compid other than -1) is finished before this hour's work.
				if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.CUP_DRAW_SCREEN)
				{
					UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.CUP_DRAW_SCREEN);
					if (UI.GetInstance().cupDrawScreen.compid != -1)
					{
						UI.GetInstance().cupDrawScreen.finishContinentalDraw();
					}
				}

				//refresh the 'processing game now' loading babel display see description of UpdateLoadingSpinnerText for details

				if (hourOfDay != 10)
				{
					// The loading text is refreshed on every pass except at hour 10. The UI call
					// runs on the main thread, then the coroutine hops back.
					yield return Ninja.JumpToUnity;

					UI.GetInstance().UpdateLoadingSpinnerText();

					yield return Ninja.JumpBack;
					yield return Ninja.JumpToUnity;
				}

				// Each case runs at most once per simulated day, at its hour. Cases that set
				// stopLooping also pick the overview or cup draw screen.
				switch (hourOfDay)
				{
					case 0:
						// On 1 January at midnight, every player's cached ratings and happiness
						// are recalculated.
						if (CurrentDate.Day == 1 && CurrentDate.Month == 1) {
							Player.RefreshPlayerCachedRatings();
							Player.RefreshPlayerHappiness();
						}

						var ownClubID = ManagedClub[g_currUser].ClubID;
						var division = Club.GetDivision(ownClubID);
						var endDate = instance.g_season.Schedule.GetLastMatchDateForCountry(Club.GetAssociationID(ownClubID));
						// 2,419,200 seconds is 28 days, so team awards start only on a month's
						// first day falling more than four weeks after StartDate.
						var startDateForAwards = StartDate.AddSeconds(2419200);
						var startDateForEndOfSeasonAwards = endDate;
						if (CurrentDate.Day == 1 && CurrentDate > startDateForAwards)
						{
							yield return Ninja.JumpToUnity;
							TeamOfTheMonth(false);
							TeamOfTheSeason(true);
							yield return Ninja.JumpBack;
						}
						break;
					case 1:
						// On the 1st of each month, seasons are brought up to date and the inbox
						// is cleaned, each on the main thread.
						if (CurrentDate.Day == 1) {
							yield return Ninja.JumpToUnity;
							BringSeasonsUpToDate();

							yield return Ninja.JumpBack;
							yield return Ninja.JumpToUnity;
							Messages.CleanupInbox();

							yield return Ninja.JumpBack;
						}

						int currentMonth = CurrentDate.Month;
						int startDay = 1;
						// For competitions 0 and 1, the draw day is the day after the fourth
						// qualifying turn. It is 0 when qualifiers are missing or have another
						// turn count, and no calendar day equals 0. Other competitions reuse
						// startDay from the previous iteration, starting at 1. Example: a fourth
						// turn on the 24th gives a draw on the 25th.
						foreach (ContinentalComp comp in g_continentalCompetitions.Values) {
							if (comp.competitionid == 0 ||comp.competitionid == 1)
							{
								if(comp.qualifiers!= null && comp.qualifiers.Turn.Count == 4)
								{
									startDay = comp.qualifiers.Turn[3].Date.Day + 1;
								}
								else
								{
									startDay = 0;
								}
							}
							//new cup/c1/c2 competition is ready to start

							if (comp.startmonth == (currentMonth + 1) && CurrentDate.Day == startDay && comp.clubs.Contains(ManagedClub[g_currUser].ClubID) && comp.Status == ContinentalCompStatus.GroupStage) {
								nextScreen = (int)Constants.Screens.CUP_DRAW_SCREEN;
								competition = comp;
								stopLooping = true;
								continue;
							}

							//qualifying cup round has finished. time to draw the playoff round

							if (comp.qualifiers != null && comp.qualifiers.InCup.Contains(ManagedClub[g_currUser].ClubID) && comp.Status == ContinentalCompStatus.AwaitingPlayoffDraw) {
								comp.DrawPlayoffRound(g_season.SeasonID);
								nextScreen = (int)Constants.Screens.CUP_DRAW_SCREEN;
								comp.qualifiers.CurrentRound = 2;
								cup = comp.qualifiers;
								stopLooping = true;
								continue;
							}
						}

						// Weekly finances run at hour 1 on a Saturday more than six days after the
						// last sheet. BalanceSheetTime moves to now, so the next run waits a week.
						if (CurrentDate.DayOfWeek == DayOfWeek.Saturday && CurrentDate > BalanceSheetTime.AddDays(6))
						{
							BalanceSheetTime = CurrentDate;

							// Each week appends a fresh sheet and makes it current, so
							// CurrentBalanceSheet always indexes the last entry.
							ManagedClub[g_currUser].BalanceSheet.Add(new BalanceSheet());
							ManagedClub[g_currUser].CurrentBalanceSheet = ManagedClub[g_currUser].BalanceSheet.Count - 1;
							var playerWages = Club.GetWages (ManagedClub [g_currUser].ClubID);
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].PlayerWages += playerWages;
							double changewages = 0;
							// For a non-negative draw, GetRand() % 3 scaled by 0.01 adds 0, 1 or 2
							// percentage points to each cost rate below.
							changewages = instance.Random.GetRand() % 3;
							changewages = changewages * 0.01;
							var trainingFacilityBoost = Facilities.GetFacilityBoost(62);
							var trainingFacilityBoost2 = Facilities.GetFacilityBoost(64);
							// Costs derive from the week's player wages: staff take a third;
							// training ground 1% and youth 2% plus the variation; administration
							// 0.5% and overheads 0.3% plus the variation, times two facility
							// boosts. Example: wages of 100,000, a 0.01 variation and boosts of 1
							// give training 2,000, youth 3,000, administration 1,500 and overheads
							// 1,300.
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].StaffWages += playerWages / 3;
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].TrainingGround += playerWages * (0.01 + changewages);
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].YouthAcademy += playerWages * (0.02 + changewages);
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Administration += (playerWages * (0.005 + changewages)) * trainingFacilityBoost * trainingFacilityBoost2;
							ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Overheads += (playerWages * (0.003 + changewages)) * trainingFacilityBoost * trainingFacilityBoost2;
							// The balance is charged the wages plus all five cost lines, read back
							// from the sheet after the additions above.
							ManagedClub[g_currUser].Balance -= (playerWages + ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].StaffWages + ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].TrainingGround + ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].YouthAcademy + ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Administration + ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Overheads);
							// With no upcoming fixture, the week earns season tickets, TV money,
							// sponsorship and merchandise, with a variation of -0.02 plus 0 to
							// 0.04 for a non-negative draw. Example: 20,000 attendance at price 30
							// with no variation gives 30,000 tickets, 180,000 sponsor and 90,000
							// merchandise.
							if (GetNextFixture(ManagedClub[g_currUser].ClubID) == null)
							{
								int attendance = Club.GetAttendance(ManagedClub[g_currUser].ClubID,CurrentDate);
								changewages = -0.02;
								changewages += (instance.Random.GetRand() % 5) * 0.01;
								double SeasonTicket = attendance * ManagedClub[g_currUser].TicketPrice * (0.05 + changewages);
								double TV = ManagedClub[g_currUser].TvMoney;
								double Sponsor = attendance * ManagedClub[g_currUser].TicketPrice * (0.3 + changewages);
								double Merchandise = (attendance * ManagedClub[g_currUser].TicketPrice) * (0.15 + changewages);
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].SeasonTicketReceipts += SeasonTicket;
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].TVRevenue += TV;
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Sponsor += Sponsor;
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Merchandise += Merchandise;
								double totalIncome = SeasonTicket + TV + Sponsor + Merchandise;
								ManagedClub[g_currUser].Balance += totalIncome;
							}
							else {
								// With a fixture ahead, sponsorship and merchandise are halved and
								// merchandise is scaled by one boost. Other income is scaled by
								// another boost; a boost of exactly 1 is turned into 0, which
								// makes that income zero.
								int attendance = Club.GetAttendance(ManagedClub[g_currUser].ClubID,CurrentDate);
								changewages = -0.02;
								changewages += (instance.Random.GetRand() % 5) * 0.01;
								var trainingFacilityBoost3 = Facilities.GetFacilityBoost(55);
								var trainingFacilityBoost4 = Facilities.GetFacilityBoost(57);
								if (trainingFacilityBoost4 == 1)
								{
									trainingFacilityBoost4 = 0;
								}
								double totalMerchandise = (attendance * ManagedClub[g_currUser].TicketPrice) * (0.15 + changewages) * 0.5 * trainingFacilityBoost3;
								double totalOtherIncome = attendance * ManagedClub[g_currUser].TicketPrice * (0.06 + changewages) * trainingFacilityBoost4;
								double Sponsor = attendance * ManagedClub[g_currUser].TicketPrice * (0.3 + changewages) * 0.5;
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Merchandise += totalMerchandise;
								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Sponsor += Sponsor;

								ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].OtherIncome += totalOtherIncome;
								double total2 = Sponsor + totalOtherIncome + totalMerchandise;
								ManagedClub[g_currUser].Balance += total2;
								// Above 1,500,000 of income, a tenth of getWeekIncome() is booked
								// as administration and deducted from the balance.
								if (getIncome() > 1500000)
								{
									ManagedClub[g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Administration += getWeekIncome() / 10;
									ManagedClub[g_currUser].Balance -= getWeekIncome() / 10;
								}
							}
						}

						break;
					case 2:

						SeasonLogHealthCheck();

						break;
					case 6:
						short played = Club.GetNumberOfLeagueGamesPlayed(ManagedClub[g_currUser].ClubID);

						// Full confidence updates need more than eight league games and happen on
						// the 14th or when results confidence is at or below zero. At exactly
						// eight games, only results and board confidence are updated.
						if((CurrentDate.Day == 14 || instance.ManagedProfile.resultsConfidence <= 0) && played > 8)
						{
							ManagedProfile.UpdateAllConfidence();
						}
						else if (played == 8)
						{
							ManagedProfile.UpdateResultsAndBoardConfidence();
						}

					
						// The sacking check's result is assigned to stopLooping, and a true result
						// leads to the overview screen.
						stopLooping = checkedManagerSackng();

						if (jobApplicationManager.ShouldGenerateVacancies()) {
							jobApplicationManager.GenerateVacancies (ChosenCountries);
						}


						if (stopLooping)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;					
						}
						break;
					case 7:
						stopLooping = Player.Process();


						// Contract warnings are created only on the date
						// GetNextContractExpiryWarningDate returns. |= keeps a stop already
						// requested by Player.Process.
						if (instance.CurrentDate.Date == Player.GetNextContractExpiryWarningDate()) {
							stopLooping |= Player.CreatePlayerContractWarnings (); 
						}

						Player.ProcessUnmanagedClubsPlayerContracts();
						Player.ProcessFreeAgents();

						if (stopLooping)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;					

						}

						break;
					case 8:
						yield return Ninja.JumpToUnity;
						// Scouting and physio run on the main thread, and a stop from either one
						// shows the overview.
						stopLooping = Scouting.Process();
						stopLooping |= Physio.Process();

						yield return Ninja.JumpBack;
						if (stopLooping)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;					

						}
						break;
					case 9:
						// Player and staff transfers use separate flags, so both always run.
						// stopLooping2 is never reset in the loop, so at hour 11 a staff result
						// from hour 9 still selects the overview.
						stopLooping = Transfers.Process();
						SquadHealthCheck();

						stopLooping2 = Staff.ProcessTransfers();

						if (stopLooping || stopLooping2)
						{
							nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;					
						}

						// The keys are copied with ToList so values can be reassigned inside the
						// loop. A league whose date has passed gets its profits table rebuilt and
						// its next rebuild pushed a year ahead. Remove then Add replaces an entry
						// without a duplicate-key exception.
						foreach (int leagueID in g_LeagueFinanceSchedule.Keys.ToList()) {
							if (g_LeagueFinanceSchedule[leagueID] <= instance.CurrentDate) {
								if (instance.g_LeagueFinances.ContainsKey (leagueID)) {
									instance.g_LeagueFinances.Remove (leagueID);
								}
									
								instance.g_LeagueFinances.Add (leagueID, League.GetClubsByProfits (leagueID));
								g_LeagueFinanceSchedule[leagueID] = g_LeagueFinanceSchedule[leagueID].AddYears (1);
							}
						}

						break;
					case 10:
						YouthAcademy.Process();


						Training.Process();
						
						// Morale runs on days 1 to 28, up to the last match date of the first
						// managed club's association. Expected game counts are recalculated when
						// missing or on the 20th.
						if (CurrentDate.Day <= 28 && CurrentDate <= g_season.Schedule.GetLastMatchDateForCountry(ManagedClub[0].AssociationID)) {
							if (instance.g_playersExpectedGames == null || instance.CurrentDate.Day == 20) {
								Club.CalculateExpectedNumGames(ManagedClub[0].ClubID);
							}

							// Only players whose value modulo 28 matches today's day modulo 28 are
							// processed, which spreads the squad over 28 days. Example: on the
							// 5th, 5, 33 and 61 qualify; on the 28th, multiples of 28 qualify.
							var players = Club.GetPlayers (ManagedClub [0].ClubID).Where (i => i % 28 == instance.CurrentDate.Day % 28).ToList();
							Club.ProcessClubMorale (ManagedClub [0].ClubID, players);
						}
						break;
					case 11:
						// A training injury is rolled unless the next fixture falls on today's day
						// of year.
						if (GetNextFixture(ManagedClub[g_currUser].ClubID) == null) {
							Training.randomlyInjuryPlayerTraining ();
						}else if(GetNextFixture(ManagedClub[g_currUser].ClubID).date.DayOfYear != instance.CurrentDate.DayOfYear) {
							Training.randomlyInjuryPlayerTraining ();
						}
						NextFixtureInfo nextFix = GetNextFixture(ManagedClub[0].ClubID);

						if (nextFix != null) {
							// A fixture between 0 and under 12 hours away triggers a preview
							// message and stops the loop. Example: at 11:00, a 20:00 kickoff is 9
							// hours away.
							var timeToFixture = (nextFix.fixture.Time - instance.CurrentDate).TotalHours;
							if (timeToFixture >= 0 && timeToFixture < 12) {
								Club.CreatePreviewMatchMessage(nextFix.fixture);

								stopLooping = true; 
							}
						}

						RandomEvent.SendMediaQuestion(RandomEvent.QuestionType.LowBalance);
						RandomEvent.SendMediaQuestion(RandomEvent.QuestionType.Discipline);
                        // The progress message goes out on the day and month of the mid-season
                        // window date, unless that date is DateTime.MinValue.
                        DateTime midSeasonTransferWindowDate = Transfers.GetMidSeasonTransferWindowDate(CurrentDate, (short) ManagedClub[g_currUser].AssociationID);
				        if (midSeasonTransferWindowDate != DateTime.MinValue && CurrentDate.Day == midSeasonTransferWindowDate.Day && CurrentDate.Month == midSeasonTransferWindowDate.Month)
				        {
				            sendUserProgressMessage();
				        }

				        if (stopLooping || stopLooping2)
				        {
				            nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;

				        } 

						// BuildUpProcess is on the left of ||, so it runs on every hour-11 pass.
						// Its result is merged after nextScreen was chosen above.
						stopLooping = Matchday.BuildUpProcess() || stopLooping;
							
						break;
					case 12:
						LogConsole("Game::Continue()  -  checking if cup should be drawn");
						// && binds tighter than ||, so competition 0 cups are checked on Sundays
						// and competition 1 cups on Thursdays, and only for a managed club id
						// other than 0. Each due cup is drawn. The draw screen is shown for a cup
						// of the managed association with more than two clubs left, and a later
						// matching cup overrides cup.
						if (instance.CurrentDate.DayOfWeek == DayOfWeek.Sunday || instance.CurrentDate.DayOfWeek == DayOfWeek.Thursday)
						{
							if (instance.ManagedClub[g_currUser].ClubID != 0)
							{
								var clubID = instance.ManagedClub[g_currUser].ClubID;
								var assocID = instance.ManagedClub[g_currUser].AssociationID;
								var assoc = instance.g_association[assocID];
								var season = instance.g_season;

								for (int j = 0, jj = season.Cups.Count; j < jj; j++)
								{
									if (season.Cups[j].CompetitionID == 0 && instance.CurrentDate.DayOfWeek == DayOfWeek.Sunday || season.Cups[j].CompetitionID == 1 && instance.CurrentDate.DayOfWeek == DayOfWeek.Thursday)
									{
										if (season.Cups[j].DrawIsDue)
										{
											Cup.DrawNextRound(season.Cups[j].AssocID,season,season.Cups[j]);

											if (season.Cups[j].AssocID == ManagedClub[instance.g_currUser].AssociationID && season.Cups[j].InCup.Count > 2) {
												stopLooping = true;
												nextScreen = (int)Constants.Screens.CUP_DRAW_SCREEN;	
												cup = season.Cups[j];
											}
										}
									}
								}

							}
						}
						// On the window's last day, transfers also run at hours 12, 20 and 23.
						// Transfers.Process sits left of ||, so it always runs.
						if(Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID,instance.CurrentDate))
						{
							LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");
							stopLooping = Transfers.Process() || stopLooping;	
						}

						break;
					case 20:
						//skip to draws if we have a continental draw
						foreach (ContinentalComp c in g_continentalCompetitions.Values)
						{

							// Each continental competition advances one status step per day at
							// hour 20. Competition 4 is never initialised here. After Init, the
							// draw screen opens if the managed club is entered and the group stage
							// has started.
							switch (c.Status)
							{
								case ContinentalCompStatus.NotInitialised:
									//comp needs initialising, do that now

									LogConsole("Game::Continue() - continental comp [" + c.competitionid + "] needs initialising...");
									if (c.competitionid != 4) { 
										c.Init(g_season.SeasonID);
									}


									if (c.clubs.Contains(ManagedClub[g_currUser].ClubID) && c.Status == ContinentalCompStatus.GroupStage)
									{
										nextScreen = (int)Constants.Screens.CUP_DRAW_SCREEN;
										competition = c;
										stopLooping = true;
									}
									break;
								case ContinentalCompStatus.GroupStageComplete:
									//group stage is over, time to draw the cups

									LogConsole("Game::Continue() - the group stage of continental comp [" + c.competitionid + "] is complete, creating the knockout stage...");
									ContinentalComp.DrawCupFromGroups(c.competitionid);
									break;
								case ContinentalCompStatus.AwaitingCupDraw:
									//next round of the knockout stage has been determined, draw them
									
									LogConsole("Game::Continue() - next round of the knockout cup draw is due for continental comp id [" + c.competitionid + "]");
									ContinentalComp.DrawNextRound(c.competitionid, g_season.SeasonID, c.CurrentCupTurnID);
									
									break;
								case ContinentalCompStatus.AwaitingPlayoffDraw:

									c.DrawPlayoffRound(g_season.SeasonID);

									break;
							}

						}
						if (Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID, instance.CurrentDate))
						{
							LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");
							stopLooping = Transfers.Process() || stopLooping;
						}

						break;
					case 23:
						// At hour 23, the result of Transfers.Process does not affect the loop.
						if (Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID, instance.CurrentDate))
						{
							LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");
							Transfers.Process();
						}
						break;
				}

				// Whatever the hour case, a managed club id of 0 stops the loop at Saturday noon,
				// tested on CurrentDate.Hour rather than hourOfDay.
				if (ManagedClub[g_currUser].ClubID == 0 && CurrentDate.DayOfWeek == DayOfWeek.Saturday && CurrentDate.Hour == 12)
				{
					stopLooping = true;
					nextScreen = (int)Constants.Screens.OVERVIEW_SCREEN;		
				}

				if (timeLocked == true)
				{
					LogConsole ("Game::continue() - time is currently locked - date is: " + CurrentDate + " - breaking out");

					// Breaking here also skips the stadium check for this pass.
					break;
				}

				//check if stadium construction finished
				if (g_StadiumUpgradeInProgress && (DateTime.Compare(g_StadiumPieceConstructionFinish, CurrentDate) <= 0))
				{
					// Once the finish time is reached, the pieces are marked built, the seats move
					// into g_AddedStadiumSeats and attendance is recalculated. The flags reset so
					// this block runs once per upgrade.
					for(int s = 0; s <Stadium.yourStadium.Length;s++)
					{
						Stadium.yourStadium[s].underConstruction = false;
					}
					g_AddedStadiumSeats += g_BuildingSeats;
					g_StadiumUpgradeInProgress = false;
					g_BuildingSeats = 0;
					short clubid = instance.ManagedClub[instance.g_currUser].ClubID;
					ManagedClub MC = instance.ManagedClub[instance.g_currUser];
					MC.Attendance = Economy.CalcClubAttendance (clubid, instance.CurrentDate);
					if (!Game.ShowOffineText)
					{
						Messages.Add(707);
					}
					Achievements.SetUpradeStadium ();

				}

			} while (!stopLooping);

			LogConsole ("Game::continue() stopped looping - current date is: " + CurrentDate + " " + CurrentDate + " - we want to draw the screen with ID: " + nextScreen);

			yield return Ninja.JumpToUnity;

			//we can be in the middle of decaying happiness so refresh people
			ui.UpdateTopBar ();

			//we can refresh social button for new messages and mail
			ui.updateBottomBar ();

			if (SaveNextContinue)
			{
				// The save requested when a matchday finished happens here on the main thread,
				// after the bars refresh and before the screen change.
				Save.SaveData(Save.currentSlot);
				SaveNextContinue = false;
			}


			//we can be in the middle of reordering a viewport or swapping a display we want to locK UI access during this time


			UI.GetInstance().ChangeScreen ();

			if (tutorial.getEnableTutorial ()) {
				// The pre-match tutorial stage is drawn only while the tutorial waits for a match
				// and the matchday sits at FIXTURES.
				if (tutorial.getWaitForMatch () && g_matchday_flowpos == MatchDay.FLOW_POS_FIXTURES && tutorial.showPreMatchTutorial () ) {
					tutorial.DrawCurrentStage ();
					tutorial.showTutorialOnNextContinue = false;
				} else if (tutorial.shouldHideHighlights ()) {
					tutorial.DisableActiveHighlightImages ();
				}
			}

			// When the level-up modal is shown, the rate-app and Facebook modals are left for a
			// later Continue because their flags stay set.
			if (showLevelUpModalOnContinue) {
				showLevelUpModalOnContinue = false;
				ModalController.Instance ().ShowLevelUpModal (ManagerLevel);
				UI.GetInstance ().UpdateTopBar ();
				UI.GetInstance ().updateBottomBar ();
				UI.GetInstance ().UpdateClubPointsBlobs ();
				TrackEvent ("managerlevelup" + ManagerLevel, 0);
			} else {//is one level up modal in place?
				if (showRateAppModalOnContinue && !isDesktop) {
					showRateAppModalOnContinue = false;
					ModalController.Instance ().ShowRateAppModal ();
				}
				if (showFacebookModalOnContinue && !showRateAppModalOnContinue && !isDesktop) {
					showFacebookModalOnContinue = false;
					// The Facebook modal is skipped when a stored Facebook id other than "0"
					// exists. Its flag is already cleared, so it is not offered again.
					if ((PlayerPrefs.HasKey ("preffacebookid") && PlayerPrefs.GetString ("preffacebookid").ToLower () != "0")) {
						yield break;
					}
					ModalController.Instance ().ConnectToFacebookModal ();
				}

				
			}		
		}

		/// <summary>
		/// The club's position is 1 plus the league clubs with a strictly higher top-fifteen
		/// rating, so ties share the better place. The top club gets 1 in division 1, and 1 or 5
		/// below it depending on Random.GetRand(1). The top quarter gets 2 in division 1 and 5
		/// below it, the middle band gets 3 and the rest 4. Example with 20 clubs: places 2–5 are
		/// the top quarter, 6–15 return 3 and 16–20 return 4.
		/// </summary>
		public int CalculateBoardExpectations(DateTime thedate)
		{
			if (thedate == DateTime.MinValue)
			{
				thedate = StartDate;
			}
			
			short clubID = ManagedClub[g_currUser].ClubID;
			int leagueID = Club.GetLeagueDataId(clubID);
			int clubPosition = 1;
			int leagueCount = g_LeagueData[leagueID].ClubIDs.Count;
			
			int topclub = Club.GetTopFifteenTeamRating(clubID);
			List<short> clubids = new List<short>();
			clubids = instance.g_LeagueData[leagueID].ClubIDs;
			for (int i = 0; i < clubids.Count; i++)
			{
				if (clubids[i] != clubID && Club.GetTopFifteenTeamRating(clubids[i]) > topclub)
					clubPosition++;
			}
			
			if (clubPosition == 1)
			{
				//top division - win BL else top 4
				if (g_LeagueData[leagueID].Division == 1)
				{
					return 1;
				}
				else
				{
					//rnd: win division or leave division
					if (Random.GetRand(1) == 0)
					{
						return 1;
					}
					else
					{
						return 5;
					}
				}
			}
			else if (clubPosition <= Math.Floor(leagueCount / 4.0))
			{
				//top division - top 4 else top half
				if (g_LeagueData[leagueID].Division > 1)
				{
					return 5;
				}
				else
				{
					return 2;
				}
			}
			else if (clubPosition >= Math.Ceiling(leagueCount / 4.0) && clubPosition <= Math.Floor(leagueCount / 4 * 3.0))
			{
				return 3;
			}
			else
			{
				return 4;
			}
		}
		
		
		/// <summary>
		/// A currUser of 0 means the current user, so ManagedClub[g_currUser] is read. Null comes
		/// back when the array is missing or empty, or the slot is empty.
		/// </summary>
		public static ManagedClub GetCurrentUserClub(int currUser)
		{
			if (currUser == 0)
			{
				currUser = instance.g_currUser;
			}
			
			if (instance == null || instance.ManagedClub == null || instance.ManagedClub.Length == 0 || instance.ManagedClub[currUser] == null)
			{
				return null;
			}

			return instance.ManagedClub[currUser];
		}

		/// <summary>
		/// Returns club id 0 when there is no managed club.
		/// </summary>
		public static short GetCurrentUserClubID()
		{
			ManagedClub currentManagedClub = GetCurrentUserClub(instance.g_currUser);

			if (currentManagedClub != null)
				return currentManagedClub.ClubID;
			else
				return 0;
		}

		public List<int> GetAllContinents(){
			List<int> countryIds = new List<int> ();

			for (byte i = 1; i <= 6; i++) {
				countryIds.Add (i);
			}

			return countryIds;
		}

		/// <summary>
		/// A country is kept when a division 1 league has its key as AssociationID. temp is keyed
		/// by country, so several top leagues still add the country once.
		/// </summary>
		public List<int> GetCountriesFromContinent(int continentid){

			List<int> CountriesInContinent = new List<int>();

			Dictionary<int ,string> temp= new Dictionary<int, string>();
			List<int> results = new List<int>();

			foreach(KeyValuePair<int,CountryData> g_CountryIt in g_CountryData){
				if(g_CountryIt.Value.Continent == continentid){
					CountriesInContinent.Add(g_CountryIt.Key);
				}
			}

			foreach(KeyValuePair<int,LeagueData> g_LeagueIt in g_LeagueData){

				for(int i = 0; i < CountriesInContinent.Count;i++){
					if(g_LeagueIt.Value.AssociationID == CountriesInContinent[i] && g_LeagueIt.Value.Division == 1){
						temp[CountriesInContinent[i]] = g_CountryData[CountriesInContinent[i]].Name;
						break;
					}
				}
			}

			// Results are ordered by country name, ascending.
			foreach(KeyValuePair<int,string> key in from key in temp orderby key.Value select key){
				results.Add(key.Key);
			}


			return results;



		}


		/// <summary>
		/// g_scheduledMessages stays sorted by date, and g_nextScheduledMessageDate holds the
		/// earliest date, with DateTime.MinValue meaning the queue is empty. A message earlier than
		/// the head goes to the front; otherwise it goes before the first equal or later date, or
		/// at the end. Example: dates 3, 5, 5, 8 and a new 5 inserts at position 1.
		/// </summary>
		public void ScheduleMessage(object[] msgTypeAndParams, DateTime date)
		{
			ScheduledMessage msg = new ScheduledMessage(msgTypeAndParams, date);

			if (instance.g_nextScheduledMessageDate == DateTime.MinValue || instance.g_nextScheduledMessageDate > date)
			{
				//update
				g_nextScheduledMessageDate = date;
				LogConsole("Game::scheduleMessage() - scheduling message at position 0 for date: " + date);
				g_scheduledMessages.Insert(0, msg);
			}
			else
			{
				int scheduledMessagesCount = g_scheduledMessages.Count;
				int position = scheduledMessagesCount;

				for (int i = 0; i < scheduledMessagesCount; i++)
				{
					if (g_scheduledMessages[i].date >= date)
					{
						position = i;
						break;
					}
				}

				LogConsole("Game::scheduleMessage() - scheduling message at position " + position + " for date: " + date);
				g_scheduledMessages.Insert(position, msg);
			}
		}

		public List<FirstFixtureDetails> GetImportantFixtures (int clubid){
			List<FirstFixtureDetails> opponents = new List<FirstFixtureDetails> ();
			Schedule schedule = g_season.Schedule;
			var scheduleCount = schedule.schedule.Count();

			// Fixture sets from index 5 onward are scanned, and at most one rival fixture of type
			// 2 is taken per set. Venue is "home" when the club is clubid[0].
			for (int i = 5, ii = scheduleCount; i < ii; i++) {
				for (int j = 0, jj = schedule.schedule [i].Fixtures.Count; j < jj; j++) {
					var fixture = schedule.schedule [i].Fixtures [j];
					if (fixture.competitiontype == 2) {
						if (fixture.clubid [0] == clubid || fixture.clubid [1] == clubid) {
							if (Club.AreRivals (fixture.clubid [0], fixture.clubid [1])) {
								if (fixture.clubid [0] == clubid) {
									FirstFixtureDetails tempResult = new FirstFixtureDetails ();
									tempResult.Date = schedule.schedule [i].Date;
									tempResult.Opponent = fixture.clubid [1];
									tempResult.Venue = "home";
									opponents.Add (tempResult);
									break;
								} else {
									FirstFixtureDetails tempResult = new FirstFixtureDetails();
									tempResult.Date = schedule.schedule [i].Date;
									tempResult.Opponent = fixture.clubid [0];
									tempResult.Venue = "away";
									opponents.Add (tempResult);
									break;
								}

							}
						}
					}
				}
			}
			return opponents;
		}

		/// <summary>
		/// The scan is the same, for type 5 over every set. A null schedule yields an empty list.
		/// </summary>
		public List<FirstFixtureDetails> GetFriendlyFixtures (int clubID){
			List<FirstFixtureDetails> opponents = new List<FirstFixtureDetails> ();
			FixtureSetList sched = g_season.Schedule.schedule;
			if (sched != null) {
				int scheduleCount = sched.Count();

				for (int i = 0, ii = scheduleCount; i < ii; i++) {
					for (int j = 0, jj = sched [i].Fixtures.Count; j < jj; j++) {
						var fixture = sched [i].Fixtures [j];
						if (fixture.competitiontype == 5) {
							if (fixture.clubid [0] == clubID) {
								FirstFixtureDetails tempResult = new FirstFixtureDetails ();
								tempResult.Date = sched [i].Date;
								tempResult.Opponent = fixture.clubid [1];
								tempResult.Venue = "home";
								opponents.Add (tempResult);
								break;
							}
							else if (fixture.clubid [1] == clubID) {
								FirstFixtureDetails tempResult = new FirstFixtureDetails();
								tempResult.Date = sched [i].Date;
								tempResult.Opponent = fixture.clubid [0];
								tempResult.Venue = "away";
								opponents.Add (tempResult);
								break;
							}
						}
					}
				}
			}
			return opponents;
		}

		public List<int> getLeagueIDsForAssoc(int associd){
			List<int> leagueIDs = new List<int>();

			foreach(LeagueData league in g_LeagueData.Values){
				if(league.AssociationID == associd){
					leagueIDs.Add (league.LeagueID);
				}
			}


			return leagueIDs;
		}


		/// <summary>
		/// The queue is date-sorted, so the due messages form a prefix, and RemoveRange(0, count)
		/// drops exactly those that were delivered.
		/// </summary>
		public void sendScheduledMessages()
		{
			int processedMessageCount = 0;
			DateTime now = CurrentDate;

			if (g_nextScheduledMessageDate <= now)
			{
				int scheduledMessagesCount = g_scheduledMessages.Count;

				for (int i = 0; i < scheduledMessagesCount; i++)
				{
					if (g_scheduledMessages[i].date <= now)
					{
						// Type 17 passes only parameters 1 and 2, while other types pass
						// everything after the type entry.
						if ((short)g_scheduledMessages[i].typeAndParams[0] == 17)
						{
							Messages.Add((short)g_scheduledMessages[i].typeAndParams[0], new object[] { g_scheduledMessages[i].typeAndParams[1], g_scheduledMessages[i].typeAndParams[2] });
						}
						else
						{
							Messages.Add((short)g_scheduledMessages[i].typeAndParams[0], g_scheduledMessages[i].typeAndParams.Slice(1,g_scheduledMessages[i].typeAndParams.Count-1).ToArray() );
						}
						processedMessageCount++;
					}
				}

				g_scheduledMessages.RemoveRange(0, processedMessageCount);

				// Resetting to DateTime.MinValue when empty matches the empty marker that
				// ScheduleMessage tests.
				if (g_scheduledMessages.Count == 0)
				{
					g_nextScheduledMessageDate = DateTime.MinValue;
				}
				else
				{
					g_nextScheduledMessageDate = g_scheduledMessages[0].date;
				}
			}
		}
	}
}
