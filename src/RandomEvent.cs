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
            // At most one question a day, and only about the managed club: its balance when it
            // is in the red, one of its players banned in the last matches, its cup tie, or a
            // signing it made or lost. The message (type MEDIA_QUESTION_MESSAGE plus the question
            // type) keeps the parameters; the season's count of questions received goes up.
            if (MEDIA_QUESTION_SENT_TODAY)
            {
                return;
            }
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            if (managedClub == null || managedClub.ClubID == Club.NOCLUB)
            {
                return;
            }
            switch (type)
            {
                case QuestionType.LowBalance:
                    if (managedClub.Balance >= 0)
                    {
                        return;
                    }
                    parameters = new object[] { managedClub.ClubID, managedClub.Balance };
                    break;
                case QuestionType.Discipline:
                    int bannedPlayer = Game.instance.g_recentbans.Find(p => Player.GetClubID(p) == managedClub.ClubID);
                    if (bannedPlayer == 0)
                    {
                        return;
                    }
                    parameters = new object[] { managedClub.ClubID, bannedPlayer };
                    break;
                case QuestionType.NewSigning:
                    if (Convert.ToInt16(parameters[1]) != managedClub.ClubID && Convert.ToInt16(parameters[2]) != managedClub.ClubID)
                    {
                        return;
                    }
                    break;
            }

            Messages.Add(MEDIA_QUESTION_MESSAGE + (int)type, parameters);
            MEDIA_QUESTION_SENT_TODAY = true;

            SeasonHistory history = GetSeasonHistory(managedClub.ClubID);
            if (history != null)
            {
                history.mediaQuestionsReceived++;
            }
        }

        /// <summary>
        /// A media question of the inbox answered by the manager (its Respond button): it leaves the
        /// inbox, and the season's count of questions answered goes up against one received in it (a
        /// question sent before the season's record was made was not counted), which against those
        /// received makes the manager's media confidence (ManagerProfile.CalculateMediaConfidence).
        /// </summary>
        public static void AnswerMediaQuestion(Message message)
        {
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            managedClub.messages.Remove(message);
            SeasonHistory history = GetSeasonHistory(managedClub.ClubID);
            if (history != null && history.mediaQuestionsAnswered < history.mediaQuestionsReceived)
            {
                history.mediaQuestionsAnswered++;
            }
        }

        // The manager's record of this season at the club, as his profile keeps it.
        public static SeasonHistory GetSeasonHistory(short clubID)
        {
            ManagerProfile profile = Game.instance.ManagedProfile;
            CareerEntry career;
            SeasonHistory history;
            if (profile != null && profile.CareerHistory.TryGetValue(clubID, out career) && career.seasonHistory.TryGetValue(Game.instance.g_season.SeasonID, out history))
            {
                return history;
            }
            return null;
        }

        /// <summary>
        /// Message type of a media question of type 0 (LowBalance); the others follow in the
        /// order of QuestionType, after the numbers the callers use.
        /// </summary>
        public const int MEDIA_QUESTION_MESSAGE = 300;

        /// <summary>
        /// After the managed club's match: media questions of the days before go unanswered and
        /// leave the inbox.
        /// </summary>
        public static void ClearOldMessages()
        {
            DateTime today = Game.instance.CurrentDate.Date;
            int last = MEDIA_QUESTION_MESSAGE + (int)QuestionType.NewSigning;
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.RemoveAll(m => m.Type >= MEDIA_QUESTION_MESSAGE && m.Type <= last && m.Date < today);
        }
    }
}
