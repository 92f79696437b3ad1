namespace cyberio
{
    /// <summary>
    /// Named message types for Messages.Add. The other callers pass bare numbers (11, 17, 21, 22,
    /// 105, 106, 198-245, 293-299, 707), so the named types take numbers none of those use.
    /// </summary>
    public class MessageType
    {
        public const int CLUB_SACKED = 12;
        public const int CLUB_SACKED_CONTENT = 13;
        public const int publish_team_of_the_season = 107;
        public const int show_team_of_the_month = 108;
        public const int show_player_of_the_month = 109;
        public const int MESSAGE_TRANSFER_PLAYER_ACCEPT = 246;
        public const int MESSAGE_TRANSFER_REQUEST_DRAW_TAB = 247;
        public const int MESSAGE_TRANSFER_WINDOW_CLOSING = 248;
        public const int MESSAGE_TRANSFER_WINDOW_OPENING = 249;
        public const int MESSAGE_TRANSFERWINDOW_OPEN_CLOSED = 250;
        public const int FirstTeamPlayerGiven = 251;
        public const int MESSAGE_CLUB_WENT_BANKRUPT = 252;
        // The number Game.PostFixture clears after the managed club's match.
        public const int MATCH_PREVIEW = 1009;
    }
}
