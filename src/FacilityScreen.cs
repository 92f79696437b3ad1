namespace cyberio
{
    /// <summary>
    /// Sub-screen ids of the facility screens, as their switchScreens take them: 1 is the tech
    /// tree, 2 the facility's own view.
    /// </summary>
    public class FacilityScreen
    {
        public static class Type
        {
            public const int OVERVIEW = 2;
        }

        public enum Screens
        {
            INFO = 2
        }
    }
}
