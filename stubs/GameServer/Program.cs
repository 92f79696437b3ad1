// Stand-in for the game's server (filled in by the start issue).
namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
