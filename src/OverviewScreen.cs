/*
 * Draws a club's overview: the next fixture panel, the league table with the club highlighted, the
 * managed club's inbox and the reward slots. Both public DrawOverviewScreen overloads end in the
 * same drawing path, with club id 0 replaced by the managed club. Panel paths depend on
 * Game.isDesktop, so each layout's prefab must carry its own names. Every draw can run again on
 * the same objects, because listeners are cleared before being added and old table rows are
 * destroyed before new ones are cloned from the hidden template.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The club overview (screen 4, and 26 for another club): the next fixture, the club's league
    /// position and its league table. The mobile and desktop layouts name their panels differently
    /// (see Tutorial.InitHighlights).
    /// </summary>
    public class OverviewScreen : MonoBehaviour
    {
        public void DrawOverviewScreen()
        {
            // The parameterless form passes 0, which the overload replaces with the managed club.
            DrawOverviewScreen(0);
        }

        // Club id 0 (Club.NOCLUB) draws the managed club, as the refresh calls from Transfers do.
        public void DrawOverviewScreen(short clubID)
        {
            if (clubID == 0)
            {
                clubID = Game.GetCurrentUserClubID();
            }

            // The panels are found by layout: NextFixture and LeagueTable on desktop,
            // OverviewContainer and OverviewContainer2 on mobile.
            DrawNextFixture(transform.Find(Game.isDesktop ? "NextFixture" : "OverviewContainer").gameObject, clubID);
            DrawLeagueTable(transform.Find(Game.isDesktop ? "LeagueTable" : "OverviewContainer2").gameObject, clubID);

            // The managed club's overview holds its inbox.
            if (clubID == Game.GetCurrentUserClubID() && UI.GetInstance().inboxScreen != null)
            {
                UI.GetInstance().inboxScreen.DrawInboxScreen();
            }

            if (!Game.isDesktop)
            {
                // The two header tabs switch the lower panel between the inbox and the facilities.
                Button inboxTab = transform.Find("Headers/InboxTab").GetComponent<Button>();
                Button facilitiesTab = transform.Find("Headers/FacilitiesTab").GetComponent<Button>();
                // Listeners are cleared first, so redrawing the screen does not stack a second
                // handler on each tab.
                inboxTab.onClick.RemoveAllListeners();
                facilitiesTab.onClick.RemoveAllListeners();
                inboxTab.onClick.AddListener(() => ShowTab(true));
                facilitiesTab.onClick.AddListener(() => ShowTab(false));
            }

            DrawRewards();
        }

        // The reward slots: the free pack, and Facebook (connect for its reward; once connected, the friends
        // leaderboard with the gifts waiting, as FacebookManager's login callbacks leave them).
        void DrawRewards()
        {
            Button freePack = transform.Find("Rewards/Slots/FreePack").GetComponent<Button>();
            // Cleared before adding, as with the tabs, so repeated draws keep one handler per
            // slot.
            freePack.onClick.RemoveAllListeners();
            freePack.onClick.AddListener(() => ModalController.Instance().ShowFreeBonusModal());

            // A stored id counts as connected unless it reads 0, and a missing key means not
            // connected.
            bool connected = PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0";
            Button facebook = transform.Find("Rewards/Slots/Facebook").GetComponent<Button>();
            // The connect slot shows only while not connected.
            facebook.gameObject.SetActive(!connected);
            facebook.onClick.RemoveAllListeners();
            facebook.onClick.AddListener(() => ModalController.Instance().ConnectToFacebookModal());

            Button addFriends = transform.Find("Rewards/Slots/AddFriends").GetComponent<Button>();
            // The friends slot shows only when connected and on mobile.
            addFriends.gameObject.SetActive(connected && !Game.isDesktop);
            addFriends.transform.Find("Image/Title").GetComponent<Text>().text = Translation.GetText("friends-leaderboard");
            addFriends.onClick.RemoveAllListeners();
            addFriends.onClick.AddListener(() => ModalController.Instance().FacebookInviteModal());
            // The count bubble shows only when gifts are waiting, but its text is set to the count
            // either way.
            addFriends.transform.Find("ball").gameObject.SetActive(Game.instance.GiftsWaiting > 0);
            addFriends.transform.Find("ball/MessageBlob/Text").GetComponent<Text>().text = Game.instance.GiftsWaiting.ToString();
        }

        void ShowTab(bool inbox)
        {
            // The two panels are set opposite each other, so exactly one of them shows.
            transform.Find("OverviewInbox").gameObject.SetActive(inbox);
            transform.Find("Facilities").gameObject.SetActive(!inbox);
        }

        void DrawNextFixture(GameObject panel, short clubID)
        {
            NextFixtureInfo nextFixture = Game.instance.GetNextFixture(clubID);

            // Before the first fixture is scheduled, or after the last, the panel is hidden.
            panel.SetActive(nextFixture != null);
            // With no next fixture, the method returns before reading any fixture data.
            if (nextFixture == null)
            {
                return;
            }

            Fixture fixture = nextFixture.fixture;
            panel.transform.Find("Competition").GetComponent<Text>().text = Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid);
            // The date uses a day, month and year pattern in the culture from Helpers.GetLocale,
            // so day and month names follow that locale.
            panel.transform.Find("Date").GetComponent<Text>().text = nextFixture.date.ToString("ddd dd MMM yyyy", CultureInfo.CreateSpecificCulture(Helpers.GetLocale()));

            // Index 0 is the home side and 1 the away side, matching the order of fixture.clubid.
            string[] sides = { "HomeTeam", "AwayTeam" };
            for (int i = 0; i < 2; i++)
            {
                Transform team = panel.transform.Find(sides[i]);
                team.Find("Name").GetComponent<Text>().text = Club.GetName(fixture.clubid[i]);

                string logo = Game.instance.g_ClubData[fixture.clubid[i]].LogoFilename;
                // The badge loads as a coroutine on this screen through LoadImage and the club
                // image cache, so it may appear after this method returns.
                StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(logo), logo, team.Find("Badge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
            }
        }

        void DrawLeagueTable(GameObject panel, short clubID)
        {
            int leagueDataID = Club.GetLeagueDataId(clubID);
            // The league comes from the current season's data for the club's league id.
            League league = Helpers.GetLeagueFromSeason(leagueDataID);

            panel.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(clubID);
            panel.transform.Find("LeagueName").GetComponent<Text>().text = LeagueData.GetName(leagueDataID);
            panel.transform.Find("Position").GetComponent<Text>().text = Helpers.GetOrdinalString(Club.GetLeaguePosition(clubID));

            GameObject table = panel.transform.Find("Table").gameObject;
            GameObject templateRow = table.transform.Find("Row").gameObject;
            // The template is hidden so it stays out of the table; each clone is activated
            // individually.
            templateRow.SetActive(false);

            // Rows from an earlier draw are removed; the template row is kept.
            foreach (Transform child in table.transform)
            {
                if (child.gameObject != templateRow)
                {
                    // Unity's Destroy takes effect at the end of the frame, so removing children
                    // while iterating over them does not disturb the loop.
                    Destroy(child.gameObject);
                }
            }

            // ClubIX holds the table order as indices into the per-club arrays.
            for (int pos = 0; pos < league.NumClubs; pos++)
            {
                // pos is the table place and ix indexes the per-club arrays, so row 1 shows the
                // club at ClubIX[0].
                int ix = league.ClubIX[pos];
                short rowClubID = league.ClubID[ix];

                GameObject row = Instantiate(templateRow, table.transform, false);
                row.name = "Row" + (pos + 1);
                row.transform.Find("Pos").GetComponent<Text>().text = (pos + 1).ToString();
                row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(rowClubID);
                row.transform.Find("Played").GetComponent<Text>().text = league.GamesPld[ix].ToString();
                // Goal difference can be negative: 12 for and 15 against shows -3.
                row.transform.Find("GoalDiff").GetComponent<Text>().text = (league.GoalsFor[ix] - league.GoalsAgainst[ix]).ToString();
                // Points are 3 per win and 1 per draw, so 10 wins and 4 draws give 34.
                row.transform.Find("Points").GetComponent<Text>().text = (league.GamesWon[ix] * 3 + league.GamesDrawn[ix]).ToString();
                // Only the row of the club being drawn is highlighted.
                row.transform.Find("TeamHighlight").gameObject.SetActive(rowClubID == clubID);
                row.SetActive(true);
            }
        }

        public void UpdateFacilitiesBlobs()
        {
            // The blob sits under the facilities panel on desktop and on the facilities tab on
            // mobile. Its count comes from Facilities.GetFacilitiesBlobCount.
            GameObject facilitiesBlob = transform.Find(Game.isDesktop ? "Facilities/Facilities/FacilitiesBlob" : "Headers/FacilitiesTab/FacilitiesBlob").gameObject;
            UI.GetInstance().UpdateCountBlob(facilitiesBlob, Facilities.GetFacilitiesBlobCount());
        }
    }
}
