/*
 * Draws the manager profile panel from Game.instance: level, points progress and trait count as
 * text, six confidence bars through DrawConfidence, and a career list. The career list is cleared
 * and rebuilt from a hidden template row on every call, so the panel can be redrawn in place
 * without leftover rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The manager's profile: name, level and points toward the next one, the confidence the board,
    /// fans and media have in him (ManagerProfile), and his career, one row a club.
    /// </summary>
    public class ManagerScreen : MonoBehaviour
    {
        public enum ScreenTypes
        {
            Profile
        }

        public void DrawManagerScreen(ScreenTypes screenType)
        {
            Game game = Game.instance;
            ManagerProfile profile = game.ManagedProfile;
            Transform panel = transform.Find("ProfilePanel");

            panel.Find("ManagerName").GetComponent<Text>().text = ManagerData.GetName(0);
            panel.Find("Level/Title").GetComponent<Text>().text = Translation.GetText("manager-level");
            panel.Find("Level/Value").GetComponent<Text>().text = game.ManagerLevel.ToString();
            panel.Find("Points/Title").GetComponent<Text>().text = Translation.GetText("manager-points");
            panel.Find("Points/Value").GetComponent<Text>().text = Helpers.GetManagerLevelProgressText(game.ManagerPoints, game.ManagerLevel);
            panel.Find("Traits/Title").GetComponent<Text>().text = Translation.GetText("manager-traits");
            // The value shown is only the number of entries in ManagerTraits.levelManagerTraits,
            // not the traits themselves.
            panel.Find("Traits/Value").GetComponent<Text>().text = ManagerTraits.levelManagerTraits.Count.ToString();

            // Percentages, as ManagerProfile keeps them (0-100).
            DrawConfidence(panel.Find("Confidence/Board"), profile.boardConfidence);
            DrawConfidence(panel.Find("Confidence/Results"), profile.resultsConfidence);
            DrawConfidence(panel.Find("Confidence/Financial"), profile.financialConfidence);
            DrawConfidence(panel.Find("Confidence/Fans"), profile.fansConfidence);
            DrawConfidence(panel.Find("Confidence/Media"), profile.mediaConfidence);
            DrawConfidence(panel.Find("Confidence/Transfers"), profile.transferConfidence);

            // The career, newest club first: the club, its dates and the games won, drawn and lost.
            Transform career = panel.Find("Career");
            career.Find("Title").GetComponent<Text>().text = Translation.GetText("club-career");
            GameObject template = career.Find("Row").gameObject;
            template.SetActive(false);
            foreach (Transform child in career)
            {
                // Only children whose names start with "Row", other than the template, are
                // destroyed, so the Career Title text survives the clear.
                if (child.name.StartsWith("Row") && child.gameObject != template)
                {
                    Destroy(child.gameObject);
                }
            }
            // The dictionary values are copied into a list so they can be sorted. Comparing b to a
            // orders by StartDate descending, so the most recent club comes first.
            List<CareerEntry> entries = new List<CareerEntry>(profile.CareerHistory.Values);
            entries.Sort((a, b) => b.StartDate.CompareTo(a.StartDate));
            for (int i = 0; i < entries.Count; i++)
            {
                CareerEntry entry = entries[i];
                // The record sums every season at that club; seasons of 10/5/3 and 12/4/2 show "22
                // / 9 / 5".
                int won = 0, drawn = 0, lost = 0;
                foreach (SeasonHistory season in entry.seasonHistory.Values)
                {
                    won += season.wins;
                    drawn += season.draws;
                    lost += season.loses;
                }
                GameObject row = Instantiate(template, career, false);
                row.name = "Row" + i;
                row.transform.Find("Club").GetComponent<Text>().text = Club.GetName(entry.ClubID);
                // An EndDate of DateTime.MinValue marks a spell with no end. Its Dates text is the
                // start date followed by a trailing " - " with nothing after it.
                string end = entry.EndDate == DateTime.MinValue ? string.Empty : entry.EndDate.ToString("dd MMM yyyy");
                // No culture is passed, so the month abbreviations follow the current culture.
                row.transform.Find("Dates").GetComponent<Text>().text = entry.StartDate.ToString("dd MMM yyyy") + " - " + end;
                row.transform.Find("Record").GetComponent<Text>().text = won + " / " + drawn + " / " + lost;
                row.SetActive(true);
            }
        }

        static void DrawConfidence(Transform bar, double confidence)
        {
            // The value is clamped to 0-100 before rounding, so 104.2 gives 100. Math.Round rounds
            // halves to even, so 66.5 gives 66 and 67.5 gives 68.
            int percent = (int)Math.Round(Math.Max(0, Math.Min(100, confidence)));
            bar.Find("Value").GetComponent<Text>().text = percent + "%";
            // fillAmount expects 0 to 1. Dividing by 100f keeps the division in float, so 68 fills
            // 0.68 of the bar.
            bar.Find("Fill").GetComponent<Image>().fillAmount = percent / 100f;
        }
    }
}
