using System;

namespace cyberio
{
    /// <summary>
    /// One inbox message of the managed club (ManagedClub.messages).
    /// </summary>
    public class Message
    {
        // Message types of the career messages; their numeric ids are not in src.
        public static int SPECIAL_CAREER_CLUBLESS { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_CLUBFOUND { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_TVMONEYCHANGE { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_PLAYERSONLOAN { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_INJECTIONSEASON { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_SEASONTICKETSALES { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_BOARDEXPECTATIONS { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_CUPROUND { get { throw new NotImplementedException(); } }
        public static int SPECIAL_CAREER_CUPROUNDWITHNAME { get { throw new NotImplementedException(); } }

        public int Type;
        // The parameters given to Messages.Add, in order.
        public object[] Params;
        public string Text;
        public DateTime Date;
    }
}
