using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Works out a player's attributes (PlayerAttributes) for display, for the match engine and
    /// for training, and names them.
    /// </summary>
    public class Attributes
    {
        // Attribute ids are indexes into PlayerAttributes.attrs, as LoadTeamToSE reads them: a
        // keeper uses 0-16 (10-16 the goalkeeping ones), an outfield player 0-27.
        public static List<int> allAttributesKeeper = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
        public static List<int> allAttributesOutfield = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27 };
        // Outfield marking and tackling.
        public static List<int> defenderOnlyAttributes = new List<int> { 10, 11 };
        // Outfield finishing and long shots.
        public static List<int> attackerOnlyAttributes = new List<int> { 15, 17 };

        public static PlayerAttributes GetAttributesForDisplay(int playerID, AttrOpts opts = null)
        {
            throw new NotImplementedException();
        }

        public static PlayerAttributes GetAttributesForMatchEngine(int playerID, AttrOpts opts)
        {
            throw new NotImplementedException();
        }

        public static PlayerAttributes SetAttributesForPlayer(int playerID, AttrOpts opts)
        {
            throw new NotImplementedException();
        }

        public static string attributeIdToFullName(int attributeID, bool isKeeper)
        {
            throw new NotImplementedException();
        }

        public static Color getAttributeValueColour(int value)
        {
            throw new NotImplementedException();
        }
    }
}
