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
        /// The player's contract: weekly wages and expiry (Player.CreateNewContract; 0 and
        /// DateTime.MinValue for none).
        /// </summary>
        public int Wages;
        public DateTime ContractExpiry;

        /// <summary>
        /// Fields of a player record of the data file: [0] id, [3] position, [4] preferred position,
        /// [5] country, [6] rating, [7] date of birth in epoch seconds, [8] foot, [10] height, [11]
        /// weight, [12] potential, [14] description, [16] name-pack id, [17] hair colour, [18] hair
        /// style, [19] skin colour, [20] facial hair (Generator.RespawnPlayer writes the same order).
        /// </summary>
        public PlayerData(string[] fields)
        {
            PlayerDataID = int.Parse(fields[16]);
            Forename = fields[1];
            Surname = fields[2];
            PhotoFileName = string.Empty;
            Position = int.Parse(fields[3]);
            PreferredPosition = int.Parse(fields[4]);
            CountryDataID = short.Parse(fields[5]);
            Rating = byte.Parse(fields[6]);
            DateOfBirth = DateTime.MinValue.FromEpochSeconds(int.Parse(fields[7]));
            Foot = byte.Parse(fields[8]);
            Height = int.Parse(fields[10]);
            Weight = int.Parse(fields[11]);
            Potential = byte.Parse(fields[12]);
            Description = int.Parse(fields[14]);
            HairColour = int.Parse(fields[17]);
            HairStyle = int.Parse(fields[18]);
            SkinColour = int.Parse(fields[19]);
            FacialHair = int.Parse(fields[20]);
        }

        /// <summary>
        /// Takes the name-pack record of the player (section 0 of the name pack): [0] name-pack id,
        /// [1] forename, [2] surname, [3] special characters ("1"), [4] photo file, [5] base-URL type
        /// (1: the photo file is prefixed with the pack's player image URL).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            Forename = fields[1].Replace("&#39;", "'");
            Surname = fields[2].Replace("&#39;", "'");
            SpecialChars = fields[3] == "1";
            PhotoFileName = fields[4];

            if (fields.Length > 5 && fields[5] == "1")
            {
                PhotoFileName = Game.instance.NamePackPlayerImageURL + fields[4];
            }
        }

        /// <summary>
        /// Takes [1] the votes and [2] the rank of the attribute record.
        /// </summary>
        public void SetAttributeData(string[] fields)
        {
            AttributesRankVotes = int.Parse(fields[1]);
            AttributesRank = fields[2];
        }

        public static bool PlayerExists(int playerID)
        {
            return Game.instance.g_PlayerData.ContainsKey(playerID);
        }

        public static int GetPlayerDataID(int playerID)
        {
            // Game.TrackEvent passes player 0 (no player) by default.
            PlayerData data;
            return Game.instance.g_PlayerData.TryGetValue(playerID, out data) ? data.PlayerDataID : 0;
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
            return (Game.instance.g_PlayerData[playerID].Position & Constants.CONST_POSITION_MASK_GK) != 0;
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

        /// <summary>
        /// Status 1 is a retired player (ClubSearchScreen leaves them out; CheckManagedRetiredPlayers
        /// sets 0 to bring one back).
        /// </summary>
        public static bool GetRetired(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Status == 1;
        }

        /// <summary>
        /// Status 2 is a generated respawn that no club has signed yet (Generator sets 2,
        /// Transfers.transferPlayer sets 3 when one joins a club).
        /// </summary>
        public static bool GetRespawned(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].Status == 2;
        }

        public static bool HasRespawnedAnotherPlayer(int playerID)
        {
            return Game.instance.g_PlayerData[playerID].IsRespawned;
        }
    }
}
