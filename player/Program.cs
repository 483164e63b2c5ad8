using System;

// The start: does the Unity player's part on the engine stand-in. It loads the first scene (Logo)
// and reads typed commands, one a line, from standard input (see README).
public static class Program
{
    public static int Main(string[] args)
    {
        var player = new GamePlayer();
        player.Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Execute(line))
            {
                break;
            }
        }
        return 0;
    }
}
