/*
 * Runs the game one update at a time under xUnit. TestGame exposes the game's protected members,
 * and its private fields by reflection, and records every button push. It also offers helpers that
 * set pad one, tick frames and wait for conditions such as a settled photo round. GameTest builds
 * a fresh TestGame per test after pointing storage at its own temp folder. Its Dispose resets
 * pads, guide flags, signed-in gamers, edit mode and sounds, then deletes that folder. Because
 * that state is static and shared, tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using WhereTheF;
using XnaGame.Renderables;
using XnaGame.Sounds;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as Program makes it; this subclass only reads its protected and private state, notes
/// each button push and drives pad one.
/// </summary>
public class TestGame : WhereTheF.WhereTheF
{
    /// <summary>
    /// 166667 ticks of 100 ns each is about 16.67 ms, roughly one sixtieth of a second.
    /// </summary>
    public static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);

    public Dictionary<string, Sprite> Sprites { get { return GameSprites; } }
    public List<Sprite> Renders { get { return RenderList; } }
    public Sound Heart { get { return HeartBeat; } }
    public AudioEngine Audio { get { return GameAudioEngine; } }
    public SignedInGamer Profile { get { return GamerProfile; } }
    public RenderTarget2D Target { get { return RenderTarget; } }
    public float ScaleFactor { get { return GlobalScaleFactor; } set { GlobalScaleFactor = value; } }

    /// <summary>
    /// Filled in push order and never cleared here, so it holds every push since the game was
    /// built.
    /// </summary>
    public List<Buttons> Pushed = new List<Buttons>();
    public override void ButtonPushed(Buttons b) { Pushed.Add(b); base.ButtonPushed(b); }

    public void Add(string name, Sprite sprite) { AddSprite(name, sprite); }
    public void Remove(string name) { RemoveSprite(name); }
    public int GetZ(Sprite sprite) { return GetSpriteZ(sprite); }
    public void SetZ(Sprite sprite, int z) { SetSpriteZ(sprite, z); }

    /// <summary>
    /// Only finds instance fields declared on WhereTheF.WhereTheF itself; an unknown name gives a
    /// null FieldInfo and so a NullReferenceException, and a wrong T throws on the cast.
    /// </summary>
    public T Get<T>(string field) { return (T)Field(field).GetValue(this); }
    public void Set(string field, object value) { Field(field).SetValue(this, value); }
    private static FieldInfo Field(string name)
    {
        return typeof(WhereTheF.WhereTheF).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
    }

    public PhotoSprite Photo { get { return Get<PhotoSprite>("CurrentPhoto"); } }
    public int Lives { get { return Get<int>("Lives"); } }
    public int Hints { get { return Get<int>("Hints"); } }
    public int Destination { get { return Get<int>("DestinationScore"); } set { Set("DestinationScore", value); } }
    public TimeSpan PhotoRound { get { return Get<TimeSpan>("PhotoRound"); } }
    /// <summary>
    /// The inverse of AimAt: the top-left Position plus half the cursor's size.
    /// </summary>
    public Vector2 CursorCentre { get { return Cursor.Position + new Vector2(Cursor.Width / 2, Cursor.Height / 2); } }

    public List<DrawnItem> Frame { get { return GraphicsDevice.LastFrame; } }
    public List<string> Strings { get { return Frame.Where(d => d.Text != null).Select(d => d.Text).ToList(); } }
    public List<DrawnItem> Drawn(string texture)
    {
        // Untextured items, such as text, are skipped before the name is compared.
        return Frame.Where(d => d.Texture != null && d.Texture.Name == texture).ToList();
    }

    public void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Tick();
        }
    }

    public void StepUntil(Func<bool> condition)
    {
        // The condition is checked before each tick, so nothing advances if it already holds;
        // after 5000 ticks without it the test fails.
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 5000, "the game never got there");
            Tick();
        }
    }

    /// <summary>
    /// Pad one's state is static, so it stays held across ticks until set again.
    /// </summary>
    public static void Hold(Buttons buttons, Vector2 left = default(Vector2), Vector2 right = default(Vector2))
    {
        GamePad.SetState(PlayerIndex.One, new GamePadState(true, buttons, left, right));
    }

    /// <summary>
    /// Holds the buttons for one frame, then lets go for one.
    /// </summary>
    public void Press(Buttons buttons)
    {
        Hold(buttons);
        Tick();
        Hold(0);
        Tick();
    }

    /// <summary>
    /// True once a photo round is active and its PhotoArrived countdown has reached zero or below.
    /// </summary>
    public bool RoundRunning { get { return IsPhotoRoundActive() && Get<TimeSpan>("PhotoArrived") <= TimeSpan.Zero; } }

    /// <summary>
    /// From the title, Start on pad one, then on until the first photo has arrived and settled.
    /// </summary>
    public void StartRound()
    {
        Tick();
        Press(Buttons.Start);
        NextRound();
    }

    public void NextRound()
    {
        StepUntil(() => RoundRunning);
        Step(3);
    }

    public void AimAt(Vector2 point)
    {
        // Offsets by half the cursor's size so its centre, not its corner, lands on the point.
        Cursor.Position = point - new Vector2(Cursor.Width / 2, Cursor.Height / 2);
    }

    public void Hit()
    {
        AimAt(Photo.PhotoSpotOnScreen);
        Press(Buttons.A);
    }

    public void Miss()
    {
        Vector2 spot = Photo.PhotoSpotOnScreen;
        // Aims 300 sideways: a spot at X 1000 gives an aim at X 700, and one at X 400 also gives
        // 700.
        AimAt(spot + new Vector2(spot.X > 965 ? -300 : 300, 0));
        Press(Buttons.A);
    }

    /// <summary>
    /// Misses until the lives are gone and the high-score table shows.
    /// </summary>
    public void PlayToGameOver()
    {
        // With no lives left no round is played; otherwise each pass waits for a settled round and
        // misses once.
        while (Lives > 0)
        {
            NextRound();
            Miss();
        }
        StepUntil(() => Sprites["highscoresback"].Visible);
        Tick();
    }
}

/// <summary>
/// Each test gets a new game and its own save folder; the stand-in's static state is put back
/// afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps save folders apart.
    /// </summary>
    protected readonly string SaveRoot = Path.Combine(Path.GetTempPath(), "wtf-tests-" + Guid.NewGuid());
    protected readonly TestGame Game;

    protected GameTest()
    {
        // Set before the game is built so the game's storage uses this test's folder.
        StorageDevice.RootDirectory = SaveRoot;
        Game = new TestGame();
    }

    protected string SaveFile { get { return Path.Combine(SaveRoot, "10SecondsOrLess", "10SecondsOrLess.sav"); } }

    public virtual void Dispose()
    {
        TestGame.Hold(0);
        // Pad one is released through Hold; pads two to four get a default state.
        for (PlayerIndex pad = PlayerIndex.Two; pad <= PlayerIndex.Four; pad++)
        {
            GamePad.SetState(pad, new GamePadState());
        }
        Guide.IsVisible = false;
        Guide.SimulateTrialMode = true;
        // A copy is walked so signing out does not change the collection being enumerated.
        foreach (SignedInGamer gamer in Gamer.SignedInGamers.ToList())
        {
            gamer.SignOut();
        }
        WhereTheF.WhereTheF.InEditMode = false;
        Sound.CurrentSounds.Clear();
        // Disposed only after the static state is reset; the save folder and all its contents go
        // last.
        Game.Dispose();
        if (Directory.Exists(SaveRoot))
        {
            Directory.Delete(SaveRoot, true);
        }
    }
}
