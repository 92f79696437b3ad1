using System;
using System.Collections.Generic;

namespace cyberio
{
    public partial class Transfers
    {
        /// <summary>
        /// The days of a window in the given year: its first day, and the day after its last (a
        /// window whose end is before its start ends in the next year).
        /// </summary>
        static void GetWindowDates(TransferWindow window, int year, out DateTime start, out DateTime end)
        {
            start = new DateTime(year, window.startMonth, Math.Min((int)window.startDay, DateTime.DaysInMonth(year, window.startMonth)));
            int endYear = (window.endMonth < window.startMonth || (window.endMonth == window.startMonth && window.endDay < window.startDay)) ? year + 1 : year;
            end = new DateTime(endYear, window.endMonth, Math.Min((int)window.endDay, DateTime.DaysInMonth(endYear, window.endMonth))).AddDays(1);
        }

        /// <summary>
        /// Squad figures of a list of players into a profile's bandings: per rating band the
        /// keepers, defenders, midfielders and forwards (by the player's key position), their
        /// average age and nationalities.
        /// </summary>
        static void FillRatingBandings(Dictionary<short, RatingBanding> bandings, List<int> players)
        {
            Dictionary<short, int> ageTotals = new Dictionary<short, int>();
            foreach (int playerID in players)
            {
                short band = getPlayerRatingBanding(Player.GetRatingQuick(playerID));
                addPlayerToBanding(bandings[band], Player.GetPosition(playerID, true));
                short country = PlayerData.GetCountryDataID(playerID);
                bandings[band].nationalities[country] = (short)(bandings[band].nationalities.ContainsKey(country) ? bandings[band].nationalities[country] + 1 : 1);
                ageTotals[band] = (ageTotals.ContainsKey(band) ? ageTotals[band] : 0) + Player.GetApproxAge(playerID);
            }
            foreach (short band in ageTotals.Keys)
            {
                RatingBanding banding = bandings[band];
                int count = banding.numKeepers + banding.numDefenders + banding.numMidfielders + banding.numForwards;
                banding.averageAge = (byte)(ageTotals[band] / Math.Max(1, count));
            }
        }

        static void addPlayerToBanding(RatingBanding banding, int position)
        {
            switch (Helpers.GetPlayerBasicPosition(position))
            {
                case Constants.CONST_POSITION_BASIC_GK: banding.numKeepers++; break;
                case Constants.CONST_POSITION_BASIC_DEF: banding.numDefenders++; break;
                case Constants.CONST_POSITION_BASIC_MID: banding.numMidfielders++; break;
                default: banding.numForwards++; break;
            }
        }

        static short AverageRating(List<int> players, int count)
        {
            int n = Math.Min(count, players.Count);
            int total = 0;
            for (int i = 0; i < n; i++)
            {
                total += Player.GetRatingQuick(players[i]);
            }
            return (short)(n > 0 ? total / n : 0);
        }
        /// <summary>
        /// Clubs of the chosen countries and of the continental competitions trade.
        /// </summary>
        static bool clubTrades(short clubID)
        {
            if (Game.instance.ChosenCountries.Contains(Club.GetAssociationID(clubID)))
            {
                return true;
            }
            foreach (ContinentalComp comp in Game.instance.g_continentalCompetitions.Values)
            {
                if (comp != null && comp.clubs.Contains(clubID))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool transferWindowsExist(short associationID)
        {
            return g_transferWindows != null && g_transferWindows.ContainsKey(associationID) && g_transferWindows[associationID].Count > 0;
        }

        public static bool outsideTransferWindow(short associationID)
        {
            // Closed when no window is open for it, or when the open one has ended.
            DateTime endDate = getCurrentTransferWindowEndDate(associationID);
            return endDate == DateTime.MinValue || Game.instance.CurrentDate >= endDate;
        }

        public static bool isFirstDayOfTransferWindow(short associationID, DateTime date)
        {
            if (!transferWindowsExist(associationID))
            {
                return false;
            }
            foreach (TransferWindow window in g_transferWindows[associationID])
            {
                DateTime start, end;
                GetWindowDates(window, date.Year, out start, out end);
                if (start == date.Date)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool isLastDayOfTransferWindow(short associationID, DateTime date)
        {
            if (!transferWindowsExist(associationID))
            {
                return false;
            }
            foreach (TransferWindow window in g_transferWindows[associationID])
            {
                for (int year = date.Year - 1; year <= date.Year; year++)
                {
                    DateTime start, end;
                    GetWindowDates(window, year, out start, out end);
                    if (end.AddDays(-1) == date.Date)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static DateTime getCurrentTransferWindowEndDate(short associationID)
        {
            // The end kept for the open window (updateTransferWindows); worked out when none is
            // kept yet.
            DateTime endDate;
            return g_transferWindowEndDates.TryGetValue(associationID, out endDate) ? endDate : calculateCurrentTransferWindowEndDate(associationID);
        }

        public static DateTime getNextTransferWindowDate(short associationID)
        {
            DateTime startDate;
            return g_transferWindowNextStartDates.TryGetValue(associationID, out startDate) ? startDate : calculateNextTransferWindowDate(associationID);
        }

        public static DateTime calculateCurrentTransferWindowEndDate(short associationID)
        {
            // The day after the last day of the window open today; DateTime.MinValue when none is.
            if (!transferWindowsExist(associationID))
            {
                return DateTime.MinValue;
            }
            DateTime today = Game.instance.CurrentDate;
            foreach (TransferWindow window in g_transferWindows[associationID])
            {
                for (int year = today.Year - 1; year <= today.Year; year++)
                {
                    DateTime start, end;
                    GetWindowDates(window, year, out start, out end);
                    if (start <= today && today < end)
                    {
                        return end;
                    }
                }
            }
            return DateTime.MinValue;
        }

        public static DateTime calculateNextTransferWindowDate(short associationID)
        {
            // The first day of the next window to open after today; DateTime.MinValue without
            // windows.
            if (!transferWindowsExist(associationID))
            {
                return DateTime.MinValue;
            }
            DateTime today = Game.instance.CurrentDate;
            DateTime next = DateTime.MaxValue;
            foreach (TransferWindow window in g_transferWindows[associationID])
            {
                for (int year = today.Year; year <= today.Year + 1; year++)
                {
                    DateTime start, end;
                    GetWindowDates(window, year, out start, out end);
                    if (start > today && start < next)
                    {
                        next = start;
                    }
                }
            }
            return next;
        }

        public static void SetupPartnerAssociations()
        {
            // Each association that trades internationally buys from the others on its continent.
            g_internationalTransferAssociationPartners = new Dictionary<short, List<short>>();
            foreach (short associationID in g_internationalTransferAssociations)
            {
                List<short> partners = new List<short>();
                foreach (short other in g_internationalTransferAssociations)
                {
                    if (other != associationID && CountryData.GetContinent(other) == CountryData.GetContinent(associationID))
                    {
                        partners.Add(other);
                    }
                }
                g_internationalTransferAssociationPartners[associationID] = partners;
            }
        }

        public static void updateTransferProfile(bool firstRun)
        {
            // The profiles of the clubs that trade: those of the chosen countries and of the
            // continental competitions.
            foreach (short clubID in Game.instance.g_ClubData.Keys)
            {
                if (clubTrades(clubID))
                {
                    updateClubTransferProfile(clubID, firstRun);
                }
            }
        }

        public static void updateClubTransferProfile(short clubID, bool firstRun)
        {
            // The squad's make-up now; on the first run it is also the make-up the club keeps up
            // (the original figures), which getPlayersForClub compares against.
            List<int> players = Club.GetPlayers(clubID);
            TransferProfile profile = Game.instance.getTransferProfile(clubID);
            if (profile == null || firstRun)
            {
                profile = new TransferProfile();
                Game.instance.g_clubdata_transferprofile[clubID] = profile;
            }

            profile.numPlayers = (short)players.Count;
            int ageTotal = 0;
            profile.nationalities = new Dictionary<short, short>();
            foreach (int playerID in players)
            {
                ageTotal += Player.GetApproxAge(playerID);
                short country = PlayerData.GetCountryDataID(playerID);
                profile.nationalities[country] = (short)(profile.nationalities.ContainsKey(country) ? profile.nationalities[country] + 1 : 1);
            }
            profile.averageAge = (short)(players.Count > 0 ? ageTotal / players.Count : 0);
            profile.ratingBandings = new TransferProfile().ratingBandings;
            FillRatingBandings(profile.ratingBandings, players);

            if (firstRun)
            {
                profile.originalNumPlayers = profile.numPlayers;
                profile.originalAverageAge = profile.averageAge;
                profile.originalNationalities = new Dictionary<short, short>(profile.nationalities);
                profile.originalRatingBandings = new TransferProfile().originalRatingBandings;
                FillRatingBandings(profile.originalRatingBandings, players);
            }

            refreshClubTopPlayerProfile(clubID);
        }

        public static void updateAllClubTransferList()
        {
            foreach (short clubID in Game.instance.g_ClubData.Keys)
            {
                populateClubTransferList(clubID);
            }
        }

        public static void setupBigPlayers()
        {
            // The players rated 90 or more (rating bands 4 and 5) at clubs other than the managed
            // one, who the big clubs bid for; the count of big transfers starts again each year.
            int year = Game.instance.CurrentDate.Year;
            if (g_bigPlayersYear != year)
            {
                g_bigPlayersYear = year;
                g_bigTransfersMadeThisYear = 0;
                g_bigTransferClubs = new List<short>();
            }
            g_bigPlayersList = new List<int>();
            short managedClubID = Game.GetCurrentUserClubID();
            foreach (KeyValuePair<int, short> kvp in Game.instance.g_playerclub)
            {
                if (kvp.Value != Club.NOCLUB && kvp.Value != managedClubID && !PlayerData.GetOnLoan(kvp.Key) && getPlayerRatingBanding(Player.GetRatingQuick(kvp.Key)) >= 4)
                {
                    g_bigPlayersList.Add(kvp.Key);
                }
            }
        }

        public static void RefreshTransferTiers()
        {
            // A club takes the transfer tier of the league it plays in now.
            foreach (KeyValuePair<short, Club> kvp in Game.instance.g_ClubData)
            {
                LeagueData league;
                if (Game.instance.g_LeagueData.TryGetValue(Club.GetLeagueDataId(kvp.Key), out league))
                {
                    kvp.Value.transferTier = league.transferTier;
                }
            }
        }

        public static void populateClubTransferList(short clubID, List<int> players = null)
        {
            // A computer club lists the players outside its best 18 who will not grow past its
            // average and are not on loan; the managed club's list is the manager's own.
            ListInt transferList = new ListInt();
            Game.instance.g_clubdata_transferlist[clubID] = transferList;
            if (clubID == Game.GetCurrentUserClubID())
            {
                return;
            }
            if (players == null)
            {
                players = Club.GetPlayers(clubID);
            }
            List<int> squad = new List<int>(players);
            squad.Sort(CustomSort.SortByRatingQuickOnlyDesc);
            int average = AverageRating(squad, squad.Count);
            for (int i = Team.LINEUP_SIZE; i < squad.Count; i++)
            {
                int playerID = squad[i];
                if (!PlayerData.GetOnLoan(playerID) && Player.GetPotential(playerID) <= average)
                {
                    transferList.Add(playerID);
                }
            }
        }

        public static void refreshClubTopPlayerProfile(short clubID)
        {
            // The best players of each line (two keepers, six defenders, six midfielders, four
            // forwards by key position), their average ratings and those of the best eleven; the
            // young players outside the best 18 are offered on loan; the position bits of a line
            // short of players are the club's need.
            TransferProfile profile = Game.instance.getTransferProfile(clubID);
            if (profile == null)
            {
                return;
            }
            List<int> players = Club.GetPlayers(clubID);
            players.Sort(CustomSort.SortByRatingQuickOnlyDesc);
            List<int> keepers = players.FindAll(p => Helpers.GetPlayerBasicPosition(Player.GetPosition(p, true)) == Constants.CONST_POSITION_BASIC_GK);
            List<int> defenders = players.FindAll(p => Helpers.GetPlayerBasicPosition(Player.GetPosition(p, true)) == Constants.CONST_POSITION_BASIC_DEF);
            List<int> midfielders = players.FindAll(p => Helpers.GetPlayerBasicPosition(Player.GetPosition(p, true)) == Constants.CONST_POSITION_BASIC_MID);
            List<int> forwards = players.FindAll(p => Helpers.GetPlayerBasicPosition(Player.GetPosition(p, true)) == Constants.CONST_POSITION_BASIC_FWD);

            profile.numTopKeepers = (short)Math.Min(2, keepers.Count);
            profile.numTopDefenders = (short)Math.Min(6, defenders.Count);
            profile.numTopMidfielders = (short)Math.Min(6, midfielders.Count);
            profile.numTopForwards = (short)Math.Min(4, forwards.Count);
            profile.topPlayersRatingAverage = AverageRating(players, Team.NUM_STARTERS);
            profile.topKeeperRatingAverage = AverageRating(keepers, 1);
            profile.topDefenderRatingAverage = AverageRating(defenders, 4);
            profile.topMidfielderRatingAverage = AverageRating(midfielders, 4);
            profile.topForwardRatingAverage = AverageRating(forwards, 2);

            profile.loanCandidates = new List<int>();
            for (int i = Team.LINEUP_SIZE; i < players.Count; i++)
            {
                if (Player.GetApproxAge(players[i]) < 23 && !PlayerData.GetOnLoan(players[i]))
                {
                    profile.loanCandidates.Add(players[i]);
                }
            }

            profile.needsPositionType = 0;
            if (keepers.Count < 2) profile.needsPositionType |= Constants.CONST_POSITION_MASK_GK;
            if (defenders.Count < 6) profile.needsPositionType |= Constants.CONST_POSITION_MASK_DEF;
            if (midfielders.Count < 6) profile.needsPositionType |= Constants.CONST_POSITION_MASK_MID;
            if (forwards.Count < 4) profile.needsPositionType |= Constants.CONST_POSITION_MASK_FWD;
        }

        public static void addPlayerToTransferProfile(TransferProfile profile, short age, RatingBanding ratingBanding, int position)
        {
            // A player joins the squad: the count and average age move, and his rating band gains one
            // of his line.
            profile.averageAge = (short)((profile.averageAge * profile.numPlayers + age) / (profile.numPlayers + 1));
            profile.numPlayers++;
            addPlayerToBanding(ratingBanding, position);
        }

        public static void removePlayerFromTransferProfile(TransferProfile profile, short age, RatingBanding ratingBanding, int position, int countryDataID)
        {
            // A player leaves the squad: the count, average age and nationality count move, and his
            // rating band loses one of his line.
            if (profile.numPlayers > 1)
            {
                profile.averageAge = (short)Math.Max(0, (profile.averageAge * profile.numPlayers - age) / (profile.numPlayers - 1));
            }
            profile.numPlayers = (short)Math.Max(0, profile.numPlayers - 1);
            short country = (short)countryDataID;
            if (profile.nationalities.ContainsKey(country))
            {
                profile.nationalities[country]--;
                if (profile.nationalities[country] <= 0)
                {
                    profile.nationalities.Remove(country);
                }
            }
            switch (Helpers.GetPlayerBasicPosition(position))
            {
                case Constants.CONST_POSITION_BASIC_GK: if (ratingBanding.numKeepers > 0) ratingBanding.numKeepers--; break;
                case Constants.CONST_POSITION_BASIC_DEF: if (ratingBanding.numDefenders > 0) ratingBanding.numDefenders--; break;
                case Constants.CONST_POSITION_BASIC_MID: if (ratingBanding.numMidfielders > 0) ratingBanding.numMidfielders--; break;
                default: if (ratingBanding.numForwards > 0) ratingBanding.numForwards--; break;
            }
        }

        public static Dictionary<short, RatingBanding> getRatingBandDiffereces(Dictionary<short, RatingBanding> originalRatingBandings, Dictionary<short, RatingBanding> ratingBandings)
        {
            // Per rating band, the players of each line the club has lost since its original
            // make-up: what it needs to buy back (none where it has as many or more).
            Dictionary<short, RatingBanding> differences = new Dictionary<short, RatingBanding>();
            foreach (short band in originalRatingBandings.Keys)
            {
                RatingBanding original = originalRatingBandings[band];
                RatingBanding current = ratingBandings.ContainsKey(band) ? ratingBandings[band] : new RatingBanding();
                RatingBanding difference = new RatingBanding();
                difference.numKeepers = (byte)Math.Max(0, original.numKeepers - current.numKeepers);
                difference.numDefenders = (byte)Math.Max(0, original.numDefenders - current.numDefenders);
                difference.numMidfielders = (byte)Math.Max(0, original.numMidfielders - current.numMidfielders);
                difference.numForwards = (byte)Math.Max(0, original.numForwards - current.numForwards);
                difference.averageAge = original.averageAge;
                differences[band] = difference;
            }
            return differences;
        }

        public static void removePlayerFromClubTransferList(short clubID, int playerID)
        {
            ListInt transferList;
            if (Game.instance.g_clubdata_transferlist.TryGetValue(clubID, out transferList))
            {
                transferList.List.Remove(playerID);
            }
        }

        public static void removePlayerFromTransferList(int playerID)
        {
            // Off the managed club's list, as removePlayerFromLoanList does for the loan list.
            if (Transfers.instance != null)
            {
                Transfers.instance.transferList.Remove(playerID);
            }
        }

        public static bool playerIsTransferBanned(int playerID)
        {
            // Players whose contract talks failed (processContractOffers) are on the black list.
            return playerOnBlackList(playerID);
        }

        public static void RespawnPlayerForClub(short clubID, Constants.PlayerPosition position)
        {
            giveRespawnToClub(clubID, (int)position);
        }

        public static void SendPlayerRetirementWarningMessages()
        {
            // One message naming the managed club's players who have reached their retirement age
            // and stop at the end of the season.
            short clubID = Game.GetCurrentUserClubID();
            if (clubID == Club.NOCLUB)
            {
                return;
            }
            ListString retiring = new ListString();
            foreach (int playerID in Club.GetPlayers(clubID))
            {
                if (Player.GetRetirementAge(playerID) - Player.GetApproxAge(playerID) <= 0)
                {
                    retiring.Add(Player.GetLink(playerID));
                }
            }
            if (retiring.Count() > 0)
            {
                Messages.Add(MSGTYPE.RETIREMENTWARNING, clubID, retiring);
            }
        }
    }
}
