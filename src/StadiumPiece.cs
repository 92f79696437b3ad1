namespace cyberio
{
    /// <summary>
    /// One of the eight pieces of a stadium, in ring order: even locations are stands (0 is the
    /// front stand with the tunnel), odd locations are corners (StadiumBuilderModel).
    /// </summary>
    public class StadiumPiece
    {
        /// <summary>
        /// Roof types as kept in roofType; 0 is no roof (StadiumBuilderModel).
        /// </summary>
        public enum StadiumPieceRoofTypes
        {
            None = 0
        }

        public int pieceLocation;
        public int pieceLevel;
        public int roofType;
        public bool isCorner;
        public bool underConstruction;
        /// <summary>
        /// Stadium.CalculateEndCaps drops a cap where the neighbouring piece is built up.
        /// </summary>
        public bool leftCap;
        public bool rightCap;

        public StadiumPiece(int location, int level)
        {
            pieceLocation = location;
            pieceLevel = level;
            isCorner = location % 2 != 0;
            leftCap = true;
            rightCap = true;
        }
    }
}
