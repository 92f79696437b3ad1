using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public class ImageController
    {
        // What a badge or a photo shows when its image can't be had (the start screen's continue panel
        // loads "noimagefoundclub" itself).
        public static Sprite MissingClubImage = Resources.Load<Sprite>("noimagefoundclub");
        public static Sprite MissingPlayerImage = Resources.Load<Sprite>("noimagefoundplayer");

        // Flags by country code and continent images by id, loaded from Resources once.
        static Dictionary<string, Sprite> countryFlags = new Dictionary<string, Sprite>();
        static Dictionary<int, Sprite> continentImages = new Dictionary<int, Sprite>();

        public static Sprite GetCountryFlag(string countryCode)
        {
            Sprite flag;
            if (!countryFlags.TryGetValue(countryCode, out flag))
            {
                flag = Resources.Load<Sprite>("Flags/" + countryCode);
                countryFlags.Add(countryCode, flag);
            }
            return flag;
        }

        public static Sprite GetContinentImage(int continentId)
        {
            Sprite image;
            if (!continentImages.TryGetValue(continentId, out image))
            {
                image = Resources.Load<Sprite>("Continents/" + continentId);
                continentImages.Add(continentId, image);
            }
            return image;
        }

        // Each trophy that Game.AddTrophies made gets its sprite, named by the trophy id
        // ("League - 5", "ENG - 0", "CommunityShield", "Cont - 3" ...).
        public static void LoadTrophyImages()
        {
            foreach (Trophy trophy in Game.instance.g_trophies.Values)
            {
                trophy.trophyImage = Resources.Load<Sprite>("Trophies/" + trophy.trophyID);
            }
        }

        // Forgets the loaded images (leaving the game or changing language reloads the scene).
        public static void Clear()
        {
            countryFlags.Clear();
            continentImages.Clear();
        }
    }
}
