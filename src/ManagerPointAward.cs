namespace cyberio
{
    public class ManagerPointAward
    {
        public int ManagerPoints;
        // Translation key of the reason shown on the toast, or null.
        public string ReasonTextKey;
    }
}
