// Stand-in for the game server: see README.md.
public static class Program
{
    public static int Main(string[] args)
    {
        System.Console.WriteLine("game server: not built yet");
        return 0;
    }
}
