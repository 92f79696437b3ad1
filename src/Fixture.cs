/*
 * Holds one match's full record: the two clubs, the competition, stadium and crowd, the score and
 * per-side statistics, the event lists, and each side's line-up slots with performance and start
 * and finish times. The two static helpers read only clubid and competitiontype. Every array and
 * list is created along with the object, so a new Fixture starts with zeroed statistics, empty
 * event lists and pen at -1 for both sides.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
    public class Fixture
    {
        public DateTime Time;
        /// <summary>
        /// Both club ids; IsFixtureForClub matches either entry.
        /// </summary>
        public short[] clubid = new short[2];
        public int competitiontype;
        public int competitionid;
        public int countryid;
        public int stadiumid;
        public int attendance;
        public int manofmatch;
        /// <summary>
        /// Two entries, one per side, like the other byte pairs below.
        /// </summary>
        public byte[] score = new byte[2];
        public short[] pen = { -1, -1 };            // the shoot-out's kicks scored; -1 each: no shoot-out
        public byte[] possession = new byte[2];
        public byte[] shotsongoal = new byte[2];
        public byte[] shotsontarget = new byte[2];
        public byte[] corners = new byte[2];
        public Formation[] formation = new Formation[2];
        public List<Goal> goal = new List<Goal>();
        public List<Assist> assist = new List<Assist>();
        public List<GameEvent> yellow = new List<GameEvent>();
        public List<GameEvent> red = new List<GameEvent>();
        public List<Injury> injury = new List<Injury>();
        public List<Sub> sub = new List<Sub>();
        // 18 line-up slots a side (FindSeMoM scans 18).
        public int[] tm1_playerid = new int[18];
        public byte[] tm1_performance = new byte[18];
        public short[] tm1_timestarted = new short[18];
        public short[] tm1_timefinished = new short[18];
        public int[] tm2_playerid = new int[18];
        public byte[] tm2_performance = new byte[18];
        public short[] tm2_timestarted = new short[18];
        public short[] tm2_timefinished = new short[18];

        /// <summary>
        /// True when clubID is either of the two clubs, whatever the date or competition.
        /// </summary>
        public static bool IsFixtureForClub(Fixture fixture, short clubID)
        {
            return fixture.clubid[0] == clubID || fixture.clubid[1] == clubID;
        }

        /// <summary>
        /// Cup, continental and play-off ties are big matches (Game.PostFixture's morale rules).
        /// </summary>
        public static bool IsBigMatch(Fixture fixture)
        {
            switch (fixture.competitiontype)
            {
                case Constants.CONST_LTYPE_CUP:
                case Constants.CONST_LTYPE_CONTINENTAL:
                case Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI:
                case Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI:
                    return true;
            }
            // Any other competitiontype, unknown values included, counts as not big.
            return false;
        }
    }
}
