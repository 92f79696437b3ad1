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
        // Attribute id lists; their contents are not in src.
        public static List<int> allAttributesKeeper { get { throw new NotImplementedException(); } }
        public static List<int> allAttributesOutfield { get { throw new NotImplementedException(); } }
        public static List<int> defenderOnlyAttributes { get { throw new NotImplementedException(); } }
        public static List<int> attackerOnlyAttributes { get { throw new NotImplementedException(); } }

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
