namespace cyberio
{
    public class FormationPosData
    {
        // Grid position: [0] x, [1] y.
        public int[] pos;
    }
}
