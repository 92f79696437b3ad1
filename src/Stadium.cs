using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// placholder for confingurating assumptions about the stadium data that is coming from the backend.
    /// </summary>
    public static class Stadium
    {

        /// <summary>
        /// The stadium of the local player's managed club
        /// </summary>
        public static StadiumPiece[] yourStadium = null;

        /// <summary>
        /// maximum level corners can upgrade to
        /// </summary>
        public const int MAX_CORNER_LEVEL = 1;

        /// <summary>
        /// maximum level stands can upgrade to
        /// </summary>
        public const int MAX_STAND_LEVEL = 8;

        /// <summary>
        /// Index of the current mowing pattern; it wraps back to 0 in NextPitchPattern and is reset
        /// to 0 whenever the local stadium is regenerated.
        /// </summary>
        public static int yourGrassCut = 0;
        public static bool yourStadiumGenerated = false;

        /// <summary>
        /// Sets up the stadium for the target club, by default it will use the local player's managed club
        /// </summary>
        /// <param name="clubID">Optional club ID to load other teams stadium</param>
        /// <param name="forceRegen">defaults to false, if set to true will override the existing stadium layout</param>
        public static StadiumPiece[] SetupStadium(short clubID = -1, bool forceRegen = false)
        {
            // Shadows the static field of the same name, so later lines must write
            // Stadium.yourStadium to reach the cached array.
            bool yourStadium = false;

            // create the default pieces
            StadiumPiece[] generatedStadiumPieces = new StadiumPiece[8];
            // Every piece starts at level 0 with its index as location; levels and roofs are then
            // copied from the static building data by the same index.
            for (int i = 0; i < generatedStadiumPieces.Length; i++)
            {
                generatedStadiumPieces[i] = new StadiumPiece(i, 0);
            }

            /// map desired club stadium to the set of building pieces
            short targetClubID = 0;
            if (clubID == -1)
            {
                // A clubID of -1 means the local player's managed club, and only that case may
                // return or replace the cached stadium.
                targetClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
                yourStadium = true;
            }
            else
            {
                targetClubID = clubID;
            }

            // Returns the cached array as is, so constructions applied through UpgradePiece
            // survive until a forced regeneration.
            if (forceRegen == false && yourStadiumGenerated && yourStadium)
            {
                return Stadium.yourStadium;
            }

            var clubDataID = Club.GetClubDataID(targetClubID);
            StadiumStaticData.StadiumBuilding stadiumBuilding;

            if (StadiumStaticData.ALL_STADIUMS.ContainsKey(clubDataID))
            {
                stadiumBuilding = StadiumStaticData.ALL_STADIUMS[clubDataID];
            }
            else
            {
                // Clubs without an entry in ALL_STADIUMS still get a layout, so the copy loop
                // below always has data to read.
                stadiumBuilding = StadiumStaticData.GetFallbackStadium(targetClubID);
            }

            // update the stadium building building in progress
            for (int i = 1; i < stadiumBuilding.stands.Length; i += 2)
            {
                // 1 === stand has 0 level and needs to be upgraded
                // progress value is 2
                if (stadiumBuilding.stands[i] == 1)
                {
                    // This writes into the shared static building data, not a copy, so the 1 to 2
                    // change persists for later calls on the same club.
                    stadiumBuilding.stands[i] = 2;
                }
            }

            // setup a placeholder collection of pieces
            for (int pieceIndex = 0; pieceIndex < generatedStadiumPieces.Length; pieceIndex++)
            {
                // Assumes stands and roof each hold at least 8 entries, one for each piece; fewer
                // throws IndexOutOfRangeException.
                generatedStadiumPieces[pieceIndex].pieceLevel = stadiumBuilding.stands[pieceIndex];
                generatedStadiumPieces[pieceIndex].roofType = stadiumBuilding.roof[pieceIndex];
            }

            generatedStadiumPieces = CalculateEndCaps(generatedStadiumPieces);
            // Only the local club's layout replaces the local cache and clears the
            // pending upgrade, seat counts and mowing pattern.
            if (yourStadium)
            {
                Stadium.yourStadium = generatedStadiumPieces;
                Game.instance.g_StadiumPieces = Stadium.yourStadium;

                Game.instance.g_StadiumUpgradeInProgress = false;
                Game.instance.g_AddedStadiumSeats = 0;
                Game.instance.g_BuildingSeats = 0;
                yourGrassCut = 0;

                // Stores the pattern per save slot, so the reset to 0 also applies to the slot's
                // stored preference.
                PlayerPrefs.SetInt("GrassCutType" + Save.currentSlot, yourGrassCut);
                yourStadiumGenerated = true;
            }

            return generatedStadiumPieces;
        }

        /// <summary>
        /// Calculates the end caps to be widened to match the neighbouring stands.
        /// </summary>
        /// <returns>StaidumPiece[] with the end caps configured.</returns>
        /// <param name="pieces">Pieces.</param>
        public static StadiumPiece[] CalculateEndCaps(StadiumPiece[] pieces)
        {
            // Only even indices get caps; the last index is odd in an 8-piece array, so the skip
            // branch below is not reached for it.
            for (int i = 0; i < pieces.Length; i += 2)
            {
                if (i == 0)
                {
                    // first piece, so extend left if stand to left is not 0
                    StadiumPiece leftPiece = pieces[pieces.Length - 1];
                    // Piece 0 wraps around: its left neighbour is the last piece, so the ring
                    // closes between indices 7 and 0.
                    if (leftPiece.pieceLevel > 0 && !leftPiece.underConstruction)
                    {
                        pieces[i].leftCap = false;
                    }

                    StadiumPiece rightPiece = pieces[i + 1];
                    if (rightPiece.pieceLevel > 0 && !rightPiece.underConstruction)
                    {
                        pieces[i].rightCap = false;
                    }
                }
                else if (i == pieces.Length - 1)
                {
                    continue;
                }
                else
                {
                    // A corner only drops a cap when the neighbour is above level 1, one level
                    // higher than a plain piece needs.
                    var levelOffset = 0;

                    if (pieces[i].isCorner == true)
                    {
                        levelOffset = 1;
                    }

                    StadiumPiece leftPiece = pieces[i - 1];
                    // Stands still being built never widen a neighbour, so caps stay until
                    // construction is marked finished.
                    if (leftPiece.pieceLevel > levelOffset && !leftPiece.underConstruction)
                    {
                        pieces[i].leftCap = false;
                    }

                    StadiumPiece rightPiece = pieces[i + 1];
                    if (rightPiece.pieceLevel > levelOffset && !rightPiece.underConstruction)
                    {
                        pieces[i].rightCap = false;
                    }
                }
            }

            return pieces;
        }

        /// <summary>
        /// Moves the target stadium piece to construction state at the given level.
        /// </summary>
        /// <param name="pieceID">Piece identifier.</param>
        /// <param name="level">Level.</param>
        public static void UpgradePiece(int pieceID, int level)
        {
            // Marks the piece as building at its new level straight away; nothing in this method
            // clears underConstruction.
            yourStadium[pieceID].underConstruction = true;
            yourStadium[pieceID].pieceLevel = level;

            // Place roof on the stand once enough roofs exist
            if (yourStadium[pieceID].roofType == (int)StadiumStaticData.ROOF_TYPES.NONE && ShouldPieceHaveRoof(yourStadium))
            {
                yourStadium[pieceID].roofType = (int)StadiumStaticData.ROOF_TYPES.STANDARD;
            }

            // Caps are recomputed after every change because a piece's level affects both
            // neighbours' caps.
            yourStadium = CalculateEndCaps(yourStadium);
        }

        public static void SetStadiumPieceAsComplete()
        {
        }

        /// <summary>
        /// Checks whether a roof should be opened based on how many roof pieces have active roofs
        /// </summary>
        public static bool ShouldPieceHaveRoof(StadiumPiece[] pieces)
        {
            int numRoofs = 0;
            // Only even-indexed pieces are counted; odd pieces never add to the total.
            for (int i = 0; i < pieces.Length; i += 2)
            {
                if (pieces[i].roofType == (int)StadiumStaticData.ROOF_TYPES.STANDARD)
                {
                    ++numRoofs;
                }
            }

            if (numRoofs < 2)
            {
                return false;
            }

            return true;
        }
    }
}
