using System.Linq;
using UnityEngine;

/// <summary>Starts the example's session and reaches the usual places in it.</summary>
public static class Play
{
    public static Session Title()
    {
        var game = new Session();
        game.Run("load Title");
        return game;
    }

    /// <summary>From the title into a run, owning the given coins.</summary>
    public static Session Game(int coins = 0)
    {
        var game = Title();
        PlayerPrefsX.SetInt("Coin", new Protector(69280004, true).Mask(coins));
        game.Run("load Game");
        return game;
    }

    public static int SavedCoins { get { return new Protector(69280004, true).Mask(PlayerPrefsX.GetInt("Coin")); } }

    /// <summary>The first stage segment built ahead of the player.</summary>
    public static string Stage { get { return UnityHost.Roots.First(r => r.name.StartsWith("Stage_")).name; } }

    /// <summary>Runs a second, then hits a trap.</summary>
    public static string Die(Session game)
    {
        return game.Run("frames 60", "collide Player " + Stage + "/Trap", "frames 1");
    }

    public static GameObject Find(string path)
    {
        var names = path.Split('/', 2);
        var root = UnityHost.Roots.First(r => r.name == names[0]);
        return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
    }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
}
