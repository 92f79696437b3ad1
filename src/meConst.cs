/*
 * Shared constants for the simulation: pitch modifiers, physics values, the fixed time step, debug
 * switches, tactic codes, goal and ball keys, and type codes for charge-rule filters.
 * GetPlayerHeight is the only computed member.
 */
namespace cyberio {
    public class meConst  {

        // custom environment constants

        // Length of pitch is 105 yards, but playable area is 100m. Modifers fix this.
        public const int RULE_PITCH_MOD_X = 10;
        public const int RULE_PITCH_MOD_Y = 8;
        public const float BALL_GRAVITY = 9.81f;
        public const float SIDE_WALL_X = 3.7f;
        public const float SIDE_WALL_Y = 3.7f;

        public const int gFixedSeed = 512;
        /// <summary>
        /// Fixed simulation step of 1/30, about 0.0333.
        /// </summary>
        public const float gTimeStep = 1.0f / 30;
        public const float gBackTime = 10;

        public const bool DEBUG_USE_FIXED_SEED = false;
        public const bool DEBUG_PRINT = false;
        public const bool DEBUG_USE_DEFAULT_PLAYER_ATTRS = false;
        public const bool DEBUG_USE_DEFAULT_INSTRUCTIONS = false;
        public const bool DEBUG_DONT_SKEW_ATTRS = false;
        public const bool DEBUG_USE_DEFAULT_FORMATIONS = false;
        public const bool DEBUG_FORCE_GOALDIRECTION = false;
        public const bool DEBUG_TEST_CHARGE = false;
        public const bool IGNORE_FRIENDLY_FILTERS = false; //Ignore friendly tactics if you need to test charge rules

        /// <summary>
        /// Thirteen entries: zero for indices 0 to 3, rising to 0.5 at index 12.
        /// </summary>
        public static readonly float[] JUMP_HEIGHT_LIST = { 0, 0, 0, 0, 0.1f, 0.2f, 0.24f, 0.31f, 0.36f, 0.41f, 0.45f, 0.48f, .5f };

        public static float GetPlayerHeight(SeController.PlayerVisuals currentVisual) {
            // Height falls from 2 at factor 0 to 1.7 at factor 1, since the two limits differ by
            // 0.3; factor 0.5 gives 1.85.
            return (2 - ((STANDING_HEIGHT_MAX - STANDING_HEIGHT_MIN) * currentVisual.playerHeightFactor));
        }
        public const float HEADER_JUMP_DISTANCE = 0.5f;
        public const float STANDING_HEIGHT_MAX = 2.0f;
        public const float STANDING_HEIGHT_MIN = 1.7f;

        public const int CONST_TACTICS_PASSINGSTYLE_SHORT = 1;
        public const int CONST_TACTICS_PASSINGSTYLE_MIXED = 2;
        public const int CONST_TACTICS_PASSINGSTYLE_DIRECT = 3;
        public const int CONST_TACTICS_PASSINGSTYLE_LONGBALL = 4;

        public const int CONST_TACTICS_ATTACKINGSTYLE_MIXED = 1;
        public const int CONST_TACTICS_ATTACKINGSTYLE_BOTHFLANKS = 2;
        public const int CONST_TACTICS_ATTACKINGSTYLE_LEFTFLANK = 3;
        public const int CONST_TACTICS_ATTACKINGSTYLE_RIGHTFLANK = 4;
        public const int CONST_TACTICS_ATTACKINGSTYLE_MIDDLE = 5;

        /// <summary>
        /// Mentality codes matched in formationCompress: 1 and 2 shift players back, 4 and 5
        /// forward, and 3 leaves them in place.
        /// </summary>
        public const int CONST_TACTICS_MENTALITY_VDEF = 1;
        public const int CONST_TACTICS_MENTALITY_DEF = 2;
        public const int CONST_TACTICS_MENTALITY_NORMAL = 3;
        public const int CONST_TACTICS_MENTALITY_ATT = 4;
        public const int CONST_TACTICS_MENTALITY_VATT = 5;

        public const float FACE_BALL_THRESHOLD = 4.0f;

        public const int KEY_postsL = 0;
        public const int KEY_postsR = 1;

        public const int KEY_postsNear = 0;
        public const int KEY_postsFar = 1;
        public const int KEY_postsBar = 2;
        public const int KEY_postsNearCorner = 3;
        public const int KEY_postsFarCorner = 4;

        public const int KEY_bLow = 0;
        public const int KEY_bHigh = 1;
        public const int KEY_bGoal = 2;

        /// <summary>
        /// The same strings are stored in cTeam.homeAway; botSlideTackle compares homeAway with
        /// "away".
        /// </summary>
        public const string KEY_home = "home";
        public const string KEY_away = "away";
    }

    /// <summary>
    /// Codes compared with element 0 of a charge-rule filter; checkChargeRules refers to
    /// REL_POSITION by name.
    /// </summary>
    public class chargeTypes {
        public const int ABS_POSITION = 1;
        public const int REL_POSITION = 2;
    }
}
