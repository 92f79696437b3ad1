using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// Tactical tables: the text keys of the instruction settings (keyed by the 1-based values kept
    /// in cInstructions), position names and the roles a position allows.
    /// </summary>
    public class Tactics
    {
        /// <summary>
        /// Player roles. A role takes the value of the player description it matches
        /// (TacticsScreen casts PlayerData.GetDescription to PlayerRoles).
        /// </summary>
        public enum PlayerRoles
        {
            EMPTY,
            MODERN_KEEPER = Constants.CONST_POSITION_DESCRIPTION_MODERN_GOALKEEPER,
            STOPPER = Constants.CONST_POSITION_DESCRIPTION_STOPPEAR,
            BALL_PLAYING_DEF = Constants.CONST_POSITION_DESCRIPTION_BPLAYINGDEF,
            FULL_BACK = Constants.CONST_POSITION_DESCRIPTION_FULLBACK,
            WING_BACK = Constants.CONST_POSITION_DESCRIPTION_WINGBACK,
            BALL_WINNING_MID = Constants.CONST_POSITION_DESCRIPTION_BWIN_MID,
            DEEP_LYING_PLAYMAKER = Constants.CONST_POSITION_DESCRIPTION_DLP_MID,
            BOX_TO_BOX = Constants.CONST_POSITION_DESCRIPTION_BTOB_MID,
            PLAYMAKER = Constants.CONST_POSITION_DESCRIPTION_PLAYMAKER,
            WIDE_MID = Constants.CONST_POSITION_DESCRIPTION_WIDEMID,
            ADV_PLAYMAKER = Constants.CONST_POSITION_DESCRIPTION_ADVANCEDPLAYMAKER,
            SUPPORT_STRIKER = Constants.CONST_POSITION_DESCRIPTION_SUPPORTSTRIKER,
            TARGET_MAN = Constants.CONST_POSITION_DESCRIPTION_TARGETMAN,
            FINISHER = Constants.CONST_POSITION_DESCRIPTION_FINISHER,
            WIDE_FORWARD = Constants.CONST_POSITION_DESCRIPTION_WIDEFWD,
            DEEP_LYING_FORWARD = Constants.CONST_POSITION_DESCRIPTION_DEEPLYINGFWD
        }

        /// <summary>
        /// The line of a formation position, key of AvailableRoles.
        /// </summary>
        public enum TacticalPos
        {
        }

        public class Position
        {
            /// <summary>
            /// Team positions (cPlayer.teamPos, 1-based).
            /// </summary>
            public class Standard
            {
                /// <summary>
                /// teamPos 1 is the goalkeeper throughout the match engine.
                /// </summary>
                public const int KEEPER = 1;
                public static int MIDFIELDER { get { throw new NotImplementedException(); } }
            }
        }

        public static Dictionary<byte, string> widthStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> mentalityStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> tempoStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> creativeStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> passingStyles { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> attackingStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> forwardsInstruction { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> midfieldersInstruction { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> wingersInstruction { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> pressingStyle { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> tacklingStyles { get { throw new NotImplementedException(); } }
        public static Dictionary<byte, string> backLineStyle { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Position names by formation grid cell, [y, x] of FormationPosData.pos.
        /// </summary>
        public static string[,] formationPositionNames { get { throw new NotImplementedException(); } }

        /// <summary>
        /// The roles each line allows; cInstructions.playerRoles holds an index into this array.
        /// </summary>
        public static Dictionary<TacticalPos, PlayerRoles[]> AvailableRoles { get { throw new NotImplementedException(); } }

        public static TacticalPos GetTacticalPosFromPosition(int[] pos)
        {
            throw new NotImplementedException();
        }
    }
}
