using System;
using System.Linq;

namespace cyberio
{
    public class Physio
    {
        // Message of a player back from injury: { player name }.
        public const int MESSAGE_PLAYER_FIT_AGAIN = 703;

        /// <summary>
        /// Daily physio job (hour 8 of Game.Continue): the managed club's players whose injury
        /// ended since yesterday's round are reported fit again, and the medical screen follows
        /// them; true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            InjuredPlayers injured = Game.instance.g_injuredPlayers;
            DateTime today = Game.instance.CurrentDate;
            DateTime yesterday = today.AddDays(-1);
            foreach (int playerID in Club.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
            {
                if (!injured.InjuryEnd.ContainsKey(playerID) || Player.IsInjured(playerID, today))
                {
                    continue;
                }
                ListDate ends = injured.InjuryEnd[playerID];
                for (int i = 0; i < ends.Count(); i++)
                {
                    if (ends[i] > yesterday && ends[i] <= today && injured.InjuryStart[playerID][i] < ends[i])
                    {
                        Messages.Add(MESSAGE_PLAYER_FIT_AGAIN, new object[] { Player.GetName(playerID, false) });
                        break;
                    }
                }
            }

            if (UI.GetInstance().medicalScreen != null && UI.GetInstance().medicalScreen.gameObject.activeInHierarchy)
            {
                UI.GetInstance().medicalScreen.RedrawAllUnlockedUnlockables();
            }
            return false;
        }
    }
}
