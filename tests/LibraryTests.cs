/*
 * Checks the sprite action queue, the sprite list and drawing of the XnaGame library, and its
 * sound pausing. SpriteActionTests tick bare sprites by hand in fixed steps to see how queued and
 * grouped actions start, update and finish; XnaGameTests use the shared GameTest base to check
 * that sprites added to a running game are drawn, ordered and removed, how the frame is scaled
 * onto the screen, and which cues the global pause and resume reach.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Actions;
using XnaGame.Renderables;
using XnaGame.Sounds;
using Xunit;

public class SpriteActionTests
{
    private static readonly TimeSpan Tenth = TimeSpan.FromSeconds(0.1);

    /// <summary>
    /// Each call advances the sprite by 0.1 s, so a 0.5 s action spans several ticks.
    /// </summary>
    private static void Tick(Sprite sprite, int times)
    {
        for (int i = 0; i < times; i++)
        {
            sprite.Tick(Tenth);
        }
    }

    [Fact]
    public void QueuedActions_RunOneAfterAnother()
    {
        Sprite sprite = new Sprite(new Texture2D(null, 10, 10));
        sprite.RunAction(new MoveTo(new Vector2(100, 0), TimeSpan.FromSeconds(0.5)));
        sprite.RunAction(new ColorTo(Color.TransparentBlack, TimeSpan.FromSeconds(0.5)));
        sprite.RunAction(new IntervalAction(TimeSpan.FromSeconds(0.2)));
        sprite.RunAction(new VisibleAction(false));
        sprite.RunAction(new KillAction());

        // A tick starts the front action; later ticks update it, from the time before each tick.
        Tick(sprite, 4);
        // Four ticks in, the move is 40 % of the way to (100, 0), and the colour is untouched
        // because only the front action runs.
        Assert.Equal(new Vector2(40, 0), sprite.Position);
        Assert.Equal(Color.White, sprite.Color);
        Tick(sprite, 2);
        Assert.Equal(new Vector2(100, 0), sprite.Position);
        Tick(sprite, 4);
        // The fade is now as far along as the move was after four ticks: 255 − 0.4 × 255 = 153 on
        // every channel.
        Assert.Equal(new Color(153, 153, 153, 153), sprite.Color);
        Tick(sprite, 2);
        Assert.Equal(Color.TransparentBlack, sprite.Color);
        Tick(sprite, 3);
        // Visibility and death are queued behind the 0.2 s interval and still take their own
        // ticks, so the sprite hides only after the wait and dies two ticks after that.
        Assert.True(sprite.Visible);
        Tick(sprite, 2);
        Assert.False(sprite.Visible);
        Assert.False(sprite.IsDead);
        Tick(sprite, 2);
        Assert.True(sprite.IsDead);
    }

    [Fact]
    public void MultiAction_RunsItsChildrenTogether_AndEndsWithTheLast()
    {
        Sprite sprite = new Sprite(new Texture2D(null, 10, 10));
        sprite.RunAction(new MultiAction(new SpriteAction[]
        {
            new BallisticsAction(new Vector2(100, 0), new Vector2(0, 200), TimeSpan.FromSeconds(1)),
            new RotateBy(2, TimeSpan.FromSeconds(0.5)),
        }));
        sprite.RunAction(new KillAction());

        sprite.Tick(TimeSpan.FromSeconds(0.5));
        sprite.Tick(TimeSpan.FromSeconds(0.5));
        // Both children are updated on the same ticks, so the move and the turn progress together.
        Assert.Equal(new Vector2(50, 0), sprite.Position);
        Assert.Equal(1, sprite.Rotation);
        sprite.Tick(TimeSpan.FromSeconds(0.5));
        Assert.Equal(new Vector2(100, 50), sprite.Position);
        Assert.Equal(1, sprite.Rotation);
        sprite.Tick(TimeSpan.FromSeconds(0.5));
        sprite.Tick(TimeSpan.FromSeconds(0.5));
        Assert.True(sprite.IsDead);

        // Children completed on start are stopped too: the move snaps and the kill kills.
        Sprite other = new Sprite(new Texture2D(null, 10, 10));
        other.RunAction(new MultiAction(new SpriteAction[] { new MoveTo(new Vector2(30, 40), TimeSpan.Zero), new KillAction() }));
        Tick(other, 2);
        Assert.Equal(new Vector2(30, 40), other.Position);
        Assert.True(other.IsDead);
    }
}

public class XnaGameTests : GameTest
{
    [Fact]
    public void KillAction_RemovesTheSpriteFromTheGame()
    {
        Game.Tick();
        Sprite sprite = new Sprite(new Texture2D(null, 10, 10));
        sprite.RunAction(new KillAction());
        Game.Add("doomed", sprite);
        // A queued KillAction marks the sprite dead, and the game then drops it both from Renders
        // and from its name table.
        Game.Step(3);
        Assert.DoesNotContain(sprite, Game.Renders);
        Assert.False(Game.Sprites.ContainsKey("doomed"));
    }

    [Fact]
    public void RemoveSpriteByName_TakesEverySpriteOfThatName_AndZIsTheDrawOrder()
    {
        Game.Tick();
        Texture2D texture = new Texture2D(null, 10, 10);
        Sprite first = new Sprite(texture);
        Sprite second = new Sprite(texture);
        Game.Add("twin", first);
        Game.Add("twin", second);
        // Add puts a sprite at the top of the draw order; SetZ(second, 0) moves it to the bottom,
        // so it is drawn first and first sits at the last index.
        Game.SetZ(second, 0);
        Assert.Equal(0, Game.GetZ(second));
        Assert.Equal(Game.Renders.Count - 1, Game.GetZ(first));
        Game.Tick();
        Assert.Same(texture, Game.Frame.First().Texture);

        Game.Remove("twin");
        // Remove takes every sprite added under the name, and GetZ gives -1 for a sprite no longer
        // in the game.
        Assert.Equal(-1, Game.GetZ(first));
        Assert.Equal(-1, Game.GetZ(second));
    }

    [Fact]
    public void TheFrame_IsDrawnInto1920x1080_AndScaledIntoTheTitleSafeArea()
    {
        Game.Tick();
        Assert.Equal(1920, Game.Target.Width);
        Assert.Equal(1080, Game.Target.Height);
        // At scale 1 the 1920 × 1080 target's texture is drawn last over the whole screen; at 0.8
        // it is drawn into the title-safe area instead.
        Assert.Equal(new Rectangle(0, 0, 1920, 1080), Game.Frame.Last().Destination);
        Assert.Same(Game.Target.GetTexture(), Game.Frame.Last().Texture);
        Game.ScaleFactor = 0.8f;
        Game.Tick();
        Assert.Equal(Game.GraphicsDevice.Viewport.TitleSafeArea, Game.Frame.Last().Destination);
    }

    [Fact]
    public void CheckTextureSize_KeepsSupportedSizes_AndClampsToTheMaximum()
    {
        int width, height;
        // False means the size was kept; 10000 wide is clamped to 8192 and the height kept.
        Assert.False(XnaGame.XnaGame.CheckTextureSize(1920, 1080, out width, out height));
        Assert.Equal(new[] { 1920, 1080 }, new[] { width, height });
        XnaGame.XnaGame.CheckTextureSize(10000, 100, out width, out height);
        Assert.Equal(new[] { 8192, 100 }, new[] { width, height });
    }

    [Fact]
    public void SafeAreaOverlay_DrawsFourBarsOutsideTheTitleSafeArea()
    {
        Game.Tick();
        Game.Components.Add(new SafeAreaOverlay(Game));
        Game.Tick();
        Color red = new Color(Color.Red, 0.5f);
        // The bars cover the outer tenth on each side: 192 = 1920 × 0.1 wide at the sides, full
        // height, and 108 = 1080 × 0.1 high at the top and bottom, between the side bars.
        Assert.Equal(new[]
        {
            new Rectangle(0, 0, 192, 1080), new Rectangle(1728, 0, 192, 1080),
            new Rectangle(192, 0, 1536, 108), new Rectangle(192, 972, 1536, 108)
        }, Game.Frame.Where(d => d.Color.Equals(red)).Select(d => d.Destination));
    }

    [Fact]
    public void PauseAndResumeAllSounds_TouchOnlyPlayingAndPausedCues()
    {
        Game.Tick();
        Sound playing = new Sound("a");
        Sound stopped = new Sound("b");
        playing.Play();
        stopped.Play();
        stopped.Stop();
        // Pausing reaches only playing cues, so the stopped cue stays unpaused, and resuming does
        // not restart it.
        Sound.PauseAllSounds();
        Assert.True(playing.Cue.IsPaused);
        Assert.False(stopped.Cue.IsPaused);
        Sound.ResumeAllSounds();
        Assert.True(playing.IsPlaying);
        Assert.False(stopped.IsPlaying);

        // Playing again cuts the playing cue off and starts a fresh one.
        var first = playing.Cue;
        // Playing a sound again stops its current cue and starts a fresh one.
        playing.Play();
        Assert.True(first.IsStopped);
        Assert.True(playing.IsPlaying);
    }
}
