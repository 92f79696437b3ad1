/*
 * Fills the league table screen from the season's League record and its LeagueData, first turning
 * id 0 into the managed club's league. The logo is loaded by a coroutine on Game.instance. The
 * results button gets a schedule index worked out from which fixture sets hold this league's
 * games. The table rows are rebuilt from a hidden template row. Every draw clears the previous
 * rows and listeners, so the method can be called again on the same screen for another league.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A league's table this season (screen 12): position, games, goals, points and form of each
    /// club, the managed club highlighted; a club's row opens its overview, the league button the
    /// league select modal, and the results button the league's latest results.
    /// </summary>
    public class LeagueTablesScreen : MonoBehaviour
    {
        /// <summary>
        /// One league logo to fetch (or take from the cache) into an Image.
        /// </summary>
        public class LeagueImageRequest
        {
            public string filename;
            public string fileURL;
            public Image image;
        }

        // League data id 0 draws the managed club's league.
        public void drawLeagueTablesScreen(int leagueDataID)
        {
            // The managed club id is read once and drives both the row highlight and which rows
            // get no click handler.
            short managedClubID = Game.GetCurrentUserClubID();
            if (leagueDataID == 0)
            {
                leagueDataID = Club.GetLeagueDataId(managedClubID);
            }
            League league = Helpers.GetLeagueFromSeason(leagueDataID);
            LeagueData leagueData = Game.instance.g_LeagueData[leagueDataID];

            transform.Find("LeagueName").GetComponent<Text>().text = LeagueData.GetName(leagueDataID);
            if (!string.IsNullOrEmpty(leagueData.PhotoFilename))
            {
                LeagueImageRequest request = new LeagueImageRequest();
                request.filename = leagueData.PhotoFilename;
                request.fileURL = Helpers.GetLeagueImageUrl(leagueData.PhotoFilename);
                request.image = transform.Find("LeagueLogo").GetComponent<Image>();
                // The single request goes to Game.instance.GetLeagueTableImages together with the
                // shared cachedLeagueImages dictionary and a cache name. The logo only changes
                // once that coroutine sets it. When PhotoFilename is empty, no request is made and
                // the LeagueLogo Image keeps whatever sprite it already had.
                StartCoroutine(Game.instance.GetLeagueTableImages(new List<LeagueImageRequest>() { request }, Game.instance.cachedLeagueImages, "SM2018_league_image_cache"));
            }

            Button selectLeague = transform.Find("SelectLeagueBtn").GetComponent<Button>();
            // The button is reused across redraws, so its old listeners are cleared first;
            // otherwise every draw would stack one more handler onto it.
            selectLeague.onClick.RemoveAllListeners();
            selectLeague.onClick.AddListener(() => ModalController.Instance().showLeagueSelectModal());

            // The league's latest kick-off with a result, or its first when none is played yet.
            List<FixtureSet> sets = Game.instance.g_season.Schedule.schedule.List;
            // A fixture counts as played once possession[0] is non-zero. FindLastIndex returns the
            // latest set holding such a game for this league; for example, with this league's
            // played games in sets 2 and 5 of ten, the index is 5.
            int resultsIndex = sets.FindLastIndex(s => s.Fixtures.Exists(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.competitionid == leagueDataID && f.possession[0] != 0));
            if (resultsIndex == -1)
            {
                // When nothing has been played yet, the first set holding any game of this league
                // is used. If the league has no fixtures at all, FindIndex gives -1 and Math.Max
                // turns that into 0.
                resultsIndex = Math.Max(0, sets.FindIndex(s => s.Fixtures.Exists(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.competitionid == leagueDataID)));
            }
            Button results = transform.Find("ResultsBtn").GetComponent<Button>();
            results.onClick.RemoveAllListeners();
            results.onClick.AddListener(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.MATCHDAY, new MatchdayResultsFixturesScreenStackOpts() { scheduleIndex = resultsIndex }));

            GameObject table = transform.Find("Table").gameObject;
            GameObject templateRow = table.transform.Find("Row").gameObject;
            // The template stays as the hidden source for clones, and every other child is
            // destroyed. Unity's Destroy takes effect at the end of the frame, so destroying
            // children while enumerating them skips none.
            templateRow.SetActive(false);
            foreach (Transform child in table.transform)
            {
                if (child.gameObject != templateRow)
                {
                    Destroy(child.gameObject);
                }
            }

            for (int pos = 0; pos < league.NumClubs; pos++)
            {
                // ClubIX maps a table position to the slot used by all the per-club arrays. Here
                // pos is the rank and ix is where that club's numbers are stored.
                int ix = league.ClubIX[pos];
                short clubID = league.ClubID[ix];
                // Losses are not stored; they are derived as played minus won minus drawn, for
                // example 10 - 6 - 2 = 2.
                int lost = league.GamesPld[ix] - league.GamesWon[ix] - league.GamesDrawn[ix];

                GameObject row = Instantiate(templateRow, table.transform, false);
                row.name = "Row" + (pos + 1);
                row.transform.Find("Pos").GetComponent<Text>().text = (pos + 1).ToString();
                row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(clubID);
                row.transform.Find("Played").GetComponent<Text>().text = league.GamesPld[ix].ToString();
                row.transform.Find("Won").GetComponent<Text>().text = league.GamesWon[ix].ToString();
                row.transform.Find("Drawn").GetComponent<Text>().text = league.GamesDrawn[ix].ToString();
                row.transform.Find("Lost").GetComponent<Text>().text = lost.ToString();
                row.transform.Find("GoalDiff").GetComponent<Text>().text = (league.GoalsFor[ix] - league.GoalsAgainst[ix]).ToString();
                // Points are computed here as three per win and one per draw, so 6 wins and 2
                // draws give 20. The row order comes from ClubIX, not from this value.
                row.transform.Find("Points").GetComponent<Text>().text = (league.GamesWon[ix] * 3 + league.GamesDrawn[ix]).ToString();
                // Only the last five characters of the form string are shown, so "WWDLWLW"
                // displays as "DLWLW"; strings of five characters or fewer are shown whole.
                row.transform.Find("Form").GetComponent<Text>().text = league.Form[ix].Length > 5 ? league.Form[ix].Substring(league.Form[ix].Length - 5) : league.Form[ix];
                row.transform.Find("TeamHighlight").gameObject.SetActive(clubID == managedClubID);

                // The promotion and relegation places of the league are marked.
                row.transform.Find("Promotion").gameObject.SetActive(pos < leagueData.NumPromoted);
                // Positions are 0-based. With 20 clubs and NumRelegated 3, positions 17 to 19
                // (shown as 18 to 20) are marked; with NumPromoted 2, positions 0 and 1 are. A
                // count of 0 marks no rows.
                row.transform.Find("Relegation").gameObject.SetActive(pos >= league.NumClubs - leagueData.NumRelegated);

                Button rowButton = row.GetComponent<Button>();
                rowButton.onClick.RemoveAllListeners();
                // The managed club's own row gets no listener after the clear, so tapping it does
                // nothing. clubID is declared inside the loop, so each other row's lambda opens
                // its own club.
                if (clubID != managedClubID)
                {
                    rowButton.onClick.AddListener(() => UI.GetInstance().DrawClubScreen(clubID));
                }
                row.SetActive(true);
            }
        }
    }
}
