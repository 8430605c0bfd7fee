/*
 * Drives the WhereTheF game through the shared GameTest base, mostly frame by frame: each test
 * sets pad state, steps, presses or calls a game method, then checks what was drawn, the game's
 * fields (read and written by name through Get and Set) and the state of the media player, the
 * guide and the save file. Together the assertions fix the rules of play: how a hit is scored, how
 * misses, timeouts and hints change lives, streak and score, how difficulty and the photo pool
 * advance, how pausing freezes the round and its sounds, and how the high score table is saved and
 * merged. Tests that need full play set Guide.SimulateTrialMode to false; the others run as a
 * trial, with three lives and two hints. Edit mode and the storage root are switched through
 * static fields in the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using WhereTheF;
using XnaGame.Renderables;
using XnaGame.Utillities;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Puff colours: hits and hint reveals puff green, misses and timeouts puff red, as Puffed is
    /// used below.
    /// </summary>
    private static readonly Color Green = new Color(0, 255, 0, 255);
    private static readonly Color Red = new Color(255, 0, 0, 255);

    /// <summary>
    /// Formats a score as the game's text shows it, with grouped thousands and a lone 0 for zero
    /// because of the final 0 in the pattern; 15599 gives "15,599" where the group separator is a
    /// comma.
    /// </summary>
    private static string Points(int score)
    {
        return string.Format("{0:###,###,##0}", score);
    }

    /// <summary>
    /// True when any item Drawn returns for the puff texture carries exactly this colour, so a test
    /// can tell a hit puff from a miss puff.
    /// </summary>
    private bool Puffed(Color color)
    {
        return Game.Drawn("puff").Any(d => d.Color.Equals(color));
    }

    [Fact]
    public void Title_DrawsPressStartAndTheInstructions_AndStartsTheMusicLooping()
    {
        // Pause moves a playing player to Paused and leaves a stopped one alone; either way the
        // state is not Playing before the game is built, so the later check proves that the title
        // started the music.
        MediaPlayer.Pause();
        using (var game = new WhereTheF.WhereTheF())
        {
            Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            // This test builds its own game rather than using the shared one, so one tick draws
            // its first title frame into LastFrame.
            game.Tick();
            List<DrawnItem> frame = game.GraphicsDevice.LastFrame;
            Assert.Contains("Press Start to Play", frame.Select(d => d.Text));
            Assert.Contains(frame, d => d.Texture != null && d.Texture.Name == "instructions");
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(MediaPlayer.IsRepeating);
        }
    }

    [Fact]
    public void StartOnAConnectedPad_StartsAGame_AndOnADisconnectedOneNothing()
    {
        Game.Tick();
        // Player two holds Start, but its pad is built with false as the first argument, the
        // disconnected case, so two steps later the title is still shown and no storage has been
        // chosen.
        GamePad.SetState(PlayerIndex.Two, new GamePadState(false, Buttons.Start, Vector2.Zero, Vector2.Zero));
        Game.Step(2);
        Assert.Contains("Press Start to Play", Game.Strings);
        Assert.False(Game.MemoryUnitValid);

        Game.Press(Buttons.Start);
        Assert.DoesNotContain("Press Start to Play", Game.Strings);
        Assert.Contains("Round: 0 Score: 0", Game.Strings);
        // Five heart sprites and three magnifying glasses are drawn whatever the lives and hints;
        // the ones not in play are faded to alpha 80 rather than hidden, as the trial tests check.
        Assert.Equal(5, Game.Drawn("heart").Count);
        Assert.Equal(3, Game.Drawn("magnifyingglass").Count);
        Assert.True(Game.MemoryUnitValid);
        float x = Game.Photo.Position.X;
        Game.Step(5);
        // After a start the photo slides in, so its X grows over the following frames.
        Assert.True(Game.Photo.Position.X > x);
    }

    [Fact]
    public void PhotoRound_CountsDown_ShowsThePreview_AndMovesTheCursorAndRadar()
    {
        Game.StartRound();
        // The right part of the timer bar is drawn narrower as the round's time runs down.
        int timer = Game.Drawn("timerright")[0].Destination.Width;
        Game.Step(60);
        Assert.True(Game.Drawn("timerright")[0].Destination.Width < timer);
        Assert.True(Game.Heart.IsPlaying);
        // A tenth of the round gone: the beat is 1 + 1.5 * 0.1 loud, the music .15 * 0.9.
        Assert.Equal(1.15, Game.Audio.GetCategory("Beat").Volume, 0.01);
        Assert.Equal(0.135, MediaPlayer.Volume, 0.005);

        Point spot = Game.Photo.CurrentChoice;
        // The preview box is 283 × 282 and its source is 566 × 564, twice as large, so the preview
        // shows the photo at half size around the current choice: X from spot − 282 to spot + 284,
        // Y from spot − 282 to spot + 282.
        DrawnItem preview = Game.Frame.Single(d => d.Destination == new Rectangle(821, 63, 283, 282));
        Assert.Same(Game.Photo.Texture, preview.Texture);
        Assert.Equal(new Rectangle(spot.X - 282, spot.Y - 282, 566, 564), preview.Source);
        Assert.Equal(new[] { "shutters/2" }, Game.Frame.Where(d => d.Texture != null && d.Texture.Name != null && d.Texture.Name.StartsWith("shutters/")).Select(d => d.Texture.Name));

        Vector2 start = Game.CursorCentre;
        TestGame.Hold(0, new Vector2(1, 0));
        // The cursor moves by the pad state read the frame before: 16 ms at full tilt is 16 px.
        Game.Step(11);
        // Eleven steps give ten moving frames, because the first step still reads the released
        // stick: 10 × 16 = 160 px.
        Assert.Equal(start.X + 160, Game.CursorCentre.X);
        Game.Step(100);
        // A hundred more frames at full tilt would pass the edge, so the cursor centre is held at
        // 1920, the right edge of the 1920-wide frame.
        Assert.Equal(1920, Game.CursorCentre.X);

        Rectangle radar = Game.Drawn("radar").Single().Destination;
        // The radar is drawn as a box of twice the hit radius, 2 × 129 = 258 px, centred on the
        // cursor.
        Assert.Equal(2 * 129, radar.Width, 1.0);
        Assert.Equal(Game.CursorCentre.X, radar.Center.X, 1.0);
        Assert.Equal(Game.CursorCentre.Y, radar.Center.Y, 1.0);
    }

    [Fact]
    public void APhotoOnTheSpot_IsAHit_ScoredByTheFormula()
    {
        Game.StartRound();
        Game.AimAt(Game.Photo.PhotoSpotOnScreen);
        TestGame.Hold(Buttons.A);
        Game.Tick();
        // Closeness (radius 129, distance 0) times 50, time left as a share of 100, the streak
        // bonus 50 * 1 * 1 and 9000.
        int award = 129 * 50 + (int)(Game.PhotoRound.TotalSeconds / 10 * 100) + 50 + 9000;
        // Destination holds the score. With 9.9 s of the round left, for example, the award is
        // 6450 + (int)(99) + 50 + 9000 = 15599.
        Assert.Equal(award, Game.Destination);
        Assert.Equal(1, Game.Get<int>("PhotosInARow"));
        TestGame.Hold(0);
        // Once A is released the hit shows: a green puff and the award as "+15,599"-style text;
        // the round header catches up with the new score a few frames later.
        Game.Step(5);
        Assert.True(Puffed(Green));
        Assert.Contains("+" + Points(award), Game.Strings);
        Game.StepUntil(() => Game.Strings.Contains("Round: 1 Score: " + Points(award)));
        Game.Step(5);
        Assert.Contains("Round: 1 Score: " + Points(award), Game.Strings);
        // A hit costs nothing, so the trial's three lives remain.
        Assert.Equal(3, Game.Lives);
    }

    [Fact]
    public void APhotoOffTheSpot_IsAMiss_CostingALife()
    {
        Game.StartRound();
        Game.Set("PhotosInARow", 3);
        // A miss with a streak of 3 resets the streak to 0, costs one life (3 to 2), puffs red,
        // pauses the music and fades heart3, the heart of the life just lost.
        Game.Miss();
        Game.Step(2);
        Assert.Equal(2, Game.Lives);
        Assert.Equal(0, Game.Get<int>("PhotosInARow"));
        Assert.True(Puffed(Red));
        Assert.Equal(MediaState.Paused, MediaPlayer.State);
        Assert.Equal(80, Game.Sprites["heart3"].Color.A);
    }

    [Fact]
    public void ACapture_ReachesExactlyTheRadius()
    {
        Game.StartRound();
        Vector2 spot = Game.Photo.PhotoSpotOnScreen;
        // The offset goes toward the middle of the photo, whose centre is x 965, so the aimed
        // point stays on screen.
        float side = spot.X > 965 ? -1 : 1;
        Game.AimAt(spot + new Vector2(129 * side, 0));
        // A distance of exactly 129, the radius, still counts as a hit.
        Game.Press(Buttons.A);
        Assert.Equal(1, Game.Get<int>("PhotosInARow"));

        Game.NextRound();
        spot = Game.Photo.PhotoSpotOnScreen;
        side = spot.X > 965 ? -1 : 1;
        Game.AimAt(spot + new Vector2(130 * side, 0));
        // The right trigger takes a photo as A does; 130 is one pixel past the radius, so this is
        // a miss that clears the streak and costs a life.
        Game.Press(Buttons.RightTrigger);
        Assert.Equal(0, Game.Get<int>("PhotosInARow"));
        Assert.Equal(2, Game.Lives);
    }

    [Fact]
    public void EveryFifthHitInARow_GivesALifeBack_UpToTheCap()
    {
        Game.StartRound();
        Game.Set("Lives", 2);
        Game.Set("PhotosInARow", 4);
        // A streak of 4 becomes 5, the fifth hit in a row, so lives go from 2 to 3.
        Game.Hit();
        Assert.Equal(3, Game.Lives);
        Assert.Equal(20, Game.Renders.Count(s => s.Name.StartsWith("noname")));

        Game.NextRound();
        Game.Set("PhotosInARow", 9);
        Game.Hit();
        // The tenth hit in a row finds the trial already at its cap of three lives, so none is
        // added.
        Assert.Equal(3, Game.Lives);

        Guide.SimulateTrialMode = false;
        Game.NextRound();
        Game.Set("Lives", 5);
        Game.Set("PhotosInARow", 14);
        Game.Hit();
        // In full play the cap is five: the fifteenth hit in a row with five lives leaves five.
        Assert.Equal(5, Game.Lives);
    }

    [Fact]
    public void OutsideAnActiveRound_APhotoDoesNothing()
    {
        Game.Tick();
        Game.Press(Buttons.Start);
        // A photo taken on the title frame of a new game, before the photo arrives, scores
        // nothing.
        Game.Hit();
        Assert.Equal(0, Game.Destination);

        Game.NextRound();
        Game.Hit();
        int score = Game.Destination;
        // The round already ended with the first hit, so a second photo in it changes neither
        // score, streak nor lives and shows no red puff.
        Game.Hit();
        Game.Step(5);
        Assert.Equal(score, Game.Destination);
        Assert.Equal(1, Game.Get<int>("PhotosInARow"));
        Assert.Equal(3, Game.Lives);
        Assert.False(Puffed(Red));
    }

    [Fact]
    public void APhotoTakenOnTheFrameThePhotoArrives_IsTaken()
    {
        Game.Tick();
        Game.Press(Buttons.Start);
        // PhotoArrived counts down to the photo's arrival; once it is at most one frame, a photo
        // taken is already judged, here as a miss costing a life.
        Game.StepUntil(() => Game.Get<TimeSpan>("PhotoArrived") <= TestGame.FrameTime);
        Game.Miss();
        Assert.Equal(2, Game.Lives);
    }

    [Fact]
    public void ARoundLeftToRunOut_CostsALife_ButKeepsTheStreak()
    {
        Game.StartRound();
        Game.Set("PhotosInARow", 2);
        int frames = 0;
        // Counts frames until the round runs out and takes a life; the first level's 10-second
        // round ends after 590 to 600 frames.
        for (; Game.Lives == 3; frames++)
        {
            Game.Tick();
        }
        Assert.InRange(frames, 590, 600);
        Game.Step(5);
        Assert.True(Puffed(Red));
        // A timeout puffs red and costs a life like a miss, but the streak stays at 2.
        Assert.Equal(2, Game.Get<int>("PhotosInARow"));
    }

    [Fact]
    public void AHint_RevealsTheSpot_AndScores2500_UntilNoneAreLeft()
    {
        Game.StartRound();
        Vector2 spot = Game.Photo.PhotoSpotOnScreen;
        Game.Press(Buttons.Y);
        // A hint adds 2500 to the score and fades the highest remaining hint icon, hint2 of the
        // trial's two.
        Assert.Equal(2500, Game.Destination);
        Assert.Equal(80, Game.Sprites["hint2"].Color.A);
        Assert.Equal(255, Game.Sprites["hint1"].Color.A);
        Game.Step(30);
        List<DrawnItem> puffs = Game.Drawn("puff");
        Assert.True(puffs.All(d => d.Color.Equals(Green)));
        // The hint's green puffs centre on the hidden spot to within a pixel.
        Assert.Equal(spot.X, puffs.Average(d => d.Destination.Center.X), 1.0);
        Assert.Equal(spot.Y, puffs.Average(d => d.Destination.Center.Y), 1.0);

        Game.NextRound();
        Game.Press(Buttons.Y);
        Game.NextRound();
        Game.Press(Buttons.Y);
        Game.Step(5);
        // The trial has two hints, so three presses score 2 × 2500 = 5000 and the third draws no
        // puff.
        Assert.Equal(5000, Game.Destination);
        Assert.Empty(Game.Drawn("puff"));
    }

    private static int SpotsLeft(PhotoSprite photo)
    {
        // Reads the photo's private _points list by reflection; its count is how many spots the
        // photo has left. If the field is renamed or retyped, GetField returns null or the cast
        // fails and the tests using it throw.
        return ((List<Point>)typeof(PhotoSprite).GetField("_points", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(photo)).Count;
    }

    [Fact]
    public void AfterEachPuff_TheNextSpot_AndAfterFour_ANewPhoto()
    {
        Guide.SimulateTrialMode = false;
        Game.StartRound();
        PhotoSprite first = Game.Photo;
        int spots = SpotsLeft(first);
        Game.Hit();
        Game.NextRound();
        Assert.Same(first, Game.Photo);
        // A hit keeps the same photo for the next round and uses up one of its spots.
        Assert.Equal(spots - 1, SpotsLeft(first));
        for (int i = 0; i < 3; i++)
        {
            Game.Hit();
            Game.NextRound();
        }
        // After four hits on one photo a new photo replaces it, with another texture, and the old
        // sprite is no longer rendered.
        Assert.NotSame(first, Game.Photo);
        Assert.NotEqual(first.Texture.Name, Game.Photo.Texture.Name);
        Assert.DoesNotContain(first, Game.Renders);
        Assert.Contains("Round: 2 Score: " + Points(Game.Destination), Game.Strings);
    }

    [Fact]
    public void Photos_DoNotRepeat_UntilThePoolOf49IsUsedUp()
    {
        Guide.SimulateTrialMode = false;
        Game.Tick();
        Game.Press(Buttons.Start);
        List<int> shown = new List<int> { int.Parse(Game.Photo.Texture.Name.Substring("Photos/".Length)) };
        for (int i = 0; i < 48; i++)
        {
            // The first photo came from the pool when the game started, so 48 more draws must
            // cover 1 to 49 once each.
            shown.Add(Game.GetRandomPhotoNumber());
        }
        Assert.Equal(Enumerable.Range(1, 49), shown.OrderBy(n => n));
        // After the last photo is drawn, the pool holds all 49 again.
        Assert.Equal(49, Game.Get<List<int>>("AvailablePhotos").Count);
    }

    [Fact]
    public void SetDifficulty_FollowsItsTable()
    {
        Game.Tick();
        // level = 4 per photo shown before this one, plus the mini round
        int[][] table = { new[] { 1, 0, 10, 1 }, new[] { 3, 2, 10, 2 }, new[] { 5, 0, 9, 3 }, new[] { 6, 1, 9, 4 }, new[] { 58, 0, 5, 8 } };
        foreach (int[] row in table)
        {
            Game.Set("TotalPhotosShown", row[0]);
            Game.Set("MiniRound", row[1]);
            Game.SetDifficulty();
            Assert.Equal(row[2], Game.Get<float>("TimePerRound"));
            Assert.Equal(row[3], WhereTheF.WhereTheF.ShutterChoice);
        }
    }

    [Fact]
    public void GetPhotoPoints_LeavesOutTheAreasOfThePhotosTable()
    {
        Game.Tick();
        Texture2D photo = Game.Content.Load<Texture2D>("Photos/1");
        List<Point> listed = Game.GetPhotoPoints(1, photo);
        List<Point> unlisted = Game.GetPhotoPoints(2, photo);
        // Photo 2 has no areas in the table, so none of its 199 × 126 = 25,074 points are removed,
        // and the point that photo 1 leaves out stays in its list.
        Assert.Equal(199 * 126, unlisted.Count);
        // The first area, 487,422 on screen, starts at texture x 44 on a photo centred on 965,740.
        Assert.DoesNotContain(new Point(50, 100), listed);
        Assert.Contains(new Point(40, 100), listed);
        // A point far from the first area stays in photo 1's list.
        Assert.Contains(new Point(1000, 600), listed);
        Assert.Contains(new Point(50, 100), unlisted);
    }

    [Fact]
    public void LeftTrigger_TogglesTheRadar_OncePerPush()
    {
        Game.StartRound();
        Assert.Single(Game.Drawn("radar"));
        TestGame.Hold(Buttons.LeftTrigger);
        // Holding the trigger over two steps toggles the radar once, on the push, so after release
        // it is hidden rather than back on.
        Game.Step(2);
        TestGame.Hold(0);
        Game.Tick();
        Assert.Empty(Game.Drawn("radar"));
        Game.Press(Buttons.LeftTrigger);
        Assert.Single(Game.Drawn("radar"));

        // The stick directions above bit 24 push too.
        Game.Pushed.Clear();
        // The first vector is the left stick and the second the right: left (1, -1) pushes down
        // and right, right (-1, -1) pushes down and left. Pushed is cleared first, so only this
        // tick's pushes are compared.
        TestGame.Hold(0, new Vector2(1, -1), new Vector2(-1, -1));
        Game.Tick();
        Assert.Equal(new[] { Buttons.RightThumbstickDown, Buttons.RightThumbstickLeft, Buttons.LeftThumbstickDown, Buttons.LeftThumbstickRight }, Game.Pushed);
    }

    [Fact]
    public void Start_PausesSoundsAndSprites_AndStartResumes()
    {
        Game.Tick();
        Game.Press(Buttons.Start);
        // The first Start begins the game and the second pauses it at once, while the photo is
        // still sliding in.
        Game.Press(Buttons.Start);
        Vector2 sliding = Game.Photo.Position;
        Game.Step(30);
        Assert.Contains("GAME PAUSED", Game.Strings);
        // While paused the photo does not move; after resuming it slides on.
        Assert.Equal(sliding, Game.Photo.Position);
        Game.Press(Buttons.Start);
        Assert.DoesNotContain("GAME PAUSED", Game.Strings);
        Assert.NotEqual(sliding, Game.Photo.Position);

        Game.NextRound();
        Game.Press(Buttons.Start);
        TimeSpan left = Game.PhotoRound;
        Game.Step(30);
        // While paused, the round's time left is frozen, the music is paused and the heartbeat cue
        // is paused; resuming restarts both and the clock runs down again.
        Assert.Equal(left, Game.PhotoRound);
        Assert.Equal(MediaState.Paused, MediaPlayer.State);
        Assert.True(Game.Heart.Cue.IsPaused);
        Game.Press(Buttons.Start);
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
        Assert.True(Game.Heart.IsPlaying);
        Assert.True(Game.PhotoRound < left);
    }

    [Fact]
    public void DisconnectingThePad_Pauses_AndReconnectingResumes()
    {
        Game.StartRound();
        // A default GamePadState stands for a disconnected pad one; within two steps the game
        // pauses and the round clock stops.
        GamePad.SetState(PlayerIndex.One, new GamePadState());
        Game.Step(2);
        TimeSpan left = Game.PhotoRound;
        Game.Step(30);
        Assert.Contains("GAME PAUSED", Game.Strings);
        Assert.Equal(left, Game.PhotoRound);
        // Holding nothing on a connected pad counts as reconnecting, which resumes the game.
        TestGame.Hold(0);
        Game.Step(2);
        Assert.DoesNotContain("GAME PAUSED", Game.Strings);
        Assert.True(Game.PhotoRound < left);
    }

    [Fact]
    public void LosingTheLastLife_EndsTheGame_SavesAndShowsTheScores()
    {
        Game.StartRound();
        Game.Hit();
        // The one hit's score is the only one this game makes; the misses that follow use up every
        // life.
        int score = Game.Destination;
        while (Game.Lives > 0)
        {
            Game.NextRound();
            Game.Miss();
        }
        Game.StepUntil(() => Game.Strings.Contains("GAME OVER"));
        Game.StepUntil(() => Game.Sprites["highscoresback"].Visible);
        Game.Tick();

        HighScoreData saved;
        using (FileStream file = File.OpenRead(SaveFile))
        {
            saved = (HighScoreData)new XmlSerializer(typeof(HighScoreData)).Deserialize(file);
        }
        // The table is ascending, lowest first: the single hit's score falls between 15000 and
        // 25000, and the lowest entry of the default table has been pushed out.
        Assert.Equal(new[] { 15000, score, 25000, 35000, 45000, 55000, 65000, 75000, 85000, 95000 }, saved.Score);
        // The new score's row is drawn in black and the others in the table's grey.
        Assert.Equal(Color.Black, Game.Frame.Single(d => d.Text == Points(score)).Color);
        Assert.Equal(new Color(86, 101, 104, 255), Game.Frame.Single(d => d.Text == "95,000").Color);

        // A leaves the score table for the title.
        Game.Press(Buttons.A);
        Assert.Contains("Press Start to Play", Game.Strings);
    }

    [Fact]
    public void ASecondGame_MergesWithTheSavedFile()
    {
        Game.StartRound();
        Game.Hit();
        int first = Game.Destination;
        Game.PlayToGameOver();
        Game.Press(Buttons.A);
        Game.StartRound();
        Game.Hit();
        int second = Game.Destination;
        Game.PlayToGameOver();
        // The second game's table is read back from the file, so both games' scores appear on
        // screen and in the saved XML.
        Assert.Contains(Points(first), Game.Strings);
        Assert.Contains(Points(second), Game.Strings);
        string saved = File.ReadAllText(SaveFile);
        Assert.Contains("<int>" + first + "</int>", saved);
        Assert.Contains("<int>" + second + "</int>", saved);
    }

    [Fact]
    public void AFileThatCannotBeRead_IsDeleted_AndAStorageFailureShowsTheDefaults()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
        File.WriteAllText(SaveFile, "not a score table");
        Game.StartRound();
        Game.PlayToGameOver();
        // A save file that does not deserialize is deleted, and the default table, topped by
        // 95,000, is shown.
        Assert.False(File.Exists(SaveFile));
        Assert.Contains("95,000", Game.Strings);

        Game.Press(Buttons.A);
        Game.StartRound();
        // The storage root now names a file, so the container's folder cannot be created under it;
        // the game still shows the default scores and marks its storage as no longer valid.
        StorageDevice.RootDirectory = SaveFile;
        File.WriteAllText(SaveFile, "a file where the folder should be");
        Game.PlayToGameOver();
        Assert.Contains("95,000", Game.Strings);
        Assert.False(Game.MemoryUnitValid);
    }

    [Fact]
    public void InsertScore_KeepsTheTableAscending_AndATieDisplacesNothing()
    {
        Game.Tick();
        Game.LoadDefaultScoresList();
        Game.Destination = 30000;
        // An insert shifts the lower entries down one place and drops the lowest, so 30000 lands
        // at index 2; each level moves with its score, and the new row gets level 0.
        Game.InsertScore();
        HighScoreData table = Game.Get<HighScoreData>("HighScoresList");
        Assert.Equal(new[] { 15000, 25000, 30000, 35000, 45000, 55000, 65000, 75000, 85000, 95000 }, table.Score);
        Assert.Equal(new[] { 1, 2, 0, 3, 4, 5, 6, 7, 8, 9 }, table.Level);
        Assert.Equal(2, Game.LastScoreInsert);

        Game.Destination = 15000;
        // A tie with the lowest score is not an improvement: nothing moves and LastScoreInsert is
        // -1.
        Game.InsertScore();
        Assert.Equal(-1, Game.LastScoreInsert);
        Assert.Equal(15000, table.Score[0]);
    }

    [Fact]
    public void TrialPlay_HasThreeLivesTwoHintsAndPhotosOneToTen_ThenTheTrialPicture()
    {
        Game.StartRound();
        Assert.Equal(3, Game.Lives);
        Assert.Equal(2, Game.Hints);
        // In the trial the fourth heart and the third hint are faded, since only three lives and
        // two hints are in play.
        Assert.Equal(80, Game.Sprites["heart4"].Color.A);
        Assert.Equal(80, Game.Sprites["hint3"].Color.A);
        HashSet<string> photos = new HashSet<string>();
        for (int i = 0; i < 12; i++)
        {
            if (i > 0)
            {
                Game.NextRound();
            }
            photos.Add(Game.Photo.Texture.Name);
            Game.Hit();
        }
        Game.StepUntil(() => Game.Photo.Texture.Name == "Photos/trial");
        // Twelve hits at four spots per photo use three photos, each from 1 to 10, before the
        // trial picture replaces them.
        Assert.Equal(3, photos.Count);
        Assert.All(photos, name => Assert.InRange(int.Parse(name.Substring("Photos/".Length)), 1, 10));
        // The purchase screen pauses the game's sounds.
        Assert.Equal(MediaState.Paused, MediaPlayer.State);
    }

    [Fact]
    public void X_AsksForThePurchaseScreen_OnlyInTrial()
    {
        Game.StartRound();
        // In the trial, X opens the purchase screen, which pauses the music.
        Game.Press(Buttons.X);
        Assert.Equal(MediaState.Paused, MediaPlayer.State);

        Guide.SimulateTrialMode = false;
        // The trial press left the music paused; resuming it first lets the full-play press show
        // that X no longer pauses anything.
        MediaPlayer.Resume();
        Game.Step(2);
        Game.Press(Buttons.X);
        Assert.Equal(MediaState.Playing, MediaPlayer.State);
    }

    [Fact]
    public void BuyingWhileTheGuideIsOpen_BringsANewPhotoFiveLivesAndThreeHints()
    {
        Game.StartRound();
        Game.Miss();
        Game.NextRound();
        PhotoSprite before = Game.Photo;
        // An open guide pauses the game; buying while it is open and then closing it gives a new
        // photo and full play's five lives and three hints, even after the trial miss.
        Guide.IsVisible = true;
        Game.Step(2);
        Assert.Contains("GAME PAUSED", Game.Strings);
        Guide.SimulateTrialMode = false;
        Guide.IsVisible = false;
        Game.Step(2);
        Assert.NotSame(before, Game.Photo);
        Assert.Equal(5, Game.Lives);
        Assert.Equal(3, Game.Hints);
        Assert.Equal(255, Game.Sprites["heart5"].Color.A);
    }

    [Fact]
    public void FullPlay_HasFiveLivesAndThreeHints()
    {
        Guide.SimulateTrialMode = false;
        Game.StartRound();
        Assert.Equal(5, Game.Lives);
        Assert.Equal(3, Game.Hints);
        Assert.Equal(255, Game.Sprites["heart5"].Color.A);
        Assert.Equal(255, Game.Sprites["hint3"].Color.A);
    }

    [Fact]
    public async Task OnTheTitle_TheRightStickScalesThePicture_AndBackExits()
    {
        Game.Tick();
        TestGame.Hold(0, Vector2.Zero, new Vector2(0, -1));
        Game.Step(300);
        // The stick's Y of -1 shrinks the picture, stopping at 0.6 however long it is held.
        Assert.Equal(0.6f, Game.ScaleFactor);
        TestGame.Hold(0, Vector2.Zero, new Vector2(0, 1));
        Game.Step(60);
        // Sixty frames back up move the scale by 0.1, and 300 more stop it at 1.0.
        Assert.Equal(0.7f, Game.ScaleFactor, 3);
        Game.Step(300);
        Assert.Equal(1.0f, Game.ScaleFactor);

        TestGame.Hold(Buttons.Back);
        // Run must return once Back is held; if it runs past ten seconds, WaitAsync throws a
        // TimeoutException and the test fails.
        await Task.Run(() => Game.Run()).WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void AGamerSignedInOnThePad_GivesTheScoreRowTheirGamertag()
    {
        SignedInGamer.SignIn("Tester", PlayerIndex.One);
        Game.StartRound();
        Game.Hit();
        Game.PlayToGameOver();
        // The gamer signed in on the playing pad names the new score row, drawn in black.
        Assert.Equal(Color.Black, Game.Frame.Single(d => d.Text == "Tester").Color);
    }

    [Fact]
    public void OnlyTheChosenPadsGamer_IsTaken_UntilSignedOut()
    {
        Game.StartRound();
        SignedInGamer.SignIn("Other", PlayerIndex.Two);
        // A gamer on pad two is ignored, because pad one is the pad the game was started on.
        Assert.Null(Game.Profile);
        SignedInGamer gamer = SignedInGamer.SignIn("Tester", PlayerIndex.One);
        Assert.Same(gamer, Game.Profile);
        gamer.SignOut();
        Assert.Null(Game.Profile);
        Game.Hit();
        Game.PlayToGameOver();
        // Once the gamer signs out, the new row is named "Guest".
        Assert.Equal(Color.Black, Game.Frame.Single(d => d.Text == "Guest" && d.Color.Equals(Color.Black)).Color);
    }

    [Fact]
    public void EditMode_StepsPhotosAndRadius_DrawsAndTracesRectangles_AndDropsMarkers()
    {
        WhereTheF.WhereTheF.InEditMode = true;
        Game.StartRound();
        Assert.Equal(5, Game.Lives);
        // Edit mode gives five lives, a round of over an hour and photos in order from 1;
        // DPadRight steps to the next photo.
        Assert.True(Game.PhotoRound > TimeSpan.FromHours(1));
        Assert.Equal("Photos/1", Game.Photo.Texture.Name);
        Game.Press(Buttons.DPadRight);
        Assert.Equal("Photos/2", Game.Photo.Texture.Name);
        Game.NextRound();

        // In this round the radar is drawn with radius 136.
        Assert.Equal(2 * 136, Game.Drawn("radar").Single().Destination.Width, 1.0);
        TestGame.Hold(Buttons.LeftTrigger);
        Game.Tick();
        // With the left trigger held, DPadRight changes the radius, here back to 129, instead of
        // the photo, which stays Photos/2.
        Game.Press(Buttons.LeftTrigger | Buttons.DPadRight);
        Assert.Equal(2 * 129, Game.Drawn("radar").Single().Destination.Width, 1.0);
        Assert.Equal("Photos/2", Game.Photo.Texture.Name);

        Game.AimAt(new Vector2(900, 600));
        TestGame.Hold(Buttons.B);
        Game.Tick();
        // Holding B at (900, 600) and moving the right stick for five frames drags a rectangle,
        // 100 × 100 here, which is kept as the white ColorSprite rect0.
        TestGame.Hold(Buttons.B, Vector2.Zero, new Vector2(1, -1));
        Game.Step(5);
        TestGame.Hold(0);
        Game.Step(5);
        ColorSprite rect = (ColorSprite)Game.Sprites["rect0"];
        Assert.Equal(new Vector2(900, 600), rect.Position);
        Assert.Equal(100, rect.Width);
        Assert.Equal(100, rect.Height);
        Color[] pixel = new Color[1];
        rect.Texture.GetData(pixel);
        Assert.Equal(Color.White, pixel[0]);

        StringWriter trace = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(trace);
        Trace.Listeners.Add(listener);
        // Y writes the rectangles of the current photo to Trace as code: an else-if branch for
        // photo 2 with a zero rectangle first and then the one just drawn.
        Game.Press(Buttons.Y);
        Trace.Listeners.Remove(listener);
        listener.Flush();
        Assert.Equal(" else if ( num == 2 ) \n { rects = new Rectangle [] { new Rectangle(0,0,0,0),new Rectangle(900,600,100,100) };\n }", trace.ToString());

        Game.Press(Buttons.A);
        // A then places a marker, which shows as a radar drawn at alpha 100.
        Assert.Contains(Game.Drawn("radar"), d => d.Color.A == 100);
    }
}
