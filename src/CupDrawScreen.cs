using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The draw of a cup round or of a continental competition's groups (screen 36, which
    /// Game.Continue shows after a draw that involves the managed club). The bars are hidden
    /// here, so the screen has its own Continue button.
    /// </summary>
    public class CupDrawScreen : MonoBehaviour
    {
        /// <summary>
        /// -1 while no continental draw is on show.
        /// </summary>
        public int compid = -1;

        /// <summary>
        /// The cup's current round: its ties once drawn (drawNotDue), else the clubs in the hat.
        /// </summary>
        public void drawCupDrawScreen(Cup cup, bool drawNotDue)
        {
            compid = -1;
            transform.Find("CupName").GetComponent<Text>().text = cup.Name;
            int round = Math.Min(cup.CurrentRound, cup.NumRounds - 1);
            transform.Find("RoundName").GetComponent<Text>().text = CupScreen.GetRoundName(1 << (cup.NumRounds - round));

            List<string[]> lines = new List<string[]>();
            if (drawNotDue)
            {
                foreach (Fixture fixture in cup.Turn[round].Fixture)
                {
                    lines.Add(new string[] { Club.GetName(fixture.clubid[0]), Club.GetName(fixture.clubid[1]) });
                }
            }
            else
            {
                foreach (short clubID in cup.InCup)
                {
                    lines.Add(new string[] { Club.GetName(clubID), string.Empty });
                }
            }
            DrawList(transform.Find("Draw").gameObject, "Tie", lines);
            SetContinueButton();
        }

        /// <summary>
        /// The competition's groups as drawn, a list of clubs under each group letter.
        /// </summary>
        public void drawGroupDrawScreen(ContinentalComp comp)
        {
            compid = comp.competitionid;
            transform.Find("CupName").GetComponent<Text>().text = comp.name;
            transform.Find("RoundName").GetComponent<Text>().text = string.Empty;

            List<string[]> lines = new List<string[]>();
            for (int g = 0; g < comp.groups.Count; g++)
            {
                foreach (short clubID in comp.groups[g].clubid)
                {
                    lines.Add(new string[] { Helpers.GetCupGroupLetter(g).ToString(), Club.GetName(clubID) });
                }
            }
            DrawList(transform.Find("Draw").gameObject, "Tie", lines);
            SetContinueButton();
        }

        /// <summary>
        /// Game.Continue moves on from a continental draw on show: the draw is over.
        /// </summary>
        public void finishContinentalDraw()
        {
            compid = -1;
        }

        static void DrawList(GameObject list, string templateName, List<string[]> lines)
        {
            GameObject template = list.transform.Find(templateName).gameObject;
            template.SetActive(false);
            foreach (Transform child in list.transform)
            {
                if (child.gameObject != template)
                {
                    Destroy(child.gameObject);
                }
            }
            for (int i = 0; i < lines.Count; i++)
            {
                GameObject line = Instantiate(template, list.transform, false);
                line.name = templateName + (i + 1);
                line.transform.Find("Left").GetComponent<Text>().text = lines[i][0];
                line.transform.Find("Right").GetComponent<Text>().text = lines[i][1];
                line.SetActive(true);
            }
        }

        void SetContinueButton()
        {
            Button continueBtn = transform.Find("ContinueBtn").GetComponent<Button>();
            continueBtn.onClick.RemoveAllListeners();
            continueBtn.onClick.AddListener(() => Game.instance.StartCoroutine(UI.GetInstance().ContinueButtonClick(continueBtn)));
        }
    }
}
