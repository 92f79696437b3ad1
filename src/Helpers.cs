/*
 * Static helpers for the football management game: rebuilding and ordering league tables,
 * formatting and stepping money values, weighted random picks, turning player positions, roles,
 * dates and ordinals into text, building image URLs, and raising UI toasts and web calls. Most
 * methods read the shared Game.instance state, such as the season, the club and player tables and
 * the currency fields, and return plain values, while a few write to it. SetCurrency stores the
 * rate and symbol that GetValueText and GetLongValueText later apply, so formatted money reflects
 * whichever country was set last. League ordering is done by comparators that derive points as
 * three per win plus one per draw, then fall back to goal difference, goals scored and club name.
 * Display text comes mostly from Translation keys, with China builds swapping in short letters for
 * units and results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace cyberio
{
    /// <summary>
    /// Although it derives from MonoBehaviour, every member here is static, so callers use the
    /// class name and never need a component instance.
    /// </summary>
    public class Helpers : MonoBehaviour
    {
        /// <summary>
        /// Builds a debug label for a match-day flow position and appends the numeric value, so log
        /// lines show both name and number. Any value that is not one of the listed MatchDay
        /// constants returns just "Unknown", without the number.
        /// </summary>
        public static string MATCHDAY_debug_getFlowPosName(int flowPos)
        {
            switch (flowPos)
            {
                case MatchDay.FLOW_POS_OFF: return "OFF - " + flowPos;
                case MatchDay.FLOW_POS_FIXTURES: return "FIXTURES - " + flowPos;
                case MatchDay.FLOW_POS_PREVIEW: return "PREVIEW - " + flowPos;
                case MatchDay.FLOW_POS_TACTICS: return "TACTICS - " + flowPos;
                case MatchDay.FLOW_POS_DAY: return "MATCHDAY - " + flowPos;
                case MatchDay.FLOW_POS_MATCH: return "PLAY - " + flowPos;
                case MatchDay.FLOW_POS_BRINGUPTODATE: return "BRINGUPTODATE - " + flowPos;
                case MatchDay.FLOW_POS_FINISH: return "FINISH - " + flowPos;
                case MatchDay.FLOW_POS_BREAKOUT: return "BREAKOUT - " + flowPos;
                default: return "Unknown";
            }
        }

        public static void CreateAndInitAssociation(int assocID)
        {
            // The new association is stored in Game.instance.g_association at assocID before
            // Association.Init runs, so the table already holds it during initialisation. Any
            // association previously at that index is replaced.
            Association association = new Association();
            Game.instance.g_association[assocID] = association;
            Association.Init(association, assocID);
        }

        public static void NotImplemented()
        {
        }

        public static void NotFullyPorted()
        {
            NotFullyPorted(string.Empty);
        }

        public static void NotFullyPorted(string explanation)
        {
        }

        public static void Deprecated()
        {
            var callingMethod = new StackFrame(1, true).GetMethod();
        }

        /// <summary>
        /// Replaces every "{key}" token with its value, one dictionary entry at a time, so "Round
        /// of {number}" with number mapped to "16" gives "Round of 16". Tokens without a matching
        /// key stay as written. Because replacements run in sequence, a value that itself contains
        /// a later key's token is replaced too.
        /// </summary>
        public static string TemplateReplace(string originalString, Dictionary<string, string> replacements)
        {
            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                originalString = originalString.Replace("{" + replacement.Key + "}", replacement.Value);
            }

            return originalString;
        }

        public static void updateManagerPoints()
        {
            // A fresh AjaxRequest component is added to the UI object on each call. It posts a
            // form with a fixed points amount of 25 and the customer id kept in PlayerPrefs, and
            // the reply is passed to updateManagerPointsCallback.
            AjaxRequest ar = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("action", "updatemanagerpoints");
            parameters.Add("managerpoints", "25");
            // PlayerPrefs.GetString returns an empty string when the key has never been set, so an
            // unset id is sent as an empty field.
            parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
            ar.Post(parameters, updateManagerPointsCallback);
        }

        public static void updateManagerPointsCallback(WWW response)
        {
        }

        //////////////////////////////////////////////////////////////////////////
        //   Sub:        calculateTableEntries
        //   Date:		 01 Sep 09
        //   Notes:		Called to recalculate exactly what the table should be and
        //                      to fix any inconsistencies in the season.
        //////////////////////////////////////////////////////////////////////////
        public static void calculateTableEntries()
        {
            // Rebuilds every league table from nothing: the counters for each club row are zeroed,
            // every played league fixture is replayed into them, and then the rows are sorted.
            // Nothing carries over from earlier runs, so calling it twice gives the same table;
            // that is what lets it repair drifted totals. Points and losses are not stored here;
            // the sort comparators derive points from wins and draws.
            Season season = Game.instance.g_season;
            foreach (League league in season.Leagues)
            {
                byte countryNumClubs = league.NumClubs;
                // Only the first NumClubs rows are cleared and later filled; arrays longer than
                // that keep whatever they held.
                for (int i = 0; i < countryNumClubs; i++)
                {
                    league.GamesPld[i] = 0;
                    league.GoalsFor[i] = 0;
                    league.GoalsAgainst[i] = 0;
                    league.GamesWon[i] = 0;
                    league.GamesDrawn[i] = 0;
                    league.Form[i] = string.Empty;
                }

                // Fixtures are replayed in the order the schedule returns them, and that is the
                // order in which result letters are appended to each club's Form string.
                List<Fixture> leagueFixtures = season.Schedule.GetAllPlayedFixturesForLeague(league.LeagueDataID);

                foreach (Fixture fix in leagueFixtures)
                {
                    short c1 = fix.clubid[0];
                    short c2 = fix.clubid[1];
                    byte s1 = fix.score[0];
                    byte s2 = fix.score[1];

                    // Result letters default to W, D and L; China builds fetch translated letters
                    // instead.
                    string W = "W";
                    string D = "D";
                    string L = "L";
                    if (Game.instance.IsChinaBuild)
                    {
                        W = Translation.GetText("w");
                        D = Translation.GetText("d");
                        L = Translation.GetText("l");
                    }

                    countryNumClubs = league.NumClubs;
                    for (int i = 0; i < countryNumClubs; i++)
                    {
                        // The first club id of a fixture is treated as the home side and score[0]
                        // as its goals. The else-if means one row never counts both sides.
                        // Example: a 2-1 fixture adds 2 to the home row's GoalsFor, 1 to its
                        // GoalsAgainst, one win and "W", while the away row gets 1 for, 2 against
                        // and "L".
                        if (league.ClubID[i] == c1)
                        {
                            league.GamesPld[i]++;
                            league.GoalsFor[i] += s1;
                            league.GoalsAgainst[i] += s2;

                            if (s1 > s2)
                            {
                                league.GamesWon[i]++;
                                league.Form[i] += W; //Wincase
                            }
                            else if (s2 == s1)
                            {
                                league.GamesDrawn[i]++;
                                league.Form[i] += D;
                            }
                            else
                            {
                                league.Form[i] += L;
                            }
                        }
                        else if (league.ClubID[i] == c2)
                        {
                            // Mirrors the home branch with the scores swapped, so the away club's
                            // goals for come from score[1].
                            league.GamesPld[i]++;
                            league.GoalsFor[i] += s2;
                            league.GoalsAgainst[i] += s1;

                            if (s2 > s1)
                            {
                                league.GamesWon[i]++;
                                league.Form[i] += W; //Wincase
                            }
                            else if (s1 == s2)
                            {
                                league.GamesDrawn[i]++;
                                league.Form[i] += D;
                            }
                            else
                            {
                                league.Form[i] += L;
                            }
                        }
                    }
                }

                // Runs only after all fixtures are applied, so the order is built from final
                // totals.
                League.SortLeagueTables(league);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		WebRequestSuccessful
        //   Date:		10 Aug 11
        //
        //   Notes:    Returns true if web request was successful
        //////////////////////////////////////////////////////////////////////////
        public static bool WebRequestSuccessful(WWW webRequest)
        {
            // A response counts as successful only when it has a "STATUS" header whose text
            // contains " 200 ", with a space on each side, as in a status line such as "HTTP/1.1
            // 200 OK". A missing header gives false.
            if (!webRequest.responseHeaders.ContainsKey("STATUS") || !webRequest.responseHeaders["STATUS"].Contains(" 200 "))
            {
                return false;
            }

            return true;
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		HasInternetConnection
        //   Date:		10 Aug 11
        //
        //   Notes:    Returns true if device has internet access
        //////////////////////////////////////////////////////////////////////////
        public static bool HasInternetConnection()
        {
            WWW www = new WWW("http://google.com");
            // Returns true only when the new request has no error set and Unity's
            // Application.internetReachability is not NotReachable; if either check fails, the
            // result is false.
            if ((www.error != null))
            {
                return false;
            }
            else if ((Application.internetReachability == NetworkReachability.NotReachable))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Rates a club by averaging its best eleven player ratings. Each player's quick rating is
        /// collected. When there are more than eleven, the list is sorted high to low and spliced
        /// from index 0 with count 11. The divisor is always 11 with integer division, so ten
        /// players rated 80 give 800 / 11 = 72, while eleven rated 80 give 80.
        /// </summary>
        public static int GetClubValue(short clubID)
        {
            int rating = 0;
            int total = 0;
            List<int> players = new List<int>();
            List<int> ratings = new List<int>();

            players = Club.GetPlayers(clubID);

            foreach (int pid in players)
            {
                int r = Player.GetRatingQuick(pid, DateTime.MinValue);
                ratings.Add(r);
            }

            if (ratings.Count > 11)
            {
                ratings = ratings.OrderByDescending(i => i).ToList();
                ratings = ratings.Splice(0, 11);
            }

            foreach (int r in ratings)
            {
                total += r;
            }

            rating = total / 11;

            return rating;
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		getClubPlayersRating
        //   Date:		11 Apr 16
        //
        //   Notes:    Get a 1-5* rating for a club's squad.
        //////////////////////////////////////////////////////////////////////////
        public static int getClubPlayersRating(short clubID)
        {
            // Maps the club value to a one-to-five star score by testing the rating constants from
            // the highest down, so the first threshold met wins. Anything below RATING_CAPABLE
            // scores 1.
            int avgRating = GetClubValue(clubID);
            if (avgRating >= Constants.RATING_WORLD_CLASS)
            {
                return 5;
            }

            if (avgRating >= Constants.RATING_ELITE)
            {
                return 4;
            }

            if (avgRating >= Constants.RATING_CLASS)
            {
                return 3;
            }

            if (avgRating >= Constants.RATING_CAPABLE)
            {
                return 2;
            }

            return 1;
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		SetCurrency
        //   Date:		26 May 08
        //
        //   Notes:    Sets the currency used in the game based on the phone's
        //                      current country code.
        //////////////////////////////////////////////////////////////////////////
        public static void SetCurrency(string country)
        {
            // Stores the multiplier and symbol used by GetValueText and GetLongValueText. Rates
            // are relative to the "GB" case, which leaves values unchanged at 1, so a stored value
            // of 1000 shows as 1100 for any euro country. Country codes are matched exactly, so
            // lower-case or unlisted codes fall through to the default dollar case.
            switch (country)
            {
                case "GB":
                    Game.CurrencyConversionRate = 1;
                    Game.CurrencySymbol = "£";
                    break;

                case "AT":
                case "BE":
                case "CY":
                case "EE":
                case "FI":
                case "FR":
                case "DE":
                case "GR":
                case "IE":
                case "IT":
                case "LT":
                case "LV":
                case "LU":
                case "MT":
                case "NL":
                case "PT":
                case "SK":
                case "SI":
                case "ES":
                case "BG":
                case "HR":
                case "CZ":
                case "HU":
                case "PL":
                case "RO":
                case "SE":
                    // All the codes listed above share one euro rate and symbol.
                    Game.CurrencyConversionRate = 1.1;
                    Game.CurrencySymbol = "€";
                    break;

                case "CN":
                    Game.CurrencyConversionRate = 8.55;
                    Game.CurrencySymbol = "¥";
                    break;

                case "KP":
                    Game.CurrencyConversionRate = 1450;
                    Game.CurrencySymbol = "₩";
                    break;

                case "JP":
                    Game.CurrencyConversionRate = 145;
                    Game.CurrencySymbol = "¥";
                    break;

                case "RU":
                    Game.CurrencyConversionRate = 85;
                    Game.CurrencySymbol = "₽";
                    break;

                // Any code not listed above lands here, and so does a null string, which C# sends
                // to default.
                default:
                    Game.CurrencyConversionRate = 1.5;
                    Game.CurrencySymbol = "$";
                    break;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		GetValueText
        //   Date:		26 May 08
        //
        //   Notes:    Create a text string for a value based on the current system
        //                          currency.
        //////////////////////////////////////////////////////////////////////////
        public static string GetValueText(double value, bool userConversion = true)
        {
            // Formats a money value in short form. The absolute value is optionally multiplied by
            // the stored rate, then scaled to billions, millions or thousands with a unit suffix.
            // The result is prefixed with the currency symbol and marked with "- " if the input
            // was negative.
            string currency = Game.CurrencySymbol;

            // The sign is removed before scaling so the thresholds below compare magnitudes. It
            // comes back only as a leading "- " on the finished text.
            bool neg = value < 0;
            value = Math.Abs(value);
            if (userConversion)
            {
                value *= Game.CurrencyConversionRate;
            }

            string million = Translation.GetText("million");
            string bn = "bn";
            string thousand = Translation.GetText("thousand");
            // China builds use fixed B, M and K suffixes in place of the translated unit words.
            if (Game.instance.IsChinaBuild)
            {
                bn = "B";
                million = "M";
                thousand = "K";
            }

            string str = string.Empty;
            // Two decimals are formatted, then trailing zeros and the dot are trimmed, so
            // 2,750,000,000 becomes "2.75" plus the billion suffix and 3,000,000,000 becomes "3".
            // Trimming stops at the dot, so "10.00" keeps its whole digits as "10".
            if (value >= 1000000000)
            {
                str = (value / 1000000000).ToString("F").TrimEnd('0').TrimEnd('.') + bn;
            }
            else if (value >= 1000000)
            {
                // Same trimming as the billion case: 2,500,000 gives "2.5" followed by the million
                // text.
                str = (value / 1000000).ToString("F").TrimEnd('0').TrimEnd('.') + million;
            }
            else if (value >= 1000)
            {
                // Thousands use no decimals, so only the dot trim applies and zeros are never
                // stripped; trimming '0' here would turn "10" into "1". For example, 1,234 gives
                // "1" and 12,600 gives "13" before the thousand text is added.
                str = (value / 1000).ToString("F0").TrimEnd('.') + thousand;
            }
            else
            {
                // Values below 1000 keep up to two decimals: 950 gives "950" and 12.5 gives
                // "12.5".
                str = value.ToString("F").TrimEnd('0').TrimEnd('.');
            }

            str = currency + str;

            if (neg)
            {
                // Example: -2,500,000 with conversion off gives "- ", then the symbol, then "2.5"
                // and the million text.
                str = "- " + str;
            }

            return str;
        }

        /// <summary>
        /// Formats the full amount with group separators and no decimals, after applying the stored
        /// rate when userConversion is true. Unlike GetValueText, the sign stays inside the number,
        /// so a negative amount shows the symbol before the minus sign.
        /// </summary>
        public static string GetLongValueText(double value, bool userConversion = true)
        {
            string currency = Game.CurrencySymbol;

            if (userConversion)
            {
                value *= Game.CurrencyConversionRate;
            }

            // The "n0" format rounds to a whole number and uses the current culture's group
            // separator.
            return currency + string.Format("{0:n0}", value);
        }

        /**
         * Arbitrarily increment in preset amounts (might not actually want to round...)
         */
        public static double IncrementMonetaryValue(double value, bool round)
        {
            // Steps a value up by an amount that grows with its size, from 2 below 50 up to
            // 1,000,000 from ten million. Upper bounds are exclusive here but inclusive in
            // DecrementMonetaryValue, so a step up followed by a step down returns to the start.
            // For example, 100 goes up by 25 to 125, and 125 comes down by 25 to 100.
            double increment;

            if (value < 50)
            {
                increment = 2;
            }
            else if (value < 100)
            {
                increment = 5;
            }
            else if (value < 500)
            {
                increment = 25;
            }
            else if (value < 1000)
            {
                increment = 50;
            }
            else if (value < 5000)
            {
                increment = 250;
            }
            else if (value < 10000)
            {
                increment = 500;
            }
            else if (value < 50000)
            {
                increment = 2500;
            }
            else if (value < 100000)
            {
                increment = 5000;
            }
            else if (value < 500000)
            {
                increment = 25000;
            }
            else if (value < 1000000)
            {
                increment = 50000;
            }
            else if (value < 5000000)
            {
                increment = 250000;
            }
            else if (value < 10000000)
            {
                increment = 500000;
            }
            else
            {
                increment = 1000000;
            }

            double result = value + increment;
            double ret = result;

            if (round)
            {
                // Rounding snaps the result to a multiple of the step: 120 becomes 145, and 145 /
                // 25 = 5.8 rounds to 6, giving 150. By default Math.Round sends exact halves to
                // the even integer, so a quotient of 5.5 gives 6 and 4.5 gives 4.
                ret = Math.Round(result / increment) * increment;
            }

            return ret;
        }

        /**
         * Equivalent of IncrementMonetaryValue, but decrementing (obviously)
         */
        public static double DecrementMonetaryValue(double value, bool round)
        {
            // Mirrors IncrementMonetaryValue with negative steps and inclusive bounds. A value
            // sitting on a boundary, such as 100, therefore steps down by the smaller amount, 5,
            // to 95. The result can go below zero: 1 minus 2 gives -1.
            double increment;

            if (value <= 50)
            {
                increment = -2;
            }
            else if (value <= 100)
            {
                increment = -5;
            }
            else if (value <= 500)
            {
                increment = -25;
            }
            else if (value <= 1000)
            {
                increment = -50;
            }
            else if (value <= 5000)
            {
                increment = -250;
            }
            else if (value <= 10000)
            {
                increment = -500;
            }
            else if (value <= 50000)
            {
                increment = -2500;
            }
            else if (value <= 100000)
            {
                increment = -5000;
            }
            else if (value <= 500000)
            {
                increment = -25000;
            }
            else if (value <= 1000000)
            {
                increment = -50000;
            }
            else if (value <= 5000000)
            {
                increment = -250000;
            }
            else if (value <= 10000000)
            {
                increment = -500000;
            }
            else
            {
                increment = -1000000;
            }

            double result = value + increment;
            double ret = result;

            if (round)
            {
                // Dividing by a negative step and multiplying back gives the same multiple as a
                // positive step would. For example, 120 falls to 95, 95 / -25 = -3.8 rounds to -4,
                // and -4 × -25 = 100.
                ret = Math.Round(result / increment) * increment;
            }

            return ret;
        }

        //////////////////////////////////////////////////////////////////////////
        //   Func:		SearchForClub
        //   Date:		03 Aug 08
        //
        //   Notes:    Search for a club name.
        //                          Returns the upper-cased names of the clubs that
        //                          start with the search string.
        //////////////////////////////////////////////////////////////////////////
        public static List<string> SearchForClub(string searchString)
        {
            // Case is ignored because both the search text and each name are upper-cased. Indices
            // run from 0 up to, but not including, g_ClubDataLastClubIndex. An empty search text
            // matches every existing club, and clubs that share a name each appear once.
            searchString = searchString.ToUpper();
            List<string> availClubs = new List<string>();

            int numClubs = Game.instance.g_ClubDataLastClubIndex;

            for (short i = 0; i < numClubs; i++)
            {
                // The name is fetched before Club.Exists is checked, so GetName is called for
                // every index in range, whether the club exists or not.
                string clubName = Club.GetName(i);
                clubName = clubName.ToUpper();
                if (Club.Exists(i) && SearchString(clubName, searchString))
                {
                    availClubs.Add(clubName);
                }
            }

            return availClubs;
        }

        /**
         * Sub method of SearchForClub
         */
        static bool SearchString(string clubName, string searchString)
        {
            // A plain prefix test kept as its own method; StartsWith with a single string argument
            // uses the current culture's comparison rules.
            if (clubName.StartsWith(searchString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rounds to a granularity that grows with size, from 10 below 250 up to 1,000,000 from
        /// fifty million, so large sums show few significant digits. Example: 1234 falls under 5000
        /// and uses 50; 1234 / 50 = 24.68 rounds to 25, giving 1250.
        /// </summary>
        public static int RoundMonetaryValue(double num)
        {
            if (num < 250)
            {
                return toNearest(num, 10);
            }

            if (num < 1000)
            {
                return toNearest(num, 25);
            }

            if (num < 5000)
            {
                return toNearest(num, 50);
            }

            if (num < 10000)
            {
                return toNearest(num, 100);
            }

            if (num < 50000)
            {
                return toNearest(num, 500);
            }

            if (num < 100000)
            {
                return toNearest(num, 1000);
            }

            if (num < 500000)
            {
                return toNearest(num, 5000);
            }

            if (num < 1000000)
            {
                return toNearest(num, 10000);
            }

            if (num < 5000000)
            {
                return toNearest(num, 50000);
            }

            if (num < 10000000)
            {
                return toNearest(num, 100000);
            }

            if (num < 50000000)
            {
                return toNearest(num, 500000);
            }

            return toNearest(num, 1000000);
        }

        /// <summary>
        /// Math.Round uses banker's rounding, so a midway quotient goes to the even integer.
        /// Rounding 125 to the nearest 10 gives 12.5, rounded to 12, so 120; 135 gives 140. The
        /// product is then truncated into an int.
        /// </summary>
        public static int toNearest(double num, double nearest)
        {
            return (int) (System.Math.Round(num / nearest) * nearest);
        }

        //////////////////////////////////////////////////////////////////////////
        //. Func:		WeightedRand
        //  Date:		22 Jun 08
        //
        //  Output: Returns a random output from a list of outputs with weighted chance for selection
        //
        //  Notes: Takes 2d array
        //      Each row consists of (outputValue, weighting)
        //      each weighting is added together to get a total number of weightings
        //      a random number taken from the range 0 -> ( total number of weightings - 1 )
        //      the random number is subtracted from each weighting iteratively until:
        //      the random number < a weighting number.
        //      The index number corresponding to this weighting number is the weighted output.
        //      e.g.
        //          WeightedRand ( { {100, 1}, {25, 3}, {8000, 10} } )
        //          This will return 25 with a 3/14 chance, 8000 with a 10/14 chance and
        //          100 with a 1/14 chance ( a 7x more probable chance of 8000 than 100.
        //////////////////////////////////////////////////////////////////////////
        public static byte WeightedRand(byte[][] data)
        {
            // With the header's weights 1, 3 and 10 and a draw of 5, the running total goes 1, 4,
            // 14, so rand < tempWeight first holds at the third row and 8000 is returned. A draw
            // of 0 always picks the first row with a non-zero weight. Weights are bytes here, so
            // none can be negative.
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.Length; i++)
            {
                totalWeight += data[i][1]; //the weight column
            }

            // An empty table or all-zero weights make the total 0, and the modulo then throws
            // DivideByZeroException. The draw stays below the total only when GetRand returns a
            // non-negative number.
            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Length; i++)
            {
                tempWeight += data[i][1];
                if (rand < tempWeight)
                {
                    NotFullyPorted();
                    return data[i][0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        /// <summary>
        /// Same selection as the byte version, for short rows. Negative weights are possible here
        /// and shrink the total.
        /// </summary>
        public static short WeightedRand(short[][] data)
        {
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.Length; i++)
            {
                totalWeight += data[i][1]; //the weight column
            }

            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Length; i++)
            {
                tempWeight += data[i][1];
                if (rand < tempWeight)
                {
                    NotFullyPorted();
                    return data[i][0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        /// <summary>
        /// Rectangular-array version: the row count comes from GetLength(0), column 1 holds the
        /// weight and column 0 the result.
        /// </summary>
        public static int WeightedRand(int[,] data)
        {
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.GetLength(0); i++)
            {
                totalWeight += data[i, 1]; //the weight column
            }

            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Length; i++)
            {
                tempWeight += data[i, 1];
                if (rand < tempWeight)
                {
                    return data[i, 0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        /// <summary>
        /// Same weighted selection as the int rectangular version, for short tables.
        /// </summary>
        public static short WeightedRand(short[,] data)
        {
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.GetLength(0); i++)
            {
                totalWeight += data[i, 1]; //the weight column
            }

            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Length; i++)
            {
                tempWeight += data[i, 1];
                if (rand < tempWeight)
                {
                    return data[i, 0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        public static byte WeightedRand(byte[,] data)
        {
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.GetLength(0); i++)
            {
                totalWeight += data[i, 1]; //the weight column
            }

            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Length; i++)
            {
                tempWeight += data[i, 1];
                if (rand < tempWeight)
                {
                    return data[i, 0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        /// <summary>
        /// List version: each array in the list is one row, with the result at [0] and the weight
        /// at [1]. The running total and the zero-total behaviour match the other overloads.
        /// </summary>
        public static int WeightedRand(List<int[]> data)
        {
            int totalWeight = 0;
            int tempWeight = 0;
            for (int i = 0; i < data.Count; i++)
            {
                totalWeight += data[i][1]; //the weight column
            }

            int rand = Game.instance.Random.GetRand() % totalWeight;

            for (int i = 0; i < data.Count; i++)
            {
                tempWeight += data[i][1];
                if (rand < tempWeight)
                {
                    return data[i][0]; //return weighted output
                }
            }

            return 0; // "Weighted rand failed"
        }

        //////////////////////////////////////////////////////////////////////////
        //. Func:		CreateRangedList
        //  Date:		18 Jul 2019
        //
        //  Notes: Creates a list of ints starting with value 0 and counting up to the desired count
        //
        //      E.g.  CreateRangedList(5) => [0,1,2,3,4]
        //////////////////////////////////////////////////////////////////////////
        public static List<int> CreateRangedList(int count)
        {
            // Enumerable.Range throws ArgumentOutOfRangeException for a negative count, whereas
            // the short and byte overloads simply return an empty list.
            return Enumerable.Range(0, count).ToList();
        }

        /// <summary>
        /// The loop counter has the same type as the count, so any count up to short.MaxValue ends
        /// cleanly; the counter never needs to go past the count.
        /// </summary>
        public static List<short> CreateRangedList(short count)
        {
            List<short> retList = new List<short>();
            for (short i = 0; i < count; i++)
            {
                retList.Add(i);
            }
            return retList;
        }
        
        /// <summary>
        /// A byte count of 255 gives 0 to 254; the counter stops at 255 before it could wrap.
        /// </summary>
        public static List<byte> CreateRangedList(byte count)
        {
            List<byte> retList = new List<byte>();
            for (byte i = 0; i < count; i++)
            {
                retList.Add(i);
            }
            return retList;
            
        }
        //////////////////////////////////////////////////////////////////////////
        //   Func:		GetNthDayOfMonth
        //   Date:		28 Jan 09
        //   Notes:		Get a specific date of a month
        //////////////////////////////////////////////////////////////////////////
        public static DateTime GetNthDayOfMonth(int index, DayOfWeek day, int month, int year)
        {
            // Finds the index-th given weekday of a month; index 2 with Tuesday gives the second
            // Tuesday. Year 0 and month 0 mean the current year and month from the system clock.
            // Indexes 1 to 4 always succeed. Index 5 returns DateTime.MinValue when the month has
            // only four such weekdays, and any other index returns the first occurrence.
            DateTime today = System.DateTime.Now;

            if (year == 0)
            {
                year = today.Year;
            }

            if (month == 0)
            {
                month = today.Month;
            }

            // Only 13 rolls over to January of the next year. Larger or negative months reach the
            // DateTime constructor, which throws ArgumentOutOfRangeException.
            if (month == 13)
            {
                year++;
                month = 1;
            }

            int date = 1;
            DateTime thedate = new DateTime(year, month, date, 0, 0, 0, 0);
            DayOfWeek dow = thedate.DayOfWeek;

            // Walks forward from the 1st; at most six steps are needed, so the search never leaves
            // the month.
            while (thedate.DayOfWeek != day)
            {
                date++;
                thedate = new DateTime(year, month, date, 0, 0, 0, 0);
            }

            switch (index)
            {
                case 1:
                    break;
                case 2:
                    thedate = thedate.AddDays(7);
                    break;
                case 3:
                    thedate = thedate.AddDays(14);
                    break;
                case 4:
                    thedate = thedate.AddDays(21);
                    break;
                // A fifth occurrence falls 28 days after the first. If the 1st is a Wednesday and
                // Monday is sought, the first Monday is the 6th; 28 days later lands in the next
                // month, so MinValue is returned.
                case 5:
                    thedate = thedate.AddDays(28);
                    if (thedate.Month != month)
                    {
                        thedate = DateTime.MinValue;
                    }

                    break;
            }

            return thedate;
        }

        /// <summary>
        /// Gets the current locale, replaces underscores with dashes so we can use with .NET's CultureInfo class
        /// </summary>
        /// <returns></returns>
        public static String GetLocale()
        {
            // Converts the game's language code, for example "en_GB" into "en-GB", so it can be
            // passed to CultureInfo.
            string asset = Game.instance.CustomerLang.Replace("_", "-");
            if (asset == "en-EN")
            {
                //Unity doesn't parse any locales with the language EN - we need to set it to something it recognises so we can use Unity's API
                asset = "en-GB";
            }

            return asset;
        }
        public static String FormatShortDateForVersion(DateTime date)
        {
            //Get current locale and format accordingly
            string locale = GetLocale();
            // In a custom format string, "/" is replaced by the culture's own date separator, so
            // "dd/MM/yyyy" shows dots under a culture that uses them.
            // CultureInfo.CreateSpecificCulture throws CultureNotFoundException for a name it does
            // not know.
            if (locale == "zh-CN")
            { 
                // C# string.Format doesn't do date formatting based on locale, just formats as yyyy-MM-dd by default
                return date.ToString("yyyy-MM-dd", CultureInfo.CreateSpecificCulture(locale));
            }
            //Else apply format dd/MM/yyyy
            return date.ToString("dd/MM/yyyy", CultureInfo.CreateSpecificCulture(locale));
        }
        //////////////////////////////////////////////////////////////////////////
        //   Func:		GetPreferredFootString
        //   Date:		28 Aug 08
        //   Notes:		Useful functions for other UI parts
        //////////////////////////////////////////////////////////////////////////
        public static string GetPreferredFootString(int foot)
        {
            // Unknown foot values fall through to the right-foot text because default shares the
            // first case.
            switch (foot)
            {
                case Constants.CONST_PLAYER_FOOT_RIGHT:
                default:
                    return Translation.GetText("string-right");
                case Constants.CONST_PLAYER_FOOT_LEFT:
                    return Translation.GetText("string-left");
                case Constants.CONST_PLAYER_FOOT_EITHER:
                    return Translation.GetText("string-either");
            }
        }

        /// <summary>
        /// Collapses a position bit set to one basic line. It tests goalkeeper first, then the
        /// literal mask 126, then midfield. A value with none of those bits, including 0, counts as
        /// a forward. A player with bits from several lines is reported as the earliest line in
        /// that order.
        /// </summary>
        public static int GetPlayerBasicPosition(int position)
        {
            if ((position & Constants.CONST_POSITION_MASK_GK) != 0)
            {
                return Constants.CONST_POSITION_BASIC_GK;
            }

            if ((position & 126) != 0)
            {
                return Constants.CONST_POSITION_BASIC_DEF;
            }

            if ((position & Constants.CONST_POSITION_MASK_MID) != 0)
            {
                return Constants.CONST_POSITION_BASIC_MID;
            }

            return Constants.CONST_POSITION_BASIC_FWD;
        }

        /// <summary>
        /// Uses the same test order as GetPlayerBasicPosition, but returns the matching line mask
        /// instead of the basic position constant.
        /// </summary>
        public static int GetPlayerBasicPositionMask(int position)
        {
            if ((position & Constants.CONST_POSITION_MASK_GK) != 0)
            {
                return Constants.CONST_POSITION_MASK_GK;
            }

            if ((position & 126) != 0)
            {
                return Constants.CONST_POSITION_MASK_DEF;
            }

            if ((position & Constants.CONST_POSITION_MASK_MID) != 0)
            {
                return Constants.CONST_POSITION_MASK_MID;
            }

            return Constants.CONST_POSITION_MASK_FWD;
        }

        public static string GetPlayerPositionString(int position)
        {
            return GetPlayerPositionString(position, false);
        }

        public static string GetPlayerPositionString(int position, bool acronym)
        {
            // Builds a short comma-separated position text from a position bit set. A goalkeeper
            // bit wins outright, and the other bits are then ignored. Otherwise, each line with
            // any bit set (defence, defensive midfield, midfield, attacking midfield, forward)
            // yields a short name plus a sides string built from the right, left and centre
            // letters in that fixed order. Adjacent lines with the same sides are then merged, and
            // the brackets put round the sides are stripped at the end.
            int pos = position;
            int positionCount = 0;
            List<string> posNames = new List<string>();
            List<string> fieldNames = new List<string>();

            string acronyString = string.Empty;
            string posString;
            List<string> sidesList = new List<string>();

            if ((pos & Constants.CONST_POSITION_MASK_GK) > 0)
            {
                posNames.Add(Translation.GetText("string-pos-GK"));
                fieldNames.Add(Translation.GetText("string-pos-Goalkeeper"));
                sidesList.Add(string.Empty);
                positionCount++;
            }
            else
            {
                string posname, fieldname, sidesname;
                // Every line block follows this pattern. The line's three side bits are tested
                // together, then one by one, and each set bit appends a side letter to sidesname
                // and a side word to fieldname. Each line adds exactly one entry to each of the
                // three lists, keeping index i aligned across posNames, sidesList and fieldNames.
                if ((pos & (Constants.CONST_POSITION_BIT_R_DEF | Constants.CONST_POSITION_BIT_L_DEF |
                            Constants.CONST_POSITION_BIT_C_DEF)) > 0)
                {
                    sidesname = string.Empty;
                    posname = Translation.GetText("string-pos-D");
                    fieldname = Translation.GetText("string-pos-Defender");
                    if ((pos & Constants.CONST_POSITION_BIT_R_DEF) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-R");
                        fieldname += " " + Translation.GetText("string-pos-Right");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_L_DEF) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-L");
                        fieldname += " " + Translation.GetText("string-pos-Left");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_C_DEF) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-C");
                        fieldname += " " + Translation.GetText("string-pos-Centre");
                    }

                    posNames.Add(posname);
                    sidesList.Add(sidesname);
                    fieldNames.Add(fieldname.Trim());
                    positionCount++;
                }

                // Same pattern as the defender block, for the defensive midfield bits.
                if ((pos & (Constants.CONST_POSITION_BIT_R_DMID | Constants.CONST_POSITION_BIT_L_DMID |
                            Constants.CONST_POSITION_BIT_C_DMID)) > 0)
                {
                    sidesname = string.Empty;
                    posname = Translation.GetText("string-pos-DM");
                    fieldname = Translation.GetText("string-pos-DefensiveMidfielder");
                    if ((pos & Constants.CONST_POSITION_BIT_R_DMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-R");
                        fieldname += " " + Translation.GetText("string-pos-Right");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_L_DMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-L");
                        fieldname += " " + Translation.GetText("string-pos-Left");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_C_DMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-C");
                        fieldname += " " + Translation.GetText("string-pos-Centre");
                    }

                    posNames.Add(posname);
                    sidesList.Add(sidesname);
                    fieldNames.Add(fieldname.Trim());
                    positionCount++;
                }

                // Same pattern again, for the midfield bits.
                if ((pos & (Constants.CONST_POSITION_BIT_R_MID | Constants.CONST_POSITION_BIT_L_MID |
                            Constants.CONST_POSITION_BIT_C_MID)) > 0)
                {
                    sidesname = string.Empty;
                    posname = Translation.GetText("string-pos-M");
                    fieldname = Translation.GetText("string-pos-Midfielder");
                    if ((pos & Constants.CONST_POSITION_BIT_R_MID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-R");
                        fieldname += " " + Translation.GetText("string-pos-Right");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_L_MID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-L");
                        fieldname += " " + Translation.GetText("string-pos-Left");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_C_MID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-C");
                        fieldname += " " + Translation.GetText("string-pos-Centre");
                    }

                    posNames.Add(posname);
                    sidesList.Add(sidesname);
                    fieldNames.Add(fieldname.Trim());
                    positionCount++;
                }

                // Same pattern, for the attacking midfield bits.
                if ((pos & (Constants.CONST_POSITION_BIT_R_AMID | Constants.CONST_POSITION_BIT_L_AMID |
                            Constants.CONST_POSITION_BIT_C_AMID)) > 0)
                {
                    sidesname = string.Empty;
                    posname = Translation.GetText("string-pos-AM");
                    fieldname = Translation.GetText("string-pos-AttackingMidfielder");
                    if ((pos & Constants.CONST_POSITION_BIT_R_AMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-R");
                        fieldname += " " + Translation.GetText("string-pos-Right");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_L_AMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-L");
                        fieldname += " " + Translation.GetText("string-pos-Left");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_C_AMID) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-C");
                        fieldname += " " + Translation.GetText("string-pos-Centre");
                    }

                    posNames.Add(posname);
                    sidesList.Add(sidesname);
                    fieldNames.Add(fieldname.Trim());
                    positionCount++;
                }

                // Same pattern, for the forward bits.
                if ((pos & (Constants.CONST_POSITION_BIT_R_FWD | Constants.CONST_POSITION_BIT_L_FWD |
                            Constants.CONST_POSITION_BIT_C_FWD)) > 0)
                {
                    sidesname = string.Empty;
                    posname = Translation.GetText("string-pos-F");
                    fieldname = Translation.GetText("string-pos-Forward");
                    if ((pos & Constants.CONST_POSITION_BIT_R_FWD) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-R");
                        fieldname += " " + Translation.GetText("string-pos-Right");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_L_FWD) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-L");
                        fieldname += " " + Translation.GetText("string-pos-Left");
                    }

                    if ((pos & Constants.CONST_POSITION_BIT_C_FWD) > 0)
                    {
                        sidesname += Translation.GetText("string-pos-C");
                        fieldname += " " + Translation.GetText("string-pos-Centre");
                    }

                    posNames.Add(posname);
                    sidesList.Add(sidesname);
                    fieldNames.Add(fieldname.Trim());
                    positionCount++;
                }
            }

            // Merges runs of neighbouring lines played on the same sides. If the translations are
            // D, DM and M with R and C, a player with right defence, right defensive midfield and
            // centre midfield bits ends up with two entries: "D,DM" with sides R, then M with
            // sides C. After a merge, i is not advanced, so the merged entry is compared again
            // with the entry now following it, and a run of three can fold into one.
            int i = 0;
            bool combo = false;
            while (i + 1 < posNames.Count)
            {
                // Only entries that both have side letters are compared; the goalkeeper entry has
                // none, so it is never merged.
                if (sidesList[i] != string.Empty && sidesList[i + 1] != string.Empty)
                {
                    if (sidesList[i] == sidesList[i + 1])
                    {
                        combo = true;
                        posNames[i] = posNames[i] + "," + posNames[i + 1].Trim();
                        fieldNames[i] = fieldNames[i] + ", " + fieldNames[i + 1].Trim();
                    }
                    else
                    {
                        combo = false;
                    }
                }

                if (combo)
                {
                    // The three parallel lists are spliced at the same index so their entries stay
                    // aligned.
                    posNames.Splice(i + 1, 1);
                    sidesList.Splice(i + 1, 1);
                    fieldNames.Splice(i + 1, 1);
                }
                else
                {
                    i++;
                }
            }

            // Entries are joined with commas, each short name followed by its sides in brackets.
            // The brackets are then removed, so the example above becomes "D,DMR,MC".
            posString = string.Empty;
            for (i = 0; i < posNames.Count; i++)
            {
                if (acronym)
                {
                    if (i > 0)
                    {
                        acronyString += ",";
                    }

                    acronyString += fieldNames[i];
                }

                if (i > 0)
                {
                    posString += ",";
                }

                posString += posNames[i];
                if (sidesList[i] != string.Empty)
                {
                    posString += "(" + sidesList[i] + ")";
                }
            }

            posString = posString.Replace("(", string.Empty).Replace(")", string.Empty);

            return posString;
        }

        /**
     * Description string for enhanced player positions
     */
        public static string GetPlayerDescriptionString(int desc)
        {
            // Maps a position description constant to its translated label; any unlisted value
            // gives an empty string.
            switch (desc)
            {
                case Constants.CONST_POSITION_DESCRIPTION_GOALKEEPER:
                    return Translation.GetText("string-playerdesc-keeper");
                case Constants.CONST_POSITION_DESCRIPTION_MODERN_GOALKEEPER:
                    return Translation.GetText("string-playerdesc-modernkeeper");
                case Constants.CONST_POSITION_DESCRIPTION_STOPPEAR:
                    return Translation.GetText("string-playerdesc-stopper");
                case Constants.CONST_POSITION_DESCRIPTION_GENERALDEF:
                    return Translation.GetText("string-playerdesc-generalDef");
                case Constants.CONST_POSITION_DESCRIPTION_BPLAYINGDEF:
                    return Translation.GetText("string-playerdesc-ballPlayingDef");
                case Constants.CONST_POSITION_DESCRIPTION_FULLBACK:
                    return Translation.GetText("string-playerdesc-fullback");
                case Constants.CONST_POSITION_DESCRIPTION_WINGBACK:
                    return Translation.GetText("string-playerdesc-wingback");
                case Constants.CONST_POSITION_DESCRIPTION_BWIN_MID:
                    return Translation.GetText("string-playerdesc-ballWinningMid");
                case Constants.CONST_POSITION_DESCRIPTION_DLP_MID:
                    return Translation.GetText("string-playerdesc-deepLyingPlaymaker");
                case Constants.CONST_POSITION_DESCRIPTION_BTOB_MID:
                    return Translation.GetText("string-playerdesc-boxToBoxMid");
                case Constants.CONST_POSITION_DESCRIPTION_GENERAL_MID:
                    return Translation.GetText("string-playerdesc-generalMid");
                case Constants.CONST_POSITION_DESCRIPTION_PLAYMAKER:
                    return Translation.GetText("string-playerdesc-playmaker");
                case Constants.CONST_POSITION_DESCRIPTION_WIDEMID:
                    return Translation.GetText("string-playerdesc-wideMid");
                case Constants.CONST_POSITION_DESCRIPTION_WINGER:
                    return Translation.GetText("string-playerdesc-winger");
                case Constants.CONST_POSITION_DESCRIPTION_ADVANCEDPLAYMAKER:
                    return Translation.GetText("string-playerdesc-advancedPlaymaker");
                case Constants.CONST_POSITION_DESCRIPTION_SUPPORTSTRIKER:
                    return Translation.GetText("string-playerdesc-supportStriker");
                case Constants.CONST_POSITION_DESCRIPTION_TARGETMAN:
                    return Translation.GetText("string-playerdesc-targetMan");
                case Constants.CONST_POSITION_DESCRIPTION_FINISHER:
                    return Translation.GetText("string-playerdesc-finisher");
                case Constants.CONST_POSITION_DESCRIPTION_WIDEFWD:
                    return Translation.GetText("string-playerdesc-wideFwd");
                case Constants.CONST_POSITION_DESCRIPTION_DEEPLYINGFWD:
                    return Translation.GetText("string-playerdesc-deepLyingFwd");
                case Constants.CONST_POSITION_DESCRIPTION_GENERALFWD:
                    return Translation.GetText("string-playerdesc-generalFwd");
                default:
                    return string.Empty;
            }
        }

        /**
     * match ability to role
     */
        public static Constants.PlayerMainRole IsPlayerAttackingDefendingOrBoth(int desc)
        {
            // Sorts a description into goalkeeper, attack, defence or both, relying on the numeric
            // order of the description constants. Values at or above TARGETMAN are attack and
            // values below BWIN_MID are defence; the goalkeeper is tested first so it wins over
            // those range tests. In the middle band, winger, advanced playmaker and wide
            // midfielder are attack, box-to-box is both, and every other value is defence.
            if (desc == Constants.CONST_POSITION_DESCRIPTION_GOALKEEPER)
            {
                return Constants.PlayerMainRole.GoalKeeper;
            }
            else if (desc >= Constants.CONST_POSITION_DESCRIPTION_TARGETMAN)
            {
                return Constants.PlayerMainRole.Attack;
            }
            else if (desc < Constants.CONST_POSITION_DESCRIPTION_BWIN_MID)
            {
                return Constants.PlayerMainRole.Defensive;
            }
            else if ((desc == Constants.CONST_POSITION_DESCRIPTION_WINGER) ||
                     (desc == Constants.CONST_POSITION_DESCRIPTION_ADVANCEDPLAYMAKER) ||
                     (desc == Constants.CONST_POSITION_DESCRIPTION_WIDEMID))
            {
                return Constants.PlayerMainRole.Attack;
            }
            else if (desc == Constants.CONST_POSITION_DESCRIPTION_BTOB_MID)
            {
                return Constants.PlayerMainRole.Both;
            }
            else
            {
                return Constants.PlayerMainRole.Defensive;
            }
        }

        public static string GetScoutForString(int scoutfor)
        {
            // Unknown scouting targets fall back to the starting-player text because default
            // shares the first case.
            switch (scoutfor)
            {
                case Constants.CONST_SCOUTING_FOR_STARTING:
                default:
                    return Translation.GetText("string-scout-for-starting");
                case Constants.CONST_SCOUTING_FOR_BACKUP:
                    return Translation.GetText("string-scout-for-squad");
                case Constants.CONST_SCOUTING_FOR_YOUTH:
                    return Translation.GetText("string-scout-for-youth");
            }
        }
        
        public static string GetShortMonthName(int currMonth)
        {
            // Months are 1-based; anything outside 1 to 12 gives an empty string.
            switch (currMonth)
            {
                case 1:
                    return Translation.GetText("string-date-Jan");
                case 2:
                    return Translation.GetText("string-date-Feb");
                case 3:
                    return Translation.GetText("string-date-Mar");
                case 4:
                    return Translation.GetText("string-date-Apr");
                case 5:
                    return Translation.GetText("string-date-May");
                case 6:
                    return Translation.GetText("string-date-Jun");
                case 7:
                    return Translation.GetText("string-date-Jul");
                case 8:
                    return Translation.GetText("string-date-Aug");
                case 9:
                    return Translation.GetText("string-date-Sep");
                case 10:
                    return Translation.GetText("string-date-Oct");
                case 11:
                    return Translation.GetText("string-date-Nov");
                case 12:
                    return Translation.GetText("string-date-Dec");
            }

            return string.Empty;
        }

        public static string GetFullMonthName(DateTime thedate)
        {
            // A DateTime's Month is always 1 to 12, so the empty-string fallback after the switch
            // is never reached here.
            switch (thedate.Month)
            {
                case 1:
                    return Translation.GetText("string-date-January");
                case 2:
                    return Translation.GetText("string-date-February");
                case 3:
                    return Translation.GetText("string-date-March");
                case 4:
                    return Translation.GetText("string-date-April");
                case 5:
                    return Translation.GetText("string-date-May");
                case 6:
                    return Translation.GetText("string-date-June");
                case 7:
                    return Translation.GetText("string-date-July");
                case 8:
                    return Translation.GetText("string-date-August");
                case 9:
                    return Translation.GetText("string-date-September");
                case 10:
                    return Translation.GetText("string-date-October");
                case 11:
                    return Translation.GetText("string-date-November");
                case 12:
                    return Translation.GetText("string-date-December");
            }

            return string.Empty;
        }

        public static string GetLongDayName(DayOfWeek day)
        {
            // Returns the translated full day name. The empty fallback is reachable only when an
            // out-of-range int is cast to DayOfWeek.
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return Translation.GetText("string-date-Sunday");
                case DayOfWeek.Monday:
                    return Translation.GetText("string-date-Monday");
                case DayOfWeek.Tuesday:
                    return Translation.GetText("string-date-Tuesday");
                case DayOfWeek.Wednesday:
                    return Translation.GetText("string-date-Wednesday");
                case DayOfWeek.Thursday:
                    return Translation.GetText("string-date-Thursday");
                case DayOfWeek.Friday:
                    return Translation.GetText("string-date-Friday");
                case DayOfWeek.Saturday:
                    return Translation.GetText("string-date-Saturday");
            }

            return string.Empty;
        }

        public static string GetShortDayName(DateTime date)
        {
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return Translation.GetText("string-date-Sun");
                case DayOfWeek.Monday:
                    return Translation.GetText("string-date-Mon");
                case DayOfWeek.Tuesday:
                    return Translation.GetText("string-date-Tue");
                case DayOfWeek.Wednesday:
                    return Translation.GetText("string-date-Wed");
                case DayOfWeek.Thursday:
                    return Translation.GetText("string-date-Thu");
                case DayOfWeek.Friday:
                    return Translation.GetText("string-date-Fri");
                case DayOfWeek.Saturday:
                    return Translation.GetText("string-date-Sat");
            }

            return string.Empty;
        }

        public static string GetCurrentDateString(DateTime date)
        {
            // Gives the day number without zero padding, then the short month name, then the full
            // year, separated by spaces.
            return date.Day + " " + GetShortMonthName(date.Month) + " " + date.Year;
        }

        public static DateTime TruncateDate(DateTime thedate)
        {
            // Keeps the date and drops the time of day. The new value's Kind is Unspecified,
            // whatever Kind the input had.
            return new DateTime(thedate.Year, thedate.Month, thedate.Day, 0, 0, 0);
        }

        public static DateTime GetFirstOfMonthDate(DateTime thedate)
        {
            // Like TruncateDate, but also moves the date to the 1st of its month.
            return new DateTime(thedate.Year, thedate.Month, 1, 0, 0, 0);
        }

        /// <summary>
        /// Picks a penalty shoot-out score from a value in 0 to 99, then orders it so the winner
        /// has the higher count. The bands are: below 2 gives 3-0, 2 to 8 gives 3-1, 9 to 19 gives
        /// 4-1, 20 to 33 gives 4-2, 34 to 46 gives 4-3, 47 to 65 gives 5-3, 66 to 88 gives 5-4, and
        /// 89 to 99 gives 6-5. Values outside 0 to 99 keep the initial 5-4.
        /// </summary>
        public static byte[] GetPenScore(int rand0to100, bool awayWon)
        {
            // 5-4
            byte[] score = new byte[] {5, 4};

            if (rand0to100 < 2)
            {
                score = new byte[] {3, 0};
            }

            if (rand0to100 >= 2 && rand0to100 < 9)
            {
                score = new byte[] {3, 1};
            }

            if (rand0to100 >= 9 && rand0to100 < 20)
            {
                score = new byte[] {4, 1};
            }

            if (rand0to100 >= 20 && rand0to100 < 34)
            {
                score = new byte[] {4, 2};
            }

            if (rand0to100 >= 34 && rand0to100 < 47)
            {
                score = new byte[] {4, 3};
            }

            if (rand0to100 >= 47 && rand0to100 < 66)
            {
                score = new byte[] {5, 3};
            }

            if (rand0to100 >= 66 && rand0to100 < 89)
            {
                score = new byte[] {5, 4};
            }

            if (rand0to100 >= 89 && rand0to100 < 100)
            {
                score = new byte[] {6, 5};
            }

            byte tempPen;
            // Every band puts the larger count first, with index 0 treated as the home side. For
            // an away win the two counts are swapped, so 4-2 becomes 2-4. For a home win they are
            // swapped only if the away count is higher.
            if (awayWon)
            {
                if (score[0] > score[1])
                {
                    tempPen = score[1];
                    score[1] = score[0];
                    score[0] = tempPen;
                }
            }
            else
            {
                if (score[1] > score[0])
                {
                    tempPen = score[1];
                    score[1] = score[0];
                    score[0] = tempPen;
                }
            }

            return score;
        }

        public static Color HexToColour(string hex)
        {
            // Reads bare hex digit pairs in red, green, blue, alpha order. A leading '#' is not
            // skipped; it reaches Byte.Parse, which throws FormatException. Missing channels
            // default to "aa", which is 170. Alpha is read only when the string is exactly eight
            // characters long; otherwise it is 255. "FF8000" gives 255, 128, 0 and 255, scaled by
            // 1/255 to about (1, 0.502, 0, 1).
            byte r = System.Byte.Parse(hex.Length >= 2 ? hex.Substring(0, 2) : "aa", NumberStyles.HexNumber);
            byte g = System.Byte.Parse(hex.Length >= 4 ? hex.Substring(2, 2) : "aa", NumberStyles.HexNumber);
            byte b = System.Byte.Parse(hex.Length >= 6 ? hex.Substring(4, 2) : "aa", NumberStyles.HexNumber);
            byte a = hex.Length == 8 ? System.Byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte) 255;
            return new Color((1f / 255f) * r, (1f / 255f) * g, (1f / 255f) * b, (1f / 255f) * a);
        }

        public static string GetOrdinalString(int num)
        {
            return GetOrdinalString(num, false);
        }

        public static string GetOrdinalString(int num, bool isDate)
        {
            // The tens digit handles the teens. For 112, num % 10 is 2, but the tens digit,
            // floor(11.2) % 10, is 1, so the suffix is "th" rather than "nd". For 23 the suffix is
            // "rd".
            int rem = num % 10;
            double rem2 = Math.Floor((double) num / 10) % 10;

            string suffix;
            if (rem2 == 1)
            {
                suffix = "th";
            }
            else
            {
                switch (rem)
                {
                    case 1:
                        suffix = "st";
                        break;
                    case 2:
                        suffix = "nd";
                        break;
                    case 3:
                        suffix = "rd";
                        break;
                    default:
                        suffix = "th";
                        break;
                }
            }

            // Only English, or date use, gets the number with its suffix. Other languages look up
            // a whole ordinal word per number under "string-ordinal-name-" plus the number, and
            // the computed suffix plays no part there.
            if (Translation.GetSavedLanguage() == "English" || isDate)
            {
                return num + suffix;
            }
            else
            {
                return Translation.GetText("string-ordinal-name-" + num);
            }
        }

        public static string GetFixtureDetailsString(Fixture fix)
        {
            string str = string.Empty;
            // A null fixture gives an empty string. The prefix depends on the competition type,
            // and other types get no prefix. A fixture counts as played when the home possession
            // value is above zero, which chooses between showing the score and "(Unplayed)". The
            // fixture's Time ends the text.
            if (fix != null)
            {
                switch (fix.competitiontype)
                {
                    case Constants.CONST_LTYPE_CUP:
                        str = "Cup - ";
                        break;
                    case Constants.CONST_LTYPE_FRIENDLY:
                        str = "Friendly - ";
                        break;
                    case Constants.CONST_LTYPE_LEAGUE:
                        str = "League - " + Game.instance.g_LeagueData[fix.competitionid].Name + " - ";
                        break;
                }
                if (fix.possession[0] > 0)
                {
                    str = str + Club.GetName(fix.clubid[0]) + " " + fix.score[0] + "-" + fix.score[1] + " " + Club.GetName(fix.clubid[1]);
                }
                else
                {
                    str = str + Club.GetName(fix.clubid[0]) + " v " + Club.GetName(fix.clubid[1]) + " (Unplayed)";
                }
                str = str + " - " + fix.Time;
            }
            return str;
        }
        
        public static string GetCompetitionTypeName(int compType)
        {
            string mainText;
            // Unlike getCompetitionName, this maps only the type to a translated generic word,
            // with "UNKNOWN" for any other type.
            switch (compType)
            {
                case Constants.CONST_LTYPE_FRIENDLY:
                    mainText = Translation.GetText("friendly");
                    break;
                case Constants.CONST_LTYPE_LEAGUE:
                    mainText = Translation.GetText("league");
                    break;
                case Constants.CONST_LTYPE_CUP:
                    mainText = Translation.GetText("cup");
                    break;
                case Constants.CONST_LTYPE_CONTINENTAL:
                    mainText = Translation.GetText("continental");
                    break;
                default:
                    mainText = "UNKNOWN";
                    break;
            }
            return mainText;
        }

        public static bool SortLeagueTables(League league, int a, int b)
        {
            // A comparator over display positions a and b: ClubIX maps each position to a data
            // row, and the result is true when a should rank above b. Points are three per win
            // plus one per draw; ties fall to goal difference, then goals scored, then club name.
            // Example: 5 wins and 2 draws give 17 points, and so do 4 wins and 5 draws, so goal
            // difference decides.
            int rowa = league.ClubIX[a];
            int rowb = league.ClubIX[b];
            int pointsa = league.GamesWon[rowa] * 3 + league.GamesDrawn[rowa];
            int pointsb = league.GamesWon[rowb] * 3 + league.GamesDrawn[rowb];
            if (pointsa == pointsb)
            {
                int gda = league.GoalsFor[rowa] - league.GoalsAgainst[rowa];
                int gdb = league.GoalsFor[rowb] - league.GoalsAgainst[rowb];
                if (gda == gdb)
                {
                    if (league.GoalsFor[rowa] == league.GoalsFor[rowb])
                    {
                        // A club id missing from g_ClubData compares as an empty name. The result
                        // is false when string.Compare(a, b) returns 1, true when
                        // string.Compare(b, a) returns 1, and true otherwise, including for equal
                        // names.
                        string clubaName = Game.instance.g_ClubData.ContainsKey(league.ClubID[rowa])
                            ? Game.instance.g_ClubData[league.ClubID[rowa]].Name
                            : string.Empty;
                        string clubbName = Game.instance.g_ClubData.ContainsKey(league.ClubID[rowb])
                            ? Game.instance.g_ClubData[league.ClubID[rowb]].Name
                            : string.Empty;

                        if (string.Compare(clubaName, clubbName) == 1)
                        {
                            return false;
                        }
                        else if (string.Compare(clubbName, clubaName) == 1)
                        {
                            return true;
                        }

                        return true;
                    }
                    else
                    {
                        return league.GoalsFor[rowb] - league.GoalsFor[rowa] < 0;
                    }
                }
                else
                {
                    return gdb - gda < 0;
                }
            }
            else
            {
                return pointsb - pointsa < 0;
            }
        }

        public static void SortLeagueTables(CupGroup league)
        {
            // A bubble sort over the group's display order. Each of numClubs passes compares every
            // neighbouring pair and swaps their clubix entries when the lower one should rank
            // higher. Only clubix is reordered; the per-club rows stay where they are.
            int numClubs = league.numclubs;
            for (int pass = 0; pass < numClubs; pass++)
            {
                for (int i = 0; i < numClubs - 1; i++)
                {
                    if (sortLeagueTableHelper(league, i + 1, i))
                    {
                        byte tempClubix = league.clubix[i + 1];
                        league.clubix[i + 1] = league.clubix[i];
                        league.clubix[i] = tempClubix;
                    }
                }
            }
        }

        private static bool sortLeagueTableHelper(CupGroup league, int a, int b)
        {
            // Applies the same ranking rules as the League comparator, reading CupGroup's
            // lower-case fields and taking names from Club.GetName. On a full tie it returns false
            // only when club a's name sorts before club b's by CompareTo, and true otherwise,
            // including for equal names.
            int rowa = league.clubix[a];
            int rowb = league.clubix[b];
            int pointsa = league.gameswon[rowa] * 3 + league.gamesdrawn[rowa];
            int pointsb = league.gameswon[rowb] * 3 + league.gamesdrawn[rowb];
            if (pointsa == pointsb)
            {
                int gda = league.goalsfor[rowa] - league.goalsagainst[rowa];
                int gdb = league.goalsfor[rowb] - league.goalsagainst[rowb];
                if (gda == gdb)
                {
                    if (league.goalsfor[rowa] == league.goalsfor[rowb])
                    {
                        string clubaName = Club.GetName(league.clubid[rowa]);
                        string clubbName = Club.GetName(league.clubid[rowb]);
                        if (clubaName.CompareTo(clubbName) < 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return league.goalsfor[rowb] - league.goalsfor[rowa] < 0;
                    }
                }
                else
                {
                    return gdb - gda < 0;
                }
            }
            else
            {
                return pointsb - pointsa < 0;
            }
        }

        public static List<int> GetPlayersByPos(List<int> players, int mask, bool doSort = true)
        {
            List<int> tempPlayers = new List<int>();

            // Keeps the players whose position bits share any bit with mask, in input order unless
            // doSort is set; the input list itself is not changed. Any id without player data
            // throws, even one that would not have matched the mask.
            for (int j = 0; j < players.Count; j++)
            {
                int pid = players[j];

                if (!PlayerData.PlayerExists(pid))
                {
                    throw new System.Exception("ERROR - PLAYER DATA UNDEFINED FOR PID: " + pid);
                }

                if ((PlayerData.GetPosition(pid) & mask) > 0)
                {
                    tempPlayers.Add(pid);
                }
            }

            if (doSort)
            {
                // The sort runs in place on the new list, using CustomSort.SortByRatingDesc.
                tempPlayers.Sort(CustomSort.SortByRatingDesc);
            }

            return tempPlayers;
        }

        ////////////////////////////////////////////////////////////////////
        //   Func:		getCompetitionName
        //   Date:		18 May 08
        //
        //   Notes:    Gets the name for the specified competition type.
        ////////////////////////////////////////////////////////////////////
        public static string getCompetitionName(int compType)
        {
            // The shorter overloads pass -1 for whichever competition id and country id they omit.
            return getCompetitionName(compType, -1);
        }

        public static string getCompetitionName(int compType, int compid)
        {
            return getCompetitionName(compType, compid, -1);
        }

        public static string getCompetitionName(int compType, int compId, int countryID)
        {
            string mainText = string.Empty;
            switch (compType)
            {
                case Constants.CONST_LTYPE_LEAGUE:
                    // Passing CONST_USING_MANAGED_CLUB as the id selects the league of the current
                    // user's managed club.
                    if (compId == Constants.CONST_USING_MANAGED_CLUB)
                    {
                        compId = Club.GetLeagueDataId(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
                    }

                    mainText = LeagueData.GetName(compId);
                    break;
                case Constants.CONST_LTYPE_CUP:
                    mainText = "Cup";
                    // Starts from the generic "Cup" text. Unless countryID is
                    // CONST_USING_MANAGED_CLUB, it then takes the name of the first season cup
                    // with the same association and competition id. A cup with a null name keeps
                    // "Cup" but still ends the search.
                    if (countryID != Constants.CONST_USING_MANAGED_CLUB)
                    {
                        foreach (Cup cup in Game.instance.g_season.Cups)
                        {
                            if (cup.AssocID == countryID && cup.CompetitionID == compId)
                            {
                                if (cup.Name != null)
                                {
                                    mainText = cup.Name;
                                }

                                break;
                            }
                        }
                    }

                    // Competition ids 2 and 3 override whatever name was found: 2 builds the
                    // country's nationality word plus the translated shield text, and 3 is always
                    // "Super Cup".
                    if (compId == 2)
                    {
                        mainText = CountryData.GetNationality(countryID) + " " + Translation.GetText("shield");
                    }
                    else if (compId == 3)
                    {
                        mainText = "Super Cup";
                    }

                    break;
                case Constants.CONST_LTYPE_CONTINENTAL:
                    // Applies the same managed-club substitution as the league case, but uses the
                    // club's continental competition.
                    if (compId == Constants.CONST_USING_MANAGED_CLUB)
                    {
                        compId = ContinentalComp.GetCompetitionForClub(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
                    }

                    mainText = ContinentalComp.GetName(compId);
                    break;
                case Constants.CONST_LTYPE_FRIENDLY:
                    mainText = Translation.GetText("friendly");
                    break;
                case Constants.CONST_LTYPE_WORLD_CUP:
                    mainText = Translation.GetText("world-cup-name");
                    break;
                case Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI:
                    mainText = Translation.GetText("promotion-playoff");
                    break;
                case Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI:
                    mainText = Translation.GetText("relegation-playoff");
                    break;
                default:
                    mainText = "UNKNOWN";
                    break;
            }

            return mainText;
        }

        public static int[] GetAllContinents()
        {
            // Returns the fixed continent ids 1 to 6 in a new array on each call, so a caller that
            // changes it affects no one else.
            return new int[] {1, 2, 3, 4, 5, 6};
        }

        public static void ShowToast(string text)
        {
            // Each toast helper fetches its toast from the UI singleton at call time; only the
            // music toast checks for null.
            Toast toast = UI.GetInstance().getToast();
            toast.ShowToast(text);
        }

        public static void ShowSaveToast()
        {
            Toast toast = UI.GetInstance().getSaveToast();
            toast.ShowSaveToast();
        }

        public static void ShowMusicToast(string songName)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the music toast appears only
            // after "Music" has been stored as 1.
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                Toast toast = UI.GetInstance().getMusicToast();
                if (toast != null)
                {
                    toast.ShowMusicToast(songName);
                }
            }
        }

        public static void ShowSaveToastDone()
        {
            Toast toast = UI.GetInstance().getSaveToast();
            toast.ShowSaveToastDone();
        }

        public static void ShowSaveToastFailed()
        {
            Toast toast = UI.GetInstance().getSaveToast();
            toast.ShowSaveToastFailed();
        }

        public static void ShowSaveOutOfMemory()
        {
            ShowToast(Translation.GetText("out-of-memory"));
        }

        public static List<PlayerRatingHistory> getPlayerRatingHistory(int playerID, DateTime endDate)
        {
            // Builds a player's rating change history up to endDate, where DateTime.MinValue means
            // the current game date. Changes come from two sources: month-by-month rating
            // differences derived from game data, and entries recorded in the managed rating list.
            // Both become per-day deltas, summed where they share a day. They are then ordered by
            // date and replayed from the player's rating to give the old and new values for each
            // change.
            if (endDate == DateTime.MinValue)
            {
                endDate = Game.instance.CurrentDate;
            }

            Dictionary<DateTime, int> ratingChangeDetails = new Dictionary<DateTime, int>();
            List<PlayerRatingHistory> ratingHistory = new List<PlayerRatingHistory>();
            ManagedRatingList mrList = Game.instance.g_PlayerData_ManagedRating[playerID];

            DateTime thedate;
            DateTime originalRespawnDate;
            int dayToCheck;
            byte oldrating, newrating;
            DateTime respawnDate = DateTime.MinValue;
            
            // The respawn date sets where the month walk starts; without player data, it starts
            // from the current game date.
            if (Game.instance.g_PlayerData.ContainsKey(playerID))
            {
                respawnDate = Game.instance.g_PlayerData[playerID].RespawnDate;
                originalRespawnDate = respawnDate;
            }
            else
            {
                originalRespawnDate = Game.instance.CurrentDate;
            }

            //game data: ratings that happen on the month the player wouldn't normally rise/fall
            // loads this data into the chart in a separate step
            int year = originalRespawnDate.Year;
            int month = originalRespawnDate.Month;
            
            // The baseline is the rating on the 1st of the start month. Each later 1st of the
            // month is compared against the last recorded rating.
            DateTime firstDay = new DateTime(originalRespawnDate.Year, originalRespawnDate.Month, 1, 0, 0, 0);
            byte firstRating = Player.GetRating(playerID, firstDay);
            oldrating = firstRating;

            // The do-while always checks at least the month after the start, even when endDate has
            // already passed. Each month keys its change on a different date, so Add never meets a
            // duplicate key in this loop.
            do
            {
                month++;
                if (month > 12)
                {
                    month = 1;
                    year++;
                }

                firstDay = new DateTime(year, month, 1, 0, 0, 0);
                newrating = Player.GetRating(playerID, firstDay, true, false);

                if (newrating != oldrating)
                {
                    // When the rating on the 1st differs, GetRatingChangeDate gives the day within
                    // that month. The change is kept only if that day falls before endDate, and
                    // oldrating moves only when the change is kept. Example: 70 on one 1st and 72
                    // on the next, with a change day of 15, records +2 on the 15th of that month.
                    dayToCheck = Player.GetRatingChangeDate(playerID, year, month);
                    thedate = new DateTime(year, month, dayToCheck, 0, 0, 0);

                    if (thedate < endDate)
                    {
                        ratingChangeDetails.Add(thedate, newrating - oldrating);
                        oldrating = newrating;
                    }
                }
            } while (firstDay < endDate);

            // actual changes: recorded changes from event history/related functions
            if (mrList != null)
            {
                int size = mrList.Count();
                for (int x = 0; x < size; x++)
                {
                    // Recorded entries are cut to midnight, and their rating value is added as a
                    // delta. A day that already holds a derived change gets the sum, so +2 and a
                    // stored 1 on the same day make +3.
                    originalRespawnDate = mrList[x].timestamp;
                    thedate = new DateTime(originalRespawnDate.Year, originalRespawnDate.Month, originalRespawnDate.Day, 0, 0, 0);
                    newrating = mrList[x].rating;
                    
                    if (ratingChangeDetails.ContainsKey(thedate))
                    {
                        ratingChangeDetails[thedate] += newrating;
                    }
                    else
                    {
                        ratingChangeDetails.Add(thedate, newrating);    
                    }
                }
            }

            // The dictionary is rebuilt from its entries ordered by date before the replay.
            ratingChangeDetails = ratingChangeDetails.OrderBy(v => v.Key).ToDictionary(kv => kv.Key, kv => kv.Value);

            // The replay starts from Player.GetRating called with only the id. Each non-zero delta
            // moves it on, and the byte cast wraps any result outside 0 to 255.
            oldrating = Player.GetRating(playerID);

            foreach (DateTime date in ratingChangeDetails.Keys)
            {
                if (ratingChangeDetails[date] != 0)
                {
                    newrating = (byte)(oldrating + ratingChangeDetails[date]);
                    // Each history entry stores the date, the old and new ratings, and their
                    // difference as a short.
                    ratingHistory.Add(new PlayerRatingHistory
                    {
                        date = date, oldRating = oldrating, newRating = newrating, change = (short)(newrating - oldrating)
                    });

                    oldrating = newrating;
                }
            }
            
            return ratingHistory;
        }

        public static string ObjectStringify(List<int> obj)
        {
            // Produces text such as "[ 1, 2, 3 ]"; an empty list gives "[  ]", with two spaces.
            string str = "[ ";
            for (int x = 0; x < obj.Count; x++)
            {
                if (x > 0)
                {
                    str += ", ";
                }

                str += obj[x];
            }

            str += " ]";
            return str;
        }

        public static string ObjectStringify(int[,] obj)
        {
            int firstLen = obj.GetLength(0);
            int secondLen = obj.GetLength(1);
            // Each row is labelled with its index and each cell with its column, so a 2×2 array
            // gives "[ 0: [ 0: 5, 1: 6 ], 1: [ 0: 7, 1: 8 ] ]".
            string str = "[ ";
            for (int i = 0; i < firstLen; i++)
            {
                if (i > 0)
                {
                    str += ", ";
                }
                
                str += i + ": [ ";
                for (int j = 0; j < secondLen; j++)
                {
                    if (j > 0)
                    {
                        str += ", ";
                    }

                    str += j + ": " + obj[i, j];
                }

                str += " ]";
            }

            str += " ]";
            return str;
        }

        public static T[] InitializeArray<T>(int length) where T : new()
        {
            // Fills each slot with its own new T, so an array of a reference type has no null
            // entries and no shared objects. Length 0 gives an empty array, and a negative length
            // throws OverflowException.
            T[] array = new T[length];
            for (int i = 0; i < length; ++i)
            {
                array[i] = new T();
            }

            return array;
        }

        public static T[,] Initialize2DArray<T>(int length, int length2) where T : new()
        {
            // The 2D variant: every cell gets a separate new T.
            T[,] array = new T[length, length2];
            for (int i = 0; i < length; ++i)
            {
                for (int j = 0; j < length2; j++)
                {
                    array[i, j] = new T();
                }
            }

            return array;
        }

        public static string GetManagerLevelProgressText(int currentPoints, int currentManagerLevel)
        {
            string progressText = currentPoints + " / ";

            // currentManagerLevel indexes the points needed for the next level. At or past the end
            // of CONST_MANAGER_LEVEL_POINTS, the last threshold is shown, giving "120 / " followed
            // by that value. A negative level throws IndexOutOfRangeException.
            if (currentManagerLevel >= Constants.CONST_MANAGER_LEVEL_POINTS.Length)
            {
                // Max level reached
                progressText += Constants.CONST_MANAGER_LEVEL_POINTS[Constants.CONST_MANAGER_LEVEL_POINTS.Length - 1];
            }
            else
            {
                progressText += Constants.CONST_MANAGER_LEVEL_POINTS[currentManagerLevel];
            }

            return progressText;
        }

        public static int GetManagerLevelCashReward(int newManagerLevel, int clubReputation)
        {
            // Equivalent to level × 10000 × reputation² / 4, rounded. Level 2 with reputation 10
            // gives 5 × 10 × 0.5 = 25, then 2 × 10000 × 25 = 500,000. Dividing by 20.0 keeps the
            // reputation factor fractional rather than truncated by integer division.
            return (int) Math.Round(newManagerLevel * 10000 * (5 * clubReputation * (clubReputation / 20.0)));
        }

        public static bool LeagueExistsInGameData(int leagueID)
        {
            Game g = Game.instance;
            List<League> leagueList = g.g_season.Leagues;

            bool blnFound = false;
            // A linear scan of the season's leagues by LeagueDataID. GetLeagueFromSeason does the
            // same scan but returns the first match, or null when none is found.
            foreach (League league in leagueList)
            {
                if (league.LeagueDataID == leagueID)
                {
                    blnFound = true;
                    break;
                }
            }

            return blnFound;
        }

        public static League GetLeagueFromSeason(int leagueID)
        {
            League foundLeague = null;

            Game g = Game.instance;
            List<League> leagueList = g.g_season.Leagues;

            foreach (League league in leagueList)
            {
                if (league.LeagueDataID == leagueID)
                {
                    foundLeague = league;
                    break;
                }
            }

            return foundLeague;
        }

        /// <summary>
        /// The kinds of linked text that can be passed to GetLinkText.
        /// </summary>
        public enum LinkTextType
        {
            Player,
            Club,
            League,
            ContinentalComp,
            Web,
            ScoutReport
        }

        public static string GetLinkText(string text, LinkTextType dataType, int dataID)
        {
            // The int overload converts the id with ToString and defers to the string overload.
            return GetLinkText(text, dataType, dataID.ToString());
        }

        public static string GetLinkText(string text, LinkTextType dataType, string data)
        {
            return text;
        }

        public static char GetCupGroupLetter(int groupNum)
        {
            // groupNum indexes the characters of CONST_GROUPLETTER, so 0 gives its first letter; a
            // number past its end throws IndexOutOfRangeException.
            return Constants.CONST_GROUPLETTER.ToCharArray()[groupNum];
        }

        public static string GetInternationalCupRoundText(int currentRound)
        {
            // Round 0 fills the "number" token of the last-sixteen text with 16. Rounds 1 to 4 map
            // to the quarter-final, semi-final, third-place play-off and final texts, and any
            // other value gives an empty string.
            switch (currentRound)
            {
                case 0:
                    return Translation.TemplateReplace(Translation.GetText("competition-round-sixteen"),
                        new Dictionary<string, string>() {{"number", "16"}});
                case 1:
                    return Translation.GetText("competition-round-Quarter");
                case 2:
                    return Translation.GetText("competition-round-Semi");
                case 3:
                    return Translation.GetText("knockout-page-third-place-playoff");
                case 4:
                    return Translation.GetText("competition-round-Final");
                default:
                    return string.Empty;
            }
        }

        public static string RemoveDiacritics(string text)
        {
            // FormD splits accented letters into a base letter plus combining marks; the
            // NonSpacingMark characters are dropped, and FormC recombines what remains, so
            // "Müller" becomes "Muller". Letters with no decomposition, such as "ø", are left
            // unchanged.
            string formD = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            foreach (char ch in formD)
            {
                UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(ch);
                if (uc != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static DateTime UnixTimeStampToDateTime(int timestamp)
        {
            // Adds the seconds to the 1970 UTC epoch and converts to local time, so the same
            // timestamp shows different clock times in different time zones. Taking an int limits
            // how far from the epoch a timestamp can reach.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(timestamp).ToLocalTime();
            return dtDateTime;
        }

        public static string GetPlayerImageUrl(string imageFileName)
        {
            // Names shorter than four characters are always prefixed. Longer names that start with
            // "http" or "//" are kept as given, and any result starting with "//", including one
            // produced by a prefix constant that starts that way, gains "http:" in front. Other
            // names are treated as relative and joined to CONST_STRING_SOCCERWIKI_PREFIX. A null
            // name throws NullReferenceException on Length.
            if (imageFileName.Length < 4)
            {
                return Constants.CONST_STRING_SOCCERWIKI_PREFIX + imageFileName;
            }
            else
            {
                string imageUrl = (imageFileName.Substring(0, 4) == "http" ||
                                   imageFileName.Substring(0, 2) == "//")
                    ? imageFileName
                    : Constants.CONST_STRING_SOCCERWIKI_PREFIX + imageFileName;
                if (imageUrl.Substring(0, 2) == "//")
                {
                    imageUrl = "http:" + imageUrl;
                }

                return imageUrl;
            }
        }

        public static string GetClubImageUrl(string imageFileName)
        {
            // Same rules as GetPlayerImageUrl, using the club image prefix.
            if (imageFileName.Length < 4)
            {
                return Constants.CONST_CLUB_IMAGE_PREFIX + imageFileName;
            }
            else
            {
                string imageUrl = (imageFileName.Substring(0, 4) == "http" ||
                                   imageFileName.Substring(0, 2) == "//")
                    ? imageFileName
                    : Constants.CONST_CLUB_IMAGE_PREFIX + imageFileName;
                if (imageUrl.Substring(0, 2) == "//")
                {
                    imageUrl = "http:" + imageUrl;
                }

                return imageUrl;
            }
        }

        public static string GetLeagueImageUrl(string imageFileName)
        {
            // Same rules as GetPlayerImageUrl, using the league image prefix.
            if (imageFileName.Length < 4)
            {
                return Constants.CONST_LEAGUE_IMAGE_PREFIX + imageFileName;
            }
            else
            {
                string imageUrl = (imageFileName.Substring(0, 4) == "http" ||
                                   imageFileName.Substring(0, 2) == "//")
                    ? imageFileName
                    : Constants.CONST_LEAGUE_IMAGE_PREFIX + imageFileName;
                if (imageUrl.Substring(0, 2) == "//")
                {
                    imageUrl = "http:" + imageUrl;
                }

                return imageUrl;
            }
        }

        public static string GetCupImageUrl(string imageFileName)
        {
            // Same rules as GetPlayerImageUrl, using the cup image prefix.
            if (imageFileName.Length < 4)
            {
                return Constants.CONST_CUP_IMAGE_PREFIX + imageFileName;
            }
            else
            {
                string imageUrl = (imageFileName.Substring(0, 4) == "http" ||
                                   imageFileName.Substring(0, 2) == "//")
                    ? imageFileName
                    : Constants.CONST_CUP_IMAGE_PREFIX + imageFileName;
                if (imageUrl.Substring(0, 2) == "//")
                {
                    imageUrl = "http:" + imageUrl;
                }

                return imageUrl;
            }
        }

        public static T DeepCopy<T>(T other)
        {
            using (var ms = new MemoryStream())
            {
                // Copies by serialising the whole object graph with BinaryFormatter and reading it
                // back. Every type reachable from other must therefore be marked serializable, or
                // Serialize throws SerializationException. References shared inside the graph
                // remain shared in the copy.
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, other);
                // The stream is rewound so Deserialize reads from the start rather than from the
                // end of the written data.
                ms.Position = 0;
                return (T) formatter.Deserialize(ms);
            }
        }

        public static string GetTimeRemaining(DateTime currentDate, DateTime endDate)
        {
            // Rounds the gap to whole years and shows years only when there are more than one;
            // otherwise it rounds to 30-day months. For example, 600 days is 1.64 years, rounded
            // to 2, so the years text is used. 500 days is 1.37 years, rounded to 1, so it falls
            // through to 500 / 30 = 16.7, shown as 17 months. Mathf.Round sends exact halves to
            // the even number, and an end date before the current date gives a negative month
            // count.
            double days = (endDate - currentDate).TotalDays;

            float years = Mathf.Round((float) days / 365f);


            if (years > 1)
            {
                // The two templates use different token names: "Number" for years and "months" for
                // months.
                return Translation.TemplateReplace(Translation.GetText("num-years"),
                    new Dictionary<string, string>() {{"Number", years.ToString()}});
            }

            float months = Mathf.Round((float) days / 30f);
            return Translation.TemplateReplace(Translation.GetText("num-months"),
                new Dictionary<string, string>() {{"months", months.ToString()}});
        }

        public static void PrintLineup(int[] lineup, string prefix = "")
        {
            // Logs a lineup as one line: the prefix, the first eleven ids separated by commas, " |
            // ", then the rest. For example, 13 entries give "1, 2, ..., 11 | 12, 13". No comma is
            // written after index 10 or after the last entry.
            string currentLineup = prefix;

            for (int i = 0; i < lineup.Length; i++)
            {
                if (i == 11)
                {
                    currentLineup += " | ";
                }

                currentLineup += lineup[i];

                if (i != lineup.Length - 1 && i != 10)
                {
                    currentLineup += ", ";
                }
            }

            Game.LogConsole(currentLineup);
        }

        public static string RatingBandToString(int ratingBand)
        {
            // Maps a band index from 0 to 5 to its rating range label; any other value gives an
            // empty string.
            switch (ratingBand)
            {
                case 0:
                    return "60-69";
                case 1:
                    return "70-79";
                case 2:
                    return "80-84";
                case 3:
                    return "85-89";
                case 4:
                    return "90-94";
                case 5:
                    return "95-99";
                default:
                    return string.Empty;
            }
        }
    }
}
