using System;

namespace cyberio
{
    /// <summary>
    /// Named message types for Messages.Add. The numeric ids are not in src (the other callers pass
    /// bare numbers such as 202 or 707), so each name throws until its id is known.
    /// </summary>
    public class MessageType
    {
        public static int CLUB_SACKED { get { throw new NotImplementedException(); } }
        public static int CLUB_SACKED_CONTENT { get { throw new NotImplementedException(); } }
        public static int FirstTeamPlayerGiven { get { throw new NotImplementedException(); } }
        public static int MESSAGE_CLUB_WENT_BANKRUPT { get { throw new NotImplementedException(); } }
        public static int MESSAGE_TRANSFER_PLAYER_ACCEPT { get { throw new NotImplementedException(); } }
        public static int MESSAGE_TRANSFER_REQUEST_DRAW_TAB { get { throw new NotImplementedException(); } }
        public static int MESSAGE_TRANSFER_WINDOW_CLOSING { get { throw new NotImplementedException(); } }
        public static int MESSAGE_TRANSFER_WINDOW_OPENING { get { throw new NotImplementedException(); } }
        public static int MESSAGE_TRANSFERWINDOW_OPEN_CLOSED { get { throw new NotImplementedException(); } }
        public static int publish_team_of_the_season { get { throw new NotImplementedException(); } }
        public static int show_player_of_the_month { get { throw new NotImplementedException(); } }
        public static int show_team_of_the_month { get { throw new NotImplementedException(); } }
    }
}
