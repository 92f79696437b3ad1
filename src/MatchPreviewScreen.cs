using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The preview of the managed club's match of the day (Game.g_matchday_nextfix), the step
    /// before the tactics: the competition, the kick-off, and for each side its name, league
    /// position, form and strength. The screen hides the bars, so it has a Continue of its own
    /// that takes the matchday on.
    /// </summary>
    public class MatchPreviewScreen : MonoBehaviour
    {
        public void DrawMatchPreview()
        {
            Fixture fixture = Game.instance.g_matchday_nextfix;
            if (fixture == null)
            {
                return;
            }
            transform.Find("Competition").GetComponent<Text>().text = Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid);
            transform.Find("Date").GetComponent<Text>().text = fixture.Time.ToString("ddd dd MMM yyyy HH:mm", CultureInfo.CreateSpecificCulture(Helpers.GetLocale()));

            string[] sides = { "HomeTeam", "AwayTeam" };
            for (int i = 0; i < 2; i++)
            {
                short clubID = fixture.clubid[i];
                Transform side = transform.Find(sides[i]);
                side.Find("Name").GetComponent<Text>().text = Club.GetName(clubID);
                byte position = Club.GetLeaguePosition(clubID);
                side.Find("Position").GetComponent<Text>().text = position == 0 ? string.Empty : Helpers.GetOrdinalString(position);
                side.Find("Form").GetComponent<Text>().text = GetForm(clubID);
                side.Find("Strength").GetComponent<Text>().text = Team.GetStrength(clubID).ToString();
            }

            Button continueBtn = transform.Find("ContinueBtn").GetComponent<Button>();
            continueBtn.GetComponentInChildren<Text>().text = Translation.GetText("continue");
            continueBtn.onClick.RemoveAllListeners();
            continueBtn.onClick.AddListener(() => Game.instance.StartCoroutine(UI.GetInstance().ContinueButtonClick(continueBtn)));
        }

        /// <summary>
        /// The last five league results of the club, as the table keeps them.
        /// </summary>
        static string GetForm(short clubID)
        {
            League league = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(clubID));
            if (league == null)
            {
                return string.Empty;
            }
            for (int i = 0; i < league.NumClubs; i++)
            {
                if (league.ClubID[i] == clubID)
                {
                    string form = league.Form[i] ?? string.Empty;
                    return form.Length > 5 ? form.Substring(form.Length - 5) : form;
                }
            }
            return string.Empty;
        }
    }
}
