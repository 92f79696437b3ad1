/*
 * Describes a trophy and who won it, and records wins by the player's own club. AddToTrophyWinList
 * first makes sure Game.instance.g_trophies has been filled. It then updates the entry for the
 * trophy key, but only when the winning club is the one the current user manages.
 */
using UnityEngine;
using System.Collections.Generic;


namespace cyberio
{
    public class Trophy
    {
        public string trophyName;
        public string trophyID;
        public int position;
        public Sprite trophyImage;

        public List<int> clubIDs;
        public List<int> years;
        public int playerWonCount;

        public Trophy()
        {
            clubIDs = new List<int>();
            years = new List<int>();
            trophyName = string.Empty;
        }

        public Trophy(List<int> clubIDs, List<int> years, string name, string id)
        {
            // The lists are stored as given and not copied, so the caller and the trophy share
            // them.
            this.clubIDs = clubIDs;
            this.years = years;
            trophyName = name;
            trophyID = id;
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public static void AddToTrophyWinList(int clubID, int year, string trophyKey, int compId)
        {
            int cupReplacementCount = 0;
            int clubsCount = 0;

            // An unknown key triggers Game.instance.AddTrophies; if the key is still missing
            // afterwards, the loop below finds nothing and no win is recorded.
            if (!Game.instance.g_trophies.ContainsKey(trophyKey))
            {
                Game.instance.AddTrophies();
            }

            if (clubID == Game.instance.ManagedClub[Game.instance.g_currUser].ClubID)            
            {
                foreach (KeyValuePair<string, Trophy> item in Game.instance.g_trophies)
                {
                    if (item.Key == trophyKey)
                    {
                        Game.instance.g_trophies[trophyKey].playerWonCount++;// Number of times won
                        // Club and year both go in at index 0, so the two lists stay newest first
                        // and in step with each other.
                        Game.instance.g_trophies[trophyKey].clubIDs.Insert(0, clubID);//List of club won
                        Game.instance.g_trophies[trophyKey].years.Insert(0, year);//List of years when player won the trophy

                        
                        break;
                    }
                }

            }
        }
    }
}
