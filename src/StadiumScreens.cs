namespace cyberio
{
    public class StadiumScreens
    {
        /// <summary>
        /// For StadiumScreen.SwitchScreens: 2 shows the builder.
        /// </summary>
        public enum StadiumScreensEnum
        {
            PROGRESS = 2
        }
    }
}
