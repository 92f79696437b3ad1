/*
 * Each call redraws one continental competition from Game.instance.g_continentalCompetitions. Old
 * group panels are destroyed and rebuilt from a hidden template, and each new panel gets rows
 * cloned from its own hidden template row. CupScreen.DrawRounds then fills the knockout area from
 * the competition's cup. Table order comes from group.clubix, which maps a table position to the
 * club's slot in the group's per-club arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A continental competition (screen 19): its group tables (position, games, goal
    /// difference and points), then its knockout rounds as the cup screen shows them.
    /// </summary>
    public class ContinentalCompScreen : MonoBehaviour
    {
        public void drawContinentalCompScreen(int compID)
        {
            ContinentalComp comp = Game.instance.g_continentalCompetitions[compID];
            transform.Find("CompName").GetComponent<Text>().text = comp.name;

            GameObject groups = transform.Find("Groups").gameObject;
            GameObject templateGroup = groups.transform.Find("Group").gameObject;
            templateGroup.SetActive(false);
            foreach (Transform child in groups.transform)
            {
                if (child.gameObject != templateGroup)
                {
                    Destroy(child.gameObject);
                }
            }

            short managedClubID = Game.GetCurrentUserClubID();
            for (int g = 0; g < comp.groups.Count; g++)
            {
                CupGroup group = comp.groups[g];
                GameObject groupObj = Instantiate(templateGroup, groups.transform, false);
                groupObj.name = "Group" + Helpers.GetCupGroupLetter(g);
                groupObj.transform.Find("Name").GetComponent<Text>().text = Helpers.GetCupGroupLetter(g).ToString();

                // Rows are added only to clones, never to templateGroup, so each new group starts
                // with just its template row.
                GameObject templateRow = groupObj.transform.Find("Row").gameObject;
                templateRow.SetActive(false);
                for (int pos = 0; pos < group.numclubs; pos++)
                {
                    // pos is the table position and ix the club's slot. If clubix is {2, 0, 1, 3},
                    // for example, position 1 shows slot 2's club, goals and wins.
                    int ix = group.clubix[pos];
                    short clubID = group.clubid[ix];
                    // Games played: the club's group games with a result.
                    int played = 0;
                    foreach (Turn turn in comp.groupMatchdays)
                    {
                        // A fixture counts as played when possession[0] is non-zero. Every group
                        // matchday is scanned again for each row.
                        played += turn.Fixture.FindAll(f => f.possession[0] != 0 && Fixture.IsFixtureForClub(f, clubID)).Count;
                    }

                    GameObject row = Instantiate(templateRow, groupObj.transform, false);
                    row.name = "Row" + (pos + 1);
                    row.transform.Find("Pos").GetComponent<Text>().text = (pos + 1).ToString();
                    row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(clubID);
                    row.transform.Find("Played").GetComponent<Text>().text = played.ToString();
                    row.transform.Find("GoalDiff").GetComponent<Text>().text = (group.goalsfor[ix] - group.goalsagainst[ix]).ToString();
                    // A win is worth 3 points and a draw 1, so 4 wins and 2 draws make 14.
                    row.transform.Find("Points").GetComponent<Text>().text = (group.gameswon[ix] * 3 + group.gamesdrawn[ix]).ToString();
                    // Set both ways, because each row starts with whatever highlight state the
                    // template row had.
                    row.transform.Find("TeamHighlight").gameObject.SetActive(clubID == managedClubID);
                    row.SetActive(true);
                }
                groupObj.SetActive(true);
            }

            // The knockout rounds reuse CupScreen's static drawer with this competition's cup
            // turns and round count.
            CupScreen.DrawRounds(transform.Find("Rounds").gameObject, comp.cup.Turn, comp.cup.NumRounds);
        }
    }
}
