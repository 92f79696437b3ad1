/*
 * Wraps the TwitterKit Unity plugin to log the user in and post tweets built from translated
 * templates. Every member used is static. Initialise calls Twitter.Init, StartLogin begins a login
 * or reuses a session, and StartComposer turns a game event code and its parameters into a
 * message. StartComposer then either starts a login or opens the composer, and the shared loggedIn
 * flag decides which. That flag is set when a login begins and cleared by LogOut and LoginFailure,
 * so a StartComposer call made while logged out only logs in, and the tweet has to be requested
 * again.
 */
using UnityEngine;
using System.Security.Cryptography;
using TwitterKit.Unity;
using System;
using System.Collections.Generic;

namespace cyberio
{
    public class TwitterManager : MonoBehaviour
    {
        public TwitterManager()
        {
        }

        private static TwitterManager instance = null;

        /// <summary>
        /// Created on first access and returned unchanged afterwards; the static members do not use
        /// this object.
        /// </summary>
        public static TwitterManager Instance {
            get {
                if (instance == null) {
                    instance = new TwitterManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Cached copy of Twitter.Session, written only by StartLogin.
        /// </summary>
        private static TwitterKit.Unity.TwitterSession session;
        private static Boolean loggedIn = false;

        public static void Initialise()
        {
            Twitter.Init();
            print("Twitter initialised");
        }

        /// <summary>
        /// loggedIn is set straight after LogIn is started, before LoginComplete or LoginFailure
        /// has run, so it only means a login was attempted that has not failed.
        /// </summary>
        public static TwitterSession StartLogin()
        {
            // An existing session is reused without a new login. Otherwise LogIn runs
            // asynchronously and this method returns null, because session was null.
            session = Twitter.Session;
            if (session == null) {
                Twitter.LogIn(LoginComplete, LoginFailure);
                loggedIn = true;
            } else {
                // Called directly so the reuse path goes through the same completion callback as a
                // fresh login.
                LoginComplete(session);
                loggedIn = true;
            }
            return session;
        }

        public static TwitterSession GetSession()
        {
            // Returns the value cached by the last StartLogin. That is null while an asynchronous
            // login is still running or if StartLogin never ran.
            return session;
        }

        /// <summary>
        /// Empty completion callback: a finished login neither sets session nor changes loggedIn.
        /// </summary>
        public static void LoginComplete(TwitterSession session)
        {
        }

        public static void LogOut()
        {
            Twitter.LogOut();
            loggedIn = false;
        }

        public static void LoginFailure(ApiError error)
        {
            // Logs the plugin's error code and message and clears loggedIn, so the next
            // StartComposer call tries to log in again.
            Debug.Log("code=" + error.code + " msg=" + error.message);
            loggedIn = false;
        }

        /// <summary>
        /// param must hold the values each code expects, boxed as the exact type they are cast to:
        /// club IDs as short, other IDs and counts as int. An int boxed where a short is read
        /// throws InvalidCastException.
        /// </summary>
        public static void StartComposer(String imageUri, string code, params object[] param)
        {
            // Kept when code is null or matches none of the cases below.
            string tweetMessage = "test post";

            if (code != null) {
                switch (code) {
                    case "JOB_NEW_MANAGER_1":
                        // Each case fills a translated template through TemplateReplace with a
                        // dictionary keyed by placeholder name, looking up display names from the
                        // passed IDs.
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-new-manager-1"), new Dictionary<string, string>() {
                            {"Club", Club.GetName((short) param[0]) }
                        });
                        break;
                    case "JOB_NEW_MANAGER_2":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-new-manager-2"), new Dictionary<string, string>() {
                            {"Club", Club.GetName((short) param[0]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "TRANSFER_PLAYER":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-transfer-player"), new Dictionary<string, string>() {
                            {"player", Player.GetName((int) param[0], false) },
                            {"Club1Name", Club.GetName((short) param[1]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "LEAGUE_WIN_1":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-league-win-1"), new Dictionary<string, string>() {
                            {"Club1Name", Club.GetName((short) param[0]) },
                            {"Division", LeagueData.GetName((int) param[1]) }
                        });
                        break;
                    case "LEAGUE_WIN_2":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-league-win-2"), new Dictionary<string, string>() {
                            {"Division", LeagueData.GetName((int) param[0]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "CUP_WIN_1":
                        // The cup name needs a nationality, so param[2] is converted with
                        // CountryData.GetNationality and passed along with the cup ID from
                        // param[1].
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-1"), new Dictionary<string, string>() {
                            {"club name", Club.GetName((short) param[0]) },
                            {"competition name", CountryData.GetCupName((int) param[1], CountryData.GetNationality((int) param[2])) }
                        });
                        break;
                    case "CUP_WIN_2":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-2"), new Dictionary<string, string>() {
                            {"Club From Name", Club.GetName((short) param[0]) },
                            {"Cup Name", CountryData.GetCupName((int) param[1], CountryData.GetNationality((int) param[2])) }
                        });
                        break;
                    case "CUP_WIN_3":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-3"), new Dictionary<string, string>() {
                        {"Club", Club.GetName((short) param[0]) },
                        {"Cup", CountryData.GetCupName((int) param[1], CountryData.GetNationality((int) param[2])) },
                        {"Soccer Manager", "Soccer Manager 2019"}
                    });
                        break;
                    case "CONT_CUP_WIN_1":
                        // Continental wins reuse the domestic cup-win templates and name the
                        // competition with ContinentalComp.GetName instead of a country's cup.
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-1"), new Dictionary<string, string>() {
                        {"club name", Club.GetName((short) param[0]) },
                        {"competition name", ContinentalComp.GetName((int) param[1]) }
                    });
                        break;
                    case "CONT_CUP_WIN_2":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-2"), new Dictionary<string, string>() {
                        {"Club From Name", Club.GetName((short) param[0]) },
                        {"Cup Name", ContinentalComp.GetName((int) param[1]) }
                    });
                        break;
                    case "CONT_CUP_WIN_3":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-win-3"), new Dictionary<string, string>() {
                            {"Club", Club.GetName((short) param[0]) },
                            {"Cup", ContinentalComp.GetName((int) param[1]) }
                        });
                        break;
                    case "LEAGUE_PROMOTION":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-league-promotion"), new Dictionary<string, string>() {
                            {"league name", LeagueData.GetName((int) param[0]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "LEAGUE_FINISH_POS":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-league-fin-pos"), new Dictionary<string, string>() {
                            {"club name", Club.GetName((short)param[0]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "CUP_QUAL_1":
                        // The round is inserted as its number, formatted with ToString.
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-qual-1"), new Dictionary<string, string>() {
                            {"round name", ((int) param[0]).ToString() },
                            {"competition name", Helpers.getCompetitionName((int) param[1]) },
                            {"club name", Club.GetName((short) param[2]) }
                        });
                        break;
                    case "CUP_QUAL_2":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-qual-2"), new Dictionary<string, string>() {
                            {"round name", ((int) param[0]).ToString() },
                            {"competition name", Helpers.getCompetitionName((int) param[1]) },
                            {"Club1Name", Club.GetName((short) param[2]) },
                            {"Soccer Manager", Game.GameName }
                        });
                        break;
                    case "CUP_GROUP":
                        // Takes five values: the club and three more clubs as short IDs, then the
                        // competition ID as an int.
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-cup-group"), new Dictionary<string, string>() {
                            {"Club Name", Club.GetName((short) param[0]) },
                            {"Club 1", Club.GetName((short) param[1]) },
                            {"Club 2", Club.GetName((short) param[2]) },
                            {"Club 3", Club.GetName((short) param[3]) },
                            {"Competition Name", Helpers.getCompetitionName((int) param[4]) }
                        });
                        break;
                    case "PLAYER_GOLDEN_BOOT":
                        // param[2] is the goal count, inserted as a plain number.
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-player-golden-boot"), new Dictionary<string, string>() {
                            {"playername", Player.GetName((int) param[0], false) },
                            {"competition name", Helpers.getCompetitionName((int) param[1]) },
                            {"number of goals", ((int) param[2]).ToString() }
                        });
                        break;
                    case "PLAYER_RETIREMENT":
                        tweetMessage = Translation.TemplateReplace(Translation.GetText("twitter-post-player-retire"), new Dictionary<string, string>() {
                            {"player name", Player.GetName((int) param[0], false) },
                            {"amount of seasons", ((int) param[1]).ToString() },
                            {"club name", Club.GetName((short) param[2]) }
                        });
                        break;
                    default:
                        break;
                }
            }
            print(tweetMessage);
            // While logged out only a login is started and nothing is posted, so the caller must
            // call again to tweet.
            if (!loggedIn)
            {
                session = StartLogin();
            }
            else
            {
                // Uses the plugin's current Twitter.Session rather than the cached field, attaches
                // the image at imageUri and adds one fixed hashtag. Success and failure are only
                // logged, and cancel does nothing.
                Twitter.Compose(Twitter.Session, imageUri, tweetMessage, new string[] { "#CYBERIO" },
                    delegate (string tweetId) {
                        Debug.Log("Tweet Success, tweetId = " + tweetId);
                    },
                    delegate (ApiError error) {
                        Debug.Log("Tweet Failed " + error.message);
                    },
                    delegate () {
                    });
            }
        }
    }
}
