/*
 * Shows every fixture of one FixtureSet of the season schedule, chosen by index, with the kick-off
 * in the player's locale and a score or "v" per game. The previous and next arrows redraw the same
 * screen with the index one lower or higher, and hide themselves at either end. Rows are rebuilt
 * from a hidden template on each draw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The fixtures of one kick-off time of the schedule (screen 22; opts.scheduleIndex is the
    /// fixture set), with their scores once played; the arrows step to the kick-off before or
    /// after, and a played game's row opens its match report.
    /// </summary>
    public class MatchdayResultsFixturesScreen : MonoBehaviour
    {
        public void drawMatchdayFixtures(MatchdayResultsFixturesScreenStackOpts opts)
        {
            List<FixtureSet> sets = Game.instance.g_season.Schedule.schedule.List;
            if (sets.Count == 0)
            {
                // An empty schedule leaves the screen as it was, since there is no set to index.
                return;
            }
            // The requested index is clamped into range, so 12 with 10 sets becomes 9 and -1
            // becomes 0.
            int index = Math.Max(0, Math.Min(opts.scheduleIndex, sets.Count - 1));
            FixtureSet fixtureSet = sets[index];
            // The culture built from Helpers.GetLocale gives the day and month names used in the
            // date text.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());

            transform.Find("Date").GetComponent<Text>().text = fixtureSet.Date.ToString("ddd dd MMM yyyy HH:mm", culture);
            // An arrow whose neighbour index is out of range is hidden, so set 0 shows no PrevBtn
            // and the last set shows no NextBtn.
            SetArrow("PrevBtn", index - 1, sets.Count);
            SetArrow("NextBtn", index + 1, sets.Count);

            GameObject list = transform.Find("List").gameObject;
            GameObject templateRow = list.transform.Find("Row").gameObject;
            templateRow.SetActive(false);
            // Destroy is deferred to the end of the frame, so clearing old rows while enumerating
            // the children misses none; the template is kept.
            foreach (Transform child in list.transform)
            {
                if (child.gameObject != templateRow)
                {
                    Destroy(child.gameObject);
                }
            }

            short managedClubID = Game.GetCurrentUserClubID();
            for (int i = 0; i < fixtureSet.Fixtures.Count; i++)
            {
                Fixture fixture = fixtureSet.Fixtures[i];
                // This is the same played test as the league table: possession[0] is non-zero.
                bool played = fixture.possession[0] != 0;
                GameObject row = Instantiate(templateRow, list.transform, false);
                row.name = "Row" + (i + 1);
                row.transform.Find("Competition").GetComponent<Text>().text = Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid);
                row.transform.Find("HomeTeam").GetComponent<Text>().text = Club.GetName(fixture.clubid[0]);
                row.transform.Find("AwayTeam").GetComponent<Text>().text = Club.GetName(fixture.clubid[1]);
                string score = played ? fixture.score[0] + " - " + fixture.score[1] : "v";
                // Penalties are appended only when their total is above zero, giving text such as
                // "1 - 1 (4 - 3)".
                if (played && fixture.pen[0] + fixture.pen[1] > 0)
                {
                    score += " (" + fixture.pen[0] + " - " + fixture.pen[1] + ")";
                }
                row.transform.Find("Score").GetComponent<Text>().text = score;
                // The highlight shows on each row that Fixture.IsFixtureForClub matches with the
                // managed club.
                row.transform.Find("TeamHighlight").gameObject.SetActive(Fixture.IsFixtureForClub(fixture, managedClubID));

                Button rowButton = row.GetComponent<Button>();
                rowButton.onClick.RemoveAllListeners();
                // Unplayed rows keep no listener after the clear, so tapping them does nothing.
                // fixture is declared inside the loop, so each played row opens the report for its
                // own game.
                if (played)
                {
                    rowButton.onClick.AddListener(() => ModalController.Instance().ShowMatchReportModal(new MatchReportScreenStackOpts() { fixture = fixture }));
                }
                row.SetActive(true);
            }
        }

        void SetArrow(string name, int index, int count)
        {
            Button arrow = transform.Find(name).GetComponent<Button>();
            arrow.gameObject.SetActive(index >= 0 && index < count);
            arrow.onClick.RemoveAllListeners();
            // index is a parameter, so each arrow's lambda keeps its own target. The arrows
            // persist between draws, which is why their listeners are cleared and bound again
            // every time.
            arrow.onClick.AddListener(() => drawMatchdayFixtures(new MatchdayResultsFixturesScreenStackOpts() { scheduleIndex = index }));
        }
    }
}
