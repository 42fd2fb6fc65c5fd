// Stand-in for the engine's player: see README.md.
public static class Program
{
    public static int Main(string[] args)
    {
        System.Console.WriteLine("player: the game's start behaviour is not built yet");
        return 0;
    }
}
