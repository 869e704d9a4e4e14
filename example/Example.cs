// Plays the engine's part: builds the game's scene in code with blank placeholder assets, runs its
// frames and hands typed commands to the scripts, as Unity and its event system would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// A RectTransform added to a new object replaces its plain Transform; Add parents each
    /// placeholder under this root, which sits at the origin.
    /// </summary>
    public Transform canvas = new GameObject("Canvas").AddComponent<RectTransform>();
    public Channel channel;
    public TapField field;
    public Sound sound;

    public Scene()
    {
        channel = Add<Channel>("Channel");
        channel.lbl = Add<Text>("Count");
        channel.lbl.text = "0";
        field = Add<TapField>("TapField");
        field.channel = channel;
        field.sfx = new AudioClip { name = "tap", length = 0.3f };
        field.moneyPrefab = Add<Money>("Money");
        // The template is kept inactive so it is neither updated nor printed as a coin, since
        // Print and the tests' Coins only look at active objects.
        field.moneyPrefab.gameObject.SetActive(false);
        sound = Add<Sound>("Sound");
        sound.btnSound = Add<Button>("SoundButton");
        // The Button here holds no Image of its own, so one is added and linked; Print reads its
        // sprite name.
        sound.btnSound.image = sound.btnSound.gameObject.AddComponent<Image>();
        sound.btnMusic = Add<Button>("MusicButton");
        sound.btnMusic.image = sound.btnMusic.gameObject.AddComponent<Image>();
        sound.soundEnabled = new Sprite { name = "soundEnabled" };
        sound.soundDisabled = new Sprite { name = "soundDisabled" };
        sound.musicEnabled = new Sprite { name = "musicEnabled" };
        sound.musicDisabled = new Sprite { name = "musicDisabled" };
        sound.mainTheme = new AudioClip { name = "mainTheme", length = 60f };
    }

    /// <summary>
    /// The RectTransform added first replaces the default Transform, is parented to the canvas, and
    /// then T is added beside it.
    /// </summary>
    public T Add<T>(string name) where T : Component
    {
        var g = new GameObject(name);
        g.AddComponent<RectTransform>().SetParent(canvas);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// The first line gives the counter label, cps to two decimals and both buttons' sprite names.
    /// Then each active object gets a line: coins by world position, and audio sources as
    /// parent.child with clip name (empty when none), state and volume.
    /// </summary>
    public void Print()
    {
        Console.WriteLine($"channel {channel.lbl.text}, cps {field.cps:F2}, {sound.btnSound.image.sprite.name}, {sound.btnMusic.image.sprite.name}");
        foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
        {
            var source = g.GetComponent<AudioSource>();
            if (g.GetComponent<Money>() != null)
            {
                Console.WriteLine($"  coin at {g.transform.position}");
            }
            else if (source != null)
            {
                Console.WriteLine($"  {g.transform.parent.gameObject.name}.{g.name}: {source.clip?.name}, {(source.isPlaying ? "playing" : "idle")}, volume {source.volume}");
            }
        }
    }

    static void Main()
    {
        var scene = new Scene();
        // One frame before the first print, so Start has run on every active script.
        Engine.Step(0.02f);
        scene.Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 3 && w[0] == "tap" && float.TryParse(w[1], out var x) && float.TryParse(w[2], out var y))
            {
                scene.field.OnPointerDown(new PointerEventData { pressPosition = new Vector2(x, y) });
            }
            else if (line.Trim() == "sound")
            {
                scene.sound.SwitchSound();
            }
            else if (line.Trim() == "music")
            {
                scene.sound.SwitchMusic();
            }
            else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], out var seconds))
            {
                // Steps fixed 0.02 s frames, with the count rounded to even: wait 61 gives 3050
                // frames, while wait 0.01 gives 0.5, which rounds to none.
                for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
                {
                    Engine.Step(0.02f);
                }
            }
            else
            {
                // Unknown input prints this help and skips the status print.
                Console.WriteLine("commands: tap X Y | sound | music | wait SECONDS");
                continue;
            }
            scene.Print();
        }
    }
}
