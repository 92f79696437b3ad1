/*
 * Each call to drawClubList rebuilds the list from a hidden template row. The template is hidden,
 * every other row is destroyed, and then one row is cloned for each club of the country. Clubs are
 * sorted by division and then by name with an ordinal compare, so names order by character code
 * and case matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The clubs of a country (the world search, ModalController.SelectContinent), by division: a
    /// row each with its league and rating; a row opens the club (UI.DrawClubScreen).
    /// </summary>
    public class ClubListScreen : MonoBehaviour
    {
        public void drawClubList(int opts)
        {
            int countryID = opts;
            Transform panel = transform.Find("ClubListPanel");
            panel.Find("Title").GetComponent<Text>().text = CountryData.GetName(countryID);

            Transform content = panel.Find("ScrollView/Content");
            GameObject template = content.Find("Row").gameObject;
            // Clones copy the template's inactive state, so each row stays hidden until it is
            // filled and activated below.
            template.SetActive(false);
            foreach (Transform child in content)
            {
                if (child.gameObject != template)
                {
                    // Destroy takes effect at the end of the frame, so removing children while
                    // iterating content does not disturb the loop.
                    Destroy(child.gameObject);
                }
            }

            List<short> clubs = Association.GetClubList(countryID);
            // For example, any division-1 club sorts ahead of any division-2 club, whatever its
            // name; only clubs in the same division are ordered by name.
            clubs.Sort((a, b) =>
            {
                int byDivision = Club.GetDivision(a).CompareTo(Club.GetDivision(b));
                return byDivision != 0 ? byDivision : string.Compare(Club.GetName(a), Club.GetName(b), StringComparison.Ordinal);
            });
            foreach (short clubID in clubs)
            {
                // Captured by the click listener, so each row opens its own club.
                short club = clubID;
                GameObject row = Instantiate(template, content, false);
                row.name = club.ToString();
                row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(club);
                row.transform.Find("League").GetComponent<Text>().text = LeagueData.GetName(Club.GetLeagueDataId(club));
                row.transform.Find("Rating").GetComponent<Text>().text = Club.GetAverageRating(club).ToString();
                row.GetComponent<Button>().onClick.AddListener(() => UI.GetInstance().DrawClubScreen(club));
                row.SetActive(true);
            }
        }
    }
}
