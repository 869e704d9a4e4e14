using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, run on the example's scene. The tests share the stand-in's scene and the
/// singletons' statics, so they stay in this one class and run one at a time.
/// </summary>
public class Jobs
{
    readonly Scene scene;
    readonly AudioClip clip = new AudioClip { name = "clip", length = 1 };
    readonly AudioClip other = new AudioClip { name = "other", length = 5 };

    /// <summary>
    /// The ToList copy keeps Engine.objects from changing while it is walked, and each Destroy also
    /// removes the object's children. Both saved switches go back to 0 in the working folder's
    /// preferences file, so a muted setting from one test does not reach the next.
    /// </summary>
    public Jobs()
    {
        foreach (var g in Engine.objects.ToList())
        {
            Object.Destroy(g);
        }
        PlayerPrefs.SetInt("soundOffOn", 0);
        PlayerPrefs.SetInt("musicOffOn", 0);
        scene = new Scene();
    }

    void Tap(float x, float y) => scene.field.OnPointerDown(new PointerEventData { pressPosition = new Vector2(x, y) });

    /// <summary>
    /// Only active objects count, which leaves out the scene's inactive template; the order is
    /// creation order, so Coins()[0] is the first tap's coin.
    /// </summary>
    static Money[] Coins() => Engine.objects.Where(g => g.activeSelf).Select(g => g.GetComponent<Money>()).Where(m => m != null).ToArray();

    static AudioSource[] Sources(Component owner) => Engine.objects.Where(g => g.transform.parent == owner.transform).Select(g => g.GetComponent<AudioSource>()).ToArray();

    /// <summary>
    /// Closing stdin ends Main's ReadLine loop so the process exits; stdout is read to the end
    /// before WaitForExit, so a full output pipe cannot stall both sides.
    /// </summary>
    static string Run(string folder, string input)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location) { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        using var p = Process.Start(start);
        p.StandardInput.Write(input);
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    [Fact]
    public void StartShowsTheSettingsSavedInTheRunBeforeAndLoopsTheThemeOnce()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        Run(folder, "sound\n");
        // wait 61 steps 3050 frames, past the 60 s theme; the test expects just two MusicPlayer
        // lines over the two prints, with the last one still playing.
        var output = Run(folder, "wait 61\n").Split('\n');
        Assert.StartsWith("channel 0, cps 0.00, soundDisabled, musicEnabled", output[0]);
        Assert.Contains("  SoundPlayer.Player0: , idle, volume 0", output);
        Assert.Equal(2, output.Count(l => l.Contains("MusicPlayer.")));
        Assert.Equal("  MusicPlayer.Player0: mainTheme, playing, volume 0.2", output.Last(l => l.Contains("MusicPlayer.")));
    }

    [Fact]
    public void TapsPlayTheSoundTellTheChannelAndDropSpinningCoins()
    {
        Engine.Step(0.02f);
        Tap(10, 20);
        Tap(-30, 40);
        Assert.Equal("2", scene.channel.lbl.text);
        // Both taps are expected to leave every pooled source playing the tap clip.
        Assert.All(Sources(SoundPlayer.Instance()), s => Assert.True(s.clip == scene.field.sfx && s.isPlaying));
        var coins = Coins();
        Assert.Equal(new[] { (10f, 20f), (-30f, 40f) }, coins.Select(c => (c.transform.position.x, c.transform.position.y)));
        Assert.NotEqual(coins[0].rot, coins[1].rot);
    }

    [Fact]
    public void CpsAveragesItsOldValueWithTheRateOfAWindowOfTwoTapsOverHalfASecond()
    {
        // Expected values: after 0.6 s with one tap there is no update; after 0.8 s and three taps
        // cps is half of 3/0.8, 1.875; two taps over 0.4 s change nothing; 0.6 s after that update
        // it becomes half the old value plus half of 2/0.6, about 2.604.
        Engine.Step(0.4f);
        Tap(0, 0);
        Engine.Step(0.2f);
        Assert.Equal(0, scene.field.cps);
        Tap(0, 0);
        Tap(0, 0);
        Engine.Step(0.2f);
        Assert.Equal(0.5f * 3 / 0.8f, scene.field.cps, 4);
        Tap(0, 0);
        Tap(0, 0);
        Engine.Step(0.4f);
        Assert.Equal(0.5f * 3 / 0.8f, scene.field.cps, 4);
        Engine.Step(0.2f);
        Assert.Equal(0.25f * 3 / 0.8f + 0.5f * 2 / 0.6f, scene.field.cps, 4);
    }

    [Fact]
    public void ACoinSpinsFallsStraightDownFasterEachSecondAndIsRemovedBelowMinusTen()
    {
        Tap(5, 0);
        // Turned 90 degrees, the coin is still expected to fall straight down: x stays 5 while y
        // drops 5 over 1.5 s, and by 2 s it is gone.
        Coins()[0].rot = 90;
        Engine.Step(1);
        Engine.Step(0.5f);
        Assert.Equal((5f, -5f), (Coins()[0].transform.position.x, Coins()[0].transform.position.y));
        Engine.Step(0.5f);
        Assert.Empty(Coins());
    }

    [Fact]
    public void SwitchesMuteOrRestoreEverySourceSaveTheSettingAndShowItsSprite()
    {
        Engine.Step(0.02f);
        var sfx = SoundPlayer.Instance().Play(clip, volume: 0.5f);
        var theme = Sources(MusicPlayer.Instance())[0];
        // Each Check flips both switches: the first mutes and saves 1 with the Disabled sprites,
        // and the second restores each source's earlier volume, 0.5 and the theme's 0.2.
        void Check(float sound, float music, int off, string state)
        {
            scene.sound.SwitchSound();
            scene.sound.SwitchMusic();
            Assert.Equal((sound, music), (sfx.volume, theme.volume));
            Assert.Equal((off, off), (PlayerPrefs.GetInt("soundOffOn", 0), PlayerPrefs.GetInt("musicOffOn", 0)));
            Assert.Equal(("sound" + state, "music" + state), (scene.sound.btnSound.image.sprite.name, scene.sound.btnMusic.image.sprite.name));
        }
        Check(0, 0, 1, "Disabled");
        Check(0.5f, 0.2f, 0, "Enabled");
    }

    [Fact]
    public void TheSoundPoolTakesIdleSourcesFromTheLastUsedOnAndAddsOneWhenAllAreBusy()
    {
        var player = SoundPlayer.Instance();
        var s = new[] { player.Play(clip), player.Play(clip), player.Play(clip) };
        Assert.Equal(3, s.Distinct().Count());
        // 1.5 s passes the one-second clip, so all three go idle; the next two Plays take s[2],
        // the last used, then s[0], and samePlayer returns s[0] again while it is still playing.
        Engine.Step(1.5f);
        Assert.Equal(new[] { s[2], s[0] }, new[] { player.Play(clip), player.Play(clip) });
        Assert.Same(s[0], player.Play(clip, samePlayer: true));
        // With s[0] and s[2] busy, the looped clip gets the idle s[1].
        var looped = player.Play(other, true);
        Assert.Same(s[1], looped);
        player.Stop(clip);
        Assert.Equal(new[] { false, true, false }, Sources(player).Select(x => x.isPlaying));
        // Switch mutes the pool, so the Play after StopAll starts at volume 0.
        player.Switch();
        player.StopAll();
        Assert.False(looped.isPlaying);
        Assert.Equal(0, player.Play(clip).volume);
    }

    [Fact]
    public void TheMusicPoolRestartsTheThemeWithSamePlayerAndStopsOneClip()
    {
        var music = MusicPlayer.Instance();
        // Playing the same clip again with samePlayer reuses one source, the other clip takes a
        // second, and Stop(clip) stops only the first.
        music.Play(clip, true, true, 0.2f);
        music.Play(clip, true, true, 0.2f);
        music.Play(other);
        music.Stop(clip);
        Assert.Equal(new[] { false, true }, Sources(music).Select(x => x.isPlaying));
    }

    [Fact]
    public void AnOffSettingSavedBeforeInitIsAppliedByInit()
    {
        // Saved as off before the first Instance call; both volumes are expected at 0.
        PlayerPrefs.SetInt("soundOffOn", 1);
        PlayerPrefs.SetInt("musicOffOn", 1);
        MusicPlayer.Instance().Play(clip);
        Assert.Equal((0f, 0f), (SoundPlayer.Instance().Play(clip).volume, Sources(MusicPlayer.Instance())[0].volume));
    }

    [Fact]
    public void TheSingletonIsMadeOrFoundKeepsOneAndIsReplacedAfterItIsDestroyed()
    {
        var first = SoundPlayer.Instance();
        Assert.Equal("SoundPlayer", first.gameObject.name);
        var second = new GameObject("Second");
        second.AddComponent<SoundPlayer>();
        // The second SoundPlayer is expected to lose its component while its GameObject stays.
        Assert.Null(second.GetComponent<SoundPlayer>());
        Assert.Contains(second, Engine.objects);
        Assert.Same(first, SoundPlayer.Instance());
        Object.Destroy(first.gameObject);
        var next = SoundPlayer.Instance();
        Assert.NotSame(first, next);
        Assert.Same(next.transform, next.Play(clip).transform.parent);
    }

    [Fact]
    public void TheProgressBarClampsTheValueToItsRange()
    {
        var bar = new GameObject("Bar").AddComponent<ProgressBar>();
        // With Set(10, 20, 25) the value clamps to 20, normalized 1; with Set(0, 4, 1) it reads 1,
        // normalized 0.25.
        bar.Set(10, 20, 25);
        Assert.Equal((20f, 1f), (bar.Get(), bar.GetNormalized()));
        bar.Set(0, 4, 1);
        Assert.Equal((1f, 0.25f), (bar.Get(), bar.GetNormalized()));
    }

    [Fact]
    public void AHintIsAClonedTextInItsColourThatGrowsFadesAndIsRemoved()
    {
        var text = scene.Add<Text>("Hint");
        text.transform.localScale = new Vector3(2, 2, 2);
        TextHint.Hint(text, new Color(1, 0, 0, 1));
        var hint = Object.FindObjectOfType<TextHint>().GetComponent<Text>();
        Assert.NotSame(text, hint);
        Engine.Step(0.5f);
        Engine.Step(0.25f);
        // At 0.75 s the hint is still red, half transparent and at twice the original's scale of
        // 2; at 1 s it is gone.
        Assert.Equal((1f, 0.5f, 4f), (hint.color.r, hint.color.a, hint.transform.localScale.x));
        Engine.Step(0.25f);
        Assert.Null(Object.FindObjectOfType<TextHint>());
    }

    [Fact]
    public void TheNoveltyBadgeShowsItsParticlesOnlyWhenAskedAndHides()
    {
        var badge = new GameObject("Badge").AddComponent<Novelty>();
        badge.ps = new GameObject("Sparks").AddComponent<ParticleSystem>();
        badge.ps.gameObject.SetActive(false);
        badge.Deactivate();
        badge.Activate();
        // Activate without an argument shows the badge but leaves the particles off.
        Assert.Equal((true, false), (badge.gameObject.activeSelf, badge.ps.gameObject.activeSelf));
        badge.Activate(true);
        Assert.True(badge.ps.gameObject.activeSelf);
        badge.Deactivate();
        Assert.False(badge.gameObject.activeSelf);
    }
}
