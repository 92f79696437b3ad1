/*
 * Fills the club finances screen from the current user's balance sheets and lets the player split
 * one combined budget between wages and transfers with a slider. drawFinanceScreen is the entry
 * point: initScreen looks up the screen object and the balance-sheet list, and the draw methods
 * then read that state to write summary, income and outgoing figures into named child Text
 * objects. The getIncome and getOutgoings helpers, and their Breakdown variants, each return the
 * latest sheet as Weekly and the sum of every sheet as Season. ChangeBudgets clamps the slider and
 * writes both budgets and the split back to the managed club.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The tab dictionaries are filled in Start, while financesScreen and balanceSheets are set by
    /// initScreen, so drawFinanceScreen must run before Start.
    /// </summary>
    public class FinanceScreen : MonoBehaviour
    {
        private enum FinanceTabs
        {
            Summary,
            Income,
            Outgoings
        }

        private Dropdown dropdown;
        private Button btnOverview,
                       btnIncome,
                       btnOutgoings,
                       btnTransferBudget,
                       btnWageBudget,
                       currentButton,
                       prevButton;
        private Text currentText,
                      prevText;
        private int lastBtnPressed;

        private GameObject gameCanvas,
                           financesScreen,
                           NavBar;
        private List<BalanceSheet> balanceSheets;

        /// <summary>
        /// Nav-bar button per tab, keyed so that SwitchTab can select or unselect each one in step
        /// with its content panel.
        /// </summary>
        private Dictionary<FinanceTabs, GameObject> tabButtons;
        /// <summary>
        /// Content panel per tab; SwitchTab activates exactly one and deactivates the others that
        /// have an entry here.
        /// </summary>
        private Dictionary<FinanceTabs, GameObject> tabContent;
        private FinanceTabs currentTab;

        /// <summary>
        /// Row counts used both to size the season breakdown lists and to look up children "Row0"
        /// to "Row8"; each must match the nine values the breakdown methods add and the rows in the
        /// scene.
        /// </summary>
        private const int numIncomeRows = 9,
                          numOutgoingRows = 9;

        /// <summary>
        /// Weekly means the last sheet in the list, Season means the sum over every sheet in the
        /// list.
        /// </summary>
        private enum BalanceType
        {
            Weekly,
            Season
        };

        private static UnityAction bgw;

        public void drawFinanceScreen()
        {
            // Must come first: it sets financesScreen and balanceSheets, which every draw call
            // below reads.
            initScreen();
            DrawFinancePanel();
            DrawIncomePanel();
            DrawOutgoingPanel();
            // Runs after the values are written, over the whole screen object.
            Translation.TranslateFinancesScreen(financesScreen);
        }

        public void initScreen()
        {
            gameCanvas = UI.GetInstance().gameCanvas;
            financesScreen = gameCanvas.transform.Find("ClubFinancesScreen").gameObject;
            ManagedClub club = Game.GetCurrentUserClub(Game.instance.g_currUser);
            // Every getter indexes the last element of this list, so it must hold at least one
            // sheet; an empty list gives index -1 and throws.
            balanceSheets = club.BalanceSheet;
            var buyNowButton = financesScreen.transform.Find("FinancePanel/SummaryPanel/BuyNowButton").GetComponent<Button>();
            // Clears earlier listeners so that repeated calls to initScreen don't stack several
            // shop-screen handlers on the button.
            buyNowButton.onClick.RemoveAllListeners();
            buyNowButton.onClick.AddListener(() => UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Cash));
            // Only the field is reset here; which panel is active is changed by SwitchTab alone.
            currentTab = FinanceTabs.Summary;
        }

        // Once, when the screen first shows: drawFinanceScreen has found the screen by then.
        void Start()
        {
            InitTabObjects();
        }

        void InitTabObjects()
        {
            // Tab buttons live under "ButtonContainer", and the content panels are direct children
            // of the finances screen.
            NavBar = financesScreen.transform.Find("ButtonContainer").gameObject;
            tabButtons = new Dictionary<FinanceTabs, GameObject>();
            tabButtons[FinanceTabs.Summary] = NavBar.transform.Find("FinanceButton").gameObject;
            tabButtons[FinanceTabs.Income] = NavBar.transform.Find("IncomeButton").gameObject;
            tabButtons[FinanceTabs.Outgoings] = NavBar.transform.Find("OutgoingsButton").gameObject;

            tabContent = new Dictionary<FinanceTabs, GameObject>();
            tabContent[FinanceTabs.Summary] = financesScreen.transform.Find("FinancePanel").gameObject;
            tabContent[FinanceTabs.Income] = financesScreen.transform.Find("IncomePanel").gameObject;
            tabContent[FinanceTabs.Outgoings] = financesScreen.transform.Find("OutgoingPanel").gameObject;

            // Each lambda captures its own enum constant, so a click always passes that tab to
            // SwitchTab.
            tabButtons[FinanceTabs.Summary].GetComponent<Button>().onClick.AddListener(() => SwitchTab(FinanceTabs.Summary));
            tabButtons[FinanceTabs.Income].GetComponent<Button>().onClick.AddListener(() => SwitchTab(FinanceTabs.Income));
            tabButtons[FinanceTabs.Outgoings].GetComponent<Button>().onClick.AddListener(() => SwitchTab(FinanceTabs.Outgoings));
        }

        /// <summary>
        /// Totals income and outgoings over a span picked by the dropdown: 0 is the latest sheet, 1
        /// roughly the last month and 2 roughly the last year, walking sheets backwards from the
        /// newest; only elements 0 and 1 of the four-element result are set.
        /// </summary>
        public double[] getValues()
        {
            double[] balanceVal = new double[4];
            double income = 0;
            double outgoings = 0;

            // Index of the newest sheet; the loops below step backwards from it.
            int currentSheetIndex = Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet.Count() - 1;

            if (dropdown.value == 0)
            {
                BalanceSheet currentBalance = Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[currentSheetIndex];
                income = currentBalance.Merchandise + currentBalance.GateReceipts + currentBalance.SeasonTicketReceipts + currentBalance.Sponsor + currentBalance.TVRevenue + currentBalance.OtherIncome;
                outgoings = currentBalance.GroundMaintenance + currentBalance.PlayerWages + currentBalance.OtherOutgoings;
            }
            else if (dropdown.value == 1)
            {
                // Walks back one day at a time over one month and takes one sheet for each
                // Saturday that isn't in the cutoff's month.
                DateTime cutoff = Game.instance.CurrentDate.AddMonths(-1);
                int sheetCounter = 0;
                for (DateTime i = Game.instance.CurrentDate; i >= cutoff; i = i.AddDays(-1))
                {
                    // The currentSheetIndex >= sheetCounter test stops the walk from indexing
                    // below 0 when there are fewer sheets than Saturdays.
                    if (i.Month != cutoff.Month && i.DayOfWeek == DayOfWeek.Saturday && currentSheetIndex >= sheetCounter)
                    {
                        BalanceSheet currentBalance = Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[currentSheetIndex - sheetCounter];
                        income += currentBalance.Merchandise + currentBalance.GateReceipts + currentBalance.SeasonTicketReceipts + currentBalance.Sponsor + currentBalance.TVRevenue + currentBalance.OtherIncome;
                        outgoings += currentBalance.GroundMaintenance + currentBalance.PlayerWages + currentBalance.OtherOutgoings;
                        sheetCounter++;
                    }
                }
            }
            else if (dropdown.value == 2)
            {
                DateTime cutoff = Game.instance.CurrentDate.AddMonths(-12);
                int sheetCounter = 0;
                // Steps back seven days at a time over twelve months, taking one sheet per step;
                // with 3 sheets (newest index 2) it adds sheets 2, 1 and 0 and then skips the
                // rest.
                for (DateTime i = Game.instance.CurrentDate; i >= cutoff; i = i.AddDays(-7))
                {
                    if (currentSheetIndex >= sheetCounter)
                    {
                        BalanceSheet currentBalance = Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[currentSheetIndex - sheetCounter];
                        income += currentBalance.Merchandise + currentBalance.GateReceipts + currentBalance.SeasonTicketReceipts + currentBalance.Sponsor + currentBalance.TVRevenue + currentBalance.OtherIncome;
                        outgoings += currentBalance.GroundMaintenance + currentBalance.PlayerWages + currentBalance.OtherOutgoings;
                        sheetCounter++;
                    }
                }
            }
            
            

            balanceVal[0] = income;
            balanceVal[1] = outgoings;

            Helpers.NotImplemented();

            return balanceVal;
        }

        /// <summary>
        /// With forAvg true, cash injections, prize money and transfers in are left out of both
        /// values, so only recurring income is counted; DrawFinancePanel uses that form for its
        /// per-week averages.
        /// </summary>
        Dictionary<BalanceType, double> getIncome(bool forAvg = false)
        {
            Dictionary<BalanceType, double> retVal = new Dictionary<BalanceType, double>();
            int currentSheetIndex = balanceSheets.Count() - 1;
            BalanceSheet currentBalance = balanceSheets[currentSheetIndex];
            // Weekly value: recurring income fields of the newest sheet only.
            double incomeVal = currentBalance.Merchandise + currentBalance.GateReceipts + currentBalance.SeasonTicketReceipts + currentBalance.Sponsor + currentBalance.TVRevenue + currentBalance.OtherIncome;
            if (!forAvg)
            {
                incomeVal += currentBalance.CashInjection + currentBalance.PrizeMoney + currentBalance.TransfersIn;
            }
            double totalIncomeVal = 0;
            // Season value: the same fields summed over every sheet in the list, newest included.
            foreach (BalanceSheet balance in balanceSheets)
            {
                totalIncomeVal += balance.Merchandise + balance.GateReceipts + balance.SeasonTicketReceipts + balance.Sponsor + balance.TVRevenue + balance.OtherIncome;
                if (!forAvg)
                {
                    totalIncomeVal += balance.CashInjection + balance.PrizeMoney + balance.TransfersIn;
                }
            }
            
            retVal.Add(BalanceType.Weekly, incomeVal);
            retVal.Add(BalanceType.Season, totalIncomeVal);

            return retVal;
        }

        /// <summary>
        /// Mirrors getIncome: forAvg true leaves out TransfersOut, so only recurring costs are
        /// counted.
        /// </summary>
        Dictionary<BalanceType, double> getOutgoings(bool forAvg = false)
        {
            Dictionary<BalanceType, double> retVal = new Dictionary<BalanceType, double>();
            int currentSheetIndex = balanceSheets.Count() - 1;
            BalanceSheet currentBalance = balanceSheets[currentSheetIndex];
            double outgoingsVal = currentBalance.GroundMaintenance + currentBalance.PlayerWages + currentBalance.OtherOutgoings + currentBalance.StaffWages + currentBalance.TrainingGround + currentBalance.YouthAcademy + currentBalance.Administration + currentBalance.Overheads;
            if (!forAvg)
            {
                outgoingsVal += currentBalance.TransfersOut;
            }
            double totalOutgoingsVal = 0;
            foreach(BalanceSheet balance in balanceSheets)
            {
                totalOutgoingsVal += balance.GroundMaintenance + balance.PlayerWages + balance.OtherOutgoings + balance.StaffWages + balance.TrainingGround + balance.YouthAcademy + balance.Administration + balance.Overheads;
                if (!forAvg)
                {
                    totalOutgoingsVal += balance.TransfersOut;
                }
            }

            retVal.Add(BalanceType.Weekly, outgoingsVal);
            retVal.Add(BalanceType.Season, totalOutgoingsVal);

            return retVal;
        }

        /// <summary>
        /// Weekly list holds the newest sheet's nine income fields; the Season list holds the same
        /// fields summed over all sheets, in the same order, so index i is row "Row"+i in the
        /// income panel.
        /// </summary>
        Dictionary<BalanceType, List<double>> getIncomeBreakdown()
        {
            Dictionary<BalanceType, List<double>> retVal = new Dictionary<BalanceType, List<double>>();
            List<double> weekVal = new List<double>();

            int currentSheetIndex = balanceSheets.Count() - 1;
            BalanceSheet currentBalance = balanceSheets[currentSheetIndex];
            // order: season tickets, gate receipts, tv, sponsor, merch, transfers in, cash injection, prize money, other
            weekVal.Add(currentBalance.SeasonTicketReceipts);
            weekVal.Add(currentBalance.GateReceipts);
            weekVal.Add(currentBalance.TVRevenue);
            weekVal.Add(currentBalance.Sponsor);
            weekVal.Add(currentBalance.Merchandise);
            weekVal.Add(currentBalance.TransfersIn);
            weekVal.Add(currentBalance.CashInjection);
            weekVal.Add(currentBalance.PrizeMoney);
            weekVal.Add(currentBalance.OtherIncome);

            retVal.Add(BalanceType.Weekly, weekVal);

            List<double> totalVal = new List<double>();
            // Pre-sizes the list with zeros so the indexed += below can accumulate; the count must
            // stay at the nine indices used in the loop.
            for (int i=0; i<numIncomeRows; i++)
            {
                totalVal.Add(0.0);
            }

            foreach (BalanceSheet balance in balanceSheets)
            {
                totalVal[0] += balance.SeasonTicketReceipts;
                totalVal[1] += balance.GateReceipts;
                totalVal[2] += balance.TVRevenue;
                totalVal[3] += balance.Sponsor;
                totalVal[4] += balance.Merchandise;
                totalVal[5] += balance.TransfersIn;
                totalVal[6] += balance.CashInjection;
                totalVal[7] += balance.PrizeMoney;
                totalVal[8] += balance.OtherIncome;
            }

            retVal.Add(BalanceType.Season, totalVal);

            return retVal;
        }

        /// <summary>
        /// Same layout as getIncomeBreakdown, for the nine outgoing fields in the order given
        /// below.
        /// </summary>
        Dictionary<BalanceType, List<double>> getOutgoingBreakdown()
        {
            Dictionary<BalanceType, List<double>> retVal = new Dictionary<BalanceType, List<double>>();
            List<double> weekVal = new List<double>();
            int currentSheetIndex = balanceSheets.Count() - 1;
            BalanceSheet currentBalance = balanceSheets[currentSheetIndex];
            // order: players, staff, ground, training, youth, transfers, administration, overheads, other
            weekVal.Add(currentBalance.PlayerWages);
            weekVal.Add(currentBalance.StaffWages);
            weekVal.Add(currentBalance.GroundMaintenance);
            weekVal.Add(currentBalance.TrainingGround);
            weekVal.Add(currentBalance.YouthAcademy);
            weekVal.Add(currentBalance.TransfersOut);
            weekVal.Add(currentBalance.Administration);
            weekVal.Add(currentBalance.Overheads);
            weekVal.Add(currentBalance.OtherOutgoings);

            retVal.Add(BalanceType.Weekly, weekVal);

            List<double> totalVal = new List<double>();
            for (int i = 0; i < numOutgoingRows; i++)
            {
                totalVal.Add(0.0);
            }

            foreach (BalanceSheet balance in balanceSheets)
            {
                totalVal[0] += balance.PlayerWages;
                totalVal[1] += balance.StaffWages;
                totalVal[2] += balance.GroundMaintenance;
                totalVal[3] += balance.TrainingGround;
                totalVal[4] += balance.YouthAcademy;
                totalVal[5] += balance.TransfersOut;
                totalVal[6] += balance.Administration;
                totalVal[7] += balance.Overheads;
                totalVal[8] += balance.OtherOutgoings;
            }

            retVal.Add(BalanceType.Season, totalVal);

            return retVal;
        }

        /// <summary>
        /// Writes one panel's nine rows plus its totals; any tab other than Income is drawn as
        /// Outgoings.
        /// </summary>
        void DrawIncomeOutgoingSummary(FinanceTabs tab)
        {
            Dictionary<BalanceType, List<double>> breakdown;
            Dictionary<BalanceType, double> total;
            int numRows;
            GameObject valPanel;
            if (tab == FinanceTabs.Income)
            {
                breakdown = getIncomeBreakdown();
                // Totals come from getIncome with one-off items included, so the Total row equals
                // the sum of all nine breakdown rows.
                total = getIncome();
                numRows = numIncomeRows;
                // The row values go under FinancePanel/Income, not into the IncomePanel tab
                // content.
                valPanel = financesScreen.transform.Find("FinancePanel/Income").gameObject;
            }
            else
            {
                breakdown = getOutgoingBreakdown();
                total = getOutgoings();
                numRows = numOutgoingRows;
                valPanel = financesScreen.transform.Find("FinancePanel/Outgoings").gameObject;
            }

            for (int i=0; i<numRows; i++)
            {
                // Rows are found by name, "Row0" to "Row8", so the scene must have a child for
                // each index below numRows.
                GameObject rowPanel = valPanel.transform.Find("Row"+i).gameObject;
                rowPanel.transform.Find("Week").GetComponent<Text>().text = Helpers.GetValueText(breakdown[BalanceType.Weekly][i], true);
                rowPanel.transform.Find("Season").GetComponent<Text>().text = Helpers.GetValueText(breakdown[BalanceType.Season][i], true);
            }

            valPanel.transform.Find("Total/Season").GetComponent<Text>().text = Helpers.GetValueText(total[BalanceType.Season], true);
            valPanel.transform.Find("Total/Week").GetComponent<Text>().text = Helpers.GetValueText(total[BalanceType.Weekly], true);
        }

        public void setGraphValues(int time, int type)
        {
        }

        private void drawGraph(FinanceTabs tab)
        {
        }
        

        /// <summary>
        /// Draws the summary: starting and current balance, average weekly income and outgoings,
        /// wage bill, budgets, the budget-split slider and the last sheet's net balance.
        /// </summary>
        public void DrawFinancePanel()
        {
            Dictionary<BalanceType, double> incomeTot = getIncome();
            Dictionary<BalanceType, double> outgoingTot = getOutgoings();
            Dictionary<BalanceType, double> incomeAvg = getIncome(true);
            Dictionary<BalanceType, double> outgoingAvg = getOutgoings(true);

            // Average per sheet of recurring items only: with 4 sheets and 400,000 recurring
            // income in total, 100,000 is shown.
            double avgIncProportion = incomeAvg[BalanceType.Season] / balanceSheets.Count;
            double avgOutProportion = outgoingAvg[BalanceType.Season] / balanceSheets.Count;

            GameObject summaryPanel = financesScreen.transform.Find("FinancePanel/SummaryPanel").gameObject;
            summaryPanel.transform.Find("StartingBalance/Value").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].StartBalance, true);
            summaryPanel.transform.Find("Income/WeekValue").GetComponent<Text>().text = Helpers.GetValueText(avgIncProportion, true);
            summaryPanel.transform.Find("Outgoings/WeekValue").GetComponent<Text>().text = Helpers.GetValueText(avgOutProportion, true);

            // Net of the newest sheet including one-off items; its sign picks the text colour
            // further down.
            double weeklyBalance = incomeTot[BalanceType.Weekly] - outgoingTot[BalanceType.Weekly];

            summaryPanel.transform.Find("Balance/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].Balance, true);

            summaryPanel.transform.Find("WageBill/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Club.GetWages(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID), true);
            summaryPanel.transform.Find("WageBill/CurrentTitle").GetComponent<Text>().text = Translation.GetText("wage-bill");

            // The stored wage budget is divided by 52 for display, as ChangeBudgets does too.
            summaryPanel.transform.Find("WageBudget/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52, true);
            summaryPanel.transform.Find("WageBudget/CurrentTitle").GetComponent<Text>().text = Translation.GetText("wage-budget");

            summaryPanel.transform.Find("TransferBudget/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget, true);
            summaryPanel.transform.Find("TransferBudget/CurrentTitle").GetComponent<Text>().text = Translation.GetText("transfer-budget");

            Slider slider = summaryPanel.transform.Find("Slider").GetComponent<Slider>();
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            // These are read once per draw and captured by the slider handler, so each slider move
            // splits this same total again instead of compounding on budgets already changed by
            // earlier moves.
            double baseWageBudget = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget; 
            double baseTransferBudget = Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget;
            // The current wage bill is passed as minWages, setting the lowest slider value
            // ChangeBudgets allows.
            double playerWages = Club.GetWages(clubID);
            slider.minValue = 0;
            slider.maxValue = 1;
            // Removes the handler from an earlier draw, whose captured budgets would otherwise
            // also run on each change.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener(delegate { ChangeBudgets(slider, summaryPanel, baseWageBudget, baseTransferBudget, playerWages); });
            // A stored non-zero split is restored and applied at once; otherwise the slider starts
            // at the current wage share, e.g. wages 3,000,000 and transfers 1,000,000 give 0.75.
            if (Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit != 0)
            {
                slider.value = Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit;
                ChangeBudgets(slider, summaryPanel, baseWageBudget, baseTransferBudget, playerWages);
            }
            else
            {
                double totalBudget = baseWageBudget + baseTransferBudget;
                slider.value = Convert.ToSingle(baseWageBudget / totalBudget);
            }

            GameObject weeklyBalanceObj = summaryPanel.transform.Find("WeeklyBalance/WeeklyValue").gameObject;
            weeklyBalanceObj.GetComponent<Text>().text = Helpers.GetValueText(weeklyBalance, true);

            // Negative net shows red; zero or more shows green.
            if (weeklyBalance < 0)
            {
                weeklyBalanceObj.GetComponent<Text>().color = Color.red;
            }
            else
            {
                weeklyBalanceObj.GetComponent<Text>().color = Color.green;
            }
        }

        /// <summary>
        /// The slider value is the wage share of the combined budget. Both budgets and the wage
        /// bill are scaled to thousands before the ratios are formed, and transferCap of -1 means
        /// no cap.
        /// </summary>
        public static void ChangeBudgets(Slider slider, GameObject panel, double baseWages, double baseTransfers, double minWages, double transferCap = -1)
        {
            double totalBudget = (baseWages + baseTransfers)/1000;
            // The wage bill times 52, in thousands, is the least wage budget allowed, and its
            // share of the total gives the lower clamp; e.g. a total of 10,000,000 and wages of
            // 50,000 give 2,600 / 10,000 = 0.26.
            float minWageSlider = Convert.ToSingle(minWages * 52 / 1000);
            float convertedMinTransfer = minWageSlider / Convert.ToSingle(totalBudget);
            float convertedMaxTransfer = -1;
            if (transferCap != -1)
            {
                float convertedCapTransfer = Convert.ToSingle(transferCap / 1000);
                // A cap leaves at most that amount for transfers, so the wage share may be at most
                // 1 minus its share of the total; a cap of 2,000,000 on 10,000,000 gives 0.8.
                convertedMaxTransfer = 1 - (convertedCapTransfer / Convert.ToSingle(totalBudget));
            }
            double currWageBudget = baseWages, currTransferBudget = Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget;
            
            // With no cap the maximum stays -1, below any non-negative minimum, so only the lower
            // clamp applies; a cap whose maximum falls below the minimum also leaves only the
            // lower clamp.
            if (convertedMaxTransfer < convertedMinTransfer)
            {                
                if (slider.value < convertedMinTransfer)
                {
                    slider.value = convertedMinTransfer;
                }
            }
            else
            {
                if (slider.value < convertedMinTransfer)
                {
                    slider.value = convertedMinTransfer;
                }
                
                // The != -1 test keeps the upper clamp off when no cap was given.
                if (slider.value > convertedMaxTransfer && convertedMaxTransfer != -1)
                {
                    slider.value = convertedMaxTransfer;
                }
            }
            // Both lines reduce to total times share: with 10,000,000 in total and the slider at
            // 0.5, wages and transfers get 5,000,000 each, and the two always add back up to the
            // total.
            Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget = baseWages * slider.value + baseTransfers * (slider.value);
            Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget = baseTransfers * (1 - slider.value) + baseWages * (1 - slider.value);

            // While a modal panel is active the weekly wage budget uses the long value text;
            // otherwise the short form.
            if (!ModalController.Instance().modalPanelActive)
            {
                panel.transform.Find("WageBudget/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52, true);
            }
            else
            {
                panel.transform.Find("WageBudget/CurrentValue").GetComponent<Text>().text = Helpers.GetLongValueText(Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52, true);
            }
            panel.transform.Find("TransferBudget/CurrentValue").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget, true);
            // Stored so the next DrawFinancePanel restores this split; the value is read after
            // clamping, so it is the value actually applied.
            Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit = slider.value;
        }

        private void DrawIncomePanel()
        {
            DrawIncomeOutgoingSummary(FinanceTabs.Income);                              
        }

        private void DrawOutgoingPanel()
        {
            DrawIncomeOutgoingSummary(FinanceTabs.Outgoings);
        }
        
        void SwitchTab(FinanceTabs selectedTab)
        {
            // Loops over every enum value so each tab is either selected or cleared in one pass;
            // tabs with no content entry are left untouched.
            foreach (FinanceTabs tab in Enum.GetValues(typeof(FinanceTabs)))
            {
                if (selectedTab == tab)
                {
                    currentTab = tab;
                    // Button styling is handled by the TabsBlue component on the nav bar, which
                    // gets the selected tab's button object.
                    NavBar.GetComponent<TabsBlue>().SelectTab(tabButtons[tab]);
                    tabContent[tab].SetActive(true);
                }
                else
                {
                    if(tabContent.ContainsKey(tab))
                    {
                        NavBar.GetComponent<TabsBlue>().UnselectTab(tabButtons[tab]);
                        tabContent[tab].SetActive(false);
                    }
                }
            }
        }

    }
}
