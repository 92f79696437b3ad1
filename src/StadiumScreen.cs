/*
 * Drives the stadium UI: it draws the managed stadium screen, shows a read-only stadium view for
 * another club, and flips each screen between its Stadiumbuilder and TreeContainer children, all
 * found by name under the game canvas. The static UnmanagedClubID is shared state:
 * drawStadiumScreen sets it back to -1, and drawStadiumScreenUnmanaged stores the given club
 * before it sets up that view. Every draw or switch ends in SetToggleButtonText, which keeps the
 * toggle button's label and icon in step with the visible child. TacticsMatchScreen holds the
 * fields for in-match tactics: lineups, set-piece taker indices, style bytes, substitution lists,
 * drag state and rating caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class StadiumScreen : FacilitiesTechTree
    {
        #region Static Variables

        /// <summary>
        /// Holds -1 while the managed screen is drawn and a club ID while the unmanaged view is
        /// shown.
        /// </summary>
        public static short UnmanagedClubID = -1;

        #endregion Static Variables

        #region Local Variables

        /// <summary>
        /// Lets drawStadiumScreen build the tech tree only once for each instance; later calls
        /// reuse it.
        /// </summary>
        private bool techTreeDrawn;

        #endregion Local Variables

        public void drawStadiumScreen()
        {
            UnmanagedClubID = -1;
            Game game = Game.instance;

            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject stadiumScreen = gameCanvas.transform.Find("stadiumScreen").gameObject;

            GameObject treeContainer = stadiumScreen.transform.Find("TreeContainer").gameObject;
            GameObject trainingOptions = treeContainer.transform.Find("TrainingOptions").gameObject;

            // The tree is built on the first call only, and the flag is set straight after so that
            // repeat draws don't build it again.
            if (!techTreeDrawn)
            {
                DrawTechTree(stadiumScreen, treeContainer, 0);
                techTreeDrawn = true;
            }

            // stadium button
            stadiumScreen.transform.Find("ToggleButton").GetComponent<Button>().onClick.RemoveAllListeners();
            // The old listeners were removed just above. Without that, each redraw would add one
            // more handler, and with two handlers a single click would toggle twice and leave the
            // view as it was.
            stadiumScreen.transform.Find("ToggleButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                SwitchScreens();
            });

            stadiumScreen.transform.Find("Stadiumbuilder").GetComponent<StadiumBuilder>().SetupStadiumInfo();

            stadiumScreen.transform.Find("Stadiumbuilder/EditPanel/EditButton/EditButtonText").GetComponent<Text>().text = Translation.GetText("edit");

            SetToggleButtonText(stadiumScreen, treeContainer);

            // reset image to chinese points
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                // This uses this component's own transform, not stadiumScreen, and it runs only
                // when the app identifier contains the given text.
                transform.Find("ToggleButton/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
            }
        }

        public void drawStadiumScreenUnmanaged(short clubID)
        {
            // The club ID is stored before any setup runs. A later drawStadiumScreen call sets it
            // back to -1.
            UnmanagedClubID = clubID;
            // Forces the builder to show and the tree to hide on the unmanaged screen, then
            // updates its toggle label.
            SwitchScreens(2, true);

            GameObject gameCanvas = UI.GetInstance().gameCanvas;
            GameObject unmanagedStadiumScreen = gameCanvas.transform.Find("unmanagedStadiumScreen").gameObject;
            // The toggle button and edit panel are hidden, so this view can't switch to the tree
            // or edit the stadium.
            unmanagedStadiumScreen.transform.Find("ToggleButton").gameObject.SetActive(false);
            unmanagedStadiumScreen.transform.Find("Stadiumbuilder/EditPanel").gameObject.SetActive(false);

            unmanagedStadiumScreen.transform.Find("Stadiumbuilder").GetComponent<StadiumBuilder>().SetupStadiumInfo();
            // Setup runs first, then a redraw of the pitch model is requested.
            unmanagedStadiumScreen.transform.Find("Stadiumbuilder/PitchModelHolder").GetComponent<StadiumBuilderModel>().RequestStadiumRedraw();
        }

        /// <summary>
        /// With forceScreen 0 the two children each flip their active state. A value of 1 shows
        /// only the tree and 2 shows only the builder. Any other nonzero value, for example 3,
        /// makes both comparisons false and hides both.
        /// </summary>
        public void SwitchScreens(int forceScreen = 0, bool unmanaged = false)
        {
            GameObject gameCanvas = UI.GetInstance().gameCanvas;

            string objName = "stadiumScreen";
            if (unmanaged)
            {
                objName = "unmanagedStadiumScreen";
            }

            GameObject stadiumScreen = gameCanvas.transform.Find(objName).gameObject;
            GameObject objectToSwitch1 = stadiumScreen.transform.Find("Stadiumbuilder").gameObject;
            GameObject objectToSwitch2 = stadiumScreen.transform.Find("TreeContainer").gameObject;

            if (forceScreen != 0)
            {
                objectToSwitch1.SetActive(forceScreen == 2);
                objectToSwitch2.SetActive(forceScreen == 1);
            }
            else
            {
                objectToSwitch1.SetActive(!objectToSwitch1.activeSelf);
                objectToSwitch2.SetActive(!objectToSwitch2.activeSelf);
            }

            SetToggleButtonText(stadiumScreen, objectToSwitch2);
        }

        /// <summary>
        /// Sets the icon and label from the current active states, so it must run after any
        /// SetActive change.
        /// </summary>
        public static void SetToggleButtonText(GameObject stadiumScreen, GameObject treeContainer)
        {
            GameObject stadiumBuilder = stadiumScreen.transform.Find("Stadiumbuilder").gameObject;
            stadiumScreen.transform.Find("TreeContainer/Panel/Text").GetComponent<Text>().text = Translation.GetText("stadium");
            // The icon is shown only while the builder is visible.
            stadiumScreen.transform.Find("ToggleButton/Image").gameObject.SetActive(stadiumBuilder.activeSelf);

            // While the tree is visible the label uses the stadium-builder key; otherwise it uses
            // assign-points.
            stadiumScreen.transform.Find("ToggleButton/Text").GetComponent<Text>().text = treeContainer.activeSelf ? Translation.GetText("stadium-builder") : Translation.GetText("assign-points");
        }
    }

/// <summary>
/// Only fields appear here: lineups, set-piece and captain indices, style bytes, substitution
/// lists, drag state and morale sprites.
/// </summary>
public class TacticsMatchScreen : MonoBehaviour
    {

        #region UI Objects
        /// <summary>
        /// The five morale sprites run from veryLowMorale to veryGoodMorale.
        /// </summary>
        public Sprite veryLowMorale;

        public Sprite lowMorale;

        public Sprite averageMorale;

        public Sprite goodMorale;

        public Sprite veryGoodMorale;

        private Image RatingStarImage;

        public Sprite OverallRatingStar;

        public Sprite OverallRatingChinaSprite;
        #endregion

        #region Match Variables
        private int[][] currentPositions;

        private bool draggingObject;

        private RaycastHit2D[] hits2D;


        private GameObject objectToDrag;

        private GameObject objectToReset;

        private bool overallStats;

        private float pressTime;
        private GameObject tacticsScreen;

        private GameObject teamInstructions;

        public int[] lineup;

        private byte capIndex;
        private byte penaltyIndex;
        private byte freeKickIndex;
        private byte cornerTakerIndex;
        private byte playMakerIndex;
        private byte currTacklingStyle;
        private byte currPassingStyle;
        private byte currTempoStyle;
        private byte currMentalityStyle;
        private byte currAttStyle;
        private byte currPressingStyle;

        private Toast toast;
        #endregion

        #region Instructions Variables

        private bool plyInstShown;

        public cTactics tacticsMatch;

        public cPlayerStats[] matchPlayerStats;

        public bool usedAllSubs;

        public bool cancelChanges;

        public bool confirmChanges;
        #endregion

        #region Sub screen variables

        private int numSubsUsed;

        public bool hasSwapped;
        #endregion

        #region Local Variables
        /// <summary>
        /// Starts true, so the first draw can be told apart from later ones.
        /// </summary>
        private bool firstDraw = true;

        private static byte numCols = 7;

        private static byte numRows = 9;

        private static byte formationCount = 27;

        private Color noInstrColour = new Color(255, 255, 255, 0.25f);

        private Color instrColour = Color.yellow;

        private List<Color> currentPositionColours = new List<Color>();

        private Vector3 currentMousePos = new Vector3();

        private Vector3 originalObjectPos = new Vector3();

        private bool canDrag = true;

        private Vector2 originalPressLocation = new Vector2();

        private int teamRating = 100;

        private List<byte> playerRatings = new List<byte>();

        private List<byte> playersMorale = new List<byte>();

        private List<byte> playersFitness = new List<byte>();

        public cInstructions originalInst = new cInstructions();

        public List<int> injuredPlayers = new List<int>();

        public List<int> yellowCardPlayers = new List<int>();

        public List<int> sentOffPlayers = new List<int>();

        public List<int> subLineup = new List<int>();

        /// <summary>
        /// Fixed at 18 entries.
        /// </summary>
        public int[] currentLineup = new int[18];

        /// <summary>
        /// Substitution bookkeeping kept as lists of ints, separate from the fixed currentLineup
        /// array.
        /// </summary>
        public List<int> subsPending = new List<int>();

        public List<int> subbedOff = new List<int>();
        #endregion

        #region Stat Variables

        private List<int> playersAvailble = new List<int>();

        /// <summary>
        /// The size is read from Game.isInternational when the instance is created: 24 if it is
        /// true, 19 if not. A later change to that flag does not resize the array.
        /// </summary>
        private int[] newLineupForStats = new int[Game.isInternational ? 24 : 19];

        private int[] newLineupForStatsTemp = new int[Game.isInternational ? 24 : 19];
        #endregion

    }
}
