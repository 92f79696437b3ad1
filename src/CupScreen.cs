using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A domestic cup's rounds (screen 21): each round's name and date, and its ties with their
    /// scores once played, or that it is still to be drawn; the number of clubs left in the cup,
    /// and its winner once the final is played.
    /// </summary>
    public class CupScreen : MonoBehaviour
    {
        public void drawCupScreen(Cup cup)
        {
            transform.Find("CupName").GetComponent<Text>().text = Helpers.getCompetitionName(Constants.CONST_LTYPE_CUP, cup.CompetitionID, cup.AssocID);
            transform.Find("ClubsLeft").GetComponent<Text>().text = cup.InCup.Count.ToString();
            // Once the final is played, the one club left has won the cup.
            transform.Find("Winner").GetComponent<Text>().text = cup.CurrentRound == cup.NumRounds ? Club.GetName(cup.InCup[0]) : string.Empty;
            DrawRounds(transform.Find("Rounds").gameObject, cup.Turn, cup.NumRounds);
        }

        /// <summary>
        /// The rounds (turns) into the Rounds list: a knockout of numRounds rounds, the last the
        /// final; a round's name comes from how many clubs it starts with.
        /// </summary>
        public static void DrawRounds(GameObject rounds, List<Turn> turns, int numRounds)
        {
            GameObject templateRound = rounds.transform.Find("Round").gameObject;
            templateRound.SetActive(false);
            foreach (Transform child in rounds.transform)
            {
                if (child.gameObject != templateRound)
                {
                    Destroy(child.gameObject);
                }
            }

            CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
            for (int t = 0; t < turns.Count; t++)
            {
                Turn turn = turns[t];
                // Two-legged rounds have a turn per leg, the final one.
                int round = turns.Count == numRounds ? t : t / 2;

                GameObject roundObj = Instantiate(templateRound, rounds.transform, false);
                roundObj.name = "Round" + (t + 1);
                roundObj.transform.Find("Title").GetComponent<Text>().text = GetRoundName(1 << (numRounds - round));
                roundObj.transform.Find("Date").GetComponent<Text>().text = turn.Date.ToString("ddd dd MMM yyyy", culture);
                roundObj.transform.Find("NotDrawn").gameObject.SetActive(turn.Fixture.Count == 0);

                GameObject templateTie = roundObj.transform.Find("Tie").gameObject;
                templateTie.SetActive(false);
                for (int i = 0; i < turn.Fixture.Count; i++)
                {
                    Fixture fixture = turn.Fixture[i];
                    GameObject tie = Instantiate(templateTie, roundObj.transform, false);
                    tie.name = "Tie" + (i + 1);
                    tie.transform.Find("HomeTeam").GetComponent<Text>().text = Club.GetName(fixture.clubid[0]);
                    tie.transform.Find("AwayTeam").GetComponent<Text>().text = Club.GetName(fixture.clubid[1]);
                    string score = "v";
                    if (fixture.possession[0] != 0)
                    {
                        score = fixture.score[0] + " - " + fixture.score[1];
                        if (fixture.pen[0] + fixture.pen[1] > 0)
                        {
                            score += " (" + fixture.pen[0] + " - " + fixture.pen[1] + ")";
                        }
                    }
                    tie.transform.Find("Score").GetComponent<Text>().text = score;
                    tie.SetActive(true);
                }
                roundObj.SetActive(true);
            }
        }

        /// <summary>
        /// Final, semi-final, quarter-final, else the round of that many clubs.
        /// </summary>
        public static string GetRoundName(int clubsInRound)
        {
            switch (clubsInRound)
            {
                case 2:
                    return Translation.GetText("competition-round-Final");
                case 4:
                    return Translation.GetText("competition-round-Semi");
                case 8:
                    return Translation.GetText("competition-round-Quarter");
                default:
                    return Translation.TemplateReplace(Translation.GetText("competition-round-sixteen"), new Dictionary<string, string>() { { "number", clubsInRound.ToString() } });
            }
        }
    }
}
