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
            return LoadOnce(countryFlags, countryCode, "Flags/");
        }

        public static Sprite GetContinentImage(int continentId)
        {
            return LoadOnce(continentImages, continentId, "Continents/");
        }

        // The sprite folder/key from Resources, loaded the first time it is asked for.
        static Sprite LoadOnce<TKey>(Dictionary<TKey, Sprite> loaded, TKey key, string folder)
        {
            Sprite sprite;
            if (!loaded.TryGetValue(key, out sprite))
            {
                sprite = Resources.Load<Sprite>(folder + key);
                loaded.Add(key, sprite);
            }
            return sprite;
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
