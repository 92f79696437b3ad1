namespace cyberio
{
    public class StadiumUpgradeInfo
    {
        /// <summary>
        /// Stand levels as kept in StadiumPiece.pieceLevel.
        /// </summary>
        public class StandLevel
        {
            /// <summary>
            /// Level 0: no stand built (Stadium and StadiumBuilderModel test pieceLevel against 0).
            /// </summary>
            public const int NONEXISTENT = 0;
        }
    }
}
