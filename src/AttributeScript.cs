/*
 * Plain data holders for player attribute work. PlayerAttributes carries computed attribute arrays
 * and flags, AttrPlayerStruct bundles a player's details and rating inputs, and AttrOpts holds
 * option switches.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// list of attributes for player plus desc
    /// </summary>
    public class PlayerAttributes
    {
        public double[] attrs;
        public int[] attrsDisplay;
        public int[] groupedAttrs;
        public List<int[]> orderedAttrsVotes;
        public int desc;
        public bool isKeeper;
    }

    public class AttrPlayerStruct
    {
        public int playerid, pos, prefpos, desc, rating, potential, age, numvotes;
        public bool usevotes;
        public DateTime dob;
        public string attrsstr;
        public double[] allattributes;
        public List<int[]> orderAttrVotes;
    }


    public class AttrOpts
    {
        public DateTime date;
        public bool randonage, randphysical, playertrainingon, matchdayrating, donotround, usevotes, fogofwar;
        public bool usetrainingattrs, alwaysShowAttDef, youthBoosts;

        /// <summary>
        /// Sets date to the game's current date and assigns nine flags; usetrainingattrs is not
        /// assigned, so it keeps its earlier value, which is false on a new instance.
        /// </summary>
        public void SetDefaultAttrOpts()
        {
            date = Game.instance.CurrentDate;
            randonage = true;
            randphysical = true;
            playertrainingon = true;
            matchdayrating = false;
            donotround = true;
            usevotes = true;
            fogofwar = false;
            alwaysShowAttDef = false;
            youthBoosts = true;
        }
    }
}
