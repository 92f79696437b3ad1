using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The inbox of the managed club (ManagedClub.messages).
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// Posts a message of the given type; the parameters are kept in Message.Params in the
        /// order given.
        /// </summary>
        public static void Add(int type, params object[] parameters)
        {
            Message message = new Message();
            message.Type = type;
            message.Params = parameters;
            message.Date = Game.instance.CurrentDate;
            message.Text = GetMessageText(message);
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.Add(message);
        }

        /// <summary>
        /// Run on the first of each month: the messages of the months before the last one go.
        /// </summary>
        public static void CleanupInbox()
        {
            DateTime monthStart = new DateTime(Game.instance.CurrentDate.Year, Game.instance.CurrentDate.Month, 1);
            DateTime keepFrom = monthStart.AddMonths(-1);
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.RemoveAll(m => m.Date < keepFrom);
        }

        public static void DeleteAllMessages()
        {
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.Clear();
        }

        /// <summary>
        /// Index into ManagedClub.messages, as the callers count it.
        /// </summary>
        public static void DeleteAtIndex(int index)
        {
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.RemoveAt(index);
        }

        /// <summary>
        /// Writes every message's text again, in the current language.
        /// </summary>
        public static void RefreshMessageContent()
        {
            foreach (Message message in Game.instance.ManagedClub[Game.instance.g_currUser].messages)
            {
                message.Text = GetMessageText(message);
            }
        }

        /// <summary>
        /// The text of a message: the text "msg-" and its type, with its parameters put in. The
        /// career messages name theirs ({Club Name}, {Amount} ...); the others fill {0}, {1} ...
        /// in the order given.
        /// </summary>
        static string GetMessageText(Message message)
        {
            object[] p = message.Params ?? new object[0];
            Dictionary<string, string> values = new Dictionary<string, string>();
            string key = "msg-" + message.Type;

            for (int i = 0; i < p.Length; i++)
            {
                values[i.ToString()] = FormatValue(p[i]);
            }

            switch (message.Type)
            {
                case Message.SPECIAL_CAREER_CLUBFOUND:
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Balance"] = Helpers.GetValueText(Convert.ToDouble(p[1]), true);
                    break;
                case Message.SPECIAL_CAREER_TVMONEYCHANGE:
                    values["Season"] = FormatValue(p[0]);
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[1]), true);
                    break;
                case Message.SPECIAL_CAREER_PLAYERSONLOAN:
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Players"] = FormatValue(p[1]);
                    break;
                case Message.SPECIAL_CAREER_INJECTIONSEASON:
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[0]), true);
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    break;
                case Message.SPECIAL_CAREER_SEASONTICKETSALES:
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[1]), true);
                    break;
                case Message.SPECIAL_CAREER_BOARDEXPECTATIONS:
                    // The objective from Game.CalculateBoardExpectations has a text of its own.
                    values["Objective"] = Translation.GetText("board-expectation-" + FormatValue(p[0]));
                    break;
                case Message.SPECIAL_CAREER_CUPROUND:
                case Message.SPECIAL_CAREER_CUPROUNDWITHNAME:
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Cup Name"] = GetCupName(Convert.ToInt32(p[1]), Convert.ToInt32(p[2]));
                    values["Round"] = FormatValue(p[3]);
                    if (message.Type == Message.SPECIAL_CAREER_CUPROUNDWITHNAME)
                    {
                        values["Opponent"] = Club.GetName(Convert.ToInt16(p[4]));
                        values["Rounds"] = FormatValue(p[5]);
                    }
                    break;
                case MessageType.MATCH_PREVIEW:
                    // { the opponent, the competition's name, the kick-off }
                    values["Opponent"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Competition"] = FormatValue(p[1]);
                    values["Date"] = FormatValue(p[2]);
                    break;
                case 105:
                    // Game.PostFixture: { the player, the opponent, the days out, the return date, the injury type }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Opponent"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Days"] = FormatValue(p[2]);
                    values["Date"] = FormatValue(p[3]);
                    values["Injury"] = Translation.GetText("injury-type-" + FormatValue(p[4]));
                    break;
                case 106:
                    // Game.PostFixture: { the player, the opponent, the games banned, the competition type }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Opponent"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Games"] = FormatValue(p[2]);
                    break;
                case 220:
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    break;
                case 11:
                case MessageType.CLUB_SACKED:
                case MessageType.CLUB_SACKED_CONTENT:
                    // A job offer turned down, the sacking: { the club ... }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    break;
                case 22:
                    // A credit spend on a player (PlayerProfileScreen): { what was bought, the player ... }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    key += "-" + FormatValue(p[0]);
                    break;
                case RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.LowBalance:
                    // { the club, its balance }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Balance"] = Helpers.GetValueText(Convert.ToDouble(p[1]), true);
                    break;
                case RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.Discipline:
                    // { the club, the banned player }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    break;
                case RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.Cup:
                    // { the association, the round, the club, the opponent }
                    values["Round"] = FormatValue(p[1]);
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[2]));
                    values["Opponent"] = Club.GetName(Convert.ToInt16(p[3]));
                    break;
                case RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.NewSigning:
                    // { the player, the selling club, the buying club, the fee }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Buying Club"] = Club.GetName(Convert.ToInt16(p[2]));
                    if (Convert.ToInt16(p[1]) == Club.NOCLUB)
                    {
                        // A free agent comes from no club (Club.NOCLUB), for no fee.
                        key += "-free";
                        break;
                    }
                    values["Selling Club"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Fee"] = Helpers.GetValueText(Convert.ToDouble(p[3]), true);
                    break;
                case 201:
                case 203:
                case 204:
                case 205:
                case MessageType.MESSAGE_TRANSFER_PLAYER_ACCEPT:
                    // Transfers: { the other club, the player, the amount ... }; 201 of a loan (Transfers.acceptLoanBid) has no amount
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[2]), true);
                    key += message.Type == 201 && Convert.ToInt32(p[2]) == TRANSFERTYPE.LOAN ? "-loan" : string.Empty;
                    break;
                case 202:
                    // A bid turned down (Transfers.rejectTransferBid): { the club that turned it down, the player, the amount, the reason, the bidding club (, the amount that might do) }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[2]), true);
                    values["Bidding Club"] = Club.GetName(Convert.ToInt16(p[4]));
                    if (p.Length > 5)
                    {
                        values["Asking Amount"] = Helpers.GetValueText(Convert.ToDouble(p[5]), true);
                        key += "-asking";
                    }
                    break;
                case 211:
                    // A contract offer turned down (Transfers.rejectContractOffer): { the player, the offering club, the reason, the wages wanted, the club he chose }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Wages"] = Helpers.GetValueText(Convert.ToDouble(p[3]), true);
                    values["Other Club"] = Club.GetName(Convert.ToInt16(p[4]));
                    key += "-" + FormatValue(p[2]);
                    break;
                case 214:
                    // The player turns down the move of an accepted bid: { the player, the bidding club, his club, the reason }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Bidding Club"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[2]));
                    break;
                case 222:
                    // A bid of twice the player's value or more accepted (Transfers.rejectTransferBid): { the bidding club, the selling club, the amount, the player }
                    values["Bidding Club"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[2]), true);
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[3]));
                    break;
                case 226:
                case 227:
                    // A transfer agreed for a later date, into or out of the managed club (Transfers.createPendingTransfer): { the club, the player, the other club, the date }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    values["Other Club"] = Club.GetName(Convert.ToInt16(p[2]));
                    values["Date"] = FormatValue(p[3]);
                    break;
                case 228:
                case 229:
                case 230:
                    // A signing of the managed club: { the club, the player, the selling club }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    values["Selling Club"] = Club.GetName(Convert.ToInt16(p[2]));
                    break;
                case 198:
                case 199:
                case 209:
                case 231:
                case 232:
                case MSGTYPE.RELEASEPLAYERFROMCLUB:
                case MSGTYPE.RECALLFROMLOAN:
                case MSGTYPE.CANCELCLAUSE:
                    // Transfers: { the player, the club ... }; 231's loan ends at {2}, 199's new contract at {2}
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    break;
                case MessageType.MESSAGE_TRANSFER_REQUEST_DRAW_TAB:
                case 208:
                case 212:
                case 241:
                case MessageType.FirstTeamPlayerGiven:
                case MSGTYPE.UNPICKEDRESPAWN:
                    // { the player ... }; 241's move is on {1}
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    break;
                case 223:
                case 233:
                case 240:
                case MSGTYPE.WITHDRAWPROPOSEWAGECONTRACT:
                    // Loan bids, contract offers and bids for the managed club's players: { the other club, the player ... }; 223 with reason 14 was turned down by the managed club
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[1]));
                    key += message.Type == 223 && Convert.ToInt32(p[2]) == 14 ? "-14" : string.Empty;
                    break;
                case 243:
                case MSGTYPE.CONTRACTOFFERWITHDRAWN:
                    // A bid turned down: { the player, the club that turned it down, the bidding club }; a contract offer withdrawn while pending (255): { the player, his club, the bidding club }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Bidding Club"] = Club.GetName(Convert.ToInt16(p[2]));
                    break;
                case 235:
                case 242:
                    // A bid between other clubs, and a star's move: { the player, his club, the bidding club, the amount }
                    values["Player Name"] = Player.GetName(Convert.ToInt32(p[0]));
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[1]));
                    values["Bidding Club"] = Club.GetName(Convert.ToInt16(p[2]));
                    values["Amount"] = Helpers.GetValueText(Convert.ToDouble(p[3]), true);
                    break;
                case MSGTYPE.RETIREMENTWARNING:
                case MSGTYPE.CONTRACTEXPIRYWARNING:
                    // { the club, (the season's end,) the players }
                    values["Club Name"] = Club.GetName(Convert.ToInt16(p[0]));
                    break;
                case MessageType.show_team_of_the_month:
                case MessageType.show_player_of_the_month:
                    // The month before the message, as Game.TeamOfTheMonth counts it (28 days back).
                    values["Month"] = message.Date.AddSeconds(-2419200).ToString("MMMM yyyy");
                    if (message.Type == MessageType.show_player_of_the_month)
                    {
                        // Game.BestPlayerOfTheMonth: { the best player of each league }
                        List<string> players = new List<string>();
                        foreach (BestPlayer best in ((BestPlayerDictionary)p[0]).List.Values)
                        {
                            players.Add(best.leagueName + ": " + Player.GetName(best.playerID) + " (" + Club.GetName(best.clubID) + ")");
                        }
                        values["Players"] = string.Join("\n", players);
                    }
                    break;
                case MessageType.MESSAGE_TRANSFER_WINDOW_CLOSING:
                case MessageType.MESSAGE_TRANSFER_WINDOW_OPENING:
                    // { the association, the date, the days to it }
                    values["Country"] = CountryData.GetName(Convert.ToInt32(p[0]));
                    break;
                case MessageType.MESSAGE_TRANSFERWINDOW_OPEN_CLOSED:
                    // { open, the date it closes or opens, the association }
                    key += (bool)p[0] ? "-open" : "-closed";
                    values["Date"] = FormatValue(p[1]);
                    values["Country"] = CountryData.GetName(Convert.ToInt32(p[2]));
                    break;
            }

            return Translation.TemplateReplace(Translation.GetText(key), values);
        }

        static string GetCupName(int associationID, int competitionID)
        {
            foreach (Cup cup in Game.instance.g_season.Cups)
            {
                if (cup.AssocID == associationID && cup.CompetitionID == competitionID)
                {
                    return cup.Name;
                }
            }
            return string.Empty;
        }

        static string FormatValue(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("d MMM yyyy");
            }
            if (value is ListString)
            {
                return string.Join("\n", ((ListString)value).List);
            }
            return value == null ? string.Empty : value.ToString();
        }
    }
}
