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
            GOALKEEPER,
            CENTRAL_DEFENDER,
            WIDE_DEFENDER,
            DEFENSIVE_MIDFIELDER,
            CENTRAL_MIDFIELDER,
            WIDE_MIDFIELDER,
            ATTACKING_MIDFIELDER,
            FORWARD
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
                /// <summary>
                /// cPlayer.type of a midfielder (getPlayerType: 1 keeper, 2 defender, 3
                /// midfielder, 4 forward).
                /// </summary>
                public const int MIDFIELDER = 3;
            }
        }

        // Text keys of the instruction settings, keyed by the 1-based values of cInstructions.
        // Width 1 is the widest shape and 5 the narrowest (cTeam.getFormationEdges).
        public static Dictionary<byte, string> widthStyle = new Dictionary<byte, string> {
            { 1, "tactics-width-1" }, { 2, "tactics-width-2" }, { 3, "tactics-width-3" },
            { 4, "tactics-width-4" }, { 5, "tactics-width-5" } };
        // Mentality 3 is neutral, 1 the most defensive and 5 the most attacking (cTeam).
        public static Dictionary<byte, string> mentalityStyle = new Dictionary<byte, string> {
            { 1, "tactics-mentality-1" }, { 2, "tactics-mentality-2" }, { 3, "tactics-mentality-3" },
            { 4, "tactics-mentality-4" }, { 5, "tactics-mentality-5" } };
        // Tempo and pressing are 1..3 (TacticsScreen clamps them), 2 normal (TacticInfo).
        public static Dictionary<byte, string> tempoStyle = new Dictionary<byte, string> {
            { 1, "tactics-tempo-1" }, { 2, "tactics-tempo-2" }, { 3, "tactics-tempo-3" } };
        // Creativity 1..3 indexes the dribble chances of cPlayer; 1 never tries a trick.
        public static Dictionary<byte, string> creativeStyle = new Dictionary<byte, string> {
            { 1, "tactics-creativity-1" }, { 2, "tactics-creativity-2" }, { 3, "tactics-creativity-3" } };
        // 2 is normal passing (TacticInfo); 3 and 4 are the direct styles (cPlayer).
        public static Dictionary<byte, string> passingStyles = new Dictionary<byte, string> {
            { 1, "tactics-passing-1" }, { 2, "tactics-passing-2" }, { 3, "tactics-passing-3" },
            { 4, "tactics-passing-4" } };
        // 1 mixed, 2 both flanks, 3 left flank, 4 right flank, 5 through the middle (cPlayer).
        public static Dictionary<byte, string> attackingStyle = new Dictionary<byte, string> {
            { 1, "tactics-attacking-1" }, { 2, "tactics-attacking-2" }, { 3, "tactics-attacking-3" },
            { 4, "tactics-attacking-4" }, { 5, "tactics-attacking-5" } };
        // 1 is mixed (the engine tosses a coin), 3 the most direct.
        public static Dictionary<byte, string> forwardsInstruction = new Dictionary<byte, string> {
            { 1, "tactics-forwards-1" }, { 2, "tactics-forwards-2" }, { 3, "tactics-forwards-3" } };
        public static Dictionary<byte, string> midfieldersInstruction = new Dictionary<byte, string> {
            { 1, "tactics-midfielders-1" }, { 2, "tactics-midfielders-2" }, { 3, "tactics-midfielders-3" } };
        public static Dictionary<byte, string> wingersInstruction = new Dictionary<byte, string> {
            { 1, "tactics-wingers-1" }, { 2, "tactics-wingers-2" }, { 3, "tactics-wingers-3" } };
        public static Dictionary<byte, string> pressingStyle = new Dictionary<byte, string> {
            { 1, "tactics-pressing-1" }, { 2, "tactics-pressing-2" }, { 3, "tactics-pressing-3" } };
        // 3 is normal tackling (TacticInfo), 1 the softest and 5 the hardest (cPlayer).
        public static Dictionary<byte, string> tacklingStyles = new Dictionary<byte, string> {
            { 1, "tactics-tackling-1" }, { 2, "tactics-tackling-2" }, { 3, "tactics-tackling-3" },
            { 4, "tactics-tackling-4" }, { 5, "tactics-tackling-5" } };
        // 1..5 from the deepest line to the highest (TacticsScreen moves the back rows up with it).
        public static Dictionary<byte, string> backLineStyle = new Dictionary<byte, string> {
            { 1, "tactics-backline-1" }, { 2, "tactics-backline-2" }, { 3, "tactics-backline-3" },
            { 4, "tactics-backline-4" }, { 5, "tactics-backline-5" } };

        /// <summary>
        /// Position names by formation grid cell, [y, x] of FormationPosData.pos (x 0 the right
        /// touchline, y 0 the keeper; see FormationData).
        /// </summary>
        public static string[,] formationPositionNames = {
            { "GK", "GK", "GK", "GK", "GK", "GK", "GK" },
            { "RB", "SW", "SW", "SW", "SW", "SW", "LB" },
            { "RB", "CB", "CB", "CB", "CB", "CB", "LB" },
            { "RWB", "DM", "DM", "DM", "DM", "DM", "LWB" },
            { "RM", "CM", "CM", "CM", "CM", "CM", "LM" },
            { "RM", "CM", "CM", "CM", "CM", "CM", "LM" },
            { "RW", "AM", "AM", "AM", "AM", "AM", "LW" },
            { "RF", "ST", "ST", "ST", "ST", "ST", "LF" },
            { "RF", "ST", "ST", "ST", "ST", "ST", "LF" }
        };

        /// <summary>
        /// The roles each line allows; cInstructions.playerRoles holds an index into this array,
        /// and index 0 (a cleared role) is no role.
        /// </summary>
        public static Dictionary<TacticalPos, PlayerRoles[]> AvailableRoles = new Dictionary<TacticalPos, PlayerRoles[]> {
            { TacticalPos.GOALKEEPER, new[] { PlayerRoles.EMPTY, PlayerRoles.MODERN_KEEPER } },
            { TacticalPos.CENTRAL_DEFENDER, new[] { PlayerRoles.EMPTY, PlayerRoles.STOPPER, PlayerRoles.BALL_PLAYING_DEF } },
            { TacticalPos.WIDE_DEFENDER, new[] { PlayerRoles.EMPTY, PlayerRoles.FULL_BACK, PlayerRoles.WING_BACK } },
            { TacticalPos.DEFENSIVE_MIDFIELDER, new[] { PlayerRoles.EMPTY, PlayerRoles.BALL_WINNING_MID, PlayerRoles.DEEP_LYING_PLAYMAKER } },
            { TacticalPos.CENTRAL_MIDFIELDER, new[] { PlayerRoles.EMPTY, PlayerRoles.BALL_WINNING_MID, PlayerRoles.DEEP_LYING_PLAYMAKER, PlayerRoles.BOX_TO_BOX, PlayerRoles.PLAYMAKER } },
            { TacticalPos.WIDE_MIDFIELDER, new[] { PlayerRoles.EMPTY, PlayerRoles.WIDE_MID } },
            { TacticalPos.ATTACKING_MIDFIELDER, new[] { PlayerRoles.EMPTY, PlayerRoles.ADV_PLAYMAKER, PlayerRoles.SUPPORT_STRIKER } },
            { TacticalPos.FORWARD, new[] { PlayerRoles.EMPTY, PlayerRoles.TARGET_MAN, PlayerRoles.FINISHER, PlayerRoles.WIDE_FORWARD, PlayerRoles.DEEP_LYING_FORWARD, PlayerRoles.SUPPORT_STRIKER } }
        };

        /// <summary>
        /// The line of a grid position [x, y]: its row, and for the outfield whether it is on a
        /// touchline (x 0 or 6).
        /// </summary>
        public static TacticalPos GetTacticalPosFromPosition(int[] pos)
        {
            int x = pos[0];
            int y = pos[1];
            bool wide = x == 0 || x == FormationData.GRID_WIDTH - 1;

            if (y == 0) return TacticalPos.GOALKEEPER;
            if (y <= 3) return wide ? TacticalPos.WIDE_DEFENDER : (y == 3 ? TacticalPos.DEFENSIVE_MIDFIELDER : TacticalPos.CENTRAL_DEFENDER);
            if (y <= 6) return wide ? TacticalPos.WIDE_MIDFIELDER : (y == 6 ? TacticalPos.ATTACKING_MIDFIELDER : TacticalPos.CENTRAL_MIDFIELDER);
            return TacticalPos.FORWARD;
        }
    }
}
