/*
 * Plain option objects with public fields: a base holding a scroll position and a redraw flag, and
 * subclasses that each add the fields named for one screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class ScreenStackOpts
    {
        public int scrollPos = 0;
        public bool redraw = false;
    }

    public class ContinentalCompScreenStackOpts : ScreenStackOpts
    {
        /// <summary>
        /// Defaults to -1, as do msgID and PlayerSearchIntStackOpts.playerID;
        /// PlayerScreenStackOpts.playerID has no initializer and so starts at 0.
        /// </summary>
        public int CompID = -1;
    }

    public class InboxScreenStackOpts : ScreenStackOpts
    {
        public int msgID = -1;
    }

    public class SquadScreenStackOpts : ScreenStackOpts
    {
        public Int16 clubID = 0;
        public int viewDropdown = 0;
        public int squadFilter = 0;
    }

    public class PlayerScreenStackOpts : ScreenStackOpts
    {
        public int playerID;
    }

    public class StadiumScreenStackOpts : ScreenStackOpts
    {
        public Int16 clubID = 0;
    }

    public class MatchdayResultsFixturesScreenStackOpts : ScreenStackOpts
    {
        public int scheduleIndex = 0;
    }

    public class CompetitionScreenInternationalScreenStackOpts : ScreenStackOpts
    {
        public int tabIndex;
        public int dropDownIndex;
    }

    public class MatchReportScreenStackOpts : ScreenStackOpts
    {
        /// <summary>
        /// This reference field and the two lineup arrays below start as null until a caller
        /// assigns them.
        /// </summary>
        public Fixture fixture;
    }

    public class MatchPreviewScreenStackOpts : ScreenStackOpts
    {
        public int[] homeLineup;
        public int[] awayLineup;
    }

    public class FacilityScreenStackOpts : ScreenStackOpts
    {
        public int forceScreen = 0;
    }

    /// <summary>
    /// Does not derive from ScreenStackOpts, so it has no scrollPos or redraw field.
    /// </summary>
    public class PlayerSearchIntStackOpts
    {
        public int playerID = -1;
    }

}
