using System.Linq;
using NCMB;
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
        SavedCoins = coins;
        game.Run("load Game");
        return game;
    }

    /// <summary>The owned coins, as the game saves them (masked).</summary>
    public static int SavedCoins
    {
        get { return new Protector(69280004, true).Mask(PlayerPrefsX.GetInt("Coin")); }
        set { PlayerPrefsX.SetInt("Coin", new Protector(69280004, true).Mask(value)); }
    }

    /// <summary>A score on the ranking server.</summary>
    public static void Ranker(string name, int score)
    {
        var ranker = new NCMBObject("Ranking");
        ranker["Score"] = score;
        ranker["Name"] = name;
        ranker["Invalid"] = false;
        ranker.SaveAsync();
    }

    /// <summary>The first stage segment built ahead of the player.</summary>
    public static string Stage { get { return UnityHost.Roots.First(r => r.name.StartsWith("Stage_")).name; } }

    /// <summary>Runs a second, then hits a trap.</summary>
    public static string Die(Session game)
    {
        return game.Run("frames 60", "collide Player " + Stage + "/Trap", "frames 1");
    }

    public static GameObject Find(string path) { return Session.Find(path); }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
}
