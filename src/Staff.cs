using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace cyberio {
	/// <summary>
	/// Static helpers read and write staff through Game.instance.g_staffdata keyed by staff id; the
	/// setters silently do nothing and the getters return 0 for an id that is not in the map.
	/// </summary>
	public class Staff {

		public int Type;
		public int CountryDataID;
		public int Attributes;
		public int Rating;

		public short ClubID;
		/// <summary>
		/// The name he is given when made (GenerateStaffForClub), from the players of his country.
		/// </summary>
		public string Forename;
		public string Surname;

		/*
		 * Processes transfers and pays fees, etc at the end of each day
		 */
		public static bool ProcessTransfers () {
			// See if any messages are added
			int messageCount = (Game.instance.ManagedClub [0] != null) ? Game.instance.ManagedClub [0].messages.Count : 0;

			// Process current transfer bids
			ProcessContractOffers ();
			// Contract offers run before new bids, so a bid that reaches state 5 today is first
			// checked for expiry or completion on the next day's pass.
			ProcessTransferBids ();

			// See if any messages were added
			return messageCount != ((Game.instance.ManagedClub [0] != null) ? Game.instance.ManagedClub [0].messages.Count : 0);
		}

		/*
		 * Completes a transfer to a club
		 */
		public static void CompleteTransferToClub (int staffid, int clubidfrom) {
			// Only bids in states 0, 1, 5, 6 or 9 are found, so a bid already completed, refused
			// or cancelled cannot be completed twice.
			int index = GetUnprocessedBidIndex (staffid, clubidfrom);
			TransferBid bid = (index != -1) ? Game.instance.g_stafftransferbids [index] : null;
			ManagedClub club = Game.instance.ManagedClub [Game.instance.g_currUser];
			short userclubid = club.ClubID;

			if (bid != null) {
				// Check club has money
				if (userclubid == bid.clubidfrom && club.TransferBudget < bid.amount) {
					bid.processed = 10;	// No money
					Messages.Add (296, new object[] { bid.playerid, bid.clubidto, Convert.ToByte (10), bid.amount });
				} else if (!ValidateTransferBid (clubidfrom, staffid)) {
					bid.processed = 11;	// No spaces left
					if (userclubid == bid.clubidfrom) {
						Messages.Add (296, new object[] { bid.playerid, bid.clubidto, Convert.ToByte (11) });
					}
				} else {
					bid.processed = 12;	// Success

					// Move staff to selling club id
					SetClubID (bid.playerid, bid.clubidfrom);

					// Take out money
					if (userclubid == bid.clubidfrom) {
						club.TransferBudget = club.TransferBudget - bid.amount;
						club.Balance = club.Balance - bid.amount;
						club.BalanceSheet [club.CurrentBalanceSheet].OtherOutgoings += bid.amount;
						// Update transfer budget
						ManagedClub.RecalculateBudgets (Game.instance.ManagedClub [Game.instance.g_currUser]);
						// Add message
						Messages.Add (294, new object[] { bid.playerid, bid.clubidto, bid.clubidfrom });
					}
				}
			}
		}

		/*
		 * Processes staff transfer offers
		 */
		public static void ProcessContractOffers () {
			DateTime now = Game.instance.CurrentDate;
			List<TransferBid> bids = Game.instance.g_stafftransferbids;
			int bidCount = bids.Count;
			short userclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;

			// The count is taken once before the loop, so replacement bids added by
			// MakeTransferBid during this pass wait until the next day.
			for (int i = 0; i < bidCount; i++) {
				TransferBid bid = bids [i];
				// Auto-reject offer if no news within a week
				if (bid.processed == 5 || bid.processed == 6) {
					if (userclubid == bid.clubidfrom) {
						// 604800 seconds is seven days; a user offer left unanswered for longer
						// than that is refused with state 7.
						if ((now - bid.date).TotalSeconds > 604800) {
							bid.processed = 7;
							RemoveNegotiationsClubMessage (bid.playerid);
							Messages.Add (296, new object[] { bid.playerid, bid.clubidfrom, Convert.ToByte (7) });
						}
	                } else {
						// Offers from computer clubs skip waiting and are accepted at once, to be
						// completed on the next pass.
						bid.processed = 9;
					}
				} else if (bid.processed == 9) {
					// State 9 is not reset here; CompleteTransferToClub moves the bid to 10, 11 or
					// 12, which takes it out of this branch.
					CompleteTransferToClub (bid.playerid, bid.clubidfrom);
					if (userclubid == bid.clubidfrom && bid.processed == 12) {
						// Player left our club, so generate a replacement at our club
						GenerateStaffForClub (bid.clubidto);
						// Bid for a replacement for our club
						MakeTransferBid (bid.clubidto, Game.instance.g_staffdata_nextstaffid - 1);
					}
				}
			}
		}

		/*
		 * Check if a given staff will be happy at the club at this time.
		 */
		public static bool HappyAtCurrentClub (int staffid, int currentclub) {
			// The shared generator is reseeded from staffid + clubid and then restored, so the
			// answer for a given pair never changes and the main random sequence is not disturbed.
			int prevrandomseed = Game.instance.Random.GetSeed ();
			Game.instance.Random.SetSeed (staffid + currentclub);
			bool returnvalue = (((Game.instance.Random.GetRand () % 2) == 0) ? true : false);
	        Game.instance.Random.SetSeed (prevrandomseed);
			return returnvalue;
		}

		/*
		 * Check is a staff would move countries from the parent's club to the bidding club.
		 */
		public static bool WillMoveCountry (int staffid, short parentclub, short biddingclub) {
			// don't count it against a staff if they're in the same country or if they're from the same country as the lower division club's manager
			// otherwise flip a coin instead.
			bool returnvalue = true;
			// The coin flip happens only when the clubs are in different associations and the
			// bidding club's manager is from a different country than the staff member.
			if (Club.GetAssociationID (parentclub) != Club.GetAssociationID (biddingclub) && ManagerData.GetCountryDataID (Club.GetManagerID (biddingclub)) != GetCountryDataID (staffid))  {
				int prevrandomseed = Game.instance.Random.GetSeed ();
				Game.instance.Random.SetSeed (staffid + parentclub);
				returnvalue = (((Game.instance.Random.GetRand () % 2) == 0) ? true : false);

				Game.instance.Random.SetSeed (prevrandomseed);
			}
			return returnvalue;
		}

		/*
		 * Processes bids for staff that are waiting processing.
		 */
		public static void ProcessTransferBids () {
			List<TransferBid> bids = Game.instance.g_stafftransferbids;
			int bidCount = bids.Count;
			TransferBid bid = null;
			short managedclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;

			for (int i = 0; i < bidCount; i++) {
				bid = bids [i];
				if (bid.processed == 0) {
					// Mark each One as being seen (1)
					bid.processed = 1;
				} else if (bid.processed == 1) {
					// type -1 (+1)
					// rating > same or lower division (+1)
					// rating < same or lower division (-1)
					// no comparison between types, because at the moment we can take one of any

					if (bid.clubidto > 0) {
						//compare the two clubs based on where they are in the hierarchy on a scale of -10 to 10 (if using regions)
						int parentclubsize = Club.GetSizeOfClub (bid.clubidfrom);
						int biddingclubsize = Club.GetSizeOfClub (bid.clubidto);
						int staffrating = GetRating (bid.playerid);

						// calculate a score to determine if they will join the club or not
						int score = 0;
						// Example: parent size 3, bidding size 5, rating 2 gives 3 - 5 + 1 = -1,
						// so the staff member refuses with state 4.
						score += (parentclubsize - biddingclubsize);
						if (parentclubsize > staffrating) {
							score += 1;
						} else if (parentclubsize < staffrating) {
							score -= 1;
						}

						// go on if a positive score; otherwise they won't move
						if (score >= 0) {
							// gives a positive/neutral/negative result when compared with the club's ID
							bool currentHomeClubCheck = HappyAtCurrentClub (bid.playerid, bid.clubidto);
							if (currentHomeClubCheck) {
								score -= 1;
							}
						
							// go on with a positive/neutral score; otherwise they won't move
							// this here mainly mainly helps players have a personal preference
							// for staying in their home town / country
							if (score >= 0) {
								// gives a positive/neutral/negative result when compared with the club's ID
								bool staffCheck = WillMoveCountry (bid.playerid, bid.clubidto, bid.clubidfrom);
								if (!staffCheck) {
									// they won't move country
									score -= 1;
								}

								// go on with a positive/neutral score; otherwise they won't move
								// this here mainly mainly helps players have a personal preference
								// for staying in their home town / country
								if (score >= 0) {
									// the staff is willing to go on waiting for contract terms
									bid.processed = 5;
								} else {
									// staff won't move country
									bid.processed = 3;
								}
							} else {
								// staff wants to stick close to home
								bid.processed = 2;
							}
						} else {
							// parent's team is waaay better than offered team
							bid.processed = 4;
						}
					} else {
						// hasn't got a club, so find one in the temporary clubs

						int parentclubsize = Club.GetSizeOfClub (bid.clubidfrom);
						int staffrating = GetRating (bid.playerid);

						// A staff member with no club accepts unless their rating is more than 3
						// above the size of the bidding club.
						if ((parentclubsize + 3) >= staffrating) {
							// Staff wants to go on waiting for contract terms
							bid.processed = 5;
						} else {
							// Staff unwilling to go due to level involved
							bid.processed = 4;
						}
					}

					// have we been accepted?
					if (bid.processed == 5) {
						// If the contract is good enough, generate a contract
						bid.contract = new ContractInfo ();
						// Wages and the fee are worked out against the bidding club and the staff
						// member's current club, so they change with where the staff member goes.
						bid.contract.wagespw = CalcWages (bid.playerid, bid.clubidfrom);
						bid.amount = CalculateCompensationFee (bid.playerid);
								
						// Send a message if we're the selling club
						if (bid.clubidfrom == managedclubid) {
							Helpers.NotFullyPorted ();
							Messages.Add (297, new object[] { bid.playerid, bid.amount, bid.clubidfrom, bid.contract, Translation.GetText ("string-msg-respond-to-message") });
						}
					} else if (bid.clubidfrom == managedclubid) {
						// Send a message if we're the selling club
						Messages.Add (298, new object[] { bid.playerid, bid.clubidfrom, bid.clubidto, bid.processed });
					}
				}
			}
		}

		/*
		 * Generates staff for the user at the beginning of the game.
		 * This code runs once and sets everything up.
		 */
		public static void GenerateStaff () {
			short managedclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
		
			// Ids from the next free id up to the new next id after generation are exactly the
			// staff members just created.
			int emptyStaffIndexStart = Game.instance.g_staffdata_nextstaffid;	//get the ID of the member of staff
			int emptyStaffIndexEnd = 0;
		
			GenerateStaffForClub (managedclubid);
		
			emptyStaffIndexEnd = Game.instance.g_staffdata_nextstaffid;
			for (int i = emptyStaffIndexStart; i < emptyStaffIndexEnd; i++) {
				SetClubID (i, managedclubid);
			}
		}
   
		public static void SetCountryDataID (int staffid, int countrydataid) {
			if (Game.instance.g_staffdata.ContainsKey (staffid)) {
				Game.instance.g_staffdata [staffid].CountryDataID = countrydataid;
			}
		}
	
		public static int GetCountryDataID (int staffid) {
			if (Game.instance.g_staffdata.ContainsKey (staffid)) {
				return Game.instance.g_staffdata [staffid].CountryDataID;
			}
			return 0;
		}
  
		/*
		 * Generates staff for a given club.
		 * This code runs once and sets everything up.
		 */
		public static void GenerateStaffForClub (short clubid) {
			short clubdataid = Club.GetClubDataID (clubid);
			int prevrandomseed = Game.instance.Random.GetSeed ();
			// Seeding from the club data id makes the generated staff the same each time for a
			// given club; the previous seed is restored at the end.
			Game.instance.Random.SetSeed (clubdataid);
		
			int scoutcount = 0;
			int coachcount = 0;
			
			List<int> queue = Game.instance.staffcreationqueue;
			// When no creation queue is set, a default one holds 5 pairs of types 1 and 0 and then
			// 3 pairs of types 2 and 3, which is 16 staff members.
			if (queue == null || queue.Count == 0) {
				queue = new List<int> ();
			
				scoutcount = 5;
				if (scoutcount < 1) {
					scoutcount = 1;
				} else if (scoutcount > 7) {
					scoutcount = 7;
				}

				// queue up some scouts
				for (int j = 0; j < scoutcount; j++) {
					queue.Add (1);
					queue.Add (0);
				}

				coachcount = 3;
				if (coachcount < 1) {
					coachcount = 1;
				} else if (coachcount > 10) {
					coachcount = 10;
				}

				// queue up some coaches
				for (int j = 0; j < coachcount; j++) {
					queue.Add (2);
					queue.Add (3);
				}
			}
		
			int currentstaffid = Game.instance.g_staffdata_nextstaffid;
			int scoutindex = 0;
			int coachindex = 0;

			// get clubs country data id
			int clubcountryid = Club.GetCountryDataID (clubid);

			// get manager country id to help with staff generation
			int managercountryid = 0;
			int clubmanagerid = Club.GetManagerID (clubid);
			// Manager 0's own club always uses the club's country rather than the manager's.
			if (clubmanagerid > 0 && clubid != ManagerData.GetClubID (0)) {
				managercountryid = ManagerData.GetCountryDataID (clubmanagerid);
			} else {
				managercountryid = clubcountryid;
			}

			int[] countryids = {
				managercountryid,
				clubcountryid
			};

			int countryidsArrayLength = countryids.Length;

			// create the staff
			for (int i = 0; i < queue.Count; i++) {
				int i2 = queue [i];
			
				// country
				int staffcountrydataid = 0;
				
				if ((i2 == 1) || (i2 == 0)) {
					// Types 0 and 1 take either the manager's country or the club's country at
					// random; the other types always use the club's country.
					int countryindex = Game.instance.Random.GetRand () % countryidsArrayLength;
					for (int x = 0; x < countryidsArrayLength; x++) {
						staffcountrydataid = countryids [countryindex];
					}
				} else {
					staffcountrydataid = clubcountryid;
				}
				
				// rating
				int staffrating = 5;
				if (staffrating > 10) {
					staffrating = 10;
				} else if (staffrating < 1) {
					staffrating = 1;
				}

				// sort out the coach expertise			
				Game.instance.g_staffdata.Add (currentstaffid, new Staff ());
		
				// type
				SetType (currentstaffid, i2);
				
				// sort out the attributes and expertise
				SetCountryDataID (currentstaffid, staffcountrydataid);
				// The generator returns "forename,surname"; the ticks passed are set from the staff id.
				string[] nameparts = Generator.GetPlayerName (currentstaffid, new DateTime ((long)currentstaffid), staffcountrydataid).Split (new char[] { ',' });
				Game.instance.g_staffdata [currentstaffid].Forename = nameparts [0];
				Game.instance.g_staffdata [currentstaffid].Surname = nameparts [1];
				// New staff members start with no club (0); callers assign the club afterwards.
				SetClubID (currentstaffid, 0);
				SetRating (currentstaffid, staffrating);

				Game.instance.g_staffdata_attributes [currentstaffid] = new ArrayInt ();
				// Ten attribute slots: 0 to 6 for coaching, 7 and 8 for scouting, 9 for physio.
				Game.instance.g_staffdata_attributes [currentstaffid].Array = new int[10];
				if (i2 == 0) {
					// The running index passed in picks expertise 1 to 5, and any higher value
					// falls to the default "all" case, so generation order decides each coach's
					// specialism.
					int t1 = ++coachindex;
					CreateCoachAttributes (Game.instance.g_staffdata_attributes [currentstaffid].Array, staffrating, t1);
				} else if (i2 == 1) {
					int t1 = ++scoutindex;

					CreateCoachAttributes (Game.instance.g_staffdata_attributes [currentstaffid].Array, staffrating, t1);
				} else if (i2 == 2) {
					CreateScoutAttributes (Game.instance.g_staffdata_attributes [currentstaffid].Array, staffrating);
				} else if (i2 == 3) {
					CreatePhysioAttributes (Game.instance.g_staffdata_attributes [currentstaffid].Array, staffrating);
				}
		
				currentstaffid++;
			}
		
			Game.instance.g_staffdata_nextstaffid = currentstaffid;
			Game.instance.Random.SetSeed (prevrandomseed);
		}

		public static void CreateCoachAttributes (int[] attributes, int rating, int coachexpertise) {
			// Example: rating 5 gives div2floor 2, so non-specialist attributes are drawn from 1
			// to 2.
			int div2floor = (int)Math.Floor (rating / 2.0);
			int attr = 0;
		
			if (coachexpertise > 0) {
				switch (coachexpertise) {
				case 1:	// A
				default:
					attr = 6;
					break;
				case 2:	// AT
					attr = 0;
					break;
				case 3: // D
					attr = 1;
					break;
				case 4:	// IQ
					attr = 2;
					break;
				case 5: // P
					attr = 3;
					break;
				}
			} else {
				switch (Game.instance.Random.GetRand () % 5) {
				case 0:	// AT
					attr = 0;
					break;
				case 1:	// D
					attr = 1;
					break;
				case 2:	// IQ
					attr = 2;
					break;
				case 3:	// P
					attr = 3;
					break;
				case 4:	// all
					attr = 4;
					break;
				}
			}
			
			for (byte i = 0; i < 7; i++) {
				if (i == 0) {	// AT
					if ((attr == 6) || (attr == 1)) {	// all or D specialist
						attributes [i] = Game.instance.Random.GetRand (1, div2floor);
					} else {
						attributes [i] = Game.instance.Random.GetRand (1, rating);
					}
				} else if (i == 1) {	// D
					if ((attr == 6) || (attr == 0)) {	// all or AT specialist
						attributes [i] = Game.instance.Random.GetRand (1, div2floor);
					} else {
						attributes [i] = Game.instance.Random.GetRand (1, rating);
					}
				} else if (i == 5) {	// TA
					if ((attr == 2) || (attr == 1)) {	// IQ or D specialist
						attributes [i] = Game.instance.Random.GetRand (1, rating);
					} else {
						attributes [i] = Game.instance.Random.GetRand (1, div2floor);
					}
				} else if (i == 6) {	// YP
					// When attr is 6, slot 6 is left at zero here and set to the rating below.
					if (attr != 6) {	// not then all
						attributes [i] = Game.instance.Random.GetRand (1, div2floor);
					}
				} else {
					attributes [i] = Game.instance.Random.GetRand (1, rating);
				}
			}
		
			switch (attr) {
			case 6:	// all, either de, defending, AT or IQ
				attributes [6] = rating;
				attributes [3] = rating;	//rival team knowledge
				break;
			case 0:	// defending
				attributes [0] = rating;
				break;
			case 1:	// attacking
				attributes [1] = rating;
				break;
			case 2:	// IQ
				attributes [2] = rating;
				attributes [5] = rating;
				break;
			case 3:	// rival team knowledge
				attributes [3] = rating;
				attributes [4] = rating;
				break;
			}
		}

		public static void CreateScoutAttributes (int[] attributes, int rating) {
			int spos = 0;
			// Example: rating 5 gives a lesser value of 3, so both scouting attributes fall
			// between 3 and 5 before one of them is set to the full rating.
			int lesser = (int)Math.Floor (rating * 0.66);
		
			if (Game.instance.Random.GetRand () % 2 == 0) {
				spos = 7;
			} else {
				spos = 8;
			}
		
			for (byte i = 7; i < 9; i++) {
				attributes [i] = Game.instance.Random.GetRand (lesser, rating);
			}
		
			attributes [spos] = rating;
		}
    
		public static void CreatePhysioAttributes (int[] attributes, int rating) {
			attributes [9] = rating;
		}

		public static int GetStaffFacilityType (int staffid) {
			int stafftype = GetType (staffid);
			int facilitytype = -1;
			
			switch (stafftype) {
			case 0:	// coach
				facilitytype = 1;
				break;
			case 1:	// scout
				facilitytype = 2;
				break;
			case 2:	// scout coach
				facilitytype = 4;
				break;
			case 3:	// physio
				facilitytype = 3;
				break;
			}
			
			return facilitytype;
		}

		/*
		 * Increase all staff ratings to 5 (start of game)
		 */
		public static void IncreaseStaffRatings () {
			short managedclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
		
			List<int> staff = Club.GetStaff (managedclubid);
		
			// increase each staff member's rating to 5
			int attrstart = 0, attrend = 0;
			for (int i = 0; i < staff.Count; i++) {
				int staffid = staff [i];
				int stafftype = GetType (staffid);
			
				// Each point of rating added also adds 1 to every attribute in the range for that
				// type, so the attributes keep up with the rating.
				while (GetRating (staffid) < 5) {
					// inc rating
					SetRating (staffid, (GetRating (staffid) + 1));
				
					switch (stafftype) {
					case 0:
					case 1:
						attrstart = 0;
						attrend = 7;
						break;
					case 2:
						attrstart = 7;
						attrend = 9;
						break;
					case 3:
						attrstart = 9;
						attrend = 10;
						break;
					
					}
				
					for (int j = attrstart; j < attrend; j++) {
						Game.instance.g_staffdata_attributes [staffid] [j] = Game.instance.g_staffdata_attributes [staffid] [j] + 1;
					}
				}
			}
		}

		/*
		 * Get the wages of a given staff.
		 */
		public static int GetWages (int staffID) {
			return GetWages (staffID, -1);
		}

		/*
		 * Get the wages of a given staff.
		 */
		public static int GetWages (int staffID, short clubID) {
			if (clubID == -1) {
				clubID = GetClubID (staffID);
			}
			return CalcWages (staffID, clubID);
		}

		/*
		 * Set the rating of a given staff.
		 */
		public static void SetRating (int staffID, int rating) {
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				Game.instance.g_staffdata [staffID].Rating = rating;
			}
		}

		/*
		 * Get the rating of a given staff.
		 */
		public static int GetRating (int staffID) {
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				return Game.instance.g_staffdata [staffID].Rating;
			}
			return 0;
		}
      
		/*
		 * Calculates the wages of a given staff.
		 */
		public static int CalcWages (int staffID, short clubID) {
			// Seeding from the game seed plus the staff id makes the wage for a staff member the
			// same on every call.
			int seed = (Game.instance.Seed) + staffID;
			int prevrandomseed = Game.instance.Random.GetSeed ();
			Game.instance.Random.SetSeed (seed);

			int stafftype = GetType (staffID);
			int rating = GetRating (staffID);
		
			if (clubID == -1) {
				clubID = GetClubID (staffID);
			}
			// Staff members with no club earn nothing.
			if ((clubID == -1) || (clubID == 0)) {
				Game.instance.Random.SetSeed (prevrandomseed);
				return 0;
			}
		
			double minwages = 0;
			double ratingmod = 1;
			double economymod = 1;
			double divisionmod = 1;

			double[] attributesMultiplier = { 0.02, 0.05, 0.1, 0.15, 0.2, 0.25, 0.3, 0.4, 0.6, 0.8, 1 };
			double[] economyMultiplier = { 0.1, 0.2, 0.4, 0.8, 1 };
			double[] divisionMultiplier = { 1, 0.5, 0.3, 0.2, 0.1 };

			switch (stafftype) {
			case 0: // coach
				minwages = 15000;
				break;
			case 1: // scout
				minwages = 20000;
				break;
			case 2: // technical coach
				minwages = 10000;
				break;
			case 3: // physio
				minwages = 10000;	// this is the same as technical coach for the moment,
				break;				// otherwise it'll require new staff member types
			}

			// The rating indexes an 11-entry table, so the rating must stay between 0 and 10.
			ratingmod = attributesMultiplier [rating];
		
			if (Game.instance.g_ClubData.ContainsKey (clubID)) {
				// wages is a multiple of the rating
				// higher the rating, the more you pay
				short clubcountryid = Club.GetAssociationID (clubID);
				int economy = CountryData.GetEconomy (clubcountryid);
				byte division = Club.GetDivision (clubID, Game.instance.CurrentDate);

				// economy 1 (low)  - 5 (high) that's country and division based

				economymod = economyMultiplier [economy - 1];
				divisionmod = divisionMultiplier [division];
			}
		
			double varymod = 1;
		
			// +/10% total variation
			double[] vary = { -0.10, -0.05, -0.05, -0.05, 0, 0, 0, 0, +0.05, +0.05, +0.05, +0.10 };
			int varyArrayLength = vary.Length;

			int rnd = Game.instance.Random.GetRand ();
			int varyindex = rnd % varyArrayLength;
			varymod = vary [varyindex];
		
			minwages = minwages * ratingmod;
			minwages = minwages * economymod;
			minwages = minwages * divisionmod;
			// Example: a scout (20000) with rating 5 (0.25), economy 5 (1), division 0 (1) and
			// vary +0.05 earns 5000 + 250 = 5250.
			minwages += (minwages * varymod);

			Game.instance.Random.SetSeed (prevrandomseed);
			return (int)minwages;
		}

		/*
		 * Gets the staff name for a given staffid.
		 */
		public static string GetName (int staffid) {
			string[] nameparts = { GetForename (staffid), GetSurname (staffid) };
			if (nameparts[0].Length == 0) {
				Debug.LogError ("Staff::GetName() - Forename was length 0, Surname: '" + nameparts[1] + "' for staffid: " + staffid);
				return staffid + " - UNKNOWN";
			} else {
				return nameparts[0].Substring (0, 1) + ". " + nameparts[1];
			}
		}

		/*
		 * Gets the staff forename for a given staffid.
		 */
		public static string GetForename (int staffid) {
			return Game.instance.g_staffdata [staffid].Forename;
		}

		/*
		 * Gets the staff surname for a given staffid.
		 */
		public static string GetSurname (int staffid) {
			return Game.instance.g_staffdata [staffid].Surname;
		}

		/*
		 * Gets the club ID for a given staffid.
		 */
		public static short GetClubID (int staffID) {
			short clubID = 0;
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				clubID = Game.instance.g_staffdata [staffID].ClubID;
			}
			return clubID;
		}

		/*
		 * Set the club ID of a given staff.
		 */
		public static void SetClubID (int staffID, short clubID) {
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				Game.instance.g_staffdata [staffID].ClubID = clubID;
			}
		}

		/*
		 * Set the type from staff
		 */
		public static void SetType (int staffID, int type) {
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				Game.instance.g_staffdata [staffID].Type = type;
			}
		}
	
		/*
		 * Get the type from a staffid
		 */
		public static int GetType (int staffID) {
			int type = 0;
			if (Game.instance.g_staffdata.ContainsKey (staffID)) {
				type = Game.instance.g_staffdata [staffID].Type;
			}
			return type;
		}
		
		public static bool ReleaseStaff (int clubidfrom, int staffid) {
			bool successful = false;
			ManagedClub club = Game.instance.ManagedClub [Game.instance.g_currUser];
			int userclubidfrom = club.ClubID;

			// make sure, if we release a manager, we have at least one other that is disiplining the squad
			if (GetType (staffid) == 1) {
				// Type 1 cannot be released while the club has no other staff member of that type.
				List<int> managers = Club.GetStaff (clubidfrom, 1);
				if (managers.Count > 1) {
					// no problem, we're good to go
					successful = true;
				} else {
					// oops, no one else looking after the squad - we'll need to hire one before
					// letting this one go
				}
			} else {
				// no problem, we're good to go
				successful = true;
			}
			
			if (successful) {
				// check staff id is in the club we expect him to be in.
				if (GetClubID (staffid) != clubidfrom) {
					successful = false;
				}
				
				// check the staffmember actually exists
				if (Exists (staffid) == false) {
					successful = false;
				}
			}

			// all good, release the coach
			if (successful) {
				// calculate compensation fee
				if (userclubidfrom == clubidfrom) {
					// transfer budget for a coach
					int fee = CalculateCompensationFee (staffid);
					// The fee is taken from the balance but not from the transfer budget.
					club.Balance = club.Balance - fee;
					club.BalanceSheet [club.CurrentBalanceSheet].OtherOutgoings += fee;

					// insert record into our transferbid array
					List<TransferBid> bid = Game.instance.g_stafftransferbids;
					int bidIndex = bid.Count;
					bid.Add (new TransferBid ());
	                                
					// hard code the 0 id club because it's generally not been retrieved from anywhere yet
					bid [bidIndex].clubidfrom = 0;
					bid [bidIndex].clubidto = (short)clubidfrom;
					bid [bidIndex].playerid = staffid;
					bid [bidIndex].date = Game.instance.CurrentDate;
					bid [bidIndex].amount = fee;
					
					// huston mark the record as paid up, completed and staff moved to a new club
					bid [bidIndex].processed = 13;
					
					Messages.Add (293, new object[] { staffid, clubidfrom, fee});
				}
				// set club id to 0
				SetClubID (staffid, 0);
			}

			return successful;
		}

		/*
		 * Check if a staff exists
		 */
		public static bool Exists (int staffid) {
			return Game.instance.g_staffdata.ContainsKey (staffid);
		}

		/*
		 * Calculate a compensation fee for any staff.
		 * To prevent releasing, changing your mind and so on, the compensation is fixed to a 1 year period after which
		 *	you can reniew, resign or leave.
		 */
		public static int CalculateCompensationFee (int staffid) {
			return CalculateCompensationFee (staffid, DateTime.MinValue);
		}	
		
		public static int CalculateCompensationFee (int staffid, DateTime thedate) {
			if (thedate == DateTime.MinValue) {
				thedate = Game.instance.CurrentDate;
			}

			short current_clubid = GetClubID (staffid);
			int fee = 0;
			if (current_clubid > 0) {
				short countryDataID = Club.GetAssociationID (current_clubid);
				string seasonid = Association.GetCurrentSeasonID (countryDataID, thedate);
				int wages = GetWages (staffid);
				if (seasonid == null) {
					// no season running, so charge 4 weeks
					fee = (wages * 4);
				} else {
					DateTime contractStartDate = Association.GetSeasonStartDate (countryDataID, seasonid);
					// The end date is always one year after the season start, so weeksremaining is
					// always 52 and the date passed in only decides whether a season is running.
					DateTime contractEndDate = contractStartDate.AddYears (1);
					TimeSpan difference = contractEndDate - contractStartDate;
					int weeksremaining = (int)Math.Floor (difference.Days / 7.0);
					if (weeksremaining > 0) {
						fee = (weeksremaining * wages);
					}
				}
			}
			return fee;
		}

		/*
		 * Is the offer valid
		 */
		public static bool ValidateTransferBid (int clubidfrom, int staffid) {
			// get total for all staff for the clubidfrom club
			// if we've exceeded a number of each type then reject this staff member at this club
			// if we havent reached the same type total then let it through. 
			int stafftype = Staff.GetType (staffid);
			List<int> staff = Club.GetStaff (clubidfrom, stafftype);
			
			// Limits per type at the bidding club: 1 of type 0, 7 of type 1, 10 of type 2 and 1 of
			// type 3.
			if (stafftype == 0) {	// coach
				if (staff.Count < 1) {
					return true;
				}
			} else if (stafftype == 1) {	// manager
				if (staff.Count < 7) {
					return true;
				}
			} else if (stafftype == 2) { // technical coach
				if (staff.Count < 10) {
					return true;
				}
			} else if (stafftype == 3) { // physio
				if (staff.Count < 1) {
					return true;
				}
			}
			return false;
		}
		
		/*
		 * Make a transfer offer
		 */
		public static bool MakeTransferBid (short clubidfrom, int staffid) {
			bool returnValue = ValidateTransferBid (clubidfrom, staffid);
			short managedclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
			
			if (returnValue) {
				// put this one in the queue for tomorrow
				// add transfer bid
				List<TransferBid> bids = Game.instance.g_stafftransferbids;
				int bidIndex = bids.Count;
				bids.Add (new TransferBid ());

				bids [bidIndex].clubidfrom = clubidfrom;
				bids [bidIndex].clubidto = GetClubID (staffid);
				bids [bidIndex].playerid = staffid;
				bids [bidIndex].date = Game.instance.CurrentDate;
				bids [bidIndex].amount = 0;
				// negotiationcount holds the staff type here.
				bids [bidIndex].negotiationcount = (short)GetType (staffid);

				if (clubidfrom == managedclubid) {
					Messages.Add (299, new object[] { bids [bidIndex].clubidto, staffid, 0 });
				}
			}
			
			return returnValue;
		}
		
		/*
		 * Get the index of an unprocessed bid for a staff at a club.
		 */
		public static int GetUnprocessedBidIndex (int staffid, int clubidfrom) {
			List<TransferBid> bids = Game.instance.g_stafftransferbids;
			int bidCount = bids.Count;
			
			for (int i = 0; i < bidCount; i++) {
				if (bids [i].processed == 0 || bids [i].processed == 1 || bids [i].processed == 5 || bids [i].processed == 6 || bids [i].processed == 9) {
					if (bids [i].playerid == staffid && bids [i].clubidfrom == clubidfrom) {
						return i;
					}
				}
			}
			return -1;
		}
		
		/*
		 * Withdraw a bid for a staff.
		 */
		public static bool WithdrawTransferBid (int clubidfrom, int staffid) {
			int index = GetUnprocessedBidIndex (staffid, clubidfrom);
			short userclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
			bool withdrew = false;
			
			if (index != -1) {
				withdrew = true;
				Game.instance.g_stafftransferbids [index].processed = 8;	// cancelled
				
				// send rejection message
				if (clubidfrom == userclubid) {
					RemoveNegotiationsClubMessage (staffid);
					Messages.Add (296, new object[] { staffid, clubidfrom, Convert.ToByte (8) });
				}
			}
			
			return withdrew;
		}
		
		public static void RemoveNegotiationsClubMessage (int staffid) {
			List<Message> messages = Game.instance.ManagedClub [Game.instance.g_currUser].messages;
			for (int i = 0; i < messages.Count; i++) {
				Message mess = messages [i];
				// The index is not moved back after a delete, so the message after a deleted one
				// is not checked.
				if (mess.Type == 297 && (int)mess.Params [0] == staffid) {
					Messages.DeleteAtIndex (i);
				}
			}
		}

		/*
		 * User has confirmed bid (i.e. has paid fee)
		 */
		public static void BidConfirmed (int staffid, int clubidfrom) {
			int index = GetUnprocessedBidIndex (staffid, clubidfrom);
			TransferBid bid = (index != -1) ? Game.instance.g_stafftransferbids [index] : null;
			short userclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;

			if (bid != null) {
				// mark as complete
				bid.processed = 9;

				if (userclubid == bid.clubidfrom) {
					RemoveNegotiationsClubMessage (bid.playerid);
					Messages.Add (295, new object[] { bid.playerid, bid.clubidfrom });
				}
			}
		}

		public static void BidCancelled (int staffid, int clubidfrom) {
			int index = GetUnprocessedBidIndex (staffid, clubidfrom);
			TransferBid bid = (index != -1) ? Game.instance.g_stafftransferbids [index] : null;
			short userclubid = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;

			if (bid != null) {
				bid.processed = 8;	// cancelled

				if (userclubid == bid.clubidfrom) {
					RemoveNegotiationsClubMessage (bid.playerid);
					Messages.Add (296, new object[] { bid.playerid, bid.clubidfrom, Convert.ToByte (8) });
				}
			}
		}

		/*
		 * Retrieves a staff transfer bid for teh specified player.
		 */
		public static TransferBid GetTransferBid (int staffid, int clubid) {
			int index = GetUnprocessedBidIndex (staffid, clubid);
			if (index != -1) {
				return Game.instance.g_stafftransferbids [index];
			} else {
				return null;
			}
		}
	}
}
