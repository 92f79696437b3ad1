using System;
using UnityEngine;

namespace cyberio
{
    public class ImageController
    {
        public static Sprite MissingClubImage;
        public static Sprite MissingPlayerImage;

        public static Sprite GetCountryFlag(string countryCode)
        {
            throw new NotImplementedException();
        }

        public static Sprite GetContinentImage(int continentId)
        {
            throw new NotImplementedException();
        }

        public static void LoadTrophyImages()
        {
            throw new NotImplementedException();
        }

        public static void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
