/*
 * Position groups as bit masks: NONE is zero and so shares no bit with any position, and the four
 * groups read their values from Constants once, when the class is first used.
 */
namespace cyberio
{
    /// <summary>
    /// Position-group masks, tested against Player.GetPosition bits.
    /// </summary>
    public class PlayerPos
    {
        public const int NONE = 0;
        public static readonly int GK = Constants.CONST_POSITION_MASK_GK;
        public static readonly int DEF = Constants.CONST_POSITION_MASK_DEF;
        public static readonly int MID = Constants.CONST_POSITION_MASK_MID;
        public static readonly int FOR = Constants.CONST_POSITION_MASK_FWD;
    }
}
