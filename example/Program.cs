// The host: plays the Unity player's part (filled in by the start issue).
namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
