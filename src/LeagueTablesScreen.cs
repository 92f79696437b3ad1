using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class LeagueTablesScreen : MonoBehaviour
    {
        /// <summary>
        /// One league logo to fetch (or take from the cache) into an Image.
        /// </summary>
        public class LeagueImageRequest
        {
            public string filename;
            public string fileURL;
            public Image image;
        }

        public void drawLeagueTablesScreen(int leagueDataID)
        {
            throw new NotImplementedException();
        }
    }
}
