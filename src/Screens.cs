namespace cyberio
{
    public enum Screens
    {
        START_SCREEN = Constants.Screen.StartScreen,
        MAIN_MENU = START_SCREEN,
        // The ClubPickerScreen object: it holds ClubPickerPanel, LoadingPanel and BackBtn.
        CLUB_PICKER = Constants.Screen.ClubPickerAndStadiumScreen,
        PRESEASON = CLUB_PICKER,
        OVERVIEW = 4,
        // The inbox is a panel of the overview screen (InboxTab / OverviewInbox).
        INBOX = OVERVIEW,
        TRAINING = 13,
        SCOUTING = 20,
        FACILITIES = 45,
        // The country picker. NewGameCoroutine creates only LOADING and CLUB_PICKER before
        // DrawCountryList shows it, so it is the LOADING screen; its number is not seen in src.
        SELECT_A_COUNTRY,
        LOADING = SELECT_A_COUNTRY
    }
}
