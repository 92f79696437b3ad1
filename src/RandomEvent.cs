using System;

namespace cyberio
{
    public class RandomEvent
    {
        public enum QuestionType
        {
            LowBalance,
            Discipline,
            Cup,
            NewSigning
        }

        /// <summary>
        /// Reset by UI.ContinueButtonClick before each Continue.
        /// </summary>
        public static bool MEDIA_QUESTION_SENT_TODAY;

        /// <summary>
        /// The Cup question passes the fixture, the association, the round, the club and the
        /// opponent; NewSigning passes no fixture, then the player, the selling club, the buying
        /// club and the fee.
        /// </summary>
        public static void SendMediaQuestion(QuestionType type, Fixture fixture = null, params object[] parameters)
        {
            throw new NotImplementedException();
        }

        public static void ClearOldMessages()
        {
            throw new NotImplementedException();
        }
    }
}
