/*
 * Records transfers in the game's shared transfer history and stamps transfer and loan dates on
 * players and clubs. It also finds a loaned player's parent club by reading that history newest
 * first, and hands respawned players to clubs. The youth-academy routine matches respawned players
 * aged 20 or under against the managed club's open requests by position and potential band. It
 * prefers home-country players and accepts others only for requests older than 90 days. The
 * respawn-giving methods seed the game's random generator from club id plus position, so the same
 * club and position repeat the same choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace cyberio
{
    public partial class Transfers
    {
        //---------------------------------------------------------------------------------------------------------------
        static short g_managedBidsThisTurn = 0;
        static DateTime g_lastDateTransfersProcessed = DateTime.MinValue;
        static bool g_transfersEnabled = true;
        static Dictionary<short, DateTime> g_transferWindowEndDates = new Dictionary<short, DateTime>();
        static Dictionary<short, DateTime> g_transferWindowNextStartDates = new Dictionary<short, DateTime>();
        static Dictionary<short, DateTime> g_transferWindowCurrentStartDates = new Dictionary<short, DateTime>();
        static Dictionary<short, List<short>> g_internationalTransferAssociationPartners = new Dictionary<short, List<short>>();//List of association ids that can trade between. Not including own association
        static Dictionary<byte, List<byte>> g_internationalTransferLeaguePartners = new Dictionary<byte, List<byte>>();//List of league ids that can trade between. Not including own league
        static List<int> g_transfersinprogress = new List<int>();
        static List<int> g_transferBlackList = new List<int>();
        static bool g_sendTransferWindowClosedMessage = false;
        static bool g_sendTransferWindowOpenMessage = false;
        public static List<int> g_bigPlayersList = new List<int>();
        public static int g_bigPlayersYear = 0;
        public static int g_bigTransfersMadeThisYear = 0;
        public static int g_bigTransferDate = 0;
        public static List<short> g_bigTransferClubs = new List<short>();

        /// <summary>
        /// Each of the four position pools starts with empty lists under keys 0 through 5, so those
        /// keys can be read without an existence check.
        /// </summary>
        static Dictionary<short, List<int>> potentialKeepers = new Dictionary<short, List<int>>() { { 0, new List<int>() }, { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() }, { 4, new List<int>() }, { 5, new List<int>() } };
        static Dictionary<short, List<int>> potentialMidfielders = new Dictionary<short, List<int>>() { { 0, new List<int>() }, { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() }, { 4, new List<int>() }, { 5, new List<int>() } };
        static Dictionary<short, List<int>> potentialDefenders = new Dictionary<short, List<int>>() { { 0, new List<int>() }, { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() }, { 4, new List<int>() }, { 5, new List<int>() } };
        static Dictionary<short, List<int>> potentialForwards = new Dictionary<short, List<int>>() { { 0, new List<int>() }, { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() }, { 4, new List<int>() }, { 5, new List<int>() } };
        static Dictionary<int, short> profilePositionCount = new Dictionary<int, short>();
        static List<short> clubsToRefresh = new List<short>();
        //---------------------------------------------------------------------------------------------------------------
        public static Transfer addTransferToHistory(int playerID, short clubIdTo, short clubIdFrom, int amount, DateTime theDate)
        {
            // DateTime.MinValue means "now" here, so callers can omit a real date.
            if (theDate == DateTime.MinValue)
                theDate = Game.instance.CurrentDate;

            Transfer theTransfer = new Transfer();
            theTransfer.ClubIDOld = clubIdFrom;
            theTransfer.ClubIDNew = clubIdTo;
            theTransfer.PlayersIn[0] = playerID;
            theTransfer.Amount = amount;
            theTransfer.Date = theDate;

            // Amount doubles as a type code: -1 is a loan, -2 a loan return, -3 a contract expiry,
            // and any other value is a real fee.
            if (theTransfer.Amount == -1)//Loan transfer
            {
                // The loan date is stamped on the lending club (the "from" side), not the
                // borrowing one.
                Game.instance.g_clubdata_lastloandate[clubIdFrom] = theDate;
                Game.instance.g_PlayerData[playerID].OnLoan = true;
                // With a real date the return transfer is scheduled; otherwise the loan has no end
                // date.
                if (theTransfer.Date != DateTime.MinValue)
                    SetupLoanReturnTransfer(theTransfer);
                else
                    theTransfer.LoanEndDate = DateTime.MinValue;
                Game.instance.g_PlayerData[playerID].LastTransferDate = theDate;
            }
            else if (theTransfer.Amount == -2)//Loan return transfer
            {
                // Clearing the date on a loan return means the return itself doesn't count as the
                // player's last move.
                Game.instance.g_PlayerData[playerID].LastTransferDate = DateTime.MinValue;
            }
            else
            {
                // Club id 0 stands for no club; giveRespawnToClub uses it as the source of
                // contract-expiry transfers.
                if (clubIdFrom != 0)
                    Game.instance.g_ClubData[clubIdFrom].LastTransferOutDate = theDate;

                if (theTransfer.Amount != -3 && clubIdTo != 0)//Do not include contract expiry (normal or youth) as a transfer
                    Game.instance.g_ClubData[clubIdTo].LastTransferInDate = theDate;

                Game.instance.g_PlayerData[playerID].LastTransferDate = theDate;
            }

            // Entries are appended, so later entries are newer; GetLoanPlayerParentClubID depends
            // on that order.
            Game.instance.g_transferhistory.Add(theTransfer);

            return (theTransfer);
        }
        //---------------------------------------------------------------------------------------------------------------
        public static int GetLoanPlayerParentClubID(int playerid)
        {
            int parentClubID = -1;
            List<Transfer> transfers = Game.instance.g_transferhistory;
            // Scans newest first and stops at the first loan entry naming the player, so the most
            // recent lender wins; it returns -1 if the player was never loaned.
            for (int i = transfers.Count - 1; i >= 0; i--)
            {
                if (transfers[i].Amount == -1 && transfers[i].PlayersIn.Contains(playerid))
                {
                    parentClubID = transfers[i].ClubIDOld;
                    break;
                }
            }
            return (parentClubID);
        }
        //---------------------------------------------------------------------------------------------------------------
        private static void processManagedClubYouthAcademyRespawns()
        {
            // With no open requests there is nothing to match, and Min/Max below would throw on an
            // empty list.
            if (Game.instance.g_RequiredYouthPlayer.Count == 0)
                return;

            YouthAcademy youthAcademy = YouthAcademy.GetInstance();
            List<RequiredYouthPlayer> requiredPlayers = Game.instance.g_RequiredYouthPlayer;
            List<int> countryNotFoundPlayers = new List<int>();
            List<int> countryNotFoundDesperatePlayers = new List<int>();

            // The banding tables must be set before any GetPotentialBanding call below reads them.
            youthAcademy.SetPotentialRatingBands();
            // Counts open requests per basic position 0 to 3, so players in a position nobody
            // asked for are skipped without scanning the request list.
            Dictionary<int, int> requiredPlayerPositionCount = new Dictionary<int, int>()
            {
                { 0, 0 },
                { 1, 0 },
                { 2, 0 },
                { 3, 0 }
            };

            // The window spans every open request. For example, bands of 60–70 and 75–85 give a
            // cutoff of 60 and a max of 85, and the max is exclusive in the tests below.
            int potentialCutOff = requiredPlayers.Min(p => youthAcademy.GetPotentialBandingMinPotential(p.potential));
            int potentialMax = requiredPlayers.Max(p => youthAcademy.GetPotentialBandingMaxPotential(p.potential));
            // Without the ElitePlacement facility the max drops to 97, and the exclusive test then
            // also rejects players of potential 97.
            if (potentialMax >= 98)
            {
                if (Facilities.GetFacilityLevel(FacilityName.ElitePlacement) <= 0)
                    potentialMax = 97;
            }
            for (int i = 0; i < requiredPlayers.Count; i++)
            {
                // A request older than 90 days becomes desperate, which lets players from other
                // countries fill it.
                if (((Game.instance.CurrentDate - requiredPlayers[i].time).TotalDays > 90))
                    requiredPlayers[i].isDesperate = true;

                // These two lists run parallel to requiredPlayers, one slot per request, where 0
                // means no fallback candidate was found yet.
                countryNotFoundPlayers.Add(0);
                countryNotFoundDesperatePlayers.Add(0);
                requiredPlayerPositionCount[requiredPlayers[i].position]++;
            }

            // The managed club's association id plus its partner associations forms the preferred
            // fallback pool; a null partner list is treated as empty.
            short countryId = (short)Game.instance.ManagedClub[Game.instance.g_currUser].AssociationID;
            List<short> countryIds = getPartnerAssociations(countryId);
            countryIds = countryIds != null ? countryIds : new List<short>();
            countryIds.Add(countryId);

            List<int> playerIds = new List<int>();
            // This prefilter keeps existing, respawned players aged 20 or under who fall in the
            // window and play a position with an open request.
            foreach (int player in Game.instance.g_PlayerData.Keys)
            {
                if (PlayerData.PlayerExists(player))
                {
                    if (!PlayerData.GetRespawned(player) || Player.GetAge(player) > 20)
                        continue;

                    int potential = Player.GetPotential(player);
                    int position = Helpers.GetPlayerBasicPosition(Player.GetPosition(player, true));
                    if (potential < potentialCutOff || potential >= potentialMax || requiredPlayerPositionCount[position] <= 0)
                        continue;

                    playerIds.Add(player);
                }
            }

            // Shuffling stops the lowest player ids from always filling the requests.
            playerIds.Shuffle();
            foreach (int playerId in playerIds)
            {
                if (requiredPlayers.Count <= 0)
                    break;

                if (!PlayerData.GetRespawned(playerId))
                    continue;

                int potential = Player.GetPotential(playerId);            
                int position = Helpers.GetPlayerBasicPosition(Player.GetPosition(playerId, true));
                // The window and position counts are checked again because they shrink as requests
                // are filled during this loop.
                if (potential < potentialCutOff || potential >= potentialMax || requiredPlayerPositionCount[position] <= 0)
                    continue;

                // Each player is tried against requests in order and is used for at most one
                // request, because every match path breaks.
                for (int required = 0; required < requiredPlayers.Count; required++)
                {
                    if (position != requiredPlayers[required].position)
                        continue;

                    if (!youthAcademy.DoesPlayerPotentialMeetRequirement(potential, requiredPlayers[required].potential))
                        continue;
                    int playerCountryId = PlayerData.GetCountryDataID(playerId);
                    // A player whose country data id equals the home id fills the request at once.
                    // The entry is removed from all three parallel lists at the same index to keep
                    // them aligned, and the window is recomputed from the requests left.
                    if (playerCountryId == countryId)
                    {
                        requiredPlayers.RemoveAt(required);
                        countryNotFoundPlayers.RemoveAt(required);
                        countryNotFoundDesperatePlayers.RemoveAt(required);
                        if (requiredPlayers.Count > 0)
                        {
                            potentialCutOff = requiredPlayers.Min(p => youthAcademy.GetPotentialBandingMinPotential(p.potential));
                            potentialMax = requiredPlayers.Max(p => youthAcademy.GetPotentialBandingMaxPotential(p.potential));
                        }
                        requiredPlayerPositionCount[position]--;
                        respawnPlayerToManagedClub(playerId);
                        YouthAcademy.AddPlayerToYouthPlayersList(playerId);
                        break;
                    }
                    else if (requiredPlayers[required].isDesperate)
                    {
                        // A candidate from a partner or home association goes in the preferred
                        // slot; anyone else goes in the last-resort slot.
                        if (countryIds.IndexOf((short)PlayerData.GetCountryDataID(playerId)) != -1)
                            countryNotFoundPlayers[required] = playerId;
                        else
                            countryNotFoundDesperatePlayers[required] = playerId;
                        break;
                    }
                }
            }

            // Runs backwards so that RemoveAt keeps the lower indices of the parallel lists valid.
            // A partner candidate is taken before a last-resort one.
            for (int req = requiredPlayers.Count - 1; req >= 0; req--)
            {
                int id = countryNotFoundPlayers[req] > 0 ? countryNotFoundPlayers[req] : ((countryNotFoundDesperatePlayers[req] > 0) ? countryNotFoundDesperatePlayers[req] : 0);
                if (id > 0)
                {
                    // The fallback player's country is rewritten to the managed club's id before
                    // joining, so the request is filled as a home player.
                    Game.instance.g_PlayerData[id].CountryDataID = countryId;
                    requiredPlayers.RemoveAt(req);
                    respawnPlayerToManagedClub(id);
                    YouthAcademy.AddPlayerToYouthPlayersList(id);
                }
            }
        }
        //---------------------------------------------------------------------------------------------------------------
        public static int giveRespawnToManagedClub(short clubId, int position = 0)
        {
            //For First Load
            int currSeed = Game.instance.Random.GetSeed();
            // The seed is fixed from club and position. For example, club 12 and position 4 always
            // seed 16, so the same call always picks the same player; the saved seed is restored
            // at the end.
            Game.instance.Random.SetSeed(clubId + position);
            
            YouthAcademy youthAcademy = YouthAcademy.GetInstance();
            youthAcademy.SetPotentialRatingBands();
            // Band 4's minimum potential becomes the cap handed to giveRespawnToClub.
            byte potential = (byte)youthAcademy.GetPotentialBandingMinPotential(4);
            int player = giveRespawnToClub(clubId, position, potential);
            if (player > 0)
            {
                ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
                // Status, message and squad flag apply to the current user's managed club,
                // whatever clubId was passed.
                PlayerStatusInfo.Init(managedClub.PlayerStatus, player);
                Messages.Add(MessageType.FirstTeamPlayerGiven, new object[] { player });
                Player.SetFirstTeam(player, false);
            }
            
            Game.instance.Random.SetSeed(currSeed);
            
            return (player);
        }
        //---------------------------------------------------------------------------------------------------------------
        public static int giveRespawnToClub(short clubId, int position = 0, byte maxPotential = 75)
        {
            //For Respawning Team
            //For First Load
            int currSeed = Game.instance.Random.GetSeed();
            Game.instance.Random.SetSeed(clubId + position);
            // The cap never goes below 60, so passing 50 gives 60.
            maxPotential = (byte)Math.Max(60, (int)maxPotential);

            int winningPlayer = 0; //not for first load
            int secondPlayer = 0; //not for first load
            int club_countryDataId = Club.GetCountryDataID(clubId);
            // Player ids start at 1: a world of fewer players than the look-back starts there.
            int startPlayer = Math.Max(1, Game.instance.g_PlayerData_NextPlayerID - Game.instance.Random.GetRand(3000, 4000));
            for (int p = startPlayer; p < Game.instance.g_PlayerData_NextPlayerID; p++)
            {
                // position is a bit mask tested against the player's position bits, and 0 accepts
                // every position.
                if (position == 0 || (PlayerData.GetPosition(p) & position) > 0)
                {
                    if (PlayerData.HasRespawnedAnotherPlayer(p))//check player has not recently respawned
                        continue;

                    // The first eligible player under the cap is respawned at age 18 with the
                    // club's country, and the search stops.
                    if (Player.GetPotential(p) < maxPotential)
                    {
                        winningPlayer = Generator.RespawnPlayer(p, Game.instance.CurrentDate, 18, club_countryDataId);
                        break;
                    }
                    else if (secondPlayer == 0)
                    {
                        // The first eligible player at or above the cap is kept as a fallback.
                        secondPlayer = p;
                    }
                }
            }
            if (winningPlayer == 0 && secondPlayer > 0)
            {
                // The fallback's potential is forced to the cap, and its rating becomes the cap
                // minus 10, clamped to 60–75. For example, a cap of 80 gives 70, 90 gives 75, and
                // 60 gives 60.
                winningPlayer = Generator.RespawnPlayer(secondPlayer, Game.instance.CurrentDate, 18, club_countryDataId);
                Game.instance.g_PlayerData[winningPlayer].Potential = maxPotential;
                Game.instance.g_PlayerData[winningPlayer].Rating = (byte)Math.Max(60, Math.Min(75, maxPotential - 10));
            }
            if (winningPlayer > 0)
            {
                //Contract expiry transfer so we have an official record of it
                int contractLengthYears = Player.GenerateNewContractLengthForUnmanagedClub(winningPlayer);
                // Logged as a free move (club 0, amount -3) with a generated contract length,
                // wages and end date, so the arrival appears in the transfer history.
                transferPlayer(winningPlayer, 0, clubId, -3, Player.GenerateNewContractWages(winningPlayer, clubId, (byte)contractLengthYears), Player.ConvertContractYearsToDate(contractLengthYears, Game.instance.CurrentDate, Game.instance.g_ClubData[clubId].LeagueID), true);
            }
            
            return (winningPlayer);
        }
        //---------------------------------------------------------------------------------------------------------------
        public static bool CanClubLetPlayerGo(int playerID)
        {
            short clubID = Player.GetClubID(playerID);
            // Release is limited only in the China build, when club and player both have country
            // data id 42 and the player's position is not 1. In every other case the club may let
            // the player go.
            if (Game.instance.IsChinaBuild && Club.GetCountryDataID(clubID) == 42 && PlayerData.GetCountryDataID(playerID) == 42 && PlayerData.GetPosition(playerID) != 1)
                return (CheckEnoughHomeGrownPlayers(clubID));

            return (true);
        }
        //---------------------------------------------------------------------------------------------------------------
        public static bool CheckEnoughHomeGrownPlayers(short clubID)
        {//Must have more than 20 home grown players that are not injured or suspended or goalkeepers
            int club_countryDataId = Club.GetCountryDataID(clubID);
            List<int> players = Club.GetPlayers(clubID);
            NextFixtureInfo nextFixtureInfo = Game.instance.GetNextFixture(clubID);
            // Starts from the whole squad and subtracts each player who is in position 1, foreign,
            // injured, or suspended for the next fixture's competition. Suspensions are ignored
            // when there is no next fixture.
            int homegrowns = players.Count;
            for (int i = 0; i < players.Count; i++)
            {
                int player = players[i];
                if (Player.GetPosition(player) == 1 || PlayerData.GetCountryDataID(player) != club_countryDataId || Player.IsInjured(player, Game.instance.CurrentDate) || (nextFixtureInfo != null && Player.IsSuspended(player, Player.GetAssociationID(player), nextFixtureInfo.fixture.competitiontype, nextFixtureInfo.fixture.competitionid)))
                    homegrowns--;
            }
            Debug.Log("home grown player count = " + homegrowns);

            return (homegrowns > 20);
        }
        //---------------------------------------------------------------------------------------------------------------
    }
}
