using System;

namespace cyberio
{
    public class StadiumUpgradeInfo
    {
        /// <summary>
        /// Stand levels as kept in StadiumPiece.pieceLevel; the values are not in src.
        /// </summary>
        public class StandLevel
        {
            public static int NONEXISTENT { get { throw new NotImplementedException(); } }
        }
    }
}
