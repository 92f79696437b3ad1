/*
 * Builds one row per fixture of the chosen club. It clears the old rows, collects the club's
 * fixtures from every fixture set of the current season, sorts them by Time and fills a clone of
 * the hidden row template for each. Each row's competition label comes from GetCompetitionName,
 * and an opponent that exists gets a button that opens its club screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A club's fixtures of the season in date order (0: the managed club): date, competition,
    /// opponent, home or away, and the score once played (possession[0] is 0 until then).
    /// </summary>
    public class ScheduleScreen : MonoBehaviour
    {
        public void drawScheduleScreen(short clubID)
        {
            // The title, the fixture filter and the home/away test all use the resolved id.
            if (clubID == 0)
            {
                clubID = Game.GetCurrentUserClubID();
            }

            Transform panel = transform.Find("SchedulePanel");
            panel.Find("Title").GetComponent<Text>().text = Club.GetName(clubID);
            Transform content = panel.Find("ScrollView/Content");
            GameObject template = content.Find("Row").gameObject;
            template.SetActive(false);
            // The template stays hidden and is kept; every earlier row is destroyed, which takes
            // effect at the end of the frame.
            foreach (Transform child in content)
            {
                if (child.gameObject != template)
                {
                    Destroy(child.gameObject);
                }
            }

            List<Fixture> fixtures = new List<Fixture>();
            foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule.List)
            {
                fixtures.AddRange(set.Fixtures.FindAll(f => Fixture.IsFixtureForClub(f, clubID)));
            }
            // List.Sort is not stable, so fixtures with the same Time may come in any order.
            fixtures.Sort((a, b) => a.Time.CompareTo(b.Time));

            for (int i = 0; i < fixtures.Count; i++)
            {
                Fixture fixture = fixtures[i];
                // clubid[0] is the home side: with clubid {12, 40} and clubID 40, home is false
                // and the opponent is 12.
                bool home = fixture.clubid[0] == clubID;
                short opponent = home ? fixture.clubid[1] : fixture.clubid[0];
                GameObject row = Instantiate(template, content, false);
                row.name = "Row" + i;
                row.transform.Find("Date").GetComponent<Text>().text = fixture.Time.ToString("ddd d MMM");
                row.transform.Find("Competition").GetComponent<Text>().text = GetCompetitionName(fixture, clubID);
                // An opponent id that names no club shows an empty name and gets no button below.
                row.transform.Find("Opponent").GetComponent<Text>().text = Club.Exists(opponent) ? Club.GetName(opponent) : string.Empty;
                row.transform.Find("Venue").GetComponent<Text>().text = home ? "H" : "A";
                // Scores read home side first: a 2-1 away win for the drawn club shows as "1 - 2".
                row.transform.Find("Score").GetComponent<Text>().text = fixture.possession[0] == 0 ? string.Empty : fixture.score[0] + " - " + fixture.score[1];
                if (Club.Exists(opponent))
                {
                    // opponent is declared inside the loop, so each listener opens its own row's
                    // club.
                    row.transform.Find("Opponent").GetComponent<Button>().onClick.AddListener(() => UI.GetInstance().DrawClubScreen(opponent));
                }
                row.SetActive(true);
            }
        }

        static string GetCompetitionName(Fixture fixture, short clubID)
        {
            switch (fixture.competitiontype)
            {
                case Constants.CONST_LTYPE_LEAGUE:
                    // The name comes from the drawn club's league, not from the fixture, so every
                    // league row shows the same name.
                    return LeagueData.GetName(Club.GetLeagueDataId(clubID));
                case Constants.CONST_LTYPE_CUP:
                    // A cup is matched by association and competition ids; null entries are
                    // skipped, and no match gives an empty label.
                    Cup cup = Game.instance.g_season.Cups.Find(c => c != null && c.AssocID == fixture.countryid && c.CompetitionID == fixture.competitionid);
                    return cup != null ? cup.Name : string.Empty;
                case Constants.CONST_LTYPE_CONTINENTAL:
                    return ContinentalComp.GetName(fixture.competitionid);
                default:
                    // Any other competition type gets no label.
                    return string.Empty;
            }
        }
    }
}
