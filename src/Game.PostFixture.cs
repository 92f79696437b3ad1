/*
 * Turns a scheduled fixture into match-engine input and then applies the results of a played
 * fixture to the game state. LoadFixtureToSE fills the shared g_fixInfo.fixtureInfo record with
 * venue and leg data, and builds each side with LoadTeamToSE, which scales player attributes by
 * morale and facility boosts. PostFixture runs after a result: it records injuries and bans, pays
 * match-day income, moves board confidence and player morale, and hands cup, continental and
 * playoff fixtures on to their own handlers. The date-search helpers find the first fixture whose
 * possession[0] is zero, which is how this code marks a fixture as not yet played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Writes into instance.g_fixInfo.fixtureInfo, so it must run before the match engine reads
        /// that record. The teams in instance.g_tm[0] and [1] are taken as home and away. They are
        /// reloaded here only in a live-scores game that the current user's club is not in;
        /// otherwise they must already hold the lineups.
        /// </summary>
        public static void LoadFixtureToSE(Fixture fixture, DateTime fixturetime, int fixtureseed)
        {
            SeFixtureInfo.SeFixtureInfoData fixtureInfo = instance.g_fixInfo.fixtureInfo;
            fixtureInfo.seed = fixtureseed;
            fixtureInfo.date = fixturetime.ToString();
            int stadiumId = fixture.stadiumid;
            fixtureInfo.stadium = StadiumData.GetName(stadiumId);
            fixtureInfo.capacity = StadiumData.GetSize(stadiumId);
            fixtureInfo.attendance = fixture.attendance;
            // Neither loaded team belongs to the current user's club, so both sides are rebuilt
            // from the fixture before being sent to the engine.
            if (Constants.LIVE_SCORES_ENABLED && instance.g_tm[0].clubid != instance.ManagedClub[instance.g_currUser].ClubID && instance.g_tm[1].clubid != instance.ManagedClub[instance.g_currUser].ClubID)
            {
                // ta0 and ta1 hold one value per side, index 0 for home and 1 for away. Both start
                // at 1 and are changed below by competition type or by strength gap. They are
                // passed to Team.LoadTeam with ta1 before ta0.
                int[] ta0 = new int[2];
                int[] ta1 = new int[2];
                bool managerled = false;
                ta0[0] = 1;
                ta1[0] = 1;
                ta0[1] = 1;
                ta1[1] = 1;
                // managerled is true only when the fixture itself has no club of the current user,
                // which is checked separately from the g_tm teams above.
                if (fixture.clubid[0] != instance.ManagedClub[instance.g_currUser].ClubID && fixture.clubid[1] != instance.ManagedClub[instance.g_currUser].ClubID)
                {
                    managerled = true;
                }
                if (fixture.competitiontype == 4)
                {
                    ta0[0] = 1;
                    ta1[0] = 0;
                    ta0[1] = 1;
                    ta1[1] = 0;
                }
                else if (fixture.competitiontype == 5)
                {
                    ta0[0] = 0;
                    ta1[0] = 2;
                    ta0[1] = 0;
                    ta1[1] = 2;
                }
                else
                {
                    // A strength gap of more than 60 either way changes the values; a smaller gap
                    // keeps all four at 1. Example: home strength 100 and away 170 gives 160 <
                    // 170, so the home side gets ta0 0 and ta1 1, and the away side gets ta0 1 and
                    // ta1 2.
                    int strength0 = Team.GetStrength(fixture.clubid[0]);
                    int strength2 = Team.GetStrength(fixture.clubid[1]);
                    if (strength0 + 60 < strength2)
                    {
                        ta0[0] = 0;
                        ta1[0] = 1;
                        ta0[1] = 1;
                        ta1[1] = 2;
                    }
                    else if (strength0 > strength2 + 60)
                    {
                        ta0[0] = 1;
                        ta1[0] = 2;
                        ta0[1] = 0;
                        ta1[1] = 1;
                    }
                }
                // The average ratings are bytes, but their difference is taken as int, so it can
                // be negative. Example: 70 and 65 give rating 5 for home and rating2 -5 for away.
                byte avgRating0 = Club.GetAverageRating(fixture.clubid[0]);
                byte avgRating1 = Club.GetAverageRating(fixture.clubid[1]);
                int rating = avgRating0 - avgRating1;
                int rating2 = avgRating1 - avgRating0;
                Team.LoadTeam(instance.g_tm[0], 0, fixture.clubid[0], fixturetime, managerled, ta1[0], ta0[0], fixture.competitiontype, fixture.competitionid, rating);
                Team.LoadTeam(instance.g_tm[1], 1, fixture.clubid[1], fixturetime, managerled, ta1[1], ta0[1], fixture.competitiontype, fixture.competitionid, rating2);
            }
            // The two sides are built in this order, home then away. The "home" and "away" strings
            // decide which facility boosts LoadTeamToSE applies.
            fixtureInfo.home = Game.LoadTeamToSE(instance.g_tm[0], "home", fixture);
            fixtureInfo.away = Game.LoadTeamToSE(instance.g_tm[1], "away", fixture);
            // Extra time, penalties and leg-1 scores are reset first, so every branch below only
            // has to switch on what it needs.
            fixtureInfo.extraTime = false;
            fixtureInfo.penalties = false;
            fixtureInfo.leg1HomeScore = fixtureInfo.leg1AwayScore = 0;
            // Type 3 is the competition that PostFixture passes to Cup.PostFixture. Each of its
            // ties is a single match that can go to extra time and penalties.
            if (fixture.competitiontype == 3)
            {
                fixtureInfo.isLeg2 = false;
                fixtureInfo.extraTime = true;
                fixtureInfo.penalties = true;
            }
            else if (fixture.competitiontype == 4)
            {
                // For the type-4 competition, extra time and penalties are allowed only in a final
                // or a second leg. A first leg must end after normal time.
                bool isContFinal = EngineQuick.IsContinentalFinal(fixture);
                EngineQuick.ContinentalSecondLegDetails legDetails = EngineQuick.IsContinentalSecondLeg(fixture);
                fixtureInfo.isLeg2 = legDetails.isSecondLeg;
                // firstLegFix can be null. In that case the leg-1 scores stay 0.
                if (legDetails.firstLegFix != null)
                {
                    fixtureInfo.leg1HomeScore = legDetails.firstLegFix.score[0];
                    fixtureInfo.leg1AwayScore = legDetails.firstLegFix.score[1];
                }
                if (isContFinal || legDetails.isSecondLeg)
                {
                    fixtureInfo.penalties = true;
                    fixtureInfo.extraTime = true;
                }
            }
            else if (fixture.competitiontype == 7 || fixture.competitiontype == 8)
            {
                // Playoff legs are looked up by competition and the home club. The count of legs
                // already played decides which leg this is.
                List<Fixture> playedFixtures;
                if (fixture.competitiontype == 7)
                {
                    playedFixtures = instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
                }
                else
                {
                    playedFixtures = instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
                }
                bool lastLeg = playedFixtures.Count == 2;
                bool finishedFirstLeg = playedFixtures.Count == 1;
                // The fixture is a second leg only when exactly one leg has been played. That
                // leg's score is then passed on so the engine can work out the aggregate.
                fixtureInfo.isLeg2 = !lastLeg && finishedFirstLeg;
                if (!lastLeg && finishedFirstLeg)
                {
                    fixtureInfo.leg1HomeScore = playedFixtures[0].score[0];
                    fixtureInfo.leg1AwayScore = playedFixtures[0].score[1];
                }
                else
                {
                    // Any count other than exactly one played leg lands here and turns on extra
                    // time and penalties.
                    fixtureInfo.penalties = true;
                    fixtureInfo.extraTime = true;
                }
            }
            else
            {
                // Competitions with no legs are never a second leg.
                fixtureInfo.isLeg2 = false;
            }
        }

        /// <summary>
        /// Builds one side's engine record from a loaded Team. Slot 0 of the players array is left
        /// empty, and lineup entry i goes to slot i+1. The fixture argument is used only by the
        /// debug result forcing.
        /// </summary>
        public static SeFixtureInfo.SeFixtureInfoTeamData LoadTeamToSE(Team tm, string homeAway, Fixture fixture)
        {
            SeFixtureInfo.SeFixtureInfoTeamData seFixtureInfoTeamData = new SeFixtureInfo.SeFixtureInfoTeamData();
            // The array is one longer than the lineup because the engine's player slots start at
            // 1.
            seFixtureInfoTeamData.players = new SeFixtureInfo.SePlayerInfo[tm.lineup.Length + 1];
            short clubID = tm.clubid;
            int managerId = Club.GetManagerID(clubID);
            Club club = instance.g_ClubData[clubID];
            seFixtureInfoTeamData.clubDataID = clubID;
            seFixtureInfoTeamData.name = Club.GetName(clubID);
            // A manager id of zero or less means the club has no manager, and the name is left
            // empty.
            seFixtureInfoTeamData.manager = ((managerId <= 0) ? string.Empty : ManagerData.GetName(managerId));
            seFixtureInfoTeamData.kitID = club.KitID.ToString();
            seFixtureInfoTeamData.kitIDAway = club.AwayKitID.ToString();
            seFixtureInfoTeamData.colour = club.HomeColour1;
            seFixtureInfoTeamData.numberColour = club.HomeColour2;
            seFixtureInfoTeamData.colourAway = club.AwayColour1;
            seFixtureInfoTeamData.numberColourAway = club.AwayColour2;
            // Every club other than the current user's club is marked as AI.
            seFixtureInfoTeamData.isAI = (clubID != instance.ManagedClub[instance.g_currUser].ClubID);
            // All five scalars default to 1, which leaves attributes unchanged. Facility boosts
            // change them only for the user's club, or for an opponent playing away.
            float creativityScalar = 1f;
            float stamina = 1f;
            float concentrationScalar = 1f;
            float relaxScalar = 1f;
            float focusScalar = 1f;
            // The user's club at home gets three boosts, from facilities 67, 68 and 69. Away, it
            // gets stamina and concentration from facility 72.
            if (clubID == instance.ManagedClub[instance.g_currUser].ClubID)
            {
                if (homeAway == "home")
                {
                    creativityScalar = Facilities.GetFacilityBoost(67);
                    stamina = Facilities.GetFacilityBoost(68);
                    concentrationScalar = Facilities.GetFacilityBoost(69);
                }
                else
                {
                    stamina = Facilities.GetFacilityBoost(72);
                    concentrationScalar = Facilities.GetFacilityBoost(72);
                }
            }
            else if (homeAway == "away")
            {
                // An away opponent has relax and focus lowered by the same amount the facility
                // raises them. Example: a boost of 1.1 gives 2 - 1.1 = 0.9.
                relaxScalar = 2f - Facilities.GetFacilityBoost(70);
                focusScalar = 2f - Facilities.GetFacilityBoost(71);
            }
            for (int i = 0; i < tm.lineup.Length; i++)
            {
                int playerId = tm.lineup[i];
                seFixtureInfoTeamData.players[i + 1] = new SeFixtureInfo.SePlayerInfo();
                SeFixtureInfo.SePlayerInfo sePlayerInfo = seFixtureInfoTeamData.players[i + 1];
                sePlayerInfo.id = playerId;
                // The roll's range narrows as morale rises. For a non-negative random value and
                // morale 7, the modulus is 4, so moraleRoll is between 7 and 10. Morale 10 gives
                // modulus 1, so moraleRoll is always 10.
                float moraleRoll = 10f - (float)(instance.Random.GetRand() % (11 - Player.GetMorale(playerId, instance.CurrentDate)));
                // Maps the roll into a multiplier around 0.75–1.0, scaled by stamina. With stamina
                // 1: a roll of 10 gives 10 / 10 × 0.25 + 0.75 = 1.0, and a roll of 7 gives 0.925.
                // The stamina boost reaches attributes only through this multiplier.
                float moraleScalar = (moraleRoll * stamina / 10f * 0.25f) + 0.75f;
                sePlayerInfo.foreName = PlayerData.GetForename(playerId);
                sePlayerInfo.surName = PlayerData.GetSurname(playerId);
                sePlayerInfo.pos = PlayerData.GetPosition(playerId);
                sePlayerInfo.injType = 0;
                string[] feet = new string[]
                {
                    "r",
                    "l",
                    "b"
                };
                // PlayerData.GetFoot is used as an index into r, l and b, so it must be 0, 1 or 2.
                sePlayerInfo.foot = feet[(int)PlayerData.GetFoot(playerId)];
                sePlayerInfo.rating = Player.GetMatchDayRating(playerId);
                // Fitness is read with DateTime.MinValue as the date argument, unlike morale,
                // which uses CurrentDate.
                sePlayerInfo.fitness = Player.GetFitness(playerId, DateTime.MinValue);
                sePlayerInfo.skinColour = PlayerData.GetSkinColour(playerId);
                sePlayerInfo.hairStyle = PlayerData.GetHairStyle(playerId);
                sePlayerInfo.hairColour = PlayerData.GetHairColour(playerId);
                int height = PlayerData.GetHeight(playerId);
                // Height is stored in centimetres and sent in metres; for example, 183 becomes
                // 1.83. A height or weight of zero or less leaves the engine's default.
                if (height > 0)
                {
                    sePlayerInfo.height = (float)height / 100f;
                }
                int weight = PlayerData.GetWeight(playerId);
                if (weight > 0)
                {
                    sePlayerInfo.weight = weight;
                }
                PlayerAttributes attributesForMatchEngine = Attributes.GetAttributesForMatchEngine(playerId, null);
                // When result forcing is on and the first managed club is in this fixture, every
                // attribute is overwritten with a fixed value. One side gets 15 and the other 10,
                // so the wanted result is very likely. Forcing applies to both teams, because this
                // runs for each side.
                if (Game.debugForceResults != Game.DebugForceResults.OFF)
                {
                    int managedClubId = instance.ManagedClub[0].ClubID;
                    if (fixture.clubid[0] == managedClubId || fixture.clubid[1] == managedClubId)
                    {
                        bool isManagedTeam = clubID == instance.ManagedClub[instance.g_currUser].ClubID;
                        switch (Game.debugForceResults)
                        {
                            case Game.DebugForceResults.WIN:
                                for (int j = 0; j < attributesForMatchEngine.attrs.Length; j++)
                                {
                                    if (isManagedTeam)
                                    {
                                        attributesForMatchEngine.attrs[j] = 15.0;
                                    }
                                    else
                                    {
                                        attributesForMatchEngine.attrs[j] = 10.0;
                                    }
                                }
                                break;
                            case Game.DebugForceResults.LOSE:
                                for (int k = 0; k < attributesForMatchEngine.attrs.Length; k++)
                                {
                                    if (isManagedTeam)
                                    {
                                        attributesForMatchEngine.attrs[k] = 10.0;
                                    }
                                    else
                                    {
                                        attributesForMatchEngine.attrs[k] = 15.0;
                                    }
                                }
                                break;
                        }
                    }
                }
                // The attribute indices mean different things for keepers and outfield players.
                // For example, attrs[12] is handling for a keeper but positioning for an outfield
                // player, and a keeper's positioning comes from attrs[15]. Keeper-only fields are
                // 0 for outfield players, and the other way round. Aggression, pace, strength,
                // aerial ability and long shots are not scaled by morale.
                sePlayerInfo.aggression = (float)attributesForMatchEngine.attrs[0];
                sePlayerInfo.composure = (float)attributesForMatchEngine.attrs[1] * focusScalar * moraleScalar;
                sePlayerInfo.concentration = (float)attributesForMatchEngine.attrs[2] * relaxScalar * moraleScalar;
                sePlayerInfo.pace = (float)attributesForMatchEngine.attrs[4];
                sePlayerInfo.strength = (float)attributesForMatchEngine.attrs[5];
                sePlayerInfo.aerialAbility = (float)attributesForMatchEngine.attrs[6];
                sePlayerInfo.leadership = (float)attributesForMatchEngine.attrs[8] * moraleScalar;
                sePlayerInfo.positioning = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[12] * moraleScalar) : ((float)attributesForMatchEngine.attrs[15] * moraleScalar));
                sePlayerInfo.commandOfArea = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[10] * moraleScalar));
                sePlayerInfo.distribution = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[11] * moraleScalar * creativityScalar));
                sePlayerInfo.handling = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[12] * moraleScalar));
                sePlayerInfo.oneOnOnes = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[13] * moraleScalar));
                sePlayerInfo.shotStopping = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[14] * moraleScalar));
                sePlayerInfo.savingPenalties = ((!attributesForMatchEngine.isKeeper) ? 0f : ((float)attributesForMatchEngine.attrs[16] * moraleScalar));
                sePlayerInfo.flair = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[7] * moraleScalar) : 0f);
                sePlayerInfo.marking = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[10] * moraleScalar) : 0f);
                sePlayerInfo.tackling = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[11] * moraleScalar) : 0f);
                sePlayerInfo.creativity = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[13] * moraleScalar) : 0f);
                sePlayerInfo.movement = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[14] * moraleScalar) : 0f);
                sePlayerInfo.finishing = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[15] * moraleScalar) : 0f);
                sePlayerInfo.dribbling = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[16] * moraleScalar * moraleScalar) : 0f);
                sePlayerInfo.longshots = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[17]) : 0f);
                sePlayerInfo.crossing = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[18] * moraleScalar * creativityScalar) : 0f);
                sePlayerInfo.control = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[19] * moraleScalar) : 0f);
                sePlayerInfo.longPassing = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[20] * moraleScalar * creativityScalar) : 0f);
                sePlayerInfo.passing = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[21] * moraleScalar * creativityScalar) : 0f);
                sePlayerInfo.corners = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[22] * moraleScalar * creativityScalar) : 0f);
                sePlayerInfo.freekicks = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[23] * moraleScalar) : 0f);
                sePlayerInfo.penalties = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[24] * moraleScalar) : 0f);
                sePlayerInfo.stamina = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[25] * moraleScalar * concentrationScalar) : 0f);
                sePlayerInfo.workRate = ((!attributesForMatchEngine.isKeeper) ? ((float)attributesForMatchEngine.attrs[27] * moraleScalar * concentrationScalar) : 0f);
            }
            // Team instructions are copied field by field into a new cInstructions object. The
            // engine therefore gets its own instructions object, separate from the Team.
            seFixtureInfoTeamData.formationID = tm.formationid;
            seFixtureInfoTeamData.inst = new cInstructions();
            cInstructions inst = seFixtureInfoTeamData.inst;
            inst.attackingstyle = tm.attackingstyle;
            inst.captain = tm.captain;
            inst.cornertakerleft = tm.cornertakerleft;
            inst.cornertakerright = tm.cornertakerright;
            inst.counterattack = tm.counterattack;
            inst.deadballtakerleft = tm.deadballtakerleft;
            inst.deadballtakerright = tm.deadballtakerright;
            inst.formationid = tm.formationid;
            inst.menbehindball = tm.menbehindball;
            inst.mentality = tm.mentality;
            inst.passingstyleid = tm.passingstyleid;
            inst.penaltytaker = tm.penaltytaker;
            inst.playoffside = tm.playoffside;
            inst.pressingid = tm.pressingid;
            inst.tacklingstyle = tm.tacklingstyle;
            inst.tempoid = tm.tempoid;
            inst.tightmarking = tm.tightmarking;
            inst.useplaymaker = tm.useplaymaker;
            inst.usetargetman = tm.usetargetman;
            inst.width = tm.width;
            inst.creativity = tm.creativity;
            inst.backline = tm.backline;
            inst.attforwards = tm.attforwards;
            inst.attmidfielders = tm.attmidfielders;
            inst.attwingers = tm.attwingers;
            // Player instructions use the same 1-based layout as the players array: entry l of the
            // team goes to slot l+1.
            inst.plyrinst = new int[tm.plyrinst.Length + 1];
            for (int l = 0; l < tm.plyrinst.Length; l++)
            {
                inst.plyrinst[l + 1] = tm.plyrinst[l];
            }
            // The roles array always has 11 slots. As many roles as the team holds are copied into
            // it, starting at index 0.
            inst.playerRoles = new int[11];
            for (int m = 0; m < tm.playerRoles.Length; m++)
            {
                inst.playerRoles[m] = tm.playerRoles[m];
            }
            return seFixtureInfoTeamData;
        }

        /// <summary>
        /// Runs the full post-match processing as a first play, not a replay.
        /// </summary>
        public static void PostFixture(Fixture fixture, DateTime fixturetime)
        {
            Game.PostFixture(fixture, fixturetime, false);
        }

        /// <summary>
        /// Applies a finished fixture to the game. With replay true, it records injuries, bans,
        /// morale and competition progress, but sends no messages, pays no income and skips board
        /// and history updates. That work also runs only for a fixture with the current user's club
        /// that is under 180 minutes older than CurrentDate.
        /// </summary>
        public static void PostFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
            Game.LogConsole("Game::PostFixture() - " + fixture.clubid[0] + " v " + fixture.clubid[1] + " fixturetime: " + fixturetime + " replay: " + replay);
            // A zero possession value marks an unplayed fixture, as in the date-search helpers
            // below. If the user's club is involved, possession is set to 50/50 and the score to
            // 5–0 for the user's club before processing goes on.
            if (fixture.possession[0] == 0 || fixture.possession[1] == 0)
            {
                Game.LogConsole("Game::PostFixture() - called for a fixture that has not yet been played");
                if ((fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID))
                {
                    fixture.possession[0] = 50;
                    fixture.possession[1] = 50;
                    // managedIndex is 0 when the user's club is at home and 1 otherwise, so the 5
                    // goes to the managed side.
                    int managedIndex = (fixture.clubid[0] != instance.ManagedClub[instance.g_currUser].ClubID) ? 1 : 0;
                    fixture.score[managedIndex] = 5;
                    fixture.score[1 - managedIndex] = 0;
                }
            }
            // For competition type 5, the ban and morale steps below are skipped. Injuries and
            // income are still handled.
            bool scoreEventOnly = false;
            if (fixture.competitiontype == 5)
            {
                scoreEventOnly = true;
            }
            short managedClubId = instance.ManagedClub[instance.g_currUser].ClubID;
            // friendlyIndex and otherIndex stay -1 when the current user's club did not play.
            // Every later use of pids is guarded by friendlyIndex != -1, and pids is filled only
            // in that case.
            int friendlyIndex = -1;
            int otherIndex = -1;
            if (fixture.clubid[0] == managedClubId)
            {
                friendlyIndex = 0;
                otherIndex = 1;
            }
            else if (fixture.clubid[1] == managedClubId)
            {
                friendlyIndex = 1;
                otherIndex = 0;
            }
            List<int> pids = null;
            short assocId = Club.GetAssociationID(managedClubId);
            if (friendlyIndex != -1)
            {
                pids = Club.GetPlayers(managedClubId, fixturetime);
                // LatestFixturePlayedDate only ever moves forward, so processing an older fixture
                // does not move it back.
                if (fixturetime >= instance.ManagedClub[instance.g_currUser].LatestFixturePlayedDate)
                {
                    instance.ManagedClub[instance.g_currUser].LatestFixturePlayedDate = fixturetime;
                }
                List<Message> messages = instance.ManagedClub[instance.g_currUser].messages;
                // Removes every message of type 1009. The index is stepped back after each
                // RemoveAt so that the next message, now at the same index, is still checked.
                for (int i = 0; i < messages.Count; i++)
                {
                    if (messages[i].Type == 1009)
                    {
                        messages.RemoveAt(i);
                        i--;
                    }
                }
            }
            // Only injuries to players of the user's club's association are recorded. The end date
            // is the fixture time plus the injury length in days.
            for (int j = 0; j < fixture.injury.Count; j++)
            {
                int playerid = fixture.injury[j].playerid;
                if (Player.GetAssociationID(playerid) == assocId)
                {
                    DateTime date = fixturetime.AddDays((double)fixture.injury[j].length);
                    int type = fixture.injury[j].type;
                    // Start, end and type are kept in three parallel lists per player and must
                    // stay the same length. An entry is skipped if its start time is already
                    // present, so processing the same fixture twice adds no duplicate injury.
                    if (!instance.g_injuredPlayers.InjuryStart.ContainsKey(playerid))
                    {
                        instance.g_injuredPlayers.InjuryStart.Add(playerid, new ListDate());
                        instance.g_injuredPlayers.InjuryStart[playerid].Add(fixturetime);
                        instance.g_injuredPlayers.InjuryEnd.Add(playerid, new ListDate());
                        instance.g_injuredPlayers.InjuryEnd[playerid].Add(date);
                        instance.g_injuredPlayers.InjuryType.Add(playerid, new ListInt());
                        instance.g_injuredPlayers.InjuryType[playerid].Add(type);
                    }
                    else if (!instance.g_injuredPlayers.InjuryStart[playerid].Contains(fixturetime))
                    {
                        instance.g_injuredPlayers.InjuryStart[playerid].Add(fixturetime);
                        instance.g_injuredPlayers.InjuryEnd[playerid].Add(date);
                        instance.g_injuredPlayers.InjuryType[playerid].Add(type);
                    }
                    // The 180-minute test keeps messages to fixtures just played. Fixtures being
                    // caught up from earlier in the simulation send none.
                    if (friendlyIndex != -1 && !replay && pids.Contains(playerid) && (instance.CurrentDate - fixturetime).TotalMinutes < 180)
                    {
                        Messages.Add(105, new object[]
                        {
                            playerid,
                            fixture.clubid[otherIndex],
                            fixture.injury[j].length,
                            date,
                            type
                        });
                        // An injury longer than 60 days also sends message type 220.
                        if (fixture.injury[j].length > 60)
                        {
                            Messages.Add(220, new object[]
                            {
                                playerid
                            });
                        }
                        PlayerStatusInfo status = Player.GetStatus(playerid);
                        // Only players above 50 fitness lose fitness, by 10 plus the injury length
                        // plus 1, with a floor in the 40s. Example: fitness 80 with a 14-day
                        // injury gives 80 − 10 − 15 = 55. A 30-day injury gives 39, which is
                        // replaced by 40 plus a random value modulo 10.
                        if (status.fitness > 50)
                        {
                            int newFitness = status.fitness - 10 - (fixture.injury[j].length + 1);
                            if (newFitness < 40)
                            {
                                status.fitness = (byte)(40 + (instance.Random.GetRand() % 10));
                            }
                            else
                            {
                                status.fitness = (byte)newFitness;
                            }
                        }
                    }
                }
            }
            if (!scoreEventOnly)
            {
                // g_recentbans is replaced on every call that reaches this point, so it lists only
                // this fixture's sent-off players.
                instance.g_recentbans = new List<int>();
                for (int k = 0; k < fixture.red.Count; k++)
                {
                    int playerid2 = fixture.red[k].playerid;
                    // A straight red gives a 3-match ban. A red that follows two yellows in this
                    // fixture gives 1 match, and the scan stops at the second yellow.
                    byte banLength = 3;
                    int yellowCount = 0;
                    for (int l = 0; l < fixture.yellow.Count; l++)
                    {
                        if (fixture.yellow[l].playerid == playerid2)
                        {
                            if (++yellowCount >= 2)
                            {
                                banLength = 1;
                                break;
                            }
                        }
                    }
                    // Type-4 bans are kept per competition. All others are kept by the fixture's
                    // country association. An existing ban for the player is overwritten, not
                    // added to.
                    if (fixture.competitiontype == 4)
                    {
                        if (instance.g_continentalCompetitions[fixture.competitionid].matchban.ContainsKey(playerid2))
                        {
                            instance.g_continentalCompetitions[fixture.competitionid].matchban[playerid2] = (int)banLength;
                        }
                        else
                        {
                            instance.g_continentalCompetitions[fixture.competitionid].matchban.Add(playerid2, (int)banLength);
                        }
                        instance.g_recentbans.Add(playerid2);
                    }
                    else
                    {
                        if (instance.g_association[fixture.countryid].MatchBan.ContainsKey(playerid2))
                        {
                            instance.g_association[fixture.countryid].MatchBan[playerid2] = (int)banLength;
                        }
                        else
                        {
                            instance.g_association[fixture.countryid].MatchBan.Add(playerid2, (int)banLength);
                        }
                        instance.g_recentbans.Add(playerid2);
                    }
                    if (friendlyIndex != -1 && pids.IndexOf(playerid2) != -1 && !replay && (instance.CurrentDate - fixturetime).TotalMinutes < 180)
                    {
                        Messages.Add(106, new object[]
                        {
                            playerid2,
                            fixture.clubid[otherIndex],
                            banLength,
                            fixture.competitiontype
                        });
                    }
                }
            }
            // Money, season history, board confidence and morale change only for the user's club's
            // own fresh, non-replay fixture.
            if (friendlyIndex != -1 && !replay && (instance.CurrentDate - fixturetime).TotalMinutes < 180)
            {
                double gateReceipts;
                double tvRevenue;
                double sponsor;
                double merchandise;
                double otherIncome;
                double maintenanceCost;
                if (fixture.clubid[0] == managedClubId)
                {
                    float ticketScalar = Facilities.GetFacilityBoost(56);
                    float seasonScalar = Facilities.GetFacilityBoost(59);
                    float ticketPriceScalar = Facilities.GetFacilityBoost(63);
                    // The attendance is cut by 20% using whole-number division first. Example:
                    // 10,050 gives 10,050 / 100 = 100, then × 20 = 2,000, leaving 8,050 paying
                    // fans. That figure is multiplied by ticket price and two facility scalars,
                    // and by 1.6.
                    gateReceipts = (double)((float)fixture.attendance - (float)(fixture.attendance / 100 * 20)) * ((double)instance.ManagedClub[instance.g_currUser].TicketPrice * (double)ticketPriceScalar) * 1.6 * (double)seasonScalar;
                    sponsor = (double)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.56 * (double)ticketScalar;
                    merchandise = (double)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.16 * (double)ticketScalar * (double)seasonScalar;
                    otherIncome = (double)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.05 * (double)seasonScalar;
                    tvRevenue = 0.0;
                    float maintenanceCostScalar = Facilities.GetFacilityBoost(72);
                    maintenanceCost = (double)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.23 * (double)maintenanceCostScalar * 2.0;
                    // Each of facilities 66 and 65 cuts maintenance by its boost above 1. Example:
                    // a boost of 1.2 removes 20%, applied to the amount already reduced by the
                    // other facility.
                    maintenanceCost -= maintenanceCost * (double)(Facilities.GetFacilityBoost(66) - 1f);
                    maintenanceCost -= maintenanceCost * (double)(Facilities.GetFacilityBoost(65) - 1f);
                }
                else
                {
                    // When playing away, every income line starts at zero. The type-specific rules
                    // below can still set TV money or gate receipts.
                    gateReceipts = 0.0;
                    sponsor = 0.0;
                    merchandise = 0.0;
                    otherIncome = 0.0;
                    tvRevenue = 0.0;
                    maintenanceCost = 0.0;
                }
                if (fixture.competitiontype == 2)
                {
                    float leagueTicketingScalar = Facilities.GetFacilityBoost(58);
                    float leagueshipTVScalar = Facilities.GetFacilityBoost(60);
                    // For type 2, sponsor money is scaled by two facility boosts, and the club's
                    // TV money is added for the match. Away from home, sponsor stays zero because
                    // it was zero before scaling.
                    sponsor = sponsor * leagueTicketingScalar * leagueshipTVScalar;
                    tvRevenue = instance.ManagedClub[instance.g_currUser].TvMoney * (double)leagueTicketingScalar * (double)leagueshipTVScalar;
                }
                else if (fixture.competitiontype == 3)
                {
                    // Type-3 gate receipts replace the earlier figure with half the attendance
                    // times the home club's ticket price. This applies whether the user's club is
                    // home or away.
                    gateReceipts = (double)fixture.attendance * Economy.CalcClubTicketPrice(fixture.clubid[0], instance.CurrentDate) * 0.5;
                }
                else if (fixture.competitiontype == 4)
                {
                    gateReceipts = 0.0;
                }
                double totalIncome = gateReceipts + tvRevenue + sponsor + merchandise + otherIncome;
                totalIncome -= maintenanceCost;
                // Income is recorded only if the club has a current balance sheet. The club
                // balance changes in the same block, so the sheet and the balance stay in step.
                if (instance.ManagedClub[instance.g_currUser].BalanceSheet != null && instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet] != null)
                {
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].GateReceipts += gateReceipts;
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].TVRevenue += tvRevenue;
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].Sponsor += sponsor;
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].Merchandise += merchandise;
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].OtherIncome += otherIncome;
                    instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].GroundMaintenance += maintenanceCost;
                    instance.ManagedClub[instance.g_currUser].Balance += totalIncome;
                }
                // The manager's record of the season at the club (ManagerProfile's reputation): a draw
                // scores the opponent's rating, a win twice it, a loss nothing.
                SeasonHistory history = RandomEvent.GetSeasonHistory(managedClubId);
                if (fixture.competitiontype != Constants.CONST_LTYPE_FRIENDLY && history != null)
                {
                    // Math.Sign reduces the goal difference to -1, 0 or 1, so one value drives
                    // wins, draws, losses and the points factor.
                    int won = Math.Sign(fixture.score[friendlyIndex] - fixture.score[otherIndex]);
                    history.gamesPlayed++;
                    history.wins += (byte)(won > 0 ? 1 : 0);
                    history.draws += (byte)(won == 0 ? 1 : 0);
                    history.loses += (byte)(won < 0 ? 1 : 0);
                    history.gamePoints += (won + 1) * Club.GetAverageRating(fixture.clubid[otherIndex]);
                }
                if (fixture.score[friendlyIndex] > fixture.score[otherIndex])
                {
                    // Board confidence moves by a random 1–10 after a win or a loss. It is
                    // unchanged by a draw and is then clamped to 0–100.
                    instance.g_boardConfidencePercentage += instance.Random.GetRand(1, 10);
                    // A win earns the manager the 25 points that the leaderboard is sent.
                    instance.AddManagerPoints(new ManagerPointAward { ManagerPoints = 25 }, true);
                    Helpers.updateManagerPoints();
                }
                else if (fixture.score[friendlyIndex] < fixture.score[otherIndex])
                {
                    instance.g_boardConfidencePercentage -= instance.Random.GetRand(1, 10);
                }
                if (instance.g_boardConfidencePercentage > 100)
                {
                    instance.g_boardConfidencePercentage = 100;
                }
                else if (instance.g_boardConfidencePercentage < 0)
                {
                    instance.g_boardConfidencePercentage = 0;
                }
                if (fixture.competitiontype != 5)
                {
                    // count is taken before sorting, and the loop covers the whole squad. Only the
                    // top 15 by rating, after the descending sort, count as top players for
                    // big-match rules.
                    int count = pids.Count;
                    Constants.MatchOutcome matchOutcome = Constants.MatchOutcome.Drawn;
                    if (fixture.score[0] != fixture.score[1])
                    {
                        if (fixture.score[0] > fixture.score[1])
                        {
                            matchOutcome = ((friendlyIndex == 0) ? Constants.MatchOutcome.Won : Constants.MatchOutcome.Lost);
                        }
                        else
                        {
                            matchOutcome = ((friendlyIndex == 1) ? Constants.MatchOutcome.Won : Constants.MatchOutcome.Lost);
                        }
                    }
                    bool isBigMatch = Fixture.IsBigMatch(fixture);
                    pids.Sort(new Comparison<int>(CustomSort.SortByRatingDesc));
                    List<int> range = pids.Take(15).ToList<int>();
                    Game.LogConsole("Debug Match Morale Change. Big Match = " + ((!isBigMatch) ? "No" : "Yes"));
                    for (int l = 0; l < count; l++)
                    {
                        int playerId = pids[l];
                        // A player's lineup index is looked up on the user's side of the fixture.
                        // A player not found there keeps performance 0 and is treated as not
                        // having played.
                        int lineupIndex = (friendlyIndex != 0) ? Array.IndexOf<int>(fixture.tm2_playerid, playerId) : Array.IndexOf<int>(fixture.tm1_playerid, playerId);
                        bool isTopPlayer = range.IndexOf(playerId) > -1;
                        bool isAvailable = true;
                        int performance = 0;
                        int moraleChange = 0;
                        if (lineupIndex > -1)
                        {
                            performance = ((friendlyIndex != 0) ? fixture.tm2_performance[lineupIndex] : fixture.tm1_performance[lineupIndex]);
                        }
                        if (performance > 0)
                        {
                            // A player who played starts with +1 after a win, -1 after a loss and
                            // 0 after a draw.
                            moraleChange = ((matchOutcome != Constants.MatchOutcome.Drawn) ? ((matchOutcome != Constants.MatchOutcome.Won) ? -1 : 1) : 0);
                        }
                        // In a big match, an available top-15 player who did not play gets -1. A
                        // non-top player who played in a match that was not lost gets +1.
                        if (isBigMatch)
                        {
                            if (isTopPlayer && performance == 0)
                            {
                                // Availability is checked only for top players left out of a big
                                // match. Injured or suspended players are spared the drop.
                                isAvailable = (!Player.IsInjured(playerId, instance.CurrentDate) && !Player.IsSuspended(playerId, instance.ManagedClub[0].AssociationID, fixture.competitiontype, fixture.competitionid));
                                if (isAvailable)
                                {
                                    moraleChange = -1;
                                }
                            }
                            else if (!isTopPlayer && performance > 0 && matchOutcome != Constants.MatchOutcome.Lost)
                            {
                                moraleChange = 1;
                            }
                        }
                        if (performance > 0)
                        {
                            bool sentOff = false;
                            bool injured = false;
                            foreach (GameEvent gameEvent in fixture.red)
                            {
                                if (gameEvent.playerid == playerId)
                                {
                                    sentOff = true;
                                    break;
                                }
                            }
                            foreach (Injury injury in fixture.injury)
                            {
                                if (injury.playerid == playerId)
                                {
                                    injured = true;
                                    break;
                                }
                            }
                            // For players who played, the first matching case decides the change:
                            // a red card -2, an injury -1, a rating of 9 or more +1, a rating up
                            // to 4 -1, and a rating of 5 -1 on one roll in three.
                            if (sentOff)
                            {
                                Player.ChangeMorale(pids[l], -2, true);
                            }
                            else if (injured)
                            {
                                Player.ChangeMorale(pids[l], -1, true);
                            }
                            else if (performance >= 9)
                            {
                                Player.ChangeMorale(pids[l], 1, true);
                            }
                            else if (performance > 0 && performance < 6)
                            {
                                if (performance <= 4)
                                {
                                    Player.ChangeMorale(pids[l], -1, true);
                                }
                                else if (instance.Random.GetRand() % 3 == 0)
                                {
                                    Player.ChangeMorale(pids[l], -1, true);
                                }
                            }
                            else if (moraleChange != 0)
                            {
                                // Ratings 6–8 fall through to the outcome-based change, applied on
                                // one roll in ten. In a big match the odds are one in two for a
                                // top player. For others they are certain, because any value
                                // modulo 1 is 0.
                                int chance = 10;
                                if (isBigMatch)
                                {
                                    chance = ((!isTopPlayer) ? 1 : 2);
                                }
                                if (instance.Random.GetRand() % chance == 0)
                                {
                                    Player.ChangeMorale(pids[l], moraleChange, true);
                                }
                            }
                        }
                        else if (moraleChange != 0 && instance.Random.GetRand() % 2 == 0)
                        {
                            Player.ChangeMorale(pids[l], moraleChange, true);
                        }
                    }
                }
            }
            // Competition-specific follow-up runs for every call, replays included, after the
            // shared processing above.
            if (fixture.competitiontype == 3)
            {
                Cup.PostFixture(fixture, fixturetime, replay);
            }
            else if (fixture.competitiontype == 4)
            {
                ContinentalComp.PostFixture(fixture, fixturetime);
            }
            else if (fixture.competitiontype == 7)
            {
                List<Fixture> remainingLegs;
                // With leagueHealthCheck set, all unplayed playoff fixtures are used, and a second
                // one is dropped, so that two remaining are treated like one.
                if (!Game.leagueHealthCheck)
                {
                    remainingLegs = instance.g_season.Schedule.GetPromotionPlayoffUnplayedFixtures(fixture.competitionid);
                }
                else
                {
                    remainingLegs = instance.g_season.Schedule.GetAllPromotionPlayoffUnplayedFixtures(fixture.competitionid);
                    if (remainingLegs.Count == 2)
                    {
                        remainingLegs.RemoveAt(1);
                    }
                }
                // One fixture left means the final still lacks a club. The aggregate winner fills
                // whichever slot holds 0. When that is the home slot, the stadium also becomes the
                // winner's stadium.
                if (remainingLegs.Count == 1)
                {
                    short promotionPlayoffAggWinner = League.GetPromotionPlayoffAggWinner(fixture.competitionid, fixture.clubid);
                    if (remainingLegs[0].clubid[0] == 0)
                    {
                        remainingLegs[0].clubid[0] = promotionPlayoffAggWinner;
                        remainingLegs[0].stadiumid = Club.GetStadiumDataID(promotionPlayoffAggWinner);
                    }
                    else
                    {
                        remainingLegs[0].clubid[1] = promotionPlayoffAggWinner;
                    }
                }
                else if (remainingLegs.Count == 0)
                {
                    short clubid;
                    // No fixtures left means this was the final. Goals plus penalties decide the
                    // winner, and a level total goes to the home club.
                    if (fixture.score[0] + fixture.pen[0] > fixture.score[1] + fixture.pen[1])
                    {
                        clubid = fixture.clubid[0];
                    }
                    else if (fixture.score[0] + fixture.pen[0] < fixture.score[1] + fixture.pen[1])
                    {
                        clubid = fixture.clubid[1];
                    }
                    else
                    {
                        clubid = fixture.clubid[0];
                    }
                    LeagueData leagueData = instance.g_LeagueData[fixture.competitionid];
                    List<string> allSeasonIDsForDate = Association.GetAllSeasonIDsForDate(leagueData.AssociationID, instance.CurrentDate);
                    // The result is written to the season log of the last season ID that the
                    // association has for the current date. It goes in the last promotion slot,
                    // index NumPromoted − 1, of that division. Example: NumPromoted 3 in division
                    // 1 writes PromotedClubs[2] of Leagues[0].
                    string key = allSeasonIDsForDate[allSeasonIDsForDate.Count - 1];
                    SeasonLog seasonLog = Season.CreateOrGetSeasonLog(leagueData.AssociationID, key);
                    int promotedIndex = leagueData.NumPromoted - 1;
                    seasonLog.Leagues[leagueData.Division - 1].PromotedClubs[promotedIndex] = clubid;
                }
            }
            else if (fixture.competitiontype == 8)
            {
                List<Fixture> remainingLegs2 = instance.g_season.Schedule.GetRelegationPlayoffUnplayedFixtures(fixture.competitionid);
                // Once no relegation playoff fixtures are left, the aggregate loser takes the last
                // relegation slot, index NumRelegated − 1, of the division in the latest season
                // log.
                if (remainingLegs2.Count == 0)
                {
                    short relegationPlayoffAggLoser = League.GetRelegationPlayoffAggLoser(fixture.competitionid, fixture.clubid);
                    LeagueData leagueData2 = instance.g_LeagueData[fixture.competitionid];
                    List<string> allSeasonIDsForDate2 = Association.GetAllSeasonIDsForDate(leagueData2.AssociationID, instance.CurrentDate);
                    string key2 = allSeasonIDsForDate2[allSeasonIDsForDate2.Count - 1];
                    SeasonLog seasonLog2 = Season.CreateOrGetSeasonLog(leagueData2.AssociationID, key2);
                    int relegatedIndex = leagueData2.NumRelegated - 1;
                    seasonLog2.Leagues[leagueData2.Division - 1].RelegatedClubs[relegatedIndex] = relegationPlayoffAggLoser;
                }
            }
            // Old random-event messages are cleared only after a first play of a fixture involving
            // the current user's club.
            if (!replay && Fixture.IsFixtureForClub(fixture, Game.GetCurrentUserClubID()))
            {
                RandomEvent.ClearOldMessages();
            }
        }

        /// <summary>
        /// Builds and logs one line explaining a player's match-day morale change. matchEventMorale
        /// 0 explains the outcome and big-match rules, and codes 1 to 5 match the red-card, injury,
        /// great, awful and bad-game branches of PostFixture. Any other code logs Error.
        /// </summary>
        private static void _DebugMatchDayMoraleChange(int playerId, bool isAvailable, int moraleChange, bool isTopPlayer, bool isBigMatch, Constants.MatchOutcome outcome, int performance, int matchEventMorale)
        {
            string text = string.Empty;
            if (matchEventMorale == 0)
            {
                if (performance == 0)
                {
                    text = "Did not participate in match, so is no change in morale. ";
                }
                else
                {
                    text = "Played in match which is the team " + ((outcome != Constants.MatchOutcome.Drawn) ? ((outcome != Constants.MatchOutcome.Won) ? ("Lost, so chance to decrease in morale (" + moraleChange + ")") : ("Won, so chance to increase in morale (" + moraleChange + ")")) : ("Drawn, so no change in morale (" + moraleChange + ")"));
                }
                if (isBigMatch && performance == 0 && isTopPlayer && isAvailable)
                {
                    text = "Is a top player who did not participate in a big game, so chance to decrease in morale (" + moraleChange + ")";
                }
                else if (isBigMatch && performance > 0 && outcome != Constants.MatchOutcome.Lost && !isTopPlayer)
                {
                    text = "Is not a top player who played a part in a big game, which wasn't a defeat, so increase in morale (" + moraleChange + ")";
                }
            }
            else
            {
                switch (matchEventMorale)
                {
                    default:
                        text = "Error";
                        break;
                    case 1:
                        text = "Player was sent off in the match, so decrease morale (" + moraleChange + ")";
                        break;
                    case 2:
                        text = "Player was injured in the match, so decrease morale (" + moraleChange + ")";
                        break;
                    case 3:
                        text = "Player had a great game, so increase morale (" + moraleChange + ")";
                        break;
                    case 4:
                        text = "Player had an awful game, so decrease morale (" + moraleChange + ")";
                        break;
                    case 5:
                        text = "Player had an bad game, so POSSIBLY decrease morale (" + moraleChange + ")";
                        break;
                }
            }
            Game.LogConsole(Player.GetName(playerId, false) + " (" + playerId + "). perf = " + performance + ". " + text);
        }

        /// <summary>
        /// Same search as ClubHasUnplayedMatchOnDate, using the game's current date.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchToday(int clubid)
        {
            return Game.ClubHasUnplayedMatchOnDate(clubid, instance.CurrentDate);
        }

        /// <summary>
        /// Returns the first unplayed fixture for the club on the calendar day of thedate, or null.
        /// A club id of 0 always gives null.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchOnDate(int clubid, DateTime thedate)
        {
            if (clubid == 0)
            {
                return null;
            }
            // The window runs from midnight of the given day up to the next midnight.
            DateTime date = Helpers.TruncateDate(thedate);
            DateTime dateTime = date.AddDays(1.0);
            FixtureSetList schedule = instance.g_season.Schedule.schedule;
            int setCount = schedule.Count();
            for (int i = 0; i < setCount; i++)
            {
                // The early break assumes the schedule's fixture sets are in ascending date order.
                // Sets dated at or after the next midnight end the search, so the <= test below
                // never admits that boundary.
                if (schedule[i].Date >= dateTime)
                {
                    break;
                }
                if (schedule[i].Date >= date && schedule[i].Date <= dateTime)
                {
                    List<Fixture> fixtures = schedule[i].Fixtures;
                    int count = fixtures.Count;
                    for (int j = 0; j < count; j++)
                    {
                        Fixture fixture = fixtures[j];
                        // A fixture counts as unplayed when possession[0] is 0, and it is returned
                        // if the club is either the home or the away side.
                        if (fixture.possession[0] == 0 && (fixture.clubid[0] == clubid || fixture.clubid[1] == clubid))
                        {
                            return fixture;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Despite taking a date, this searches the day ending at thedate: every set dated from
        /// thedate minus one day up to thedate itself. It returns the first unplayed fixture of any
        /// club, or null.
        /// </summary>
        public static Fixture AssociationHasUnplayedMatchToday(DateTime thedate)
        {
            DateTime d = thedate.AddDays(-1.0);
            FixtureSetList schedule = instance.g_season.Schedule.schedule;
            int setCount = schedule.Count();
            // All sets are scanned with no early exit, so this search does not rely on schedule
            // order.
            for (int i = 0; i < setCount; i++)
            {
                if (schedule[i].Date >= d && schedule[i].Date <= thedate)
                {
                    List<Fixture> fixtures = schedule[i].Fixtures;
                    int count = fixtures.Count;
                    for (int j = 0; j < count; j++)
                    {
                        Fixture fixture = fixtures[j];
                        if (fixture.possession[0] == 0)
                        {
                            return fixture;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Forwards with DateTime.MinValue as the date.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd)
        {
            return Game.AssociationHasUnplayedMatch(associd, DateTime.MinValue);
        }

        /// <summary>
        /// Forwards to the three-argument overload with null as the third argument.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd, DateTime thedate)
        {
            return Game.AssociationHasUnplayedMatch(associd, thedate, null);
        }
    }
}
