using System;
using System.Collections.Generic;

namespace cyberio
{
    public class CupData
    {
        public string Name;
        public string LogoFilename;
        public List<int> stadiumID;

        /// <summary>
        /// Takes the name-pack record of the cup (section 3 of the name pack): [0] cup data id
        /// (Constants.CUP_DATA_ID_MAP), [1] name, [2] special characters, [3] logo file, [4] base-URL
        /// type (1: the logo file is prefixed with the pack's cup image URL).
        /// </summary>
        public void LoadNamePack(string[] fields)
        {
            Name = fields[1].Replace('ş', 's').Replace("&#39;", "'");
            LogoFilename = fields[3];

            if (fields.Length > 4 && fields[4] == "1")
            {
                LogoFilename = Game.instance.NamePackCupImageURL + fields[3];
            }
        }
    }
}
