namespace cyberio
{
    /// <summary>
    /// A substitution of a fixture (Fixture.sub); time in match minutes.
    /// </summary>
    public class Sub
    {
        public int playeronid;
        public int playeroffid;
        public int time;
    }
}
