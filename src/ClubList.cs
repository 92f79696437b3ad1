/*
 * Holds the stadium records and the transfer bookkeeping types the game keeps in memory. A
 * StadiumData is built from a numeric data row, and LoadNamePack later fills in its display name
 * from a separate name row. Its static getters read the shared Game.instance.g_StadiumData
 * dictionary and return a default for unknown IDs. TransferTier groups club IDs by byte sub-tier
 * and tracks the lowest and highest sub-tier seen. TransferProfile, RatingBanding and
 * RatingBandingGroup carry per-club squad statistics split into six banding slots, 0 to 5.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace cyberio {
	public class StadiumData
	{
		public string Name;
		public int Size;
		public int CountryDataID;
		public int StadiumDataID;

		public StadiumData()
		{
			Name = "STADIUM NAME UNKNOWN";
			StadiumDataID = 0;
			Size = 0;
			CountryDataID = 0;
		}

		/// <summary>
		/// Reads a numeric data row: column 7 is the stadium ID, column 2 the capacity and column 6
		/// the country ID. int.Parse throws on a non-numeric cell, so a malformed row stops
		/// construction. Name stays a placeholder until LoadNamePack runs with this stadium's name
		/// row.
		/// </summary>
		public StadiumData(string[] fields)
		{
			Name = "STADIUM NAME UNKNOWN";
			StadiumDataID = int.Parse(fields[7]);
			Size = int.Parse(fields[2]);
			CountryDataID = int.Parse(fields[6]);
		}

		public void LoadNamePack(string[] fields)
		{
			// Column 0 of the name row is mapped through g_StadiumDataIDLookup to a stadium data
			// ID, and that column must be a key there. The mapped ID only selects an entry from
			// the translated name table, and the chosen name is written to this instance, so the
			// caller must pass the row that belongs to it.
			int stadiumDataID = Game.instance.g_StadiumDataIDLookup[int.Parse(fields[0])];
			if (Game.instance.IsChinaBuild && Translation.chineseBuildStadiumNames.ContainsKey(stadiumDataID))
            {
				Name = Translation.chineseBuildStadiumNames[stadiumDataID];
            }
            else
            {
				// Otherwise the raw name is normalised: every 'ş' becomes 's' and the HTML
				// apostrophe entity becomes a plain apostrophe, so "St. Mary&#39;s" gives "St.
				// Mary's".
				Name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
			}
		}

		// GET COUNTRYDATAID
		public static int GetCountryDataID(int ID)
		{	
			// An ID missing from g_StadiumData gives 0, the same value a row with country ID 0
			// holds.
			if (Game.instance.g_StadiumData.ContainsKey(ID))
			{
				return Game.instance.g_StadiumData[ID].CountryDataID;
			}

			return 0;
		}
		
		// GET NAME
		public static string GetName(int ID)
		{	
			if (Game.instance.g_StadiumData.ContainsKey(ID))
			{
				return Game.instance.g_StadiumData[ID].Name;
			}

			return "UNKNOWN STADIUM NAME";
		}

		// GET SIZE
		public static int GetSize(int ID)
		{	
			// Only the stadium of the current user's managed club gets g_AddedStadiumSeats on top
			// of its base Size. For example, with Size 20000 and 5000 added seats that stadium
			// reports 25000 and every other stadium 20000. With no ManagedClub the base Size is
			// returned, and an unknown ID returns 0.
			if (Game.instance.g_StadiumData.ContainsKey(ID))
			{
				if ( Game.instance.ManagedClub != null)
				{
					if (ID == Club.GetStadiumDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
					{
						return Game.instance.g_StadiumData[ID].Size + Game.instance.g_AddedStadiumSeats;
					}
					else
					{
						return Game.instance.g_StadiumData[ID].Size;
					}
				}
				else
				{
					return Game.instance.g_StadiumData[ID].Size;
				}
			}

			return 0;
		}
	}

	[Serializable]
	public class TransferTier {
		public DateTime lastProfileRefresh;
		public Dictionary<byte, ListShort> subTierClubList;

		public TransferTier()
        {
			// With MinValue, the first requiresProfileRefresh call returns true, because any game
			// date is far more than 120 days after it.
			lastProfileRefresh = DateTime.MinValue;
			subTierClubList = new Dictionary<byte, ListShort>();
			// min starts at 255 and max at 0, so the first AddClub sets both to its sub-tier.
			// Until then min > max, which marks an empty tier.
			max = 0;
			min = 255;
		}

		public byte max { get; set; }
		public byte min { get; set; }

		public void AddClub(byte subTier, short clubId)
        {
			ListShort tierClubIds;
            // The sub-tier's list is created on first use and the club is then appended. After
            // adding sub-tiers 3 and 7, min is 3 and max is 7.
            if (subTierClubList.TryGetValue(subTier, out tierClubIds))
			{
				tierClubIds.Add(clubId);
			}
			else
            {
				subTierClubList.Add(subTier, new ListShort());
				subTierClubList[subTier].Add(clubId);
			}

			if(subTier < min)
            {
				min = subTier;
            }

			if(subTier > max)
            {
				max = subTier;
            }
		}

		public bool requiresProfileRefresh()
        {
			// True once more than 120 days, fractions included, separate the current game date
			// from the last refresh; exactly 120 days gives false. updateLastProfileRefresh resets
			// the count to the current game date.
			return (Game.instance.CurrentDate - lastProfileRefresh).TotalDays > 120;
        }

		public void updateLastProfileRefresh()
        {
			lastProfileRefresh = Game.instance.CurrentDate;
        }
	}

	[Serializable]
	public class TransferRatingPlayers
	{
		public Dictionary<short, ListInt> assocationPlayers;
		public TransferRatingPlayers()
        {
			assocationPlayers = new Dictionary<short, ListInt>();
        }
	}

	[Serializable]
	public class Transfer {
		public short ClubIDOld;
		public short ClubIDNew;
		public int Amount;
		public DateTime Date;
		public DateTime LoanEndDate;
		public int[] PlayersIn = new int[1];

		public Transfer()
        {

		}

		/// <summary>
		/// Copies field by field. PlayersIn is an array reference, so the copy and the source share
		/// one array, and a change to its elements shows in both.
		/// </summary>
		public Transfer(Transfer existingTransfer)
        {
			ClubIDNew = existingTransfer.ClubIDNew;
			ClubIDOld = existingTransfer.ClubIDOld;
			PlayersIn = existingTransfer.PlayersIn;
			Amount = existingTransfer.Amount;
			Date = existingTransfer.Date;
			LoanEndDate = existingTransfer.LoanEndDate;
		}
	}

	public class TransferWindow
    {
		public short startDay;
		public short startMonth;
		public short endDay;
		public short endMonth;

		public TransferWindow(short startday, short startmonth, short endday, short endmonth)
        {
			startDay = startday;
			startMonth = startmonth;
			endDay = endday;
			endMonth = endmonth;
        }
    }

	public class PendingTransferList
	{
		public List<PendingTransfer> List;

		public PendingTransferList()
        {
			List = new List<PendingTransfer>();
        }

	}

	public class PendingTransfer
	{
		public short ClubIdOld;
		public short ClubIdNew;
		public int Amount;
		public List<int> PlayersIn;
		public DateTime Date;
		public ContractInfo Contract;

		public PendingTransfer()
        {
			ClubIdOld = 0;
			ClubIdNew = 0;
			Amount = 0;
			PlayersIn = new List<int>();
			Date = DateTime.MinValue;
			Contract = new ContractInfo();
        }
	}

	public class TransferProfile
	{
		//PROFILE VALUES
		#region Profile Fields
		public short originalAverageAge;
		public short originalNumPlayers;
		public Dictionary<short, short> originalNationalities;

		public short averageAge;
		public short numPlayers;
		public Dictionary<short, short> nationalities;
		public Dictionary<short, RatingBanding> originalRatingBandings;

		public Dictionary<short, RatingBanding> ratingBandings;

		/*Top player values*/
		public short numTopKeepers;
		public short numTopDefenders;
		public short numTopMidfielders;
		public short numTopForwards;
		public short topPlayersRatingAverage;
		public short topKeeperRatingAverage;
		public short topDefenderRatingAverage;
		public short topMidfielderRatingAverage;
		public short topForwardRatingAverage;
		#endregion

		/// <summary>
		/// This list contains the IDs of players which are candidate loanees.
		/// </summary>
		public List<int> loanCandidates;

		public int needsPositionType;

		public TransferProfile()
		{
			originalAverageAge = 0;
			originalNumPlayers = 0;
			originalNationalities = new Dictionary<short, short>();

			averageAge = 0;
			numPlayers = 0;
			nationalities = new Dictionary<short, short>();
			originalRatingBandings = new Dictionary<short, RatingBanding>();
			ratingBandings = new Dictionary<short, RatingBanding>();

			// Both banding dictionaries are seeded with keys 0 to 5 (new short() is 0). Code that
			// indexes them with a key in that range finds an entry without a ContainsKey check.
			originalRatingBandings[new short()] = new RatingBanding();
			originalRatingBandings[(short)1] = new RatingBanding();
			originalRatingBandings[(short)2] = new RatingBanding();
			originalRatingBandings[(short)3] = new RatingBanding();
			originalRatingBandings[(short)4] = new RatingBanding();
			originalRatingBandings[(short)5] = new RatingBanding();

			ratingBandings[new short()] = new RatingBanding();
			ratingBandings[(short)1] = new RatingBanding();
			ratingBandings[(short)2] = new RatingBanding();
			ratingBandings[(short)3] = new RatingBanding();
			ratingBandings[(short)4] = new RatingBanding();
			ratingBandings[(short)5] = new RatingBanding();

			numTopKeepers = 0;
			numTopDefenders = 0;
			numTopMidfielders = 0;
			numTopForwards = 0;
			topPlayersRatingAverage = 0;
			topKeeperRatingAverage = 0;
			topDefenderRatingAverage = 0;
			topMidfielderRatingAverage = 0;
			topForwardRatingAverage = 0;

			loanCandidates = new List<int>();
			needsPositionType = 0;
		}
	}

	public class RatingBanding
	{
		public byte numKeepers;
		public byte numDefenders;
		public byte numMidfielders;
		public byte numForwards;
		public byte averageAge;
		public Dictionary<short, short> nationalities;

		public RatingBanding()
		{
			numKeepers = 0;
			numDefenders = 0;
			numMidfielders = 0;
			numForwards = 0;
			averageAge = 0;
			nationalities = new Dictionary<short, short>();
		}
	}

	public class RatingBandingGroup
	{
		public RatingBanding[] bandingGroup;
		public RatingBandingGroup()
		{
			// Six slots, indices 0 to 5, matching the banding keys seeded in TransferProfile.
			bandingGroup = new RatingBanding[6];
			bandingGroup[0] = new RatingBanding();
			bandingGroup[1] = new RatingBanding();
			bandingGroup[2] = new RatingBanding();
			bandingGroup[3] = new RatingBanding();
			bandingGroup[4] = new RatingBanding();
			bandingGroup[5] = new RatingBanding();
		}
	}
}
