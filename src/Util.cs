/*
 * Sorts player ID collections by rating with surname tie-breaks, holds fixed weather tables, and
 * runs the youth academy rules. The sort methods look up each player's rating and surname through
 * PlayerData and Player, then bubble-swap parallel arrays or lists in step so that IDs follow
 * their keys. YouthAcademy is reached through a lazily created shared instance. On day 15 its
 * Process step works out how many new academy players are wanted, draws a position and a potential
 * band for each, and queues them in Game.instance.g_RequiredYouthPlayer; every call also consumes
 * starting boosts as attributes rise. The promoted-player list and its unviewed counter live on
 * Game.instance and are changed by the static helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// Stateless helpers; every sort reads Game.instance.CurrentDate for ratings, so Game.instance
    /// must be set before any of them is called.
    /// </summary>
    public static class Util
    {
        // This is a bubble sort function to sort arrays of player IDs by rating
        public static int[] SortArrayAscending(int[] arrayOfIDs)
        {
            // Ratings runs parallel to sortedIDs; an ID that PlayerData.PlayerExists rejects keeps
            // the default rating 0 and is still sorted rather than dropped, so with IDs {7, 9}
            // rated 80 and missing, the result is {9, 7}.
            int[] Ratings = new int[arrayOfIDs.Length];
            // Works on a clone, so the caller's array keeps its input order.
            int[] sortedIDs = (int[])arrayOfIDs.Clone();
            for (int i = 0; i < arrayOfIDs.Length; i++)
            {
                if (PlayerData.PlayerExists(arrayOfIDs[i]))
                {
                    Ratings[i] = Player.GetRating(arrayOfIDs[i], Game.instance.CurrentDate);
                }
            }

            int tempI = 0;
		    bool Swapped;
            // Repeats full passes until a pass makes no swap; each pass carries the largest
            // remaining rating to the end, so n IDs need up to about n passes of n - 1
            // comparisons.
            do
		    {
			    Swapped = false;
			    for (int i = 0; i < Ratings.Length - 1; i++)
			    {
				    // Both arrays are swapped together so that Ratings[i] always remains the
				    // rating of sortedIDs[i].
				    if (Ratings[i] > Ratings[i + 1])
				    {
					    tempI = Ratings[i + 1];
					    Ratings[i + 1] = Ratings[i];
					    Ratings[i] = tempI;
					    tempI = sortedIDs[i + 1];
					    sortedIDs[i + 1] = sortedIDs[i];
					    sortedIDs[i] = tempI;

                        Swapped = true;
				    }
                    // The tie test runs after the rating swap on the same pair, so it sees the
                    // pair in its new order; equal ratings are swapped only when String.Compare
                    // returns exactly 1.
                    if (Ratings[i] == Ratings[i + 1])
                    {
                        // If both ratings are the same then sort by surname ascending
                        tempI = String.Compare(PlayerData.GetSurname(sortedIDs[i]), PlayerData.GetSurname(sortedIDs[i + 1]));
                        if (tempI == 1)
                        {
                            tempI = Ratings[i + 1];
                            Ratings[i + 1] = Ratings[i];
                            Ratings[i] = tempI;
                            tempI = sortedIDs[i + 1];
                            sortedIDs[i + 1] = sortedIDs[i];
                            sortedIDs[i] = tempI;
                            Swapped = true;
                        }
                    }
                }
		    }
		    while (Swapped);
            // Returns the sorted IDs, which are swapped together with Ratings.
            return sortedIDs;
        }

        /// <summary>
        /// Returns a new list in which existing players are ordered by quick rating from highest to
        /// lowest, with ties broken by surname rank, followed by the IDs that fail
        /// PlayerData.PlayerExists in their input order. Example: 5 (rating 70, surname "Beta"), 6
        /// (missing), 8 (rating 82, "Alpha") and 9 (rating 70, "Alpha") give {8, 9, 5, 6}.
        /// </summary>
        public static List<int> SortListDescending(List<int> listOfIDs)
        {
            // This is a bubble sort function to sort arrays of player IDs by rating
            // Then by surname if ratings are equal

            // Descending means that the 'Best' rated item will appear in position 0
            //   and the ones with the lowest values will appear in the highest positions
            // This has been designed so that by calling the correct 'Sort' function
            //   the results can be displayed in either acending or descending order

            List<int> toSort = new List<int>();
            // ratings, toSort and surnameIndexes are kept parallel: every swap below moves the
            // same index in all three lists.
            List<int> ratings = new List<int>();
            // Collects IDs that fail PlayerData.PlayerExists; these are never rated or compared
            // and are appended after the sort.
            List<int> equalsToSort = new List<int>();
            List<string> surnames = new List<string>();
            // A copy of the surnames that is sorted alphabetically, so each player's surname can
            // be replaced by its rank.
            List<string> surnamesOrdered = new List<string>();
            List<int> surnameIndexes = new List<int>();

            int numIDs = listOfIDs.Count;
            for (int i = 0; i < numIDs; i = i + 1)
            {
                // Only existing players are added to the parallel lists, so their indexes stay
                // aligned even when missing IDs are skipped.
                if (PlayerData.PlayerExists(listOfIDs[i]))
                {
                    ratings.Add((int)Player.GetRatingQuick(listOfIDs[i], Game.instance.CurrentDate));
                    toSort.Add(listOfIDs[i]);
                    surnames.Add(PlayerData.GetSurname(listOfIDs[i]));
                    surnamesOrdered.Add(surnames[surnames.Count - 1]);
                }
                else
                {
                    equalsToSort.Add(listOfIDs[i]);
                }
            }
            // Create the dataset of surnames locations then sort it
            surnamesOrdered.Sort();
            for (int i = 0; i < surnames.Count; i = i + 1)
            {
                // Each surname becomes its index in the sorted copy, so tie-breaks compare ints
                // instead of strings. IndexOf returns the first match, so identical surnames share
                // a rank and keep their relative order: {"C", "A", "C"} sorts to {"A", "C", "C"}
                // and maps to ranks {1, 0, 1}.
                surnameIndexes.Add(surnamesOrdered.IndexOf(surnames[i]));
            }

            int tempID = 0;
            int tempInt = 0;
            int tempSNIndex = 0;
            bool swapped;
            do
            {
                swapped = false;
                // Each pass moves lower ratings toward the end. With zero or one rated player,
                // ratings.Count - 1 is at most 0, so the inner loop never runs and the do loop
                // ends after one pass.
                for (int i = 0; i < ratings.Count - 1; i++)
                {
                    // Sort into Descending: if the item in position i is smaller than the next item then move it to
                    // the right.  This will mean the smallest rating will be in the higher numbered position
                    // Sort into Ascending: if the item in position i is larger than the next item then move it to
                    // the right.  This will mean the smallest rating will be in the lower numbered position

                    if (ratings[i] < ratings[i + 1])
                    {
                        tempInt = ratings[i + 1];
                        ratings[i + 1] = ratings[i];
                        ratings[i] = tempInt;

                        tempID = toSort[i + 1];
                        toSort[i + 1] = toSort[i];
                        toSort[i] = tempID;

                        tempSNIndex = surnameIndexes[i + 1];
                        surnameIndexes[i + 1] = surnameIndexes[i];
                        surnameIndexes[i] = tempSNIndex;
                        swapped = true;
                    }
                    // Checked after the rating swap on the same pair, so it compares the pair in
                    // its updated order; only equal ratings with a later surname rank are swapped,
                    // which keeps equal players in surname order.
                    if (ratings[i] == ratings[i + 1] && surnameIndexes[i] > surnameIndexes[i + 1])
                    {
                        // Sort into Descending: if the item in position i is smaller than the next item then move it to
                        //   the right.  This will mean the smallest rating will be in the highest numbered position
                        // Sort into Ascending: if the item in position i is larger than the next item then move it to
                        //   the right.  This will mean the smallest rating will be in the lower numbered position
                        tempInt = ratings[i + 1];
                        ratings[i + 1] = ratings[i];
                        ratings[i] = tempInt;

                        tempID = toSort[i + 1];
                        toSort[i + 1] = toSort[i];
                        toSort[i] = tempID;

                        tempSNIndex = surnameIndexes[i + 1];
                        surnameIndexes[i + 1] = surnameIndexes[i];
                        surnameIndexes[i] = tempSNIndex;
                        swapped = true;
                    }
                }
            }
            while (swapped);
            // Missing players keep their original relative order, placed after all rated players.
            for (int i = 0; i < equalsToSort.Count; ++i)
            {
                toSort.Add(equalsToSort[i]);
            }
            return toSort;
        }

        /// <summary>
        /// Same passes as SortListDescending with the rating test reversed: lowest rating first,
        /// equal ratings still ordered by ascending surname rank, and missing IDs appended last.
        /// Example: players with (rating, rank) of (82, 2), (70, 1) and (70, 0) come out as the
        /// (70, 0), (70, 1) and (82, 2) players.
        /// </summary>
        public static List<int> SortListAscending(List<int> listOfIDs)
        {
            // This is a bubble sort function to sort arrays of player IDs by rating
            // Then by surname if ratings are equal

            // Descending means that the 'Best' rated item will appear in position 0
            //   and the ones with the lowest values will appear in the highest positions
            // This has been designed so that by calling the correct 'Sort' function
            //   the results can be displayed in either acending or descending order

            List<int> toSort = new List<int>();
            List<int> ratings = new List<int>();
            List<int> equalsToSort = new List<int>();
            List<string> surnames = new List<string>();
            List<string> surnamesOrdered = new List<string>();
            List<int> surnameIndexes = new List<int>();

            int numIDs = listOfIDs.Count;
            for (int i = 0; i < numIDs; i = i + 1)
            {
                if (PlayerData.PlayerExists(listOfIDs[i]))
                {
                    ratings.Add((int)(Player.GetRatingQuick(listOfIDs[i], Game.instance.CurrentDate)));
                    toSort.Add(listOfIDs[i]);
                    surnames.Add(PlayerData.GetSurname(listOfIDs[i]));
                    surnamesOrdered.Add(surnames[surnames.Count - 1]);
                }
                else
                {
                    equalsToSort.Add(listOfIDs[i]);
                }
            }
            // Create the dataset of surnames locations then sort it
            surnamesOrdered.Sort();
            for (int i = 0; i < surnames.Count; i = i + 1)
            {
                // Same rank mapping as in SortListDescending, so identical surnames again share a
                // rank.
                surnameIndexes.Add(surnamesOrdered.IndexOf(surnames[i]));
            }

            int tempID = 0;
            int tempInt = 0;
            int tempSNIndex = 0;
            bool swapped;
            do
            {
                swapped = false;
                for (int i = 0; i < ratings.Count - 1; i++)
                {
                    // Sort into Descending: if the item in position i is smaller than the next item then move it to
                    // the right.  This will mean the smallest rating will be in the higher numbered position
                    // Sort into Ascending: if the item in position i is larger than the next item then move it to
                    // the right.  This will mean the smallest rating will be in the lower numbered position

                    if (ratings[i] > ratings[i + 1])
                    {
                        // This rating test is the only difference from SortListDescending: a
                        // higher rating moves right, so the lowest rating ends up at index 0.
                        tempInt = ratings[i + 1];
                        ratings[i + 1] = ratings[i];
                        ratings[i] = tempInt;

                        tempID = toSort[i + 1];
                        toSort[i + 1] = toSort[i];
                        toSort[i] = tempID;

                        tempSNIndex = surnameIndexes[i + 1];
                        surnameIndexes[i + 1] = surnameIndexes[i];
                        surnameIndexes[i] = tempSNIndex;
                        swapped = true;
                    }
                    // The tie-break matches the descending sort, so equal ratings come out in
                    // surname order in both directions.
                    if (ratings[i] == ratings[i + 1] && surnameIndexes[i] > surnameIndexes[i + 1])
                    {
                        // Sort into Descending: if the item in position i is smaller than the next item then move it to
                        //   the right.  This will mean the smallest rating will be in the highest numbered position
                        // Sort into Ascending: if the item in position i is larger than the next item then move it to
                        //   the right.  This will mean the smallest rating will be in the lower numbered position
                        tempInt = ratings[i + 1];
                        ratings[i + 1] = ratings[i];
                        ratings[i] = tempInt;

                        tempID = toSort[i + 1];
                        toSort[i + 1] = toSort[i];
                        toSort[i] = tempID;

                        tempSNIndex = surnameIndexes[i + 1];
                        surnameIndexes[i + 1] = surnameIndexes[i];
                        surnameIndexes[i] = tempSNIndex;
                        swapped = true;
                    }
                }
            }
            while (swapped);
            for (int i = 0; i < equalsToSort.Count; ++i)
            {
                toSort.Add(equalsToSort[i]);
            }
            return toSort;
        }
    }

    /// <summary>
    /// Its data members are all static tables, and the public constructor has an empty body.
    /// </summary>
    public class WeatherStaticData : MonoBehaviour
    {
        public WeatherStaticData()
        {

        }
        /// <summary>
        /// Each default table has 12 entries, at indexes 0 to 11, with values from 1 to 5; these
        /// are public static arrays, so writing to an element changes what every reader sees.
        /// </summary>
        public static int[] DEFAULT_COLD_N = { 1, 2, 2, 3, 3, 4, 4, 3, 3, 3, 2, 1};
        public static int[] DEFAULT_MEDIUM_N = { 3, 3, 3, 4, 4, 5, 4, 4, 4, 3, 2, 2};
        public static int[] DEFAULT_HOT_N = { 4, 4, 5, 5, 5, 5, 5, 5, 5, 4, 4, 3};
        public static int[] DEFAULT_COLD_S = { 4, 3, 3, 3, 2, 1, 1, 2, 2, 3, 3, 4};
        public static int[] DEFAULT_MEDIUM_S = { 4, 4, 4, 3, 2, 2, 3, 3, 3, 4, 4, 5};
        public static int[] DEFAULT_HOT_S = { 5, 5, 5, 4, 4, 3, 4, 4, 5, 5, 5, 5};

        /// <summary>
        /// Wraps a single int array; the constructor stores the reference it is given, so the
        /// pattern shares storage with the array passed in.
        /// </summary>
        public class WeatherPattern
        {
            public int[] pattern;

            public WeatherPattern(int[] p)
            {
                pattern = p;
            }
        }

        /// <summary>
        /// Keyed by three-letter strings, each mapping to a 12-entry pattern with values from 0 to
        /// 5. The default string comparer makes lookups case-sensitive, and the indexer throws
        /// KeyNotFoundException for an absent key, whereas TryGetValue does not. Some keys hold
        /// equal values but each has its own array.
        /// </summary>
        public static Dictionary<string, WeatherPattern> WEATHER_PER_COUNTRY = new Dictionary<string, WeatherPattern>()
        {
           { "ENG", new WeatherPattern(new[] { 2, 2, 3, 3, 3, 3, 4, 4, 3, 3, 2, 2 })},
           { "FRA", new WeatherPattern(new[] { 2, 2, 3, 3, 4, 4, 4, 4, 3, 3, 3, 2 })},
           { "ESP", new WeatherPattern(new[] { 2, 3, 3, 3, 4, 4, 5, 5, 4, 3, 3, 3 })},
           { "ITA", new WeatherPattern(new[] { 2, 3, 3, 3, 4, 4, 5, 5, 4, 3, 3, 3 })},
           { "GER", new WeatherPattern(new[] { 0, 1, 2, 3, 3, 4, 4, 4, 3, 3, 2, 1 })},
           { "NED", new WeatherPattern(new[] { 1, 1, 2, 3, 3, 4, 4, 4, 4, 3, 2, 2 })},
           { "POR", new WeatherPattern(new[] { 3, 3, 4, 4, 5, 5, 5, 5, 5, 4, 3, 3 })},
           { "RUS", new WeatherPattern(new[] { 0, 0, 0, 2, 3, 4, 4, 4, 3, 2, 0, 0 })},
           { "SCO", new WeatherPattern(new[] { 2, 2, 3, 3, 3, 3, 4, 4, 3, 3, 2, 2 })},
           { "TUR", new WeatherPattern(new[] { 2, 2, 3, 3, 4, 5, 5, 5, 4, 4, 3, 3 })},
           { "GRE", new WeatherPattern(new[] { 3, 3, 3, 4, 5, 5, 5, 5, 5, 4, 3, 3 })},
           { "BEL", new WeatherPattern(new[] { 1, 1, 2, 3, 3, 4, 4, 4, 4, 3, 2, 2 })},
           { "SUI", new WeatherPattern(new[] { 0, 0, 2, 3, 4, 5, 5, 5, 4, 3, 2, 0 })},
           { "AUT", new WeatherPattern(new[] { 0, 1, 2, 3, 4, 4, 5, 4, 4, 3, 2, 1 })},
           { "UKR", new WeatherPattern(new[] { 0, 0, 0, 2, 4, 4, 4, 4, 3, 2, 1, 0 })},
           { "ROM", new WeatherPattern(new[] { 0, 0, 2, 3, 4, 4, 5, 5, 4, 3, 2, 1 })},
           { "CRO", new WeatherPattern(new[] { 0, 1, 2, 3, 4, 4, 5, 5, 4, 3, 2, 1 })},
           { "SRB", new WeatherPattern(new[] { 0, 1, 2, 3, 4, 4, 5, 5, 4, 3, 2, 1 })},
           { "POL", new WeatherPattern(new[] { 0, 1, 2, 3, 3, 4, 4, 4, 3, 3, 2, 1 })},
           { "CZE", new WeatherPattern(new[] { 0, 1, 2, 3, 3, 4, 4, 4, 3, 3, 2, 1 })},
           { "DEN", new WeatherPattern(new[] { 0, 0, 1, 2, 3, 3, 4, 4, 3, 3, 2, 1 })},
           { "SWE", new WeatherPattern(new[] { 0, 0, 1, 2, 3, 3, 4, 4, 3, 2, 1, 0 })},
           { "NOR", new WeatherPattern(new[] { 0, 0, 1, 2, 3, 3, 4, 4, 3, 2, 1, 0 })},
           { "USA", new WeatherPattern(new[] { 2, 2, 3, 3, 4, 4, 4, 4, 3, 3, 3, 2 })},
           { "MEX", new WeatherPattern(new[] { 3, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 3 })},
           { "BRA", new WeatherPattern(new[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 })},
           { "ARG", new WeatherPattern(new[] { 5, 5, 5, 4, 4, 3, 3, 3, 3, 4, 5, 5 })},
           { "COL", new WeatherPattern(new[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 })},
           { "CHI", new WeatherPattern(new[] { 4, 4, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4 })},
           { "URU", new WeatherPattern(new[] { 5, 5, 5, 4, 3, 3, 3, 3, 3, 4, 5, 5 })},
           { "JPN", new WeatherPattern(new[] { 2, 2, 3, 3, 4, 5, 5, 5, 5, 4, 3, 3 })},
           { "KOR", new WeatherPattern(new[] { 0, 0, 2, 3, 4, 5, 5, 5, 5, 3, 2, 0 })},
           { "CHN", new WeatherPattern(new[] { 0, 0, 2, 3, 4, 5, 5, 5, 4, 3, 2, 0 })},
           { "AUS", new WeatherPattern(new[] { 5, 5, 5, 5, 4, 4, 4, 4, 5, 5, 5, 5 })},
           { "EGY", new WeatherPattern(new[] { 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 4, 4 })}
        };
    }

    /// <summary>
    /// Holds the academy tables as instance fields and the promoted-player helpers as statics;
    /// ProcessNewAcademyPlayer and the boost methods act on one generated player at a time.
    /// </summary>
    public class YouthAcademy {
        /// <summary>
        /// Indexed by facility level and clamped to the last entry: level 0 gives 1, level 1 gives
        /// 1.5, and level 2 and above give 2.
        /// </summary>
        public double[] ACADEMY_PLAYERS_PER_MONTH = new double[] { 1, 1.5, 2 };
        /// <summary>
        /// Clamped the same way by the capacity facility level: 5, then 10, then 15 places.
        /// </summary>
        public int[] ACADEMY_CAPACITY = new int[] { 5, 10, 15 };

        /// <summary>
        /// Band codes double as keys into potentialTypeMinRating and ACADEMY_PLAYER_QUALITY_CHANCE;
        /// a lower code is a better band, and GetPotentialBandingMaxPotential relies on code - 1
        /// being the next band up.
        /// </summary>
        public const int WORLD_CLASS_ACADEMY_PLAYER = 0;
        public const int INTERNATIONAL_ACADEMY_PLAYER = 1;
        public const int GOOD_LEAGUE_ACADEMY_PLAYER = 2;
        public const int OK_LEAGUE_ACADEMY_PLAYER = 3;
        public const int NOT_GOOD_ENOUGH_ACADEMY_PLAYER = 4;

        /// <summary>
        /// Multiplied by facility level, so level 2 gives 10 random attribute boosts per attribute
        /// facility and a 2-point starting rating rise.
        /// </summary>
        public int ACADEMY_STARTING_ATTRIBUTE_INCREASES_PER_LEVEL = 5;
        public int ACADEMY_STARTING_RATING_INCREASES_PER_LEVEL = 1;

        /// <summary>
        /// Rows are keyed 0 to 3, matching the first four band codes, and the column is the
        /// position specialist level, so only levels 0 to 5 are valid. Each value doubles from one
        /// level to the next, and NOT_GOOD_ENOUGH has no row because it takes whatever probability
        /// remains.
        /// </summary>
        public Dictionary<int, double[]> ACADEMY_PLAYER_QUALITY_CHANCE = new Dictionary<int, double[]>
        {
            {0, new double [] { 0.000625, 0.00125, 0.0025, 0.005, 0.01, 0.02} },
            {1, new double [] { 0.001875, 0.00375, 0.0075, 0.015, 0.03, 0.06} },
            {2, new double [] { 0.005, 0.01, 0.02, 0.04, 0.08, 0.16} },
            {3, new double [] { 0.0075, 0.015, 0.03, 0.06, 0.12, 0.24} },
        };

        /// <summary>
        /// Lower bound of each band's potential; the upper bound is the next better band's lower
        /// bound, so the defaults are [94, 100), [91, 94), [88, 91), [85, 88) and [80, 85).
        /// SetPotentialRatingBands overwrites all five entries.
        /// </summary>
        private Dictionary<int, int> potentialTypeMinRating = new Dictionary<int, int>
        {
            { WORLD_CLASS_ACADEMY_PLAYER, 94 },
            { INTERNATIONAL_ACADEMY_PLAYER, 91 },
            { GOOD_LEAGUE_ACADEMY_PLAYER, 88 },
            { OK_LEAGUE_ACADEMY_PLAYER, 85 },
            { NOT_GOOD_ENOUGH_ACADEMY_PLAYER, 80 },
        };

        /// <summary>
        /// Created on the first GetInstance call; band changes made by SetPotentialRatingBands
        /// persist on this instance.
        /// </summary>
        static YouthAcademy _instance;

        /// <summary>
        /// Caps the squad's top rating when bands are derived, so the good-league minimum never
        /// exceeds 88, the international minimum never exceeds 91 and the world-class minimum never
        /// exceeds 94.
        /// </summary>
        private int MAX_GOOD_LEAGUE_ACADEMY_PLAYER = 90;

        /// <summary>
        /// Public, so any separately constructed instance starts with the default bands, apart from
        /// the shared one.
        /// </summary>
        public YouthAcademy() { }

        public double GetNumberOfPlayersPerMonth()
        {
            int facilityLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyPlayersGenerated);
            // Levels beyond the table reuse the last entry; for example, level 4 with three
            // entries uses index 2.
            int index = facilityLevel < ACADEMY_PLAYERS_PER_MONTH.Length ? facilityLevel : ACADEMY_PLAYERS_PER_MONTH.Length - 1;
            return ACADEMY_PLAYERS_PER_MONTH[index];
        }

        public int GetYouthAcademyCapacity()
        {
            int facilityLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyCapacity);
            int index = facilityLevel < ACADEMY_CAPACITY.Length ? facilityLevel : ACADEMY_CAPACITY.Length - 1;
            return ACADEMY_CAPACITY[index];
        }

        /// <summary>
        /// Maps position codes 0 to 3 to their specialist facility; any other code returns -1
        /// without querying Facilities.
        /// </summary>
        public int GetPositionSpecialistLevel(int position)
        {
            int facilityType = -1;
            switch (position)
            {
                case 0:
                    facilityType = (int)Facilities.FacilityType.YouthAcademyGoalkeeperSpecialist;
                    break;
                case 1:
                    facilityType = (int)Facilities.FacilityType.YouthAcademyDefenderSpecialist;
                    break;
                case 2:
                    facilityType = (int)Facilities.FacilityType.YouthAcademyMidfielderSpecialist;
                    break;
                case 3:
                    facilityType = (int)Facilities.FacilityType.YouthAcademyAttackerSpecialist;
                    break;
            }

            if (facilityType != -1)
            {
                return Facilities.GetFacilityLevel(facilityType);
            }

            return -1;
        }

        /// <summary>
        /// Re-derives all five band minimums from the managed club's current squad. Example: if
        /// GetPlayersMaxMinRating for 0 to 10 gives Max 92 and Min 85, and for 11 to 17 gives Min
        /// 80, then playerMax is 90, playerMin 85, minGoodLeague 84, minNotGoodEnough 80,
        /// minOkLeague 91 and minWorldClass 94, so the minimums become 94, 91, 85, 80 and 75.
        /// </summary>
        public void SetPotentialRatingBands()
        {
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            Club.ClubMinMaxRating ratingRange;
            int playerMaxRating;
            int playerMinRating;
            ratingRange = Club.GetPlayersMaxMinRating(clubID, 0, 10);
            playerMaxRating = ratingRange.Max > MAX_GOOD_LEAGUE_ACADEMY_PLAYER ? MAX_GOOD_LEAGUE_ACADEMY_PLAYER : ratingRange.Max;
            // Keeps playerMin at least 2 below playerMax; since the international band starts at
            // playerMax + 1, the good-league band is at least 3 wide.
            playerMinRating = ratingRange.Min > playerMaxRating - 2 ? playerMaxRating - 2 : ratingRange.Min;
            ratingRange = Club.GetPlayersMaxMinRating(clubID, 11, 17);
            int minGoodLeagueRating = playerMinRating - 1;
            // minNotGoodEnough ends at most playerMin - 3, so the ok-league band is at least 3
            // wide, and the lowest band is always exactly 5 wide below it.
            int minNotGoodEnoughRating = ratingRange.Min > minGoodLeagueRating - 2 ? minGoodLeagueRating - 2 : ratingRange.Min;
            int minOkLeagueRating = playerMaxRating + 1;
            // The world-class minimum sits 3 above the international minimum, so the international
            // band is always exactly 3 wide.
            int minWorldClassRating = minOkLeagueRating + 3;

            potentialTypeMinRating[WORLD_CLASS_ACADEMY_PLAYER] = minWorldClassRating;
            potentialTypeMinRating[INTERNATIONAL_ACADEMY_PLAYER] = minOkLeagueRating;
            potentialTypeMinRating[GOOD_LEAGUE_ACADEMY_PLAYER] = playerMinRating;
            potentialTypeMinRating[OK_LEAGUE_ACADEMY_PLAYER] = minNotGoodEnoughRating;
            potentialTypeMinRating[NOT_GOOD_ENOUGH_ACADEMY_PLAYER] = minNotGoodEnoughRating - 5;
        }

        /// <summary>
        /// Bands are half-open: with the default bands, a potential of 91 meets INTERNATIONAL (91
        /// to 93) but not GOOD_LEAGUE (88 to 90).
        /// </summary>
        public bool DoesPlayerPotentialMeetRequirement(int potential, int type)
        {
            int min = GetPotentialBandingMinPotential(type);
            int max = GetPotentialBandingMaxPotential(type);
            return ((potential >= min) && (potential < max));
        }

        /// <summary>
        /// A code absent from potentialTypeMinRating gets a minimum of 60; since codes 0 to 4 are
        /// always present, only out-of-range codes reach that fallback.
        /// </summary>
        public int GetPotentialBandingMinPotential(int type)
        {
            if(potentialTypeMinRating.ContainsKey(type))
            {
                return potentialTypeMinRating[type];
            }
            return 60;
        }

        /// <summary>
        /// The upper bound comes from the next better band, code - 1; WORLD_CLASS has no code -1
        /// entry, so it gets 100. With the defaults, code 5 would span 60 to 80, because code 4's
        /// minimum is 80.
        /// </summary>
        public int GetPotentialBandingMaxPotential(int type)
        {
            if(potentialTypeMinRating.ContainsKey(type - 1))
            {
                return potentialTypeMinRating[type - 1];
            }
            return 100;
        }

        public int CalculateNumNewYouthPlayersForMonth()
        {
            double numPlayers = GetNumberOfPlayersPerMonth();
            int numToAdd = (int)Math.Floor(numPlayers);
            // The integer part always counts, and the fractional part adds one more player when
            // the draw falls below it; for example, 1.5 gives 1, plus a second player when GetRand
            // returns less than 0.5.
            double decimalPoint = numPlayers - numToAdd;

            // Checking decimalPoint first means whole-number rates of 1 or 2 skip the random draw
            // entirely.
            if(decimalPoint > 0 && Game.instance.Random.GetRand(0.0, 1.0) < decimalPoint)
            {
                numToAdd++;
            }

            return numToAdd;
        }

        public int GetRemainingCapacityOfAcademy()
        {
            // The result is negative when more players are promoted than the current capacity
            // allows.
            return GetYouthAcademyCapacity() - Game.instance.g_PromotedYouthPlayers.Count;
        }

        public int GetRandomPlayerPosition()
        {
            double rand = Game.instance.Random.GetRand(0.0, 1.0);
            double goalkeeper = 0.09090909091; // 1 goalkeeper from 11 positions
            double outfield = 0.303030303; // the rest is shared equally by defenders, midfielders and attackers

            // Cumulative thresholds give a goalkeeper (0) below about 0.0909, a defender (1) below
            // 0.3939, a midfielder (2) below 0.6970, and an attacker (3) otherwise, matching the
            // codes used by GetPositionSpecialistLevel.
            if (rand < goalkeeper)
            {
                return 0;
            }
            if (rand < goalkeeper + outfield)
            {
                return 1;
            }
            if (rand < goalkeeper + outfield + outfield)
            {
                return 2;
            }
            //The rest of players will be attackers
            return 3;
        }

        /// <summary>
        /// Draws a band code from cumulative thresholds built from the quality-chance column for
        /// this position's specialist level, which must be from 0 to 5 for the lookup. At level 0
        /// the thresholds are 0.000625, 0.0025, 0.0075 and 0.015, so a draw of 0.005 gives
        /// GOOD_LEAGUE and any draw from 0.015 up gives NOT_GOOD_ENOUGH.
        /// </summary>
        public int GetRandomAcademyPlayerPotential(int position)
        {
            int level = GetPositionSpecialistLevel(position);
            var probabilities = new List<double>();
            var add = 0.0;
            // The loop reads rows by key i, so it depends on the keys being exactly 0 to Count -
            // 1.
            for(int i = 0; i < ACADEMY_PLAYER_QUALITY_CHANCE.Count; i++)
            {
                probabilities.Add(add + ACADEMY_PLAYER_QUALITY_CHANCE[i][level]);
                // This adds the raw probability, so each threshold is the plain cumulative sum.
                add += ACADEMY_PLAYER_QUALITY_CHANCE[i][level];
            }
            var rand = Game.instance.Random.GetRand(0.0, 1.0);
            if(rand < probabilities[WORLD_CLASS_ACADEMY_PLAYER])
            {
                return WORLD_CLASS_ACADEMY_PLAYER;
            }
            if (rand < probabilities[INTERNATIONAL_ACADEMY_PLAYER])
            {
                return INTERNATIONAL_ACADEMY_PLAYER;
            }
            if (rand < probabilities[GOOD_LEAGUE_ACADEMY_PLAYER])
            {
                return GOOD_LEAGUE_ACADEMY_PLAYER;
            }
            if (rand < probabilities[OK_LEAGUE_ACADEMY_PLAYER])
            {
                return OK_LEAGUE_ACADEMY_PLAYER;
            }
            return NOT_GOOD_ENOUGH_ACADEMY_PLAYER;
        }

        /// <summary>
        /// Queues new required youth players without exceeding capacity, counting players already
        /// queued in g_RequiredYouthPlayer as taken. Example: capacity 10, with 7 promoted and 2
        /// queued, leaves 1 place, so a draw of 2 adds only 1; a remainder of zero or less adds
        /// none.
        /// </summary>
        public void CalculateYouthPlayerRequirements()
        {
            int numNewPlayers = CalculateNumNewYouthPlayersForMonth();
            int remainingCapacity = GetRemainingCapacityOfAcademy() - Game.instance.g_RequiredYouthPlayer.Count;
            int numPlayers = numNewPlayers > remainingCapacity ? remainingCapacity : numNewPlayers;
            for(int i = 0; i < numPlayers; ++i)
            {
                int position = GetRandomPlayerPosition();
                int potential = GetRandomAcademyPlayerPotential(position);
                // Each entry records the drawn position, the band code and the current date.
                Game.instance.g_RequiredYouthPlayer.Add(
                    new RequiredYouthPlayer
                    {
                        position = position,
                        potential = potential,
                        time = Game.instance.CurrentDate
                    });
            }
        }

        /// <summary>
        /// Applies the facility starting boosts to a newly created academy player. The
        /// TrainingPlayer entry is created first when missing, because
        /// IncreaseYouthPlayerStartingAttributes indexes g_TrainingPlayer directly and would throw
        /// KeyNotFoundException without it.
        /// </summary>
        public void ProcessNewAcademyPlayer(int playerId)
        {
            int defensiveLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyGKDefStartingBoost);
            int defensiveAttLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyDefStartingBoost);
            int attackingLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyDefMidStartingBoost);
            int generalLevel = Facilities.GetFacilityLevel((int)Facilities.FacilityType.YouthAcademyMidAttStartingBoost);
            if (!Game.instance.g_TrainingPlayer.ContainsKey(playerId))
            {
                Training.AddTrainingPlayer(playerId);
            }
            // A facility contributes only when its level is above 0; the three attribute
            // facilities map to attribute type codes 0, 2 and 1 in that order, and the fourth
            // raises the starting rating instead.
            if (defensiveLevel > 0)
            {
                IncreaseYouthPlayerStartingAttributes(playerId, 0, defensiveLevel * ACADEMY_STARTING_ATTRIBUTE_INCREASES_PER_LEVEL);
            }
            if (defensiveAttLevel > 0)
            {
                IncreaseYouthPlayerStartingAttributes(playerId, 2, defensiveAttLevel * ACADEMY_STARTING_ATTRIBUTE_INCREASES_PER_LEVEL);
            }
            if (attackingLevel > 0)
            {
                IncreaseYouthPlayerStartingAttributes(playerId, 1, attackingLevel * ACADEMY_STARTING_ATTRIBUTE_INCREASES_PER_LEVEL);
            }
            if (generalLevel > 0)
            {
                IncreaseYouthPlayerStartingRating(playerId, generalLevel * ACADEMY_STARTING_RATING_INCREASES_PER_LEVEL);
            }
        }

        public void IncreaseYouthPlayerStartingAttributes(int playerId, int attributeType, int numIncreases)
        {
            TrainingPlayer trainingPlayer = Game.instance.g_TrainingPlayer[playerId];
            int position = PlayerData.GetPosition(playerId);
            List<int> possibleAttributes = GetPossibleAttributesForAcademyBoost(position, attributeType);

            // Draws with replacement, so one attribute can receive several of the numIncreases
            // boosts; each drawn value is an index into youthAcademyBoosts.
            for(int i = 0; i < numIncreases; ++i)
            {
                int attributeIndex = possibleAttributes[Game.instance.Random.GetRand(possibleAttributes.Count-1)];
                trainingPlayer.youthAcademyBoosts[attributeIndex]++;
            }
        }

        /// <summary>
        /// Starts from every attribute of the given type, then removes defender-only or
        /// attacker-only attributes when the position shares no set bit with the matching mask; a
        /// position can pass both masks or neither.
        /// </summary>
        public List<int> GetPossibleAttributesForAcademyBoost(int position, int attributeType)
        {
            bool DefensiveMask = (YouthAcademy.DEFENSIVE_DRILL_POSITION_MASK & position) > 0; //Defensive 
            bool AttackingMask = (YouthAcademy.ATTACKING_DRILL_POSITION_MASK & position) > 0; //Offensive
            List<int> possibleAttributes = AttributesFunctions.GetAllAttrributesOfType(attributeType, (position == 1));
            //Removing Attributes that are not ment to be send
            //Removing all defensive attributes if not gets the mask for defensive (not defensive)
            if (!DefensiveMask)
            {
                possibleAttributes = possibleAttributes.Except(Attributes.defenderOnlyAttributes).ToList();
            }
            //Removing all attacking attributes if not gets the mask for attacking (not attacking)
            if (!AttackingMask)
            {
                possibleAttributes = possibleAttributes.Except(Attributes.attackerOnlyAttributes).ToList();
            }
            return possibleAttributes;
        }

        /// <summary>
        /// Raises the stored rating by increase, capped at potential, then refreshes the player's
        /// cached rating. Example: rating 70, increase 3 and potential 72 give 72.
        /// </summary>
        public void IncreaseYouthPlayerStartingRating(int playerId, int increase)
        {
            byte startingRating = Player.GetRating(playerId);
            byte playerPotential = Player.GetPotential(playerId);
            byte computedStartingRating = (byte)(startingRating + increase);
            computedStartingRating = computedStartingRating > playerPotential ? playerPotential : computedStartingRating;
            Game.instance.g_PlayerData[playerId].Rating = (byte)computedStartingRating;
            Player.RefreshPlayerCachedRating(playerId);
        }

        /// <summary>
        /// Appends without a duplicate check and raises the unviewed count that
        /// GetNumUnviewedYouthPlayers returns.
        /// </summary>
        public static void AddPlayerToYouthPlayersList(int playerId)
        {
            Game.instance.g_PromotedYouthPlayers.Add(playerId);
            Game.instance.g_NewPromotedYouthPlayers++;
        }

        public static bool IsPlayerInYouthAcademy(int playerId)
        {
            return Game.instance.g_PromotedYouthPlayers.IndexOf(playerId) > -1;
        }

        public static void RemovePlayerFromYouthPlayersList(int playerId)
        {
            // Removes only the first occurrence and leaves the unviewed count unchanged.
            int playerIndex = Game.instance.g_PromotedYouthPlayers.IndexOf(playerId);
            if (playerIndex > -1)
            {
                Game.instance.g_PromotedYouthPlayers.RemoveAt(playerIndex);
            }
        }

        /// <summary>
        /// Returns the live list on Game.instance rather than a copy, so a caller's changes affect
        /// the academy directly.
        /// </summary>
        public static List<int> GetPromotedYouthPlayers()
        {
            return Game.instance.g_PromotedYouthPlayers;
        }

        public static void ClearYouthPlayersList()
        {
            // A new list replaces the old one, so any reference obtained earlier from
            // GetPromotedYouthPlayers keeps the old contents.
            Game.instance.g_PromotedYouthPlayers = new List<int>();
            SetAllYouthPlayersViewed();
        }

        public static int GetNumUnviewedYouthPlayers()
        {
            return Game.instance.g_NewPromotedYouthPlayers;
        }

        public static void SetAllYouthPlayersViewed()
        {
            Game.instance.g_NewPromotedYouthPlayers = 0;
            // Requires the UI instance to exist, since its facilities sidebar blobs are refreshed
            // on every reset.
            UI.GetInstance().UpdateFacilitiesSideBarBlobs();
        }

        /// <summary>
        /// For players of the managed club, including those it has out on loan, consumes stored
        /// youth boosts as displayed attributes rise: when today's rating differs from yesterday's
        /// and boosts remain, today's and yesterday's attributes are computed with youth boosts and
        /// player training turned off and then compared. For all other players, one point is
        /// removed from each positive boost on day 1 of months 1 and 7.
        /// </summary>
        public static void ProcessAttributeBoosts()
        {
            int clubId = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            AttrOpts playerPosOpts = new AttrOpts();
            playerPosOpts.SetDefaultAttrOpts();
            playerPosOpts.youthBoosts = false;
            playerPosOpts.playertrainingon = false;
            DateTime todayDate = Game.instance.CurrentDate;
            DateTime yesterdayDate = todayDate.AddDays(-1);
            foreach(KeyValuePair<int, TrainingPlayer> pair in Game.instance.g_TrainingPlayer)
            {
                int playerId = pair.Key;
                TrainingPlayer training = pair.Value;
                // A loaned player still counts when the managed club is its parent club.
                if((Player.GetClubID(playerId) == clubId) ||
                   (PlayerData.GetOnLoan(playerId) && Transfers.GetLoanPlayerParentClubID(playerId) == clubId))
                {
                    if(Player.GetRating(playerId) != Player.GetRating(playerId, yesterdayDate) && training.youthAcademyBoosts.Sum() > 0)
                    {
                        playerPosOpts.date = todayDate;
                        PlayerAttributes currentPlayerAttributes = Attributes.SetAttributesForPlayer(playerId, playerPosOpts);
                        playerPosOpts.date = yesterdayDate;
                        PlayerAttributes previousPlayerAttributes = Attributes.SetAttributesForPlayer(playerId, playerPosOpts);

                        for (int i = 0; i < currentPlayerAttributes.attrsDisplay.Length; i++)
                        {
                            // Attribute has been increased
                            int change = currentPlayerAttributes.attrsDisplay[i] - previousPlayerAttributes.attrsDisplay[i];
                            if (change > 0)
                            {
                                if (training.youthAcademyBoosts[i] > 0)
                                {
                                    // Consumes at most what remains: a boost of 3 with a rise of 2
                                    // leaves 1, and a rise of 5 leaves 0, so boosts never go
                                    // negative.
                                    training.youthAcademyBoosts[i] -= change > training.youthAcademyBoosts[i] ? training.youthAcademyBoosts[i] : change;
                                }
                            }
                        }
                    }
                } else if(todayDate.Month % 6 == 1 && todayDate.Day == 1)
                {
                    // This branch belongs to the club check, so it runs only for players outside
                    // the managed club and its loans, on day 1 of a month where Month % 6 == 1.
                    for(int i = 0; i < training.youthAcademyBoosts.Length; ++i)
                    {
                        if(training.youthAcademyBoosts[i] > 0)
                        {
                            training.youthAcademyBoosts[i]--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On day 15 it queues new required youth players and adds message 245 when the
        /// ManagedClub[0] club has 100 or more players; attribute boosts are processed on every
        /// call.
        /// </summary>
        public static void Process()
        {
            if (Game.instance.CurrentDate.Day == 15)
            {
                var academy = GetInstance();
                academy.CalculateYouthPlayerRequirements();
                if (Club.GetNumPlayers(Game.instance.ManagedClub[0].ClubID) >= 100)
                {
                    Messages.Add(245);
                }
            }
            ProcessAttributeBoosts();
        }

        /// <summary>
        /// Never replaces an existing instance, so the bands set on it persist across calls.
        /// </summary>
        public static YouthAcademy GetInstance()
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = new YouthAcademy();
            return _instance;
        }
        /// <summary>
        /// Public, static and writable: changing either mask changes which attributes
        /// GetPossibleAttributesForAcademyBoost keeps for every position.
        /// </summary>
        public static int DEFENSIVE_DRILL_POSITION_MASK = 1023;
        public static int ATTACKING_DRILL_POSITION_MASK = 65520;
    }
}
