using System;

/// <summary>
/// The start: does Unity's part for the game's scripts. It loads the title scene, then runs one
/// command a line from standard input and prints what the game prints.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var session = new Session();
        session.Execute("load Title");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                session.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
