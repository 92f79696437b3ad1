/*
 * Picks AI clubs that might bid for a player, chooses the players an AI club would go after, and
 * records transfer and loan bids along with the messages they raise for the user's club.
 * getInterestedUnmanagedClubsForPlayer puts the player alone in slot 0 of g_clubdata_transferlist.
 * It then asks getPlayersForClub, with club list {0}, whether each candidate club's open rating
 * bands would take him. placeTransferBid and placeLoanBid append to or update
 * instance.transferBids and loanBids, which getUnprocessedBidIndex searches by status.
 * processContractOffers later walks the bids at status 1 and accepts, rejects or completes them.
 * Shared state includes slot 0 of the club transfer lists, the static potential* band lists,
 * g_transfersinprogress, g_transferBlackList and g_managedBidsThisTurn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace cyberio
{
    public partial class Transfers
    {
        /// <summary>
        /// Builds the list of AI clubs that could bid for playerId. A playerClubId of -1 means the
        /// player's current club is looked up, and a null partnerClubs means the candidates are
        /// built from every club. The result never holds the player's club or the user's club. It
        /// also drops clubs that already have an open bid involving the player, and clubs whose
        /// band needs would not take him.
        /// </summary>
        static List<short> getInterestedUnmanagedClubsForPlayer(
            int playerId, 
            short playerClubId = -1, 
            List<short> partnerClubs = null)
        {
            // This must happen before getPlayersForClub runs below. That method is called with
            // club list {0} and reads this slot, so it sees exactly this one player in its
            // free-player branch. Whatever slot 0 held before is thrown away.
            Game.instance.g_clubdata_transferlist[0] = new ListInt();
            Game.instance.g_clubdata_transferlist[0].Add(playerId);

            // Get the player's club
            if (playerClubId == -1)
                playerClubId = Player.GetClubID(playerId, Game.instance.CurrentDate);

            // clubAssocID is the association id of the club which the player plays for.
            int clubAssocID = Club.GetAssociationID(playerClubId);

            // Built once for the whole loop. An association missing from
            // g_internationalTransferAssociations has no key here, so the ContainsKey test below
            // excludes all its clubs.
            Dictionary<int, bool> outside_tf_window = getAssocsOutsideTransferWindow();

            // Get the total amount of clubs.
            int num_clubs = Game.instance.g_ClubDataLastClubIndex;
            
            // A key valued store of each club's DB id to the club object for future look ups 
            Dictionary<short, Club> clubs_legacy = Game.instance.g_ClubData;

            // partnerClubs parameter is nullable. When it is null, the list is built from all clubs.
            if (partnerClubs == null)
            {
                // Needs playerClubId to be a key of g_ClubData whenever partnerClubs is null,
                // because the dictionary indexer throws KeyNotFoundException for a missing key.
                byte playersLeagueId = (byte)clubs_legacy[playerClubId].LeagueID;
                partnerClubs = new List<short>();

                // This list takes every eligible club in the player's own
                // association, including clubs in the same league as the player.
                List<short> sameAssocClubs = new List<short>();

                // Loop over every possible club in the world.
                for (short targetClubIdx = 1; targetClubIdx <= num_clubs; targetClubIdx++)
                {
                    // Club indices run from 1 up to and including g_ClubDataLastClubIndex, so
                    // index 0 is never a candidate here.
                    int associd_i = Club.GetAssociationID(targetClubIdx);
                    // The buying side is the target club. willBuyFromAssociation is asked whether
                    // the target's association buys from the player's association, not the other
                    // way round.
                    if (
                        Club.Exists(targetClubIdx) // Club exists
                        && targetClubIdx != playerClubId // Is not the player's club
                        && outside_tf_window.ContainsKey(associd_i) 
                        && !outside_tf_window[associd_i] // Club's transfer window is open
                        && willBuyFromAssociation((short)associd_i, (short)clubAssocID)
                    )
                    {
                        // Is the club's league allowed to transfer with the player's league?
                        if (g_internationalTransferLeaguePartners.ContainsKey(playersLeagueId))
                        {
                            // If the player's league has a partner list, the target's league must
                            // be in that list or be the same league. Example: player's league 3
                            // with partners {5, 7}. A club in league 5 stays, league 4 is skipped,
                            // and league 3 stays. If the player's league has no partner list, only
                            // the same league passes.
                            if (
                                !g_internationalTransferLeaguePartners[playersLeagueId].Contains(
                                    (byte)clubs_legacy[targetClubIdx].LeagueID) 
                                && playersLeagueId != (byte)clubs_legacy[targetClubIdx].LeagueID
                            ) {
                                continue;
                            }
                        }
                        else if (playersLeagueId != (byte)clubs_legacy[targetClubIdx].LeagueID)
                        {
                            continue;
                        }

                        // Same-association clubs are kept in their own list so they can be placed
                        // ahead of foreign clubs after shuffling.
                        if (clubAssocID == associd_i)
                        {
                            sameAssocClubs.Add(targetClubIdx);
                        }
                        else 
                        {
                            partnerClubs.Add(targetClubIdx);
                        }
                    }
                }
                
                // The two groups are shuffled separately. The order is random within each group,
                // but after the concatenation every same-association club still comes before every
                // other club.
                sameAssocClubs.Shuffle();
                partnerClubs.Shuffle();
            
                // Combine all clubs, starting with clubs which have the same AssociationID as the player's club.
                partnerClubs = Enumerable.Concat(sameAssocClubs, partnerClubs).ToList();
            }

            // AI club should not have it's own team in the partner clubs list.
            if (Club.Exists(playerClubId) && partnerClubs.IndexOf(playerClubId) != -1)
                partnerClubs.Splice(partnerClubs.IndexOf(playerClubId), 1);
            
            // Remove the user's managed club
            int userManagedClubId = Game.instance.ManagedClub[0].ClubID;

            // IndexOf returns the first match only, so a single occurrence is removed from the
            // list.
            if (partnerClubs.IndexOf((short)userManagedClubId) != -1)
                partnerClubs.Splice(partnerClubs.IndexOf((short)userManagedClubId), 1);

            // The count is fixed here; partnerClubs is not changed inside the loop that follows.
            int numPartnerClubs = partnerClubs.Count;

            List<short> validPartnerClubs = new List<short>();

            // Keep the clubs which would take at least one player and have not already bid for this player.
            for (int idx_p = 0; idx_p < numPartnerClubs; idx_p++)
            {
                // maxPlayers is 1 and the club list is {0}, so the only player examined is the one
                // placed in slot 0 above. A count above zero means this club's missing bands would
                // take him. getUnprocessedBidIndex matches the club on either side of a bid, so an
                // open bid where this club is the seller also excludes it.
                if (getPlayersForClub(
                        partnerClubs[idx_p],
                        new List<short> { 0 },
                        null,
                        1).Count > 0
                    && getUnprocessedBidIndex(playerId, partnerClubs[idx_p]) == -1)
                {
                    validPartnerClubs.Add(partnerClubs[idx_p]);
                }
            }

            // Remove the managed club from the list
            int managedClubIdx = validPartnerClubs.IndexOf((short)userManagedClubId);
            if (managedClubIdx != -1) {
                validPartnerClubs.RemoveAt(managedClubIdx);
            }

            return validPartnerClubs;
        }


        /// <summary>
        /// Maps each transfer association to whether it is outside its transfer window.
        /// </summary>
        static Dictionary<int, bool> getAssocsOutsideTransferWindow()
        {
            // Each association in g_internationalTransferAssociations becomes a key.
            // Dictionary.Add throws ArgumentException if that list holds the same association
            // twice.
            Dictionary<int, bool> results = new Dictionary<int, bool>();

            for (int idx = 0; idx < g_internationalTransferAssociations.Count; idx++)
            {
                results.Add(g_internationalTransferAssociations[idx], 
                    outsideTransferWindow(g_internationalTransferAssociations[idx]));
            }
            return results;

        }

        /// <summary>
        /// Clubs of associd may buy from partnerAssocId when the two ids are equal, or when
        /// partnerAssocId is in associd's own partner list. The relation is one-way. Example: if
        /// association 2 lists 9, then (2, 9) is true, but (9, 2) is true only if 9 lists 2.
        /// </summary>
        static bool willBuyFromAssociation(short associd, short partnerAssocId)
        {
            if (associd == partnerAssocId)
                return true;
            if (g_internationalTransferAssociationPartners.ContainsKey(associd))
            {
                int partnersCount = g_internationalTransferAssociationPartners[associd].Count;
                List<short> partnerAssocsFromAssocId = g_internationalTransferAssociationPartners[associd];
                for (int assocPartnerIdx = 0; assocPartnerIdx < partnersCount; assocPartnerIdx++)
                {
                    if (partnerAssocsFromAssocId[assocPartnerIdx] == partnerAssocId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first club whose Name contains the given text, matched
        /// case-sensitively by String.Contains in the dictionary's enumeration order. It returns 0
        /// when no club matches.
        /// </summary>
        static int getClubIDFromName(string name)
        {
            int res = 0;
            foreach(KeyValuePair<short, Club> keyval in Game.instance.g_ClubData)
            {
                if (keyval.Value.Name.Contains(name))
                {
                   res = keyval.Key;
                   break;
                }
            }
            return res;
        }

        /// <summary>
        /// The sum is divided as integers, so the average is truncated. Example: rating 71 and
        /// potential 76 give 147 / 2 = 73.
        /// </summary>
        static short GetAvgOfPotenialAndRating(int playerID) {
            short rating = Player.GetRatingQuick(
                playerID, Game.instance.CurrentDate);
            short potential = Player.GetPotential( playerID);

            short avg = (short) ((rating + potential) / 2);
            return avg;
        }

        /// <summary>
        /// Collects players from the given clubs which fit the club's missing rating bands.
        /// </summary>
        /// <param name="requiredBands">null to derive them from the club's transfer profile</param>
        /// <param name="maxPlayers">the maximum number of players returned</param>
        /// <returns></returns>
        static List<int> getPlayersForClub(short clubId, List<short> clubList,
            Dictionary<short, RatingBanding> requiredBands, int maxPlayers) {

            List<int> results = new List<int>();
            
            // A club that does not exist gives null, not an empty list. A club with no transfer
            // profile skips the block below and gets an empty list.
            if (Club.Exists(clubId) == false)
                return null;

            DateTime gameDateCurr = Game.instance.CurrentDate;

            // The Club which is receiving the incoming player.
            TransferProfile clubProfile = Game.instance.getTransferProfile(clubId);

            if (clubProfile != null)
            {
                Dictionary<short, RatingBanding> originalRatingBandings = clubProfile.originalRatingBandings;
                Dictionary<short, RatingBanding> ratingBandings = clubProfile.ratingBandings;

                // When the caller passes no bands, the needs come from the profile's original and
                // current rating bandings.
                if (requiredBands == null)
                    requiredBands = getRatingBandDiffereces(originalRatingBandings, ratingBandings);

                // The four potential* lists are static buffers shared across calls, one list per
                // band for bands 0 to 5. They are cleared on every call, so nothing picked for an
                // earlier club carries into this one. Band values used as indexes below must stay
                // within 0 to 5.
                for (short fsdf = 0; fsdf < 6; fsdf++)
                {
                    potentialKeepers[fsdf].Clear();
                    potentialDefenders[fsdf].Clear();
                    potentialMidfielders[fsdf].Clear();
                    potentialForwards[fsdf].Clear();
                }

                Dictionary<short, Club> clubs = Game.instance.g_ClubData;
                int playerCurrentClubId = Game.instance.ManagedClub[0].ClubID;

                // The threshold is the buying club's average rating minus 2, cast to byte.
                // Example: an average of 68 gives 66. Under C#'s default unchecked conversion, an
                // average of 1 becomes 255.
                byte buyingClubAvgRating = (byte)(clubs[clubId].AverageRating - 2);
                byte buyingClubLeagueId = (byte)clubs[clubId].LeagueID;

                // These two thresholds hold the same value. They are named apart because the tests
                // below use one for declining players and the other for potential checks.
                int buyingClubPlayerAverage = buyingClubAvgRating;
                int buyingClubPotentialPlayerAverage = buyingClubAvgRating;

                // The lower band is the band of the adjusted average minus 2. The tests below
                // subtract 2 from a player's band, so comparing against this value is the same as
                // comparing the player's band with the club's own band.
                int buyingClubRatingBandLower = getPlayerRatingBanding(buyingClubAvgRating) - 2;
                int buyingClubRatingPotentialBandLower = getPlayerRatingBanding(buyingClubAvgRating) - 2;

                int clubs_pre_process = clubList.Count;
                for (short targetclubidx = 0; targetclubidx < clubs_pre_process; targetclubidx++)
                {
                    short targetClubId = clubList[targetclubidx]; 
                    // Target club id exists
                    if (targetClubId != 0 && targetClubId != -1) {
                        if (g_internationalTransferLeaguePartners.ContainsKey(buyingClubLeagueId)) {
                            // If the league does not transfer with the target club's league
                            if (!g_internationalTransferLeaguePartners[buyingClubLeagueId].Contains(
                                (byte)clubs[targetClubId].LeagueID) &&
                                buyingClubLeagueId != (byte)clubs[targetClubId].LeagueID) {

                                // then continue to the next club.
                                continue;
                            }
                        } else if (buyingClubLeagueId != (byte)clubs[targetClubId].LeagueID)
                        {
                            // Otherwise if not same league continue to the next club.
                            continue;
                        }
                    }

                    // Retrieve the target club's rating if the club exists
                    byte targetClubAvgRating =
                        targetClubId != 0 && targetClubId != -1
                            ? clubs[targetClubId].AverageRating
                            : (byte)0;

                    // If the buy and sell club are the same skip this target club.
                    if (targetClubId == clubId)
                        continue;

                    // Players of the user's club are checked against the date of the user's last
                    // bid further down.
                    bool isCurrentManagedClub = targetClubId == playerCurrentClubId;

                    // The players-wanting-move list defaults to an empty list when the target club
                    // has no entry, so the second pass simply does nothing for that club.
                    List<int> targetClubTransferList = Game.instance.g_clubdata_transferlist[targetClubId].List;
                    List<int> targetClubPlayersWantingMoveList = Game.instance.g_clubdata_playerswantingbigclubtransfer.
                        ContainsKey(targetClubId) ? 
                        Game.instance.g_clubdata_playerswantingbigclubtransfer[targetClubId].List : 
                        new List<int>();
                    
                    if (isCurrentManagedClub) {
                        // For the user's club, instance.transferList comes first and is joined
                        // with the club's own list into a new list. The stored per-club list is
                        // not changed.
                        targetClubTransferList = Enumerable.ToList(Enumerable.Concat(instance.transferList, targetClubTransferList));
                    }

                    // Pass 0 reads the transfer list and pass 1 reads the players wanting a move.
                    // The two passes use different filter rules below.
                    for (int combinedTransferListIdx = 0; combinedTransferListIdx < 2; combinedTransferListIdx++)
                    {
                        // The transfer list first, then the players wanting a move.
                        List<int> transferListOfTargetClub = 
                            combinedTransferListIdx == 0 ? 
                                targetClubTransferList : 
                                targetClubPlayersWantingMoveList; 

                        for (int targetClubTransferlistIdx = 0; targetClubTransferlistIdx < transferListOfTargetClub.Count; 
                            targetClubTransferlistIdx++) 
                        {
                            int targetClubPlayerId = transferListOfTargetClub[targetClubTransferlistIdx];

                            // The player already plays for the buying club.
                            if (clubId == Player.GetClubID(targetClubPlayerId)) 
                                continue;

                            if (isPlayerOnInProgressList(targetClubPlayerId) && targetclubidx == 1)
                                continue;

                            // The player was transferred within the last 274 days.
                            if ((gameDateCurr - PlayerData.GetLastTransferDate(targetClubPlayerId)).TotalSeconds < 23673600)
                                continue;

                            if (isCurrentManagedClub)
                            {
                                DateTime lastBidDate = getLastBidDate(targetClubPlayerId);
                                // A player of the user's club is skipped if the user's club logged
                                // a bid for him within the last GetRand(21, 35) days. Example: a
                                // draw of 28 moves the cutoff back 2,419,200 seconds, so a bid 20
                                // days ago causes a skip. With no status entry, the date is
                                // DateTime.MinValue, which is never after the cutoff.
                                if (lastBidDate >= gameDateCurr.AddSeconds(-(86400 * Game.instance.Random.GetRand(21, 35))))
                                    continue;
                            }

                            short playerRatingQuick = Player.GetRatingQuick(targetClubPlayerId);

                            // The band decides which requiredBands entry and which potential* list
                            // this player is checked against.
                            short playerRatingQuickBand = getPlayerRatingBanding(playerRatingQuick);

                            if (combinedTransferListIdx == 0) 
                            {
                                // From the free-player pool, the only test is potential of at
                                // least the adjusted average minus 5. Example: adjusted average 66
                                // means a potential of 60 is skipped and 61 passes. The decline,
                                // age and club-gap tests do not apply here.
                                if (targetClubId == 0) // free player
                                {
                                    if (PlayerData.GetPotential(targetClubPlayerId) < buyingClubAvgRating - 5)
                                        continue;
                                }
                                else
                                {
                                    if (PlayerData.GetIndecline(targetClubPlayerId)) 
                                    {
                                        // Working through the subtraction, a declining player is
                                        // skipped unless his band is strictly above the band of
                                        // the buying club's adjusted average. His potential must
                                        // also reach that average.
                                        if (playerRatingQuickBand - 2 <= buyingClubRatingBandLower)
                                        {
                                            continue;
                                        }

                                        if (Player.GetPotential(targetClubPlayerId) < buyingClubPlayerAverage)
                                        {
                                            continue;
                                        }
                                    }
                                    else if (Player.GetApproxAge(targetClubPlayerId) < 23)
                                    {
                                        // For a player under 23, a shortfall in only one of
                                        // potential and current rating is allowed. He is skipped
                                        // only when both are below the adjusted average.
                                        if (PlayerData.GetPotential(targetClubPlayerId) < buyingClubPotentialPlayerAverage &&
                                            playerRatingQuick < buyingClubPotentialPlayerAverage) 
                                        {
                                            continue;
                                        }
                                    }
                                    else if (
                                        Player.GetPotential(targetClubPlayerId) < buyingClubPotentialPlayerAverage &&
                                        playerRatingQuick < buyingClubPotentialPlayerAverage) 
                                    {
                                        continue;
                                    }

                                    // For the -1 pseudo-club, the player's own rating must be no
                                    // more than 3 above the adjusted average. For a real club,
                                    // that club's average may be at most 5 above the buyer's
                                    // adjusted average. Example: buyer at 66 and target at 72
                                    // gives 6 > 5, so the target is skipped. A weaker target gives
                                    // a negative gap and passes.
                                    if (targetClubId == -1) 
                                    {
                                        if (playerRatingQuick > buyingClubAvgRating + 3)
                                            continue;
                                    }
                                    else if (targetClubAvgRating - buyingClubAvgRating > 5)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else if (combinedTransferListIdx == 1) // players wanting to move
                            {
                                // Players asking for a move are considered only when
                                // CompareClubTo(buyer, target) is positive. After that, only the
                                // decline and age tests apply, not the club-gap test.
                                if (CompareClubTo(clubs[clubId], clubs[targetClubId]) <= 0)
                                    continue;

                                if (PlayerData.GetIndecline(targetClubPlayerId)) { 
                                    if (playerRatingQuickBand - 2 <= buyingClubRatingBandLower) 
                                    {
                                        continue;
                                    }

                                    if (Player.GetPotential(targetClubPlayerId) < buyingClubPlayerAverage)
                                    {
                                        continue;
                                    }
                                }
                                else if (Player.GetApproxAge(targetClubPlayerId) < 23)
                                {
                                    if (PlayerData.GetPotential(targetClubPlayerId) < buyingClubPotentialPlayerAverage &&
                                        playerRatingQuick < buyingClubPotentialPlayerAverage) {
                                        continue;
                                    }
                                }
                                else if (
                                    Player.GetPotential(targetClubPlayerId) < buyingClubPotentialPlayerAverage &&
                                    playerRatingQuick < buyingClubPotentialPlayerAverage) {
                                    continue;
                                }
                            }

                            // See if they made a transfer bid already.
                            if (GetTransferBid(clubId, targetClubPlayerId) != null)
                            {
                                continue;
                            }

                            // A player is considered only if his band still needs at least one
                            // player in some position.
                            if (requiredBands[playerRatingQuickBand].numKeepers > 0 ||
                                requiredBands[playerRatingQuickBand].numDefenders > 0 ||
                                requiredBands[playerRatingQuickBand].numMidfielders > 0 ||
                                requiredBands[playerRatingQuickBand].numForwards > 0)
                            {
                                if (
                                    !potentialKeepers[playerRatingQuickBand].Contains(targetClubPlayerId) ||
                                    !potentialDefenders[playerRatingQuickBand].Contains(targetClubPlayerId) ||
                                    !potentialMidfielders[playerRatingQuickBand].Contains(targetClubPlayerId) ||
                                    !potentialForwards[playerRatingQuickBand].Contains(targetClubPlayerId)
                                )
                                {
                                    // GetPosition returns a bitmask. The else-if chain puts a
                                    // player in at most one list, checked in the order keeper,
                                    // defender, midfielder, forward. So a player with both GK and
                                    // DEF bits goes only to keepers when keepers are needed in his
                                    // band.
                                    int playerPositions = PlayerData.GetPosition(targetClubPlayerId);
                                    if (
                                        (playerPositions & Constants.CONST_POSITION_MASK_GK) != 0 &&
                                        requiredBands[playerRatingQuickBand].numKeepers > 0)
                                    {
                                        potentialKeepers[playerRatingQuickBand].Add(targetClubPlayerId);
                                    }
                                    else if (
                                        (playerPositions & Constants.CONST_POSITION_MASK_DEF) != 0 &&
                                        requiredBands[playerRatingQuickBand].numDefenders > 0
                                    )
                                    {
                                        // A defender is taken if any of three conditions holds.
                                        // His band is below the buying club's band. Or the
                                        // profile's needsPositionType has no defender bit. Or
                                        // needsPositionType shares a bit with his positions. So
                                        // when the club needs particular defensive positions, a
                                        // player at or above its band must cover one of them.
                                        if (playerRatingQuickBand - 2 < buyingClubRatingPotentialBandLower)
                                        {
                                            potentialDefenders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & Constants.CONST_POSITION_MASK_DEF) == 0)
                                        {
                                            potentialDefenders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & playerPositions) != 0)
                                        {
                                            potentialDefenders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                    }
                                    else if (
                                        (playerPositions & Constants.CONST_POSITION_MASK_MID) != 0 &&
                                        requiredBands[playerRatingQuickBand].numMidfielders > 0
                                    )
                                    {
                                        // Same three-way acceptance as for defenders, using the
                                        // midfield mask.
                                        if (playerRatingQuickBand - 2 < buyingClubRatingPotentialBandLower)
                                        {
                                            potentialMidfielders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & Constants.CONST_POSITION_MASK_MID) == 0)
                                        {
                                            potentialMidfielders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & playerPositions) != 0)
                                        {
                                            potentialMidfielders[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                    }
                                    else if (
                                        (playerPositions & Constants.CONST_POSITION_MASK_FWD) != 0 &&
                                        requiredBands[playerRatingQuickBand].numForwards > 0
                                    )
                                    {
                                        // Same three-way acceptance as for defenders, using the
                                        // forward mask.
                                        if (playerRatingQuickBand - 2 < buyingClubRatingPotentialBandLower)
                                        {
                                            potentialForwards[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & Constants.CONST_POSITION_MASK_FWD) == 0)
                                        {
                                            potentialForwards[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                        else if (((int)clubProfile.needsPositionType & playerPositions) != 0)
                                        {
                                            potentialForwards[playerRatingQuickBand].Add(targetClubPlayerId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // For each band from 0 to 5 and each position with a need, candidates are taken in
                // the order they were found, up to the required count. Example: band 3 needs 2
                // defenders. With 5 found, Slice from 0 with length 2 keeps the first two. With 1
                // found, that one is added.
                for (short ratingBandClubIdx = 0; ratingBandClubIdx < 6; ratingBandClubIdx++)
                {
                    if (requiredBands[ratingBandClubIdx].numKeepers > 0 ||
                        potentialKeepers[ratingBandClubIdx].Count > 0 ||
                        requiredBands[ratingBandClubIdx].numDefenders > 0 ||
                        potentialDefenders[ratingBandClubIdx].Count > 0 ||
                        requiredBands[ratingBandClubIdx].numMidfielders > 0 ||
                        potentialMidfielders[ratingBandClubIdx].Count > 0 ||
                        requiredBands[ratingBandClubIdx].numForwards > 0 ||
                        potentialForwards[ratingBandClubIdx].Count > 0)
                    {
                        if (requiredBands[ratingBandClubIdx].numKeepers > 0)
                        {
                            if (potentialKeepers[ratingBandClubIdx].Count >
                                requiredBands[ratingBandClubIdx].numKeepers)
                            {
                                results.AddRange(potentialKeepers[
                                    ratingBandClubIdx].Slice(0, requiredBands[ratingBandClubIdx].numKeepers));
                            }
                            else
                            {
                                results.AddRange(potentialKeepers[ratingBandClubIdx]);
                            }
                        }

                        if (requiredBands[ratingBandClubIdx].numDefenders > 0)
                        {
                            if (potentialDefenders[ratingBandClubIdx].Count >
                                requiredBands[ratingBandClubIdx].numDefenders)
                            {
                                results.AddRange(potentialDefenders[
                                    ratingBandClubIdx].Slice(0, requiredBands[ratingBandClubIdx].numDefenders));
                            }
                            else
                            {
                                results.AddRange(potentialDefenders[ratingBandClubIdx]);
                            }
                        }

                        if (requiredBands[ratingBandClubIdx].numMidfielders > 0)
                        {
                            if (potentialMidfielders[ratingBandClubIdx].Count >
                                requiredBands[ratingBandClubIdx].numMidfielders)
                            {
                                results.AddRange(potentialMidfielders[
                                    ratingBandClubIdx].Slice(0, requiredBands[ratingBandClubIdx].numMidfielders));
                            }
                            else
                            {
                                results.AddRange(potentialMidfielders[ratingBandClubIdx]);
                            }
                        }

                        if (requiredBands[ratingBandClubIdx].numForwards > 0)
                        {
                            if (potentialForwards[ratingBandClubIdx].Count >
                                requiredBands[ratingBandClubIdx].numForwards)
                            {
                                results.AddRange(potentialForwards[
                                    ratingBandClubIdx].Slice(0, requiredBands[ratingBandClubIdx].numForwards));
                            }
                            else
                            {
                                results.AddRange(potentialForwards[ratingBandClubIdx]);
                            }
                        }
                    }
                }
            }
            
            // Trimming happens only when the total is over the limit. The list is first sorted
            // with SortByRatingQuickOnlyDesc, and Splice from index 0 then keeps maxPlayers
            // entries. Example: with maxPlayers 1 and three players found, only the first after
            // sorting is returned.
            if (results.Count > maxPlayers)
            {
                results.Sort(CustomSort.SortByRatingQuickOnlyDesc);
                results = results.Splice(0, maxPlayers);
            }

            return results;
        }

        // in progress list
        static bool isPlayerOnInProgressList(int playerId)
        {
            // A linear scan of g_transfersinprogress.
            for (int i = 0; i < g_transfersinprogress.Count; i++)
            {
                if (g_transfersinprogress[i] == playerId)
                {
                    return true;
                }
            }
            return false;
        }

        /// --------------
        /// BID METHODS
        /// --------------
        static DateTime getLastBidDate(int playerId)
        {
            // Only ManagedClub[0]'s PlayerStatus is read. A player without an entry returns
            // DateTime.MinValue, which sits before any cutoff, so such a player never counts as
            // recently bid for.
            if (Game.instance.ManagedClub[0].PlayerStatus.ContainsKey(playerId))
                return Game.instance.ManagedClub[0].PlayerStatus[playerId].lastBidDate;
            return DateTime.MinValue;
        }

        // unprocessed bid index
        public static int getUnprocessedBidIndex(int playerId, int clubIdFrom = -1)
        {
            // Returns the list index of the first bid for the player that is still open, or -1 if
            // there is none or no instance. A bid is open at status 0, 1 or 15, at status 6 with a
            // nonzero suggestedAmount, or at status 13 with nonzero contract.demandedWages. A
            // clubIdFrom other than -1 matches either the bidding club or the selling club.
            if (instance != null)
            {
                var transferBids = instance.transferBids;

                for (int i = 0; i < transferBids.Count; i++)
                {
                    if (transferBids[i].processed == 0 ||
                        transferBids[i].processed == 1 ||
                        transferBids[i].processed == 15 ||
                        (transferBids[i].processed == 6 && transferBids[i].suggestedAmount != 0) ||
                        (transferBids[i].processed == 13 && transferBids[i].contract.demandedWages != 0))
                    {
                        if (transferBids[i].playerid == playerId)
                        {
                            if (clubIdFrom == -1 || transferBids[i].clubidfrom == clubIdFrom || transferBids[i].clubidto == clubIdFrom)
                            {
                                return i;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the index of the existing unprocessed transfer bid for a player, optionally from a given club.
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <returns>The existing unprocessed bid index.</returns>
        public static int getUnprocessedBidIndex_NEW(int playerId, int clubIdFrom = -1)
        {
            // Same open-status test as getUnprocessedBidIndex, but a given clubIdFrom is matched
            // only against the bidding club, not the selling club.
            if (instance != null)
            {
                var transferBids = instance.transferBids;

                for (int i = 0; i < transferBids.Count; i++)
                {
                    if (transferBids[i].processed == 0 ||
                        transferBids[i].processed == 1 ||
                        transferBids[i].processed == 15 ||
                        (transferBids[i].processed == 6 && transferBids[i].suggestedAmount != 0) ||
                        (transferBids[i].processed == 13 && transferBids[i].contract.demandedWages != 0))
                    {
                        if (transferBids[i].playerid == playerId)
                        {
                            if (clubIdFrom == -1 || transferBids[i].clubidfrom == clubIdFrom)
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }//getUnprocessedBidIndex_NEW()

        /// <summary>
        /// True when both clubs placed a bid on at least one common player less than maxDays before
        /// the current date. The cutoff is strict: with 14, a bid 13 days old counts and one 14
        /// days old does not. Bid status is ignored. Passing the same id twice makes any recent bid
        /// by that club count.
        /// </summary>
        public static bool clubsHaveHadRivalBids(int club1Id, int club2Id, int maxDays = 14)
        {
            bool res = false;
            List<int> club1Bids = new List<int>();
            List<int> club2Bids = new List<int>();

            for (int i = 0; i < instance.transferBids.Count; i++)
            {
                TransferBid bid = instance.transferBids[i];
                if (Game.instance.CurrentDate.Subtract(bid.date) < TimeSpan.FromDays(maxDays))
                { 
                    if (bid.clubidfrom == club1Id)
                    {
                        club1Bids.Add(bid.playerid);
                    }
                    if (bid.clubidfrom == club2Id)
                    {
                        club2Bids.Add(bid.playerid);
                    }
                }
            }

            // Intersect yields each common player id once, so any count above zero means at least
            // one shared target.
            global::System.Collections.Generic.List<int> intersect = Enumerable.ToList<int>(Enumerable.Intersect<int>(club1Bids, club2Bids));
            res = Enumerable.Count<int>(intersect) > 0;

            return res;
        }
        
        /// <summary>
        /// The loan version of the open-bid lookup. Only statuses 0 and 1 count as open, and a
        /// given clubIdFrom may match either side of the loan bid.
        /// </summary>
        public static int getUnprocessedLoanBidIndex(int playerId, int clubIdFrom = -1)
        {
            List<LoanBid> loanBids = Transfers.GetInstance().loanBids;

            for (int i = 0; i < loanBids.Count; i++)
            {
                if (loanBids[i].processed == 0 ||
                    loanBids[i].processed == 1)
                {
                    if (loanBids[i].playerid == playerId)
                    {
                        if (clubIdFrom == -1 || loanBids[i].clubidfrom == clubIdFrom || loanBids[i].clubidto == clubIdFrom)
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        // place bid
        static float calculateBidAmount(int playerId, short clubIdFrom, bool isTransferListed = false)
        {
            // The bid starts from the player's value, and the first matching rule picks a random
            // multiplier. A contract ending within 366 days beats every other rule. Example: value
            // 1,000,000, top-five squad rank, not transfer-listed, and a draw of 1.4 gives
            // 1,400,000 before rounding.
            float value = Player.GetValue(playerId, false, Game.instance.CurrentDate);
            float amount = value;

            //Get Player's rank in the squad
            List<int> playerIds = Club.GetPlayers(Player.GetClubID(playerId));
            // The squad is ordered by quick rating, best first. OrderByDescending is stable, so
            // players with equal ratings keep their original order.
            playerIds = Enumerable.ToList(Enumerable.OrderByDescending(playerIds, id => Player.GetRatingQuick(id)));
            // A player missing from his club's squad list gets index -1. That is below 5, so he
            // falls into the top-five branch.
            int playerIndex = playerIds.IndexOf(playerId);

            // TimeSpan.Days counts whole days, truncated. A contract that has already expired
            // gives a negative number and lands in the expiring branch.
            int playerExpiry = (Player.GetContractExpiryDate(playerId) - Game.instance.CurrentDate).Days;
            if (playerExpiry <= 366)
            {
                amount *= (float)Game.instance.Random.GetRand(0.6, 0.85);
            }
            //if player is in top 5 of best players squad members
            else if (playerIndex < 5)
            {
                if (isTransferListed)
                    amount *= (float)Game.instance.Random.GetRand(1.1, 1.4);
                else
                    amount *= (float)Game.instance.Random.GetRand(1.3, 1.5);
            }
            //if player is a transfer candidate
            else if (isTransferListed)
            {
                amount *= (float)Game.instance.Random.GetRand(0.85, 1.05);
            }
            //if player is remotely useful
            else if (playerIndex < 9)
            {
                amount *= (float)Game.instance.Random.GetRand(1.1, 1.35);
            }
            //if player is squad fodder or worse
            else
            {
                amount *= (float)Game.instance.Random.GetRand(1.0, 1.1);
            }
            // Math.Round with no mode uses MidpointRounding.ToEven, so the float becomes a whole
            // amount before RoundMonetaryValue is applied.
            amount = Helpers.RoundMonetaryValue(Math.Round(amount));
            return amount;
        }

        /// <summary>
        /// Returns false for player id 0 and for a player with a pending transfer on or after
        /// today. If this club's open bid for the player is at status 6, that bid is raised: the
        /// old amount moves to previousOffer and the status returns to 0. Otherwise a new bid is
        /// appended, even when an open bid at another status exists. A retired player still gets
        /// the bid stored, but no messages are raised and the result is false.
        /// </summary>
        public static bool placeTransferBid(short clubIdFrom, int playerId, float amount)
        {
            if (playerId == 0)
                return false;

            int transferBidIndex = getUnprocessedBidIndex(playerId, clubIdFrom);
            int userManagedClubId = Game.GetCurrentUserClubID();
            PendingTransfer pendingTransfer = getPendingTransfer(playerId, Game.instance.CurrentDate);
            if (pendingTransfer != null)
            {
                return false;
            }
            bool existing = false;
            bool retired = false;

            // getUnprocessedBidIndex matches clubIdFrom on either side, so the bid found here may
            // be one where clubIdFrom is the seller.
            if (transferBidIndex != -1 &&
                instance.transferBids[transferBidIndex].processed == 6)
            {
                instance.transferBids[transferBidIndex].previousOffer = instance.transferBids[transferBidIndex].amount;
                instance.transferBids[transferBidIndex].amount = (int)amount;
                instance.transferBids[transferBidIndex].processed = 0;
                existing = true;
            }

            else
            {
                // The index is taken before Add, so it points at the bid appended below.
                transferBidIndex = instance.transferBids.Count;

                if (PlayerData.GetRetired(playerId) == true)
                {
                    retired = true;
                }

                TransferBid tb = new TransferBid();
                tb.clubidfrom = clubIdFrom;
                tb.clubidto = Player.GetClubID(playerId, Game.instance.CurrentDate);
                tb.playerid = playerId;
                tb.date = Game.instance.CurrentDate;
                tb.amount = (int)amount;
                tb.contract = null;

                // A bid for a player with no club starts at status 1 with a contract already
                // built. Its length comes from GenerateNewContractLengthForUnmanagedClub, its
                // expiry follows the buying club's league, and its wages come from
                // GenerateNewContractWages. processContractOffers picks up such bids directly.
                if (tb.clubidto == 0)
                {
                    tb.processed = 1;
                    int length = Player.GenerateNewContractLengthForUnmanagedClub(playerId, 1);
                    tb.contract = new ContractInfo();
                    tb.contract.contractLength = (byte)length;
                    tb.contract.contractExpiry = Player.ConvertContractYearsToDate(length, Game.instance.CurrentDate,
                        Game.instance.g_ClubData[clubIdFrom].LeagueID);
                    tb.contract.wagespw = Player.GenerateNewContractWages(playerId, clubIdFrom, (byte)length);
                }

                instance.transferBids.Add(tb);
            }


            if (retired == false)
            {


                // Messages depend on who is involved. When the user's club is bidding, message 204
                // is sent and the player is shortlisted. When the user's club is selling, the bid
                // counter, in-progress list and last bid date are updated and message 203 is sent.
                // Otherwise, message 205 is sent only for a shortlisted player who is not already
                // in progress.
                if (clubIdFrom == userManagedClubId)
                {
                    Messages.Add(204, new object[] { instance.transferBids[transferBidIndex].clubidto, playerId, amount, existing });
                    Player.AddToShortList(playerId, false);

                    List<Message> messages = Game.instance.ManagedClub[0].messages;
                    // Messages are removed while iterating. The i-- keeps the next message, which
                    // shifts into slot i, from being skipped.
                    for (int i = 0; i < messages.Count; i++)
                    {
                        if (messages[i].Type == 202)
                        {
                            // Unboxing requires exact types: Params[1] must hold a boxed int and
                            // Params[4] a boxed short, or the cast throws InvalidCastException.
                            if ((int)messages[i].Params[1] == playerId && (short)messages[i].Params[4] == userManagedClubId)
                            {
                                messages.RemoveAt(i);
                                i--;
                            }
                        }

                    }
                }
                else if (instance.transferBids[transferBidIndex].clubidto == userManagedClubId)
                {
                    // Counts bids made this turn for players of the user's club.
                    g_managedBidsThisTurn += 1;
                    addPlayerToInProgressList(playerId);
                    setLastBidDate(playerId, Game.instance.CurrentDate);
                    Messages.Add(203, new object[] { clubIdFrom, playerId, amount, existing, Translation.GetText("string-respond-to-transfer-bid") });

                }
                else if (Player.IsOnShortList(playerId) && !isPlayerOnInProgressList(playerId))
                {
                    Messages.Add(205, new object[] { clubIdFrom, playerId, amount });
                }
                // Every non-retired bid records the bidding club as interested in the player,
                // whichever message branch ran.
                addClubToPlayerInterestedList(playerId, clubIdFrom);
                return true;
            }//retired
            return false;
        }//placeTransferBid()

        /// <summary>
        /// Returns false for player id 0, for a pending transfer, or when getUnprocessedBidIndex
        /// finds an open transfer bid between the player and this club. Open loan bids are not
        /// checked here. In every other case a LoanBid is appended. A retired player's loan bid is
        /// stored but returns false without messages.
        /// </summary>
        public static bool placeLoanBid(short clubIdFrom, int playerId, int monthlyFee, short duration)
        {
            if (playerId == 0)
                return false;
            PendingTransfer pendingTransfer = getPendingTransfer(playerId, Game.instance.CurrentDate);
            if (pendingTransfer != null)
            {
                return false;
            }

            int transferBidIndex = getUnprocessedBidIndex(playerId, clubIdFrom);
            bool retired = false;

            if (transferBidIndex != -1)
            {
                return false;
            }

            // The index is taken before Add, so it points at the loan bid appended below.
            transferBidIndex = instance.loanBids.Count;

            if (PlayerData.GetRetired(playerId) == true)
            {
                retired = true;
            }

            LoanBid tb = new LoanBid();
            tb.clubidfrom = clubIdFrom;
            tb.clubidto = Player.GetClubID(playerId, Game.instance.CurrentDate);
            tb.playerid = playerId;
            tb.date = Game.instance.CurrentDate;
            tb.monthlyfee = monthlyFee;
            tb.duration = duration;
            tb.contract = null;

            instance.loanBids.Add(tb);


            if (retired == false)
            {


                int userManagedClubId = Game.instance.ManagedClub[0].ClubID;
                // Unlike transfer bids, there is no message here for shortlisted players when two
                // AI clubs are involved.
                if (clubIdFrom == userManagedClubId)
                {
                    Messages.Add(240, new object[] { instance.loanBids[transferBidIndex].clubidto, playerId });
                    Player.AddToShortList(playerId, false);

                    List<Message> messages = Game.instance.ManagedClub[0].messages;
                    for (int i = 0; i < messages.Count; i++)
                    {
                        if (messages[i].Type == 202)
                        {
                            if ((int)messages[i].Params[1] == playerId && (short)messages[i].Params[4] ==
                                userManagedClubId)
                            {
                                messages.RemoveAt(i);
                                i--;
                            }
                        }

                    }
                }
                else if (instance.loanBids[transferBidIndex].clubidto == userManagedClubId)
                {
                    g_managedBidsThisTurn += 1;
                    addPlayerToInProgressList(playerId);
                    setLastBidDate(playerId, Game.instance.CurrentDate);
                    Messages.Add(233, new object[] { clubIdFrom, playerId, Translation.GetText("string-respond-to-loan-bid") });


                }

                addClubToPlayerInterestedList(playerId, clubIdFrom);
                return true;
            }//retired
            return false;
        }//placeLoanBid()

        /// <summary>
        /// Scans every dated bucket on or after theDate and returns the first transfer whose
        /// PlayersIn[0] is the player. Buckets are visited in Dictionary enumeration order, not
        /// date order, so with several matches the one returned is not guaranteed to be the
        /// earliest. Only the first incoming player of each transfer is compared.
        /// </summary>
        public static PendingTransfer getPendingTransfer(int playerId, DateTime theDate)
        {
            Dictionary<DateTime, PendingTransferList> pendingTransfers = Transfers.GetInstance().g_pendingTransfers;
            foreach (DateTime day in pendingTransfers.Keys)
            {
                if (day >= theDate)
                {
                    List<PendingTransfer> transfers = pendingTransfers[day].List;
                    for (int i = 0; i < transfers.Count; i++)
                    {
                        if (transfers[i].PlayersIn[0] == playerId)
                        {
                            return transfers[i];
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Does nothing when ManagedClub[0] holds no status entry for the player.
        /// </summary>
        static void setLastBidDate(int playerId, DateTime theDate)
        {
            if (Game.instance.ManagedClub[0].PlayerStatus.ContainsKey(playerId))
                Game.instance.ManagedClub[0].PlayerStatus[playerId].lastBidDate = theDate;
        }


        /// <summary>
        /// Records clubId in the player's interested list, creating the list on first use. Only
        /// slots 0 to 4 are checked for an existing entry. While the list holds six or fewer clubs
        /// the id is appended, so the list can reach seven entries. After that, a slot picked by
        /// GetRand(0, 4) is overwritten.
        /// </summary>
        static void addClubToPlayerInterestedList(int playerId, int clubId)
        {
            if (!Game.instance.g_playerdata_clubsinterested.ContainsKey(playerId))
            {
                Game.instance.g_playerdata_clubsinterested.Add(playerId, new ListInt());
            }

            bool found = false;
            for (int i = 0; i < 5; i++)
            {
                if (Game.instance.g_playerdata_clubsinterested[playerId].Contains(clubId) &&
                    Game.instance.g_playerdata_clubsinterested[playerId][i] == clubId)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                bool added = false;
                if (Game.instance.g_playerdata_clubsinterested[playerId].Count() - 1 <= 5)
                {
                    Game.instance.g_playerdata_clubsinterested[playerId].Add(clubId);
                    added = true;
                }
                if (!added)
                {
                    Game.instance.g_playerdata_clubsinterested[playerId][Game.instance.Random.GetRand(0, 4)] = clubId;
                }

            }
        }

        /// <summary>
        /// Handles every bid at status 1. A non-external bid for a player of the user's club is
        /// accepted outright. An external bid, marked by amount -5, is checked against the player's
        /// wage demands. Any other bid with a contract is weighed against rival status-1 bids for
        /// the same player, and the winner is accepted or completed. Bids with a null contract that
        /// fit neither case are left at status 1.
        /// </summary>
        static void processContractOffers()
        {
            int userManagedClubId = Game.instance.ManagedClub[0].ClubID;

            for (int i = 0; i < instance.transferBids.Count; i++)
            {
                TransferBid transferBid = instance.transferBids[i];
                bool transferBidIsExternal = transferBid.amount == -5;
                if (transferBid.processed == 1)
                {
                    //if contract offer is for the managed club accept it
                    if (transferBid.clubidto == userManagedClubId && !transferBidIsExternal)
                    {
                        acceptContractOffer(transferBid);
                    }
                    //otherwise decide whether to make suggestions
                    else if (transferBid.contract != null && transferBidIsExternal)
                    {
                        ContractInfo contractInfo = transferBid.contract;

                        int negotiationSatisfactionMessageCode = -1;

                        double wageDemands = getPlayerWageDemands(transferBid.playerid, transferBid.clubidfrom, transferBid.date, contractInfo.contractLength);
                        // Example: demands of 4,000 and an offer of 1,800 are below half, so the
                        // player is blacklisted with code 7. An offer of 3,000 is not below half,
                        // so it is rejected with code 2 until negotiationCount exceeds 3, when
                        // code 6 blacklists the player. Demands of 1,000 or less never trigger
                        // code 7.
                        if (contractInfo.wagespw < wageDemands)
                        {
                            negotiationSatisfactionMessageCode = 2;
                            contractInfo.negotiationCount++;
                            if (wageDemands > 1000 && contractInfo.wagespw < wageDemands / 2)
                            {
                                g_transferBlackList.Add(transferBid.playerid);
                                negotiationSatisfactionMessageCode = 7;
                                wageDemands = 0;
                            }
                            else
                            if (contractInfo.negotiationCount > 3)
                            {
                                g_transferBlackList.Add(transferBid.playerid);

                                negotiationSatisfactionMessageCode = 6;
                                wageDemands = 0;
                            }
                        }
                        
                        // For a player on loan, the parent club from GetLoanPlayerParentClubID
                        // counts as the owner.
                        short playersClub = PlayerData.GetOnLoan(transferBid.playerid) ? 
                            (short)GetLoanPlayerParentClubID(transferBid.playerid) : Player.GetClubID(transferBid.playerid);

                        // playersClub is not the same as userManagedClubId
                        if (playersClub != userManagedClubId)
                        {
                            // When the owning club is not the user's club, the bid is set to
                            // status 13 and nothing else is decided here.
                            transferBid.processed = 13;
                        }
                        else
                        {
                            // player club is same club
                            if (negotiationSatisfactionMessageCode == -1)
                            {
                                // Wages were met, so the offer goes through if the user's transfer
                                // budget covers the fee plus signing fee. Otherwise the bid is
                                // parked at status 16 with message 198.
                                if (managedClubBalanceSufficient(transferBid))
                                {
                                    acceptContractOffer(transferBid);
                                }
                                else
                                {
                                    transferBid.processed = 16;
                                    Messages.Add(198, new object[] { transferBid.playerid, transferBid.clubidfrom });
                                }
                            }
                            else
                            {
                                rejectContractOffer(transferBid, negotiationSatisfactionMessageCode, wageDemands, 0);

                            }
                        }
                    }
                    else if (transferBid.contract != null) 
                    {
                        // transferBidIsExternal is not true.
                        ContractInfo contractInfo = transferBid.contract;

                        int negotiationSatisfactionMessageCode = -1;
                        
                        // When this count is 1, the scan below stops after examining bid i.
                        int unprocessedBidCountForPlayer = getUnprocessedBidCountForPlayer(transferBid.playerid);

                        List<TransferBid> selectableTransferBids = new List<TransferBid>(){
                            transferBid
                        };
                        
                        int selectedBidIdx = -1;

                        double wageDemands = 0;

                        short selectedClub = 0;

                        // Only status-1 bids for the same player at or after index i are gathered.
                        // The one at index i is already in slot 0 of selectableTransferBids. An AI
                        // bid is always eligible, while a bid from the user's club is eligible
                        // only when its wages meet the demand. The highest wagespw wins, and an
                        // earlier bid wins a tie.
                        for (int j = i; j < instance.transferBids.Count; j++)
                        {
                            TransferBid transferBid_inner = instance.transferBids[j];
                            if (transferBid_inner.processed == 1 &&
                                transferBid_inner.playerid == transferBid.playerid)
                            {
                                if (j != i)
                                    selectableTransferBids.Add(transferBid_inner);

                                if (transferBid_inner.clubidfrom == userManagedClubId)
                                {
                                    if (transferBid_inner.contract == null)
                                        transferBid_inner.contract = new ContractInfo();
                                    
                                    wageDemands = getPlayerWageDemands(transferBid_inner.playerid,
                                            transferBid_inner.clubidfrom, transferBid_inner.date,
                                            transferBid_inner.contract.contractLength);
                                    
                                    if (transferBid_inner.contract.wagespw >= wageDemands)
                                    {
                                        if (selectedBidIdx == -1 ||
                                            transferBid_inner.contract.wagespw > selectableTransferBids[selectedBidIdx].contract.wagespw)
                                        {
                                            // Count - 1 is the slot of the bid just added, or 0
                                            // when j equals i, because the outer bid was placed in
                                            // the list up front.
                                            selectedBidIdx = selectableTransferBids.Count - 1;
                                            selectedClub = transferBid_inner.clubidfrom;
                                        }
                                    }

                                }
                                else
                                if (selectedBidIdx == -1 ||
                                    transferBid_inner.contract.wagespw > selectableTransferBids[selectedBidIdx].contract.wagespw)
                                {
                                    selectedBidIdx = selectableTransferBids.Count - 1;
                                    selectedClub = transferBid_inner.clubidfrom;
                                }
                            }

                            if (unprocessedBidCountForPlayer == 1)
                                break;
                        }

                        // The winning bid is acted on. For the user's club, it is accepted if the
                        // budget allows, else set to status 16 with message 230. For an AI club,
                        // the player moves at once through transferPlayer and leaves the
                        // in-progress list. Losing AI bids go to status 13.
                        for (int j = 0; j < selectableTransferBids.Count; j++)
                        {
                            TransferBid transferBid_inner = selectableTransferBids[j];
                            if (j == selectedBidIdx)
                            {
                                if (transferBid_inner.clubidfrom == userManagedClubId)
                                {
                                    if (managedClubBalanceSufficient(transferBid_inner))
                                    {
                                        acceptContractOffer(transferBid_inner);
                                    }
                                    else
                                    {
                                        transferBid_inner.processed = 16;
                                        Messages.Add(230, new object[] { transferBid_inner.clubidfrom, transferBid_inner.playerid, transferBid_inner.clubidto });
                                    }
                                }
                                else
                                {
                                    transferPlayer(transferBid_inner.playerid, transferBid_inner.clubidto, transferBid_inner.clubidfrom,
                                        transferBid_inner.amount, transferBid_inner.contract.wagespw, transferBid_inner.contract.contractExpiry, true);
                                    removePlayerFromInProgressList(transferBid_inner.playerid);
                                }
                            }
                            else
                            {
                                if (transferBid_inner.clubidfrom == userManagedClubId)
                                {
                                    // With no winner, the user's bid goes through the same wage
                                    // negotiation as above. It uses the demand left in wageDemands
                                    // by the scan and the contract of the bid at index i. When
                                    // another club won, the user's bid is rejected with code 8 and
                                    // that club's id.
                                    if (selectedBidIdx == -1)
                                    {
                                        negotiationSatisfactionMessageCode = 2;
                                        contractInfo.negotiationCount++;
                                        if (wageDemands > 1000 && contractInfo.wagespw < wageDemands / 2)
                                        {
                                            g_transferBlackList.Add(transferBid_inner.playerid);
                                            negotiationSatisfactionMessageCode = 7;
                                            wageDemands = 0;
                                        }
                                        else if (contractInfo.negotiationCount > 3)
                                        {
                                            g_transferBlackList.Add(transferBid_inner.playerid);

                                            negotiationSatisfactionMessageCode = 6;
                                            wageDemands = 0;
                                        }

                                        rejectContractOffer(transferBid_inner, negotiationSatisfactionMessageCode, wageDemands, 0);
                                    }
                                    else
                                    {
                                        rejectContractOffer(transferBid_inner, 8, 0, selectedClub);
                                    }
                                }
                                else
                                {
                                    transferBid_inner.processed = 13;
                                }
                            }
                        }
                    }
                }
            }
        }//processContractOffers()

        /// <summary>
        /// Demands are exactly the weekly wage GenerateNewContractWages gives for this buying club
        /// and contract length, which defaults to 3. Indexing g_PlayerData throws if the player has
        /// no entry.
        /// </summary>
        public static int getPlayerWageDemands(int playerId, short clubIdFrom, DateTime theDate, byte contractLength = 3)
        {
            PlayerData pdata = Game.instance.g_PlayerData[playerId];
            int weeklyWage = Player.GenerateNewContractWages(playerId, clubIdFrom, contractLength);
            return weeklyWage;
        }

        public static bool managedClubBalanceSufficient(TransferBid bid)
        {
            // Uses the budget of ManagedClub[g_currUser], rounded. Example: a budget of
            // 5,000,000.4 rounds to 5,000,000, and a fee of 4,800,000 plus a signing fee of
            // 200,000 leaves exactly 0, which passes. The bid must have a contract.
            return Math.Round(Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget) -
                (bid.amount + bid.contract.signingFee) >= 0;
        }
    }
}
