using System;
using System.Collections.Generic;

namespace cyberio
{
    public partial class Transfers
    {
        public static bool transferWindowsExist(short associationID)
        {
            throw new NotImplementedException();
        }

        public static bool outsideTransferWindow(short associationID)
        {
            throw new NotImplementedException();
        }

        public static bool isFirstDayOfTransferWindow(short associationID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static bool isLastDayOfTransferWindow(short associationID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static DateTime getCurrentTransferWindowEndDate(short associationID)
        {
            throw new NotImplementedException();
        }

        public static DateTime getNextTransferWindowDate(short associationID)
        {
            throw new NotImplementedException();
        }

        public static DateTime calculateCurrentTransferWindowEndDate(short associationID)
        {
            throw new NotImplementedException();
        }

        public static DateTime calculateNextTransferWindowDate(short associationID)
        {
            throw new NotImplementedException();
        }

        public static void SetupPartnerAssociations()
        {
            throw new NotImplementedException();
        }

        public static void updateTransferProfile(bool firstRun)
        {
            throw new NotImplementedException();
        }

        public static void updateClubTransferProfile(short clubID, bool firstRun)
        {
            throw new NotImplementedException();
        }

        public static void updateAllClubTransferList()
        {
            throw new NotImplementedException();
        }

        public static void setupBigPlayers()
        {
            throw new NotImplementedException();
        }

        public static void RefreshTransferTiers()
        {
            throw new NotImplementedException();
        }

        public static void populateClubTransferList(short clubID, List<int> players = null)
        {
            throw new NotImplementedException();
        }

        public static void refreshClubTopPlayerProfile(short clubID)
        {
            throw new NotImplementedException();
        }

        public static void addPlayerToTransferProfile(TransferProfile profile, short age, RatingBanding ratingBanding, int position)
        {
            throw new NotImplementedException();
        }

        public static void removePlayerFromTransferProfile(TransferProfile profile, short age, RatingBanding ratingBanding, int position, int countryDataID)
        {
            throw new NotImplementedException();
        }

        public static Dictionary<short, RatingBanding> getRatingBandDiffereces(Dictionary<short, RatingBanding> originalRatingBandings, Dictionary<short, RatingBanding> ratingBandings)
        {
            throw new NotImplementedException();
        }

        public static void removePlayerFromClubTransferList(short clubID, int playerID)
        {
            throw new NotImplementedException();
        }

        public static void removePlayerFromTransferList(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool playerIsTransferBanned(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void RespawnPlayerForClub(short clubID, Constants.PlayerPosition position)
        {
            throw new NotImplementedException();
        }

        public static void SendPlayerRetirementWarningMessages()
        {
            throw new NotImplementedException();
        }
    }
}
