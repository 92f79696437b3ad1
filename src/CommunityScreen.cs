/*
 * Fills the community screen's rows with translated titles, descriptions and button labels, then
 * binds each button to openSocialMedia. openSocialMedia turns the chosen SocialMedia value into an
 * app link, a web link and an Android package name. It opens the app link only when that package
 * is installed, and the web link otherwise. The wiki web link uses a language code that
 * GetWikiLanguageCodeFromSystemLanguage derives from the saved language setting.
 * DrawCommunityScreen sets the text and calls InitialiseButtons last, and InitialiseButtons can
 * also run alone because it does its own lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace cyberio{
	public class CommunityScreen : MonoBehaviour
    {
        /// <summary>
        /// Each value has one case in openSocialMedia; games is bound to the sidebar's OurGames
        /// button rather than to a row on the screen.
        /// </summary>
        public enum SocialMedia
        {
            facebook,
            instagram,
            forum,
            youtube,
            twitter,
            games,
            wiki
        }

		/// <summary>
		/// Looks up every row by a fixed path under the community screen and the sidebar; a path
		/// missing from the hierarchy makes .gameObject throw on the null Find result.
		/// </summary>
		public void DrawCommunityScreen()
		{
			Game game = Game.instance;

			// GameObject.Find only returns active objects, so the overlay canvas must be active
			// when this runs.
			GameObject OverCanvas = GameObject.Find ("OverlayCanvas");
			GameObject SideBar = OverCanvas.transform.Find ("SideBar").gameObject;
			GameObject CommunityTabs = SideBar.transform.Find ("CommunityTabs").gameObject;
			GameObject CommunityScreen = UI.screens [(int)Constants.Screens.COMMUNITY_SCREEN];
			GameObject Container = CommunityScreen.transform.Find ("Container").gameObject;
			GameObject TitlePanel = Container.transform.Find ("TitlePanel").gameObject;
			GameObject SearchResults = CommunityScreen.transform.Find ("SearchResults").gameObject;
			GameObject Content = SearchResults.transform.Find ("ResultsContainer/ScrollView/Panel").gameObject;
			GameObject ForumRow = Content.transform.Find ("ForumRow").gameObject;
			GameObject TwitterRow =Content.transform.Find ("TwitterRow").gameObject;
			GameObject FaceBookRow = Content.transform.Find ("FaceBookRow").gameObject;
			GameObject InstagramRow = Content.transform.Find ("InstagramRow").gameObject;
			GameObject YoutubeRow =Content.transform.Find ("YoutubeRow").gameObject;
            GameObject WikiRow = Content.transform.Find("WikiRow").gameObject;

            // All text comes from Translation, so calling this again after a language change
            // refreshes the screen.
            TitlePanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("community-container-titlepanel");
            
			// Forum
			ForumRow.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-forum-title"),
			                                                                                                   new Dictionary<string, string> {{ "AlleVio 2018", Game.GameName }});
			// TemplateReplace takes a dictionary from text found in the translated template to its
			// replacement; the title and the description here use different keys, and both
			// substitute Game.GameName.
			ForumRow.transform.Find("Description").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-forum-description"),
			                                                                                               new Dictionary<string, string> {{ "SM18", Game.GameName }});
			ForumRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("community-go-button");
			
			// Twitter
			TwitterRow.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-twitter-title"),
			                                                                                                     new Dictionary<string, string> {{"AlleVio", Game.GameName},
																																				{ "Twitter", "Twitter" }});
			TwitterRow.transform.Find("Description").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-twitter-description"),
			                                                                                                  new Dictionary<string, string> {{"AlleVio", Game.GameName},
																																			     { "Twitter", "Twitter" }});
			TwitterRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("community-follow-button");
			
			// Facebook
			FaceBookRow.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-facebook-title"),
			                                                                                                      new Dictionary<string, string> {{"AlleVio", Game.GameName},
																																				  { "Facebook", "Facebook" }});
			// Unlike its title, the Facebook description gets no entry that maps to Game.GameName.
			FaceBookRow.transform.Find("Description").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-facebook-description"),
			                                                                                                  new Dictionary<string, string> {{ "Facebook", "Facebook" }});
			// Only the Facebook button label goes through TemplateReplace; the other button labels
			// use GetText directly.
			FaceBookRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-like-button"),
			                                                                                                  new Dictionary<string, string> {{ "Facebook", "Facebook" }});
			
			// Instagram
			InstagramRow.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-insta-title"),
			                                                                                                       new Dictionary<string, string> {{"AlleVio", Game.GameName},
																																					   { "Instagram", "Instagram" }});
			InstagramRow.transform.Find("Description").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-insta-description"),
			                                                                                                   new Dictionary<string, string> {{"AlleVio", Game.GameName },
																																				   { "Instagram", "Instagram" }});
			InstagramRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("community-follow-button");
			
			// YouTube
			YoutubeRow.transform.Find("TitlePanel/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-youtube-title"),
			                                                                                                    new Dictionary<string, string> {{ "AlleVio", Game.GameName },
																																				{ "YouTube", "YouTube" }});
			YoutubeRow.transform.Find("Description").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("community-youtube-description"),
			                                                                                                 new Dictionary<string, string> {{ "AlleVio", Game.GameName },
																																			     { "YouTube", "YouTube" }});
			YoutubeRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("community-youtube-button");

            // Wiki
            WikiRow.transform.Find("Description").GetComponent<Text>().text = Translation.GetText("community-wiki-description"); 
            // The wiki row gets only a description and a button label; this method does not set
            // its title.
            WikiRow.transform.Find("Button/Text").GetComponent<Text>().text = Translation.GetText("community-go-button");
            
            // Container - sidebar
            CommunityTabs.transform.Find("OurGames/Text").GetComponent<Text>().text = Translation.GetText("community-sidebar-games");
			
			// Runs after the text is set; it repeats the lookups instead of reusing the locals
			// above.
			InitialiseButtons();
		}
		/// <summary>
		/// Each button is cleared with RemoveAllListeners before AddListener, so repeated calls
		/// leave one script listener per button; RemoveAllListeners leaves listeners set in the
		/// Inspector in place.
		/// </summary>
		public void InitialiseButtons()
		{
			Game game = Game.instance;

			GameObject communityScreen = UI.screens [(int)Constants.Screens.COMMUNITY_SCREEN];
			GameObject searchResults = communityScreen.transform.Find ("SearchResults").gameObject;
			GameObject Content = searchResults.transform.Find ("ResultsContainer/ScrollView/Panel").gameObject;
			GameObject ForumRow = Content.transform.Find ("ForumRow").gameObject;
			GameObject TwitterRow =Content.transform.Find ("TwitterRow").gameObject;
			GameObject FaceBookRow = Content.transform.Find ("FaceBookRow").gameObject;
			GameObject InstagramRow = Content.transform.Find ("InstagramRow").gameObject;
			GameObject YoutubeRow =Content.transform.Find ("YoutubeRow").gameObject;
            GameObject overlayCanvas = GameObject.Find("OverlayCanvas");
			GameObject SideBar = overlayCanvas.transform.Find ("SideBar").gameObject;
			GameObject CommunityTabs = SideBar.transform.Find ("CommunityTabs").gameObject;
			GameObject WikiRow = Content.transform.Find("WikiRow").gameObject;

			// The OurGames button sits in the overlay canvas sidebar, outside the community
			// screen.
			Button communityMoreGamesButton = CommunityTabs.transform.Find("OurGames").GetComponent<Button>();
			communityMoreGamesButton.onClick.RemoveAllListeners();
			communityMoreGamesButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.games);
			});
			
			Button faceBookButton = FaceBookRow.transform.Find("Button").GetComponent<Button>();
			faceBookButton.onClick.RemoveAllListeners();
			faceBookButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.facebook);
			});
			
			Button twitterButton = TwitterRow.transform.Find("Button").GetComponent<Button>();
			twitterButton.onClick.RemoveAllListeners();
			twitterButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.twitter);
			});
			
			Button forumButton = ForumRow.transform.Find("Button").GetComponent<Button>();
			forumButton.onClick.RemoveAllListeners();
			forumButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.forum);
			});
			
			
			Button instagramButton = InstagramRow.transform.Find("Button").GetComponent<Button>();
			instagramButton.onClick.RemoveAllListeners();
			instagramButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.instagram);
			});
			
			Button youtubeButton = YoutubeRow.transform.Find("Button").GetComponent<Button>();
			youtubeButton.onClick.RemoveAllListeners();
			youtubeButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.youtube);
			});

			Button wikiButton = WikiRow.transform.Find("Button").GetComponent<Button>();
			wikiButton.onClick.RemoveAllListeners();
			wikiButton.onClick.AddListener(() => {
				openSocialMedia(SocialMedia.wiki);
			});
		}

		/// <summary>
		/// Derives the wiki language code on every call, picks the three strings for the chosen
		/// medium, then opens either the app link or the web link depending on the package check.
		/// </summary>
		public void openSocialMedia(SocialMedia selectedMedia)
		{
			string link = string.Empty;
			string appLink = string.Empty;
			string package = string.Empty;

            // Finds the system language removing the last 3 chars i.e. en-au
            string systemLanguage = Translation.GetSavedLanguage();
            // Example: a saved value of pt-br becomes pt, and tr-tr becomes tr.
            systemLanguage = systemLanguage.Substring(0, systemLanguage.Length - 3);

            // For the purposes of the wiki we parse the system language code because it doesnt support all the language codes we have. For example: en-au is ok for us but maps to GB for wiki
            string wikiLanguageCode = GetWikiLanguageCodeFromSystemLanguage(systemLanguage);

			// Forum, games and wiki set package and appLink to null, so the package check finds no
			// match and the web link opens.
			switch (selectedMedia)
			{
				case SocialMedia.facebook:
					package = "com.facebook.katana";
					appLink = "fb://page/000000000000";
					link = "https://www.facebook.com/ExampleStudio";
					break;
				case SocialMedia.twitter:
					package = "com.twitter.android";
					appLink = "twitter://user?screen_name=ExampleStudio";
					link = "https://www.twitter.com/ExampleStudio";
					break;
				case SocialMedia.youtube:
					package = "com.google.android.youtube";
					appLink = "https://youtube.com/channel/EXAMPLE_CHANNEL_ID";
					link = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
					break;
				case SocialMedia.instagram:
					package = "com.instagram.android";
					appLink = "instagram://user?username=examplestudio";
					link = "https://www.instagram.com/examplestudio/?hl=en";
					break;
				case SocialMedia.forum:
					package = null;
					appLink = null;
					link = "http://community.examplestudio.example/";
					break;
				case SocialMedia.games:
					package = null;
					appLink = null;
					link = "https://www.examplestudio.example/more-games/";
					break;
                case SocialMedia.wiki:
                    package = null;
                    appLink = null;
                    // The language code fills the first host label; a language part of tr gives
                    // tr-tr there, and an unlisted one gives en.
                    link = string.Format("https://{0}.examplewiki.example/", wikiLanguageCode);
                    break;
			}

			// The app link is used only when the named package is found among the installed
			// packages.
			if(checkPackageAppIsPresent(package))
				Application.OpenURL(appLink);
			else
				Application.OpenURL(link);
		}

		/// <summary>
		/// Asks the package manager of the current Unity activity for all installed packages and
		/// compares each packageName with the given name, returning true on the first match. Each
		/// entry costs a JNI call, so the time grows with the number of installed apps.
		/// </summary>
		bool checkPackageAppIsPresent(string package)
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
			// A flags value of 0 requests the basic package info, which is enough to read
			// packageName.
			AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
			int installedCount = installedPackages.Call<int>("size");
			
			for (int i = 0; i < installedCount; i++)
			{
				AndroidJavaObject installedPackage = installedPackages.Call<AndroidJavaObject>("get", i);
				string packageName = installedPackage.Get<string>("packageName");
				// CompareTo returns 0 when the names match; with a null package it returns a
				// positive value for every name, so the method ends with false.
				if (packageName.CompareTo(package) == 0)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Takes only the language part of a code: six languages pass through unchanged, tr maps to
        /// tr-tr, and anything else, for example ja, falls back to en.
        /// </summary>
        public static string GetWikiLanguageCodeFromSystemLanguage(string systemLanguage) {

        switch (systemLanguage) {
            case "es":
                return "es";
            case "fr":
                return "fr";
            case "de":
                return "de";
            case "it":
                return "it";
            case "nl":
                return "nl";
            case "pt":
                return "pt";
            //HACKY, these are the android language codes which are different to the ones that the wiki supports
            case "tr":
                return "tr-tr";
            default:
                return "en";
            }   
        }

	}
}
