/*
 * Checks the device-facing parts of the game: ad loading and reloading, music fades and pooled
 * sound effects, cue playback on pause and focus, and typed values saved through PlayerPrefsX.
 * Each test runs again in a fresh load through Fresh.Rerun, and only that run reaches the
 * assertions. Output is read from the text Session.Run returns, or from a writer set into
 * UnityHost.Out.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>Ads, sound and saved values.</summary>
public class DeviceTests
{
    [Fact]
    public void InterstitialsReloadAfterShowingAndAdgRectanglesReloadAfterFailures()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        Assert.Contains("Interstitial ad shown", game.Run("load Title"));
        // ShowForce is called outside Session.Run, so its log is caught by pointing UnityHost.Out
        // at a new writer first.
        var again = new System.IO.StringWriter();
        UnityHost.Out = again;
        AdInterstitial.ShowForce();
        Assert.Contains("Interstitial ad shown", again.ToString());

        game.Run("load Game");
        // After a failed ADG load nothing reloads for 58 frames, and the pause rectangle loads
        // within three more frames, so the reload comes about one second (60 frames) after the
        // failure.
        Assert.DoesNotContain("ADG", game.Run("send ReLoadADG ADGFailedToReceiveAd 51366", "frames 58"));
        Assert.Contains("ADG pause rectangle loading", game.Run("frames 3"));
        // A filler reply waits longer: nothing for 590 frames, then loading within 20 more, about
        // ten seconds in all.
        Assert.DoesNotContain("ADG", game.Run("send ReLoadADG ADGReceiveFiller 51367", "frames 590"));
        Assert.Contains("ADG gotap rectangle loading", game.Run("frames 20"));
        Assert.DoesNotContain("ADG", game.Run("send ReLoadADG ADGNeedConnection 1", "frames 700"));
    }

    [Fact]
    public void BgmFadesInAndOutAndSePoolsHandOutFreeSources()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        var sound = Singleton<SoundManager>.Instance;
        var bgm = Play.Find("SoundManager/Bgm").GetComponents<AudioSource>()[0];
        // Music fades in from under 0.1 to about 0.5 after 30 frames and to full volume after 61.
        // The stop at the third step fades out on the same curve before the source stops.
        Assert.True(bgm.volume < 0.1f);
        game.Run("frames 30");
        Assert.Equal(0.5f, bgm.volume, 1);
        game.Run("frames 31");
        Assert.Equal(1f, bgm.volume);
        // A retry while the music fades out after the death keeps the new run's music.
        Play.Die(game);
        game.Run("send GameOver Result.OnRetry", "frames 70");
        Assert.True(bgm.isPlaying);

        game.Run("send SoundManager SoundManager.PauseBgm");
        Assert.False(bgm.isPlaying);
        game.Run("send SoundManager SoundManager.ResumeBgm");
        Assert.True(bgm.isPlaying);
        game.Run("send SoundManager SoundManager.StopBgm", "frames 30");
        Assert.Equal(0.5f, bgm.volume, 1);
        game.Run("frames 31");
        Assert.False(bgm.isPlaying);
        Assert.False(sound.IsPlayingBgm);

        // The Coin pool has two sources. Two calls get indices 0 and 1, and a third, with both
        // busy, gets -1. After 31 frames, source 0 is free again.
        Assert.Equal(new[] { 0, 1, -1 }, new[] { sound.PlaySe(SoundManager.Se.Coin), sound.PlaySe(SoundManager.Se.Coin), sound.PlaySe(SoundManager.Se.Coin) });
        game.Run("frames 31");
        Assert.Equal(0, sound.PlaySe(SoundManager.Se.Coin));
        // PlaySeLoop returns the source index that PlayingSe and StopSe take back.
        var loop = sound.PlaySeLoop(SoundManager.Se.Voice);
        game.Run("frames 120");
        Assert.True(sound.PlayingSe(SoundManager.Se.Voice, loop));
        // A loop started before muting still stops, and a one-shot on its source does not loop.
        game.Run("send CriManager CriManager.mute True");
        sound.StopSe(SoundManager.Se.Voice, loop);
        Assert.False(sound.PlayingSe(SoundManager.Se.Voice, loop));
        game.Run("send CriManager CriManager.mute False");
        // With sound back on, a one-shot Voice gets the freed looped source and has ended 31
        // frames later.
        Assert.Equal(loop, sound.PlaySe(SoundManager.Se.Voice));
        game.Run("frames 31");
        Assert.False(sound.PlayingSe(SoundManager.Se.Voice, loop));
    }

    [Fact]
    public void CriCuesPlayForPauseButtonsAndFocus()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        Assert.Contains("CRI SE_pouse play", game.Run("send CriManager CriManager.Pause True"));
        Assert.Contains("CRI SE_button play", game.Run("send CriManager CriManager.playSEbutton"));
        // Losing focus pauses both the title music and the jump cue, and regaining focus resumes
        // the music.
        var focus = game.Run("send CriManager OnApplicationFocus False");
        Assert.Contains("CRI BGM_title paused", focus);
        Assert.Contains("CRI SE_jump paused", focus);
        Assert.Contains("CRI BGM_title resumed", game.Run("send CriManager OnApplicationFocus True"));
    }

    [Fact]
    public void PlayerPrefsXKeepsTypedValuesAndArrays()
    {
        if (Fresh.Rerun(this)) return;
        // Bool arrays are saved as one string joined with '|'. Reading with size 5 still gives the
        // three saved values.
        Assert.True(PlayerPrefsX.SetBoolArray("Bools", true, false, true));
        Assert.Equal("True|False|True", PlayerPrefs.GetString("Bools"));
        Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("Bools", false, 5));
        // An empty array is refused and nothing is saved, so the read falls back to the given size
        // filled with the default, here [7, 7].
        Assert.False(PlayerPrefsX.SetIntArray("Ints"));
        Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("Ints", 7, 2));
        PlayerPrefsX.SetIntArray("Ints", 1, -2);
        Assert.Equal(new[] { 1, -2 }, PlayerPrefsX.GetIntArray("Ints"));
        // A Vector3 is kept as a three-float array. A two-float array read back as a Vector3 gives
        // Vector3.zero.
        PlayerPrefsX.SetVector3("Position", new Vector3(1.5f, -2f, 3f));
        Assert.Equal(new[] { 1.5f, -2f, 3f }, PlayerPrefsX.GetFloatArray("Position"));
        PlayerPrefsX.SetFloatArray("Position", 1f, 2f);
        Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("Position"));
        PlayerPrefsX.SetStringArray("Names", "a,b", "c");
        Assert.Equal(new[] { "a,b", "c" }, PlayerPrefsX.GetStringArray("Names"));
        // Strings are joined with a newline, so splitting on ',' instead gives "a" and "b\nc".
        Assert.Equal(new[] { "a", "b\nc" }, PlayerPrefsX.GetStringArray("Names", ','));
        PlayerPrefsX.SetInt("Flag", 2);
        // An int of 2 reads as false, and a missing key gives the default passed in.
        Assert.False(PlayerPrefsX.GetBool("Flag"));
        Assert.True(PlayerPrefsX.GetBool("Missing", true));
        // A stored "1|x" makes the int-array read throw FormatException.
        PlayerPrefs.SetString("Ints", "1|x");
        Assert.Throws<FormatException>(() => PlayerPrefsX.GetIntArray("Ints"));
    }
}
