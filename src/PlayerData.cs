using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A player record (Game.g_PlayerData, keyed by player id), read from section 4 of the data file
    /// and named by the name pack. The static getters look a player up by id.
    /// </summary>
    public class PlayerData
    {
        /// <summary>
        /// Id of the player in the name pack ([16] of the data record); Game.g_playerDataIDLookup maps
        /// it back to the player id.
        /// </summary>
        public int PlayerDataID;
        public string Forename;
        public string Surname;
        public bool SpecialChars;
        public string PhotoFileName;
        public short CountryDataID;
        public DateTime DateOfBirth;
        /// <summary>
        /// Position bits, bit 0 the goalkeeper ([3]).
        /// </summary>
        public int Position;
        /// <summary>
        /// [4]
        /// </summary>
        public int PreferredPosition;
        public byte Rating;
        public byte Potential;
        /// <summary>
        /// 0 right, 1 left, 2 both ([8]).
        /// </summary>
        public byte Foot;
        /// <summary>
        /// In centimetres ([10]).
        /// </summary>
        public int Height;
        /// <summary>
        /// In kilograms ([11]).
        /// </summary>
        public int Weight;
        /// <summary>
        /// A Constants.CONST_POSITION_DESCRIPTION_ value ([14]).
        /// </summary>
        public int Description;
        public int HairColour;
        public int HairStyle;
        public int SkinColour;
        public int FacialHair;
        /// <summary>
        /// Attribute rank and its number of votes (section 9 of the data file, SetAttributeData).
        /// </summary>
        public string AttributesRank;
        public int AttributesRankVotes;

        public byte GeneratedPotential;
        public byte CacheRating;
        public bool InDecline;
        /// <summary>
        /// Game.CheckManagedRetiredPlayers sets 0 to clear the retired state; a generated respawn
        /// gets 2 (Generator).
        /// </summary>
        public int Status;
        /// <summary>
        /// Set on a player whose place a respawned player has taken (Generator.RespawnPlayer).
        /// </summary>
        public bool IsRespawned;
        public DateTime RespawnDate;
        public bool OnLoan;
        public DateTime LastTransferDate;
        public bool PendingTransferExists;

        /// <summary>
        /// Fields of a player record of the data file: [0] id, [3] position, [4] preferred position,
        /// [5] country, [6] rating, [7] date of birth in epoch seconds, [8] foot, [10] height, [11]
        /// weight, [12] potential, [14] description, [16] name-pack id, [17] hair colour, [18] hair
        /// style, [19] skin colour, [20] facial hair (Generator.RespawnPlayer writes the same order).
        /// </summary>
        public PlayerData(string[] fields)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the name-pack record of the player (section 0 of the name pack).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes [1] the votes and [2] the rank of the attribute record.
        /// </summary>
        public void SetAttributeData(string[] fields)
        {
            throw new NotImplementedException();
        }

        public static bool PlayerExists(int playerID)
        {
            return Game.instance.g_PlayerData.ContainsKey(playerID);
        }

        public static int GetPlayerDataID(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].PlayerDataID;
        }

        public static string GetForename(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Forename;
        }

        public static string GetSurname(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Surname;
        }

        public static short GetCountryDataID(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].CountryDataID;
        }

        public static DateTime GetDateOfBirth(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].DateOfBirth;
        }

        public static int GetPosition(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Position;
        }

        public static int GetPreferredPosition(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].PreferredPosition;
        }

        public static bool IsGoalKeeper(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetPotential(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Potential;
        }

        public static int GetGeneratedPotential(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].GeneratedPotential;
        }

        public static byte GetFoot(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Foot;
        }

        public static int GetHeight(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Height;
        }

        public static int GetWeight(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Weight;
        }

        public static int GetDescription(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Description;
        }

        public static int GetHairColour(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].HairColour;
        }

        public static int GetHairStyle(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].HairStyle;
        }

        public static int GetSkinColour(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].SkinColour;
        }

        public static int GetFacialHair(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].FacialHair;
        }

        public static string GetAttributesRank(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].AttributesRank;
        }

        public static int GetAttributesRankVotes(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].AttributesRankVotes;
        }

        public static bool GetIndecline(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].InDecline;
        }

        public static bool GetOnLoan(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].OnLoan;
        }

        public static DateTime GetLastTransferDate(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].LastTransferDate;
        }

        public static bool GetPendingTransferExists(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].PendingTransferExists;
        }

        public static void SetPendingTransferExists(int playerID, bool exists)
        {
            Game.instance.g_PlayerData[playerID].PendingTransferExists = exists;
        }

        public static void SetStatus(int playerID, int status)
        {
            Game.instance.g_PlayerData[playerID].Status = status;
        }

        public static bool GetRetired(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool GetRespawned(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool HasRespawnedAnotherPlayer(int playerID)
        {
            throw new NotImplementedException();
        }
    }
}
