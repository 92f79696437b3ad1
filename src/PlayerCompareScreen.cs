/*
 * Shows a side-by-side comparison of two players, found by integer ID, on a panel of the game
 * canvas. DrawPlayerCompareScreen fills both player cards and then the stat rows. Each helper
 * looks the panel up again by name under UI.GetInstance().gameCanvas, so no state is kept between
 * calls. Child names differ when Game.instance.IsChinaBuild is true: the cards and bar segments
 * then use the "Player1China" and "Player2China" objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class PlayerCompareScreen : MonoBehaviour
    {
        public PlayerCompareScreen()
        {

        }

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// The player1 card takes the left slot and player1's values go to the P1 side of each stat
        /// row. Swapping the arguments mirrors the whole screen.
        /// </summary>
        public void DrawPlayerCompareScreen(int player1, int player2)
        {
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject playerCompareScreen = gameCanvas.transform.Find("playerCompareScreen").gameObject;

            FillPlayerCards(player1, player2);
            DrawStatBars(player1, player2);
        }

        private void FillPlayerCards(int player1, int player2)
        {
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject playerCompareScreen = gameCanvas.transform.Find("playerCompareScreen").gameObject;

            // Both card paths follow the same build flag, so only one pair of card objects is ever
            // filled.
            string Player1Path = Game.instance.IsChinaBuild ? "Player1China" : "Player1";
            string Player2Path = Game.instance.IsChinaBuild ? "Player2China" : "Player2";
            GameObject Player1 = playerCompareScreen.transform.Find(Player1Path).gameObject;
            GameObject Player2 = playerCompareScreen.transform.Find(Player2Path).gameObject;

            // Each card's attributes panel is set up before its details, mini attributes and image
            // are filled for the given ID.
            Player1.GetComponent<PlayerCard>().InitAttributesPanel();
            Player2.GetComponent<PlayerCard>().InitAttributesPanel();

            Player1.GetComponent<PlayerCard>().FillPlayerDetails(player1);
            Player1.GetComponent<PlayerCard>().DrawPlayerMiniAttributes(player1, false);
            Player1.GetComponent<PlayerCard>().GetPlayerImage(player1);
            
            Player2.GetComponent<PlayerCard>().FillPlayerDetails(player2);
            Player2.GetComponent<PlayerCard>().DrawPlayerMiniAttributes(player2, false);
            Player2.GetComponent<PlayerCard>().GetPlayerImage(player2);
        }

        /// <summary>
        /// Stat row i shows groupedAttrs[i] for both players. attrs2.groupedAttrs must have at
        /// least as many entries as attrs1's, and a Stat row must exist for every index.
        /// </summary>
        private void DrawStatBars(int playerID1, int playerID2)
        {
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject playerCompareScreen = gameCanvas.transform.Find("playerCompareScreen").gameObject;

            PlayerAttributes attrs1 = Attributes.GetAttributesForDisplay(playerID1);
            PlayerAttributes attrs2 = Attributes.GetAttributesForDisplay(playerID2);

            // The titles follow only the first player's keeper flag, even when the second player
            // differs.
            SetupStatTitles(attrs1.isKeeper);

            // All eight rows are switched back on first, so rows hidden by an earlier keeper
            // comparison or a -1 value come back on later calls.
            for (int i = 0; i <= 7; i++)
            {
                playerCompareScreen.transform.Find("ComparisonContent/Stat" + i).gameObject.SetActive(true);
            }

            // When either player is a keeper, rows 6 and 7 stay hidden. The keeper titles only
            // name rows up to 5.
            if (attrs1.isKeeper || attrs2.isKeeper)
            {
                playerCompareScreen.transform.Find("ComparisonContent/Stat" + 6).gameObject.SetActive(false);
                playerCompareScreen.transform.Find("ComparisonContent/Stat" + 7).gameObject.SetActive(false);
            }

            for (int i = 0; i < attrs1.groupedAttrs.Length; i++)
            {
                // A value of -1 for either player hides the row. A row without a StatBars child is
                // left active, and its bars and numbers are not touched.
                if (attrs1.groupedAttrs[i] == -1 || attrs2.groupedAttrs[i] == -1)
                {
                    playerCompareScreen.transform.Find("ComparisonContent/Stat" + i).gameObject.SetActive(false);
                }
                else if (playerCompareScreen.transform.Find("ComparisonContent/Stat" + i + "/StatBars") != null)
                {
                    updateStatsBarWidth(playerCompareScreen.transform.Find("ComparisonContent/Stat" + i + "/StatBars").gameObject, attrs1.groupedAttrs[i], attrs2.groupedAttrs[i]);

                    // The numbers are shown as plain integers, next to bars scaled from the same
                    // values.
                    playerCompareScreen.transform.Find("ComparisonContent/Stat" + i + "/P1StatVal").GetComponent<Text>().text = attrs1.groupedAttrs[i].ToString();
                    playerCompareScreen.transform.Find("ComparisonContent/Stat" + i + "/P2StatVal").GetComponent<Text>().text = attrs2.groupedAttrs[i].ToString();
                }
            }
        }

        /// <summary>
        /// Rows 0 and 1 always get the same titles. Rows 2 to 5 change with the keeper flag, and
        /// rows 6 and 7 are only named for outfield players.
        /// </summary>
        private void SetupStatTitles(bool isKeeper)
        {
            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject playerCompareScreen = gameCanvas.transform.Find("playerCompareScreen").gameObject;

            playerCompareScreen.transform.Find("ComparisonContent/Stat0/StatName").GetComponent<Text>().text = Translation.GetText("defending");
            playerCompareScreen.transform.Find("ComparisonContent/Stat1/StatName").GetComponent<Text>().text = Translation.GetText("attacking");

            if (isKeeper)
            {
                playerCompareScreen.transform.Find("ComparisonContent/Stat2/StatName").GetComponent<Text>().text = Translation.GetText("attr-shotStopping");
                playerCompareScreen.transform.Find("ComparisonContent/Stat3/StatName").GetComponent<Text>().text = Translation.GetText("attr-passing");
                playerCompareScreen.transform.Find("ComparisonContent/Stat4/StatName").GetComponent<Text>().text = Translation.GetText("attr-oneOnOnes");
                playerCompareScreen.transform.Find("ComparisonContent/Stat5/StatName").GetComponent<Text>().text = Translation.GetText("attr-aerialAbility");
            }
            else
            {
                playerCompareScreen.transform.Find("ComparisonContent/Stat2/StatName").GetComponent<Text>().text = Translation.GetText("attr-tackling");
                playerCompareScreen.transform.Find("ComparisonContent/Stat3/StatName").GetComponent<Text>().text = Translation.GetText("shooting");
                playerCompareScreen.transform.Find("ComparisonContent/Stat4/StatName").GetComponent<Text>().text = Translation.GetText("attr-passing");
                playerCompareScreen.transform.Find("ComparisonContent/Stat5/StatName").GetComponent<Text>().text = Translation.GetText("attr-dribbling");
                playerCompareScreen.transform.Find("ComparisonContent/Stat6/StatName").GetComponent<Text>().text = Translation.GetText("attr-strength");
                playerCompareScreen.transform.Find("ComparisonContent/Stat7/StatName").GetComponent<Text>().text = Translation.GetText("attr-pace");
            }
        }

        /// <summary>
        /// Maps two values to a fraction around 0.5. For example, num1=80 and num2=60 give diff=25,
        /// then 0.125, then a result of 0.375. Equal values give 0.5, and a larger num2 gives a
        /// result above 0.5.
        /// </summary>
        private float GetPercentageDiff(float num1, float num2)
        {
            float diff = ((num1 - num2) / num1) * 100;
            float newValue = (Mathf.Abs(diff / 100) * 0.5f);

            if (diff < 0)
            {
                newValue = 0.5f + newValue;
            }
            else
            {
                newValue = 0.5f - newValue;
            }

            return newValue;
        }

        /// <summary>
        /// Splits the bar's full width between the two segments in proportion to the two values.
        /// </summary>
        private void updateStatsBarWidth(GameObject statBar, float player1Val, float player2Val)
        {
            string Player1Path = Game.instance.IsChinaBuild ? "Player1China" : "Player1";
            string Player2Path = Game.instance.IsChinaBuild ? "Player2China" : "Player2";
            RectTransform Player1 = statBar.transform.Find(Player1Path).GetComponent<RectTransform>();
            RectTransform Player2 = statBar.transform.Find(Player2Path).GetComponent<RectTransform>();
            float width = statBar.GetComponent<RectTransform>().rect.width;

            // When either value is zero, both segments keep their previous widths.
            if (player1Val != 0 && player2Val != 0)
            {
                // For example, a width of 200 with values 60 and 40 gives segments of 115 and 75.
                // Each segment is reduced by 5, leaving a 10-unit gap in total.
                Player1.sizeDelta = new Vector2((width / (player1Val + player2Val) * player1Val) - 5, Player1.sizeDelta.y);
                Player2.sizeDelta = new Vector2((width / (player1Val + player2Val) * player2Val) - 5, Player2.sizeDelta.y);
            }
        }
    }
}
