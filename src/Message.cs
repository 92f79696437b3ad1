using System;

namespace cyberio
{
    /// <summary>
    /// One inbox message of the managed club (ManagedClub.messages).
    /// </summary>
    public class Message
    {
        // Message types of the career messages, below the lowest number the callers use (11).
        public const int SPECIAL_CAREER_CLUBLESS = 1;
        public const int SPECIAL_CAREER_CLUBFOUND = 2;
        public const int SPECIAL_CAREER_TVMONEYCHANGE = 3;
        public const int SPECIAL_CAREER_PLAYERSONLOAN = 4;
        public const int SPECIAL_CAREER_INJECTIONSEASON = 5;
        public const int SPECIAL_CAREER_SEASONTICKETSALES = 6;
        public const int SPECIAL_CAREER_BOARDEXPECTATIONS = 7;
        public const int SPECIAL_CAREER_CUPROUND = 8;
        public const int SPECIAL_CAREER_CUPROUNDWITHNAME = 9;

        public int Type;
        // The parameters given to Messages.Add, in order.
        public object[] Params;
        public string Text;
        public DateTime Date;
    }
}
