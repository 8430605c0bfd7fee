/*
 * Runs a timed spot-the-point photo game on top of the XnaGame.XnaGame base. A photo slides into a
 * frame, a hidden spot is chosen on it, and the player steers a cursor with the thumbsticks and
 * must fire within the spot's radius before the round timer empties. Update drives a per-frame
 * state machine over the shared timers PhotoArrived, PuffTimer, PhotoRound and GameOverTimer:
 * arrival starts a round, a shot, hint or timeout starts a puff, and the end of the puff starts
 * the next mini round or the game-over countdown. Hits add to DestinationScore, which UpdateScore
 * animates on screen. When lives run out, high scores are loaded, merged by InsertScore, saved as
 * XML and shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XnaGame.Renderables;
using XnaGame.Actions;
using XnaGame.Utillities;
using XnaGame.Sounds;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

namespace WhereTheF
{
    /// <summary>
    /// Game subclass that overrides the base's load, pause, save and input hooks. Sprites are
    /// registered by name in LoadContent and looked up by those names everywhere else.
    /// </summary>
    public class WhereTheF : XnaGame.XnaGame
    {
        /// <summary>
        /// Photos are numbered 1 to MaxPhotos - 1, so 1 to 49: LoadContent, FillAllPhotos and the
        /// edit-mode clamp all stop below 50. The value also multiplies the squared streak in the
        /// hit score.
        /// </summary>
        private const int MaxPhotos = 50;
        /// <summary>
        /// Every photo is scaled so that its drawn height is this many pixels. GetPhotoPoints uses
        /// the same height to map its screen-space rectangles back onto the texture.
        /// </summary>
        private const int MaxPhotoHeight = 635;
        private const int MaxPhotoWidth = 1500;
        /// <summary>
        /// Count of numbered shutter textures and sprites, shutters/1 to shutters/9. UpdateShutter
        /// shows the one at index ShutterChoice.
        /// </summary>
        private const int ShutterCount = 9;

        /// <summary>
        /// Hit radius in screen pixels for each ShutterChoice index. A shot counts when the cursor
        /// centre lies within this distance of the spot, the puff ring is drawn at this radius and
        /// the radar is scaled to it. The nine entries line up with ShutterCount.
        /// </summary>
        public static float[] PhotoRadius = new float[] { 136,129,118,110,100,80,70,60,50};
        /// <summary>
        /// Index into PhotoRadius and into the shutter sprites. SetDifficulty sets it and
        /// PlayerSelected zeroes it.
        /// </summary>
        public static int ShutterChoice = 0;
        /// <summary>
        /// Seconds allowed per round. SetDifficulty changes it, and PhotoRound is refilled from it
        /// whenever a round or photo starts.
        /// </summary>
        private float TimePerRound = 10;
        /// <summary>
        /// Screen point on which the photo, the cursor's start position, the menu text and the
        /// pause text are centred.
        /// </summary>
        private Vector2 PhotoPin = new Vector2(965,740);
        public const int MaxScores = 10;
        /// <summary>
        /// Counts down the short gap between showing GAME OVER and calling GameOver. While it is
        /// above zero, Update skips all other game logic.
        /// </summary>
        private TimeSpan GameOverTimer = TimeSpan.Zero;
        private PhotoSprite CurrentPhoto = null;
        /// <summary>
        /// Time left in the photo's slide-in. While it is above zero, Update only counts it down,
        /// and BeginPhotoRound runs when it reaches zero. IsPhotoRoundActive also refuses shots
        /// during this time.
        /// </summary>
        private TimeSpan PhotoArrived = TimeSpan.Zero;
        /// <summary>
        /// Time left to shoot in the current round. Update counts it down, but during a puff it
        /// refills at six times real time so that the timer bars grow back.
        /// </summary>
        private TimeSpan PhotoRound = TimeSpan.Zero;
        /// <summary>
        /// Time left in the puff that follows a shot, hint or timeout. While it is above zero, no
        /// shot or hint is taken. When it expires, either the next mini round or the game-over
        /// countdown follows.
        /// </summary>
        private TimeSpan PuffTimer = TimeSpan.Zero;
        private TimeSpan PhotoTimer = TimeSpan.Zero;
        /// <summary>
        /// Shown in the score text. Only BeginPhotoRound adds to it, once per arriving photo, so
        /// mini rounds do not change it.
        /// </summary>
        private int Round = 1;
        /// <summary>
        /// Lives are kept between 0 and 5 in a full game and capped at 3 in trial. SetHeartDisplay
        /// and DoHeartPop index the heart sprites with this value.
        /// </summary>
        private int Lives = 5;
        private int Hints = 3;
        private TextSprite InstructionText = null;
        private TextSprite PausedText = null;
        private TextSprite Score = null;
        private ColorSprite ScreenDim = null;
        private SpriteFont SmallFont = null;
        private SpriteFont BigFont = null;
        private List<int> AvailablePhotos = new List<int>();
        private bool GameStarted = false;
        /// <summary>
        /// GameScore is the number drawn on screen. DestinationScore is the real total that hits
        /// and hints add to, and InsertScore saves it. UpdateScore moves GameScore toward
        /// DestinationScore one step per frame.
        /// </summary>
        private int GameScore = 0;
        private int DestinationScore = 0;
        /// <summary>
        /// Size of the next per-frame step in UpdateScore's count-up animation.
        /// </summary>
        protected int ScoreIncrement = 0;
        /// <summary>
        /// Counts the rounds played on the current photo after its first one. DisplayNewPhoto
        /// zeroes it and BeginMiniRound adds one. At 4 the photo is replaced, so each photo gets
        /// the values 0 to 3, which is four spots.
        /// </summary>
        private int MiniRound = 0;
        /// <summary>
        /// Current run of hits in a row. A missed shot resets it. Every fifth hit grants a life,
        /// and the run is squared in the hit score.
        /// </summary>
        private int PhotosInARow = 0;
        /// <summary>
        /// Count of photos shown in this game. It feeds SetDifficulty, the trial cut-off in
        /// DisplayNewPhoto and the level stored with a high score.
        /// </summary>
        private int TotalPhotosShown = 0;
        /// <summary>
        /// Value of IsTrialMode at pause time. GameWasUnPaused compares it with the current value
        /// to detect that the game left trial mode while paused.
        /// </summary>
        private bool TrialBeforePause = false;
        private Song BackGroundMusic;
        /// <summary>
        /// PhotoRadius index that the radar uses in edit mode. The D-pad with the left trigger held
        /// moves it, kept within 0 to PhotoRadius.Length - 1.
        /// </summary>
        private int EditRadius;

        /// <summary>
        /// Static handles to the cursor and background sprites, assigned in LoadContent.
        /// </summary>
        public static Sprite Cursor;
        public static Sprite BackGround;

        /// <summary>
        /// Becomes true after LoadAndSaveGame has filled the list with default scores, so the
        /// defaults are applied only once.
        /// </summary>
        public bool DefaultScoresLoaded = false;
        /// <summary>
        /// Shows the radar ring around the cursor. The left trigger toggles it during play, and
        /// SetUpForMenu turns it back on.
        /// </summary>
        protected bool PhotoRadarOn = true;


        /// <summary>
        /// Loads fonts, music, audio banks and every texture, registers sprites by name and places
        /// the fixed HUD pieces, then shows the menu. All later code reaches these sprites through
        /// the names given here, so a renamed key here must be renamed in every lookup.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            ScreenDim = new ColorSprite(DeviceManager.GraphicsDevice, Color.Red);
            SmallFont = Content.Load<SpriteFont>("WTFFontSmall");
            BigFont = Content.Load<SpriteFont>("WTFFontBig");
            SpriteFont hsfont = Content.Load<SpriteFont>("FontHS");

            InstructionText = new TextSprite(BigFont);
            PausedText = new TextSprite(BigFont);
            Score = new TextSprite(SmallFont);

            BackGroundMusic = Content.Load<Song>("Audio/music");

            // The audio engine, wave bank and sound bank are built from content files. The bank is
            // handed to Sound before HeartBeat is created from one of its cues.
            GameAudioEngine = new AudioEngine("Content/Under10Seconds.xgs");
            GameWaveBank = new WaveBank(GameAudioEngine, "Content/WaveBank.xwb");
            GameSoundBank = new SoundBank(GameAudioEngine, "Content/SoundBank.xsb");
            Sound.SoundBank = GameSoundBank;

            HeartBeat = new Sound("LastMinuteTimer");

            // Ten rows of three text sprites each (level, name, score) form the high-score table.
            // They stay hidden until DisplayHighScores.
            for (int i = 0; i < MaxScores; i++)
            {
                HighScoreLevels[i] = new TextSprite(hsfont);
                HighScoreNames[i] = new TextSprite(hsfont);
                HighScoreNumbers[i] = new TextSprite(hsfont);

                AddSprite("hslevel" + i, HighScoreLevels[i]);
                AddSprite("hsnames" + i, HighScoreNames[i]);
                AddSprite("hsscores" + i, HighScoreNumbers[i]);

                HighScoreNames[i].Visible = false;
                HighScoreNumbers[i].Visible = false;
                HighScoreLevels[i].Visible = false;
            }

            LoadTexture("highscores");
            LoadTexture("background");
            LoadTexture("cursor");
            LoadTexture("frame");
            LoadTexture("heart");
            LoadTexture("magnifyingglass");
            LoadTexture("shutter");
            LoadTexture("timerleft");
            LoadTexture("timerright");
            LoadTexture("ybutton");
            LoadTexture("score");
            LoadTexture("puff");
            LoadTexture("radar");
            LoadTexture("scorebacking");
            LoadTexture("Photos/trial");
            LoadTexture("instructions");

            // Loads shutters/1 to shutters/9. The names are 1-based while the loop index is
            // 0-based.
            for (int i = 0; i < ShutterCount; i++)
            {
                LoadTexture("shutters/" + (i + 1));
            }

            // Loads Photos/1 to Photos/49. There is no Photos/0, which matches FillAllPhotos and
            // EditPhotoNumber starting at 1.
            for (int i = 1; i < MaxPhotos; i++)
            {
                LoadTexture("Photos/" + i);
            }

            AddSprite("scorebacking", new Sprite(Textures["scorebacking"]));
            AddSprite("highscoresback", new Sprite(Textures["highscores"]));
            AddSprite("radar", new Sprite(Textures["radar"]));
            AddSprite("pausedtext", PausedText);
            AddSprite("paused", new Sprite(Textures["background"]));
            AddSprite("bg", new Sprite(Textures["background"]));
            AddSprite("timerl", new Sprite(Textures["timerleft"]));
            AddSprite("timerr", new Sprite(Textures["timerright"]));
            AddSprite("frame", new Sprite(Textures["frame"]));
            AddSprite("heart1", new Sprite(Textures["heart"]));
            AddSprite("heart2", new Sprite(Textures["heart"]));
            AddSprite("heart3", new Sprite(Textures["heart"]));
            AddSprite("heart4", new Sprite(Textures["heart"]));
            AddSprite("heart5", new Sprite(Textures["heart"]));
            AddSprite("hint1", new Sprite(Textures["magnifyingglass"]));
            AddSprite("hint2", new Sprite(Textures["magnifyingglass"]));
            AddSprite("hint3", new Sprite(Textures["magnifyingglass"]));
            AddSprite("instructions", new Sprite(Textures["instructions"]));

            for (int i = 0; i < ShutterCount; i++)
            {
                AddSprite("shutter" + (i + 1), new Sprite(Textures["shutters/" + (i + 1)]));
            }

            // The plain shutter sprite uses the last shutter texture. DisplayHighScores and
            // SetUpForMenu move the numbered shutter sprites onto its position.
            AddSprite("shutter", new Sprite(Textures["shutters/9"]));
            AddSprite("score", new Sprite(Textures["score"]));
            AddSprite("scorenum", Score);
            AddSprite("cursor", new Sprite(Textures["cursor"]));

            // Hearts are laid out right to left, 80 pixels apart, from x 640, so heart1 ends at x
            // 320. heart4 and heart5 start dimmed to alpha 80 until SetHeartDisplay recolours
            // them.
            GameSprites["heart5"].Position = new Vector2(640, 114);
            GameSprites["heart4"].Position = new Vector2(GameSprites["heart5"].Position.X-80,114);
            GameSprites["heart3"].Position = new Vector2(GameSprites["heart4"].Position.X-80,114);
            GameSprites["heart2"].Position = new Vector2(GameSprites["heart3"].Position.X-80,114);
            GameSprites["heart1"].Position = new Vector2(GameSprites["heart2"].Position.X-80,114);
            GameSprites["scorebacking"].Position = new Vector2(762, 35);
            GameSprites["heart4"].Color = new Color(255, 255, 255, 80);
            GameSprites["heart5"].Color = new Color(255, 255, 255, 80);
            GameSprites["hint1"].Position = new Vector2(1225, 107);
            GameSprites["hint2"].Position = new Vector2(1325, 107);
            GameSprites["hint3"].Position = new Vector2(1425, 107);
            GameSprites["timerl"].Position = new Vector2(170, 16);
            GameSprites["timerr"].Position = new Vector2(1184, 16);
            GameSprites["score"].Position = new Vector2(293, 30);
            GameSprites["shutter"].Position = new Vector2(824, 78);
            // Places the cursor so that its centre sits on PhotoPin.
            GameSprites["cursor"].Position = PhotoPin - new Vector2(GameSprites["cursor"].Width / 2, GameSprites["cursor"].Height / 2);
            Cursor = GameSprites["cursor"];

            AddSprite("dim", ScreenDim);
            AddSprite("instext", InstructionText);
            BackGround = GameSprites["bg"];

            // Runs last because it hides and positions sprites that are registered above.
            SetUpForMenu();
        }


        /// <summary>
        /// Starts the background song looping at volume 0.15. UpdateTimers, DisplayPuff and the
        /// pause handlers later change its volume and pause state.
        /// </summary>
        protected override void OnFirstRender()
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(BackGroundMusic);
            MediaPlayer.Volume = .15f;
            base.OnFirstRender();
        }

        public WhereTheF()
        {
            // DataFileName names the save file, which LoadGameData and SaveGameData open as
            // DataFileName plus .sav inside the storage container.
            DataFileName = "10SecondsOrLess";
        }

        /// <summary>
        /// Hides the game HUD and the photo, dims the screen and fills the ten rows from
        /// HighScoresList, moving each row to the end of the render list above the backing image.
        /// The row at LastScoreInsert is drawn black to mark the score just added.
        /// </summary>
        public void DisplayHighScores()
        {
            GameSprites["highscoresback"].Visible = true;
            // The backing goes to the end of the render list, the same way the pause and menu
            // overlays are raised elsewhere.
            SetSpriteZ(GameSprites["highscoresback"], RenderList.Count - 1);
            GameSprites["highscoresback"].Position = new Vector2(201, 143);
            GameSprites["heart5"].Visible = false;
            GameSprites["heart4"].Visible = false;
            GameSprites["heart3"].Visible = false;
            GameSprites["heart2"].Visible = false;
            GameSprites["heart1"].Visible = false;
            GameSprites["hint1"].Visible = false;
            GameSprites["hint2"].Visible = false;
            GameSprites["hint3"].Visible = false;
            GameSprites["timerl"].Visible = false;
            GameSprites["timerr"].Visible = false;
            GameSprites["score"].Visible = false;
            GameSprites["shutter"].Visible = false;
            GameSprites["scorebacking"].Visible = false;
            // The numbered shutter sprites are reset onto the plain shutter's position while they
            // are hidden.
            for (int i = 0; i < ShutterCount; i++)
            {
                GameSprites["shutter" + (i + 1)].Visible = false;
                GameSprites["shutter" + (i + 1)].Position = GameSprites["shutter"].Position;
            }
            GameSprites["cursor"].Visible = false;
            GameSprites["frame"].Visible = false;
            Score.Visible = false;
            ScreenDim.Visible = true;
            if (CurrentPhoto != null)
            {
                CurrentPhoto.Visible = false;
            }

            for (int i = 0; i < MaxScores; i++)
            {
                HighScoreLevels[i].Text = HighScoresList.Level[i].ToString();
                // A null name from a loaded file is shown as Guest.
                HighScoreNames[i].Text = HighScoresList.PlayerName[i] == null ? "Guest" : HighScoresList.PlayerName[i];
                // Formats with thousands separators. For example, 14500 prints as 14,500, and the
                // trailing 0 makes a zero score print as 0.
                HighScoreNumbers[i].Text = string.Format("{0:###,###,##0}", HighScoresList.Score[i]);

                // Rows stack upward from y 760, with row i sitting i*(height+5) pixels higher.
                // With a height of 40, row 3 lands at y 625, so index 9, the top entry, is drawn
                // highest. Levels and scores are centred on x 930 and x 1520.
                HighScoreNames[i].Position = new Vector2(295, 760) - new Vector2(0, i * (HighScoreNames[i].Height + 5));
                HighScoreLevels[i].Position = new Vector2(930, 760) - new Vector2(HighScoreLevels[i].Width / 2, i * (HighScoreNames[i].Height + 5));
                HighScoreNumbers[i].Position = new Vector2(1520, 760) - new Vector2(HighScoreNumbers[i].Width / 2, i * (HighScoreNames[i].Height + 5));

                HighScoreNames[i].Color = new Color(86, 101, 104, 255);
                HighScoreNumbers[i].Color = new Color(86, 101, 104, 255);
                HighScoreLevels[i].Color = new Color(86, 101, 104, 255);

                HighScoreNames[i].Visible = true;
                HighScoreNumbers[i].Visible = true;
                HighScoreLevels[i].Visible = true;
            
                SetSpriteZ(HighScoreLevels[i], RenderList.Count - 1);
                SetSpriteZ(HighScoreNames[i], RenderList.Count - 1);
                SetSpriteZ(HighScoreNumbers[i], RenderList.Count - 1);

                // LastScoreInsert is -1 when no new score was inserted, so then no row is
                // highlighted.
                if (i == LastScoreInsert)
                {
                    HighScoreNames[i].Color = new Color(0, 0, 0, 255);
                    HighScoreNumbers[i].Color = new Color(0, 0, 0, 255);
                    HighScoreLevels[i].Color = new Color(0, 0, 0, 255);
                }                
            
            }
        }

        /// <summary>
        /// Hides only the table and its rows. SetUpForMenu and PlayerSelected take care of the rest
        /// of the screen.
        /// </summary>
        public void HideHighScores()
        {
            GameSprites["highscoresback"].Visible = false;


            for (int i = 0; i < MaxScores; i++)
            {
                HighScoreNames[i].Visible = false;
                HighScoreNumbers[i].Visible = false;
                HighScoreLevels[i].Visible = false;
            }
        }

        /// <summary>
        /// Parallel arrays indexed by high-score row, matching the arrays in HighScoresList.
        /// </summary>
        TextSprite[] HighScoreNames = new TextSprite[MaxScores];
        TextSprite[] HighScoreNumbers = new TextSprite[MaxScores];
        TextSprite[] HighScoreLevels = new TextSprite[MaxScores];

        /// <summary>
        /// Default entries rise with their index, and InsertScore keeps that order, so index 0
        /// holds the lowest score and index 9 the highest.
        /// </summary>
        HighScoreData HighScoresList = new HighScoreData(MaxScores);
        protected Sound HeartBeat = null;

        /// <summary>
        /// Bursts 20 small hearts from the heart sprite numbered Lives, so Lives must be between 1
        /// and 5 when this is called. Each heart gets a random BallisticsAction start vector (x
        /// from -100 to 100, y from -150 to -50) and a fixed (0, 200) vector, turns by pi and fades
        /// to transparent over 2.5 seconds, after which a KillAction runs.
        /// </summary>
        public void DoHeartPop()
        {
            Vector2 pos = GameSprites["heart" + Lives].Position;
            List<SpriteAction> actions = new List<SpriteAction>();
            
            for (int i = 0; i < 20; i++)
            {
                // The list is reused for each heart. ToArray hands each MultiAction its own copy,
                // so clearing the list does not affect hearts already made.
                actions.Clear();
                actions.Add(new BallisticsAction(new Vector2(-100+(float)(Random.NextDouble()*200),-50-(float)(Random.NextDouble()*100)), new Vector2(0, 200), TimeSpan.FromSeconds(2.5)));
                actions.Add(new RotateBy((float)Math.PI, TimeSpan.FromSeconds(2.5)));
                actions.Add(new ColorTo(Color.TransparentWhite, TimeSpan.FromSeconds(2.5)));
                Sprite newheart = new Sprite(Textures["heart"]);
                // Random scale between 0.4 and 0.8.
                newheart.Scale = (.4f+(float)(Random.NextDouble()*.4f));
                newheart.Position = pos;
                newheart.RunAction(new MultiAction(actions.ToArray()));
                newheart.RunAction(new KillAction());
                // Named noname0 to noname19. A later burst reuses the same names.
                AddSprite("noname"+i, newheart);
            }
        }

        /// <summary>
        /// Returns to the title state. It dims the screen with translucent black, hides the HUD and
        /// the high scores, removes the photo and any puffs, clears the game-over flag and the
        /// round timer, and shows the instructions image on top. It also resets the player choice
        /// and Round.
        /// </summary>
        public void SetUpForMenu()
        {
            PhotoRadarOn = true;
            IsPlayerSelected = false;
            ScreenDim.Width = ScreenWidth;
            ScreenDim.Height = ScreenHeight;
            ScreenDim.Position = new Vector2(0, 0);
            ScreenDim.Color = new Color(0, 0, 0, 100);
            ScreenDim.Visible = true;
            
            HideHighScores();
            GameSprites["highscoresback"].Visible = false;
            GameSprites["heart5"].Visible = false;
            GameSprites["heart4"].Visible = false;
            GameSprites["heart3"].Visible = false;
            GameSprites["heart2"].Visible = false;
            GameSprites["heart1"].Visible = false;
            GameSprites["hint1"].Visible = false;
            GameSprites["hint2"].Visible = false;
            GameSprites["hint3"].Visible = false;
            GameSprites["timerl"].Visible = false;
            GameSprites["timerr"].Visible = false;
            GameSprites["score"].Visible = false;
            GameSprites["scorebacking"].Visible = false;
            GameSprites["shutter"].Visible = false;
            GameSprites["cursor"].Visible = false;
            GameSprites["frame"].Visible = false;
            for (int i = 0; i < ShutterCount; i++)
            {
                GameSprites["shutter" + (i + 1)].Visible = false;
                GameSprites["shutter" + (i + 1)].Position = GameSprites["shutter"].Position;
            }
            Score.Visible = false;
            ScoreIncrement = 0;
            InstructionText.Text = "Press Start to Play";
            // Centres the prompt on PhotoPin, raised 200 pixels.
            InstructionText.Position = PhotoPin - new Vector2(InstructionText.Width / 2, InstructionText.Height / 2+200);
            InstructionText.Visible = true;
            Round = 0;
            ChoosePlayer = true;
            IsPlayerSelected = false;
            if (CurrentPhoto != null)
            {
                RemoveSprite(CurrentPhoto);
                CurrentPhoto = null;
            }
            IsGameOver = false;
            PhotoRound = TimeSpan.Zero;
            // Every puff sprite is added under the name p in DisplayPuff, so they are removed by
            // that name.
            RemoveSprite("p");

            GameSprites["instructions"].Visible = true;
            SetSpriteZ(GameSprites["instructions"], RenderList.Count - 1);
        }

        private bool IsGameOver = false;

        /// <summary>
        /// Ends the game and starts saving. With a valid memory unit, LoadAndSaveGame runs now.
        /// Otherwise RequestMemoryUnit is set, and DeviceSelectionComplete calls LoadAndSaveGame
        /// once IsGameOver is true.
        /// </summary>
        public void GameOver()
        {
            Lives = 0;
            IsGameOver = true;
            GameStarted = false;
            GameSprites["radar"].Visible = false;
            
            if (MemoryUnitValid)
            {
                LoadAndSaveGame();
            }
            else
            {
                RequestMemoryUnit = true;
            }
        }

        /// <summary>
        /// Starts a new game once a player is chosen. It refills the photo pool, shows the first
        /// photo, reveals the HUD and resets score, rounds, streak and timers. A full game starts
        /// with 5 lives and 3 hints, a trial game with 3 and 2.
        /// </summary>
        protected override void PlayerSelected()
        {
            AvailablePhotos.Clear();
            FillAllPhotos();

            // Zeroed before DisplayNewPhoto so that the first photo counts as 1, which gives a
            // difficulty level of 0 at the start.
            TotalPhotosShown = 0;
            DisplayNewPhoto();
            ScreenDim.Visible = false;
            InstructionText.Visible = false;
            GameSprites["heart5"].Visible = true;
            GameSprites["heart4"].Visible = true;
            GameSprites["heart3"].Visible = true;
            GameSprites["heart2"].Visible = true;
            GameSprites["heart1"].Visible = true;
            GameSprites["hint1"].Visible = true;
            GameSprites["hint2"].Visible = true;
            GameSprites["hint3"].Visible = true;
            GameSprites["timerl"].Visible = true;
            GameSprites["timerr"].Visible = true;
            GameSprites["score"].Visible = true;
            GameSprites["scorebacking"].Visible = true;
            GameSprites["shutter"].Visible = true;
            GameSprites["cursor"].Visible = true;
            GameSprites["frame"].Visible = true;
            Score.Visible = true;

            GameStarted = true;
            ScoreIncrement = 0;
            GameScore = 0;
            DestinationScore = 0;
            ScoreIncrement = 0;
            Score.Text = GameScore.ToString();
            GameSprites["instructions"].Visible = false;

            Round = 0;
            MiniRound = 0;
            Lives = 5;
            Hints = 3;
            if (IsTrialMode)
            {
                Hints = 2;
                Lives = 3;
            }
            PhotosInARow = 0;
            SetHeartDisplay();
            PhotoRound = TimeSpan.Zero;
            PuffTimer = TimeSpan.Zero;
            ShutterChoice = 0;

            base.PlayerSelected();
        }

        /// <summary>
        /// Shows only the shutter sprite for the current ShutterChoice: index i shows sprite
        /// shutter(i+1), and all the others are hidden.
        /// </summary>
        public void UpdateShutter()
        {
            for (int i = 0; i < ShutterCount; i++)
            {
                GameSprites["shutter" + (1 + i)].Visible = false;
                if (ShutterChoice==i)
                {
                    GameSprites["shutter" + (1 + i)].Visible = true;
                }
            }
        }

        /// <summary>
        /// Sets the scale so the drawn height is MaxPhotoHeight. A 1270-pixel-tall texture gets a
        /// scale of 0.5, and the width follows the same ratio.
        /// </summary>
        public void ScaleForPhoto(Sprite photo)
        {
            photo.Scale = MaxPhotoHeight / (float)photo.Height;
        }

        /// <summary>
        /// Turns on the spot editor. The stick speeds swap, the cursor is kept on the photo, rounds
        /// last a day, trial mode reads false and ButtonPushed handles the editing buttons instead
        /// of play.
        /// </summary>
        public static bool InEditMode = false;

        /// <summary>
        /// Moves the cursor by both thumbsticks, with the left stick at full speed and the right at
        /// 0.3. Edit mode reverses this to 0.15 and 1.25. The cursor centre is then clamped to the
        /// screen below the title-safe top, or to the photo's scaled bounds in edit mode, and the
        /// cursor is raised to the top of the draw order.
        /// </summary>
        public void UpdateCursor(GameTime gametime)
        {
            Sprite Cursor = GameSprites["cursor"];
            Rectangle safearea = GraphicsDevice.Viewport.TitleSafeArea;
            float LeftX = currentGamePadState.ThumbSticks.Left.X;
            float LeftY = currentGamePadState.ThumbSticks.Left.Y;
            float RightX = currentGamePadState.ThumbSticks.Right.X;
            float RightY = currentGamePadState.ThumbSticks.Right.Y;
            // Uses the milliseconds component of the frame time. At 16 ms with the left stick at X
            // 0.5 and the right stick at X 1.0, the cursor moves 8 + 4.8 = 12.8 pixels right.
            float elapsedTime = gametime.ElapsedGameTime.Milliseconds;
            float cursorHalfWidth = Cursor.Width / 2;
            float cursorHalfHeight = Cursor.Height / 2;
            float cursorxdelta = (LeftX * elapsedTime * 1) + (RightX * elapsedTime * .3f);
            float cursorydelta = (LeftY * elapsedTime * 1) + (RightY * elapsedTime * .3f);

            if (InEditMode)
            {
                cursorxdelta = (LeftX * elapsedTime * .15f) + (RightX * elapsedTime * 1.25f);
                cursorydelta = (LeftY * elapsedTime * .15f) + (RightY * elapsedTime * 1.25f);
            }

            // Stick Y is positive when pushed up but screen Y grows downward, hence the minus
            // sign.
            Cursor.Position += new Vector2(cursorxdelta, -cursorydelta);
            float rightcursorboundary = ScreenWidth;
            float leftcursorboundary = 0;
            float topcursorboundary = safearea.Y;
            float bottomcursorboundary = ScreenHeight;
            // Edit mode reads CurrentPhoto here, so a photo must already be shown.
            if (InEditMode)
            {
                leftcursorboundary = CurrentPhoto.Position.X;
                topcursorboundary = CurrentPhoto.Position.Y;
                rightcursorboundary = CurrentPhoto.Position.X + CurrentPhoto.Width * CurrentPhoto.Scale;
                bottomcursorboundary = CurrentPhoto.Position.Y + CurrentPhoto.Height * CurrentPhoto.Scale;
            }
            // Each test compares the cursor centre, not its corner, with the boundary. It then
            // shifts the sprite so that the centre sits exactly on the edge.
            if (Cursor.Position.X + cursorHalfWidth <= leftcursorboundary)
            {
                Cursor.Position = new Vector2(leftcursorboundary - cursorHalfWidth, Cursor.Position.Y);
            }
            if (Cursor.Position.X + cursorHalfWidth >= rightcursorboundary)
            {
                Cursor.Position = new Vector2(rightcursorboundary - cursorHalfWidth, Cursor.Position.Y);
            }
            if (Cursor.Position.Y + cursorHalfHeight <= topcursorboundary)
            {
                Cursor.Position = new Vector2(Cursor.Position.X, topcursorboundary - cursorHalfHeight);
            }
            if (Cursor.Position.Y + cursorHalfHeight >= bottomcursorboundary)
            {
                Cursor.Position = new Vector2(Cursor.Position.X, bottomcursorboundary - cursorHalfHeight);
            }

            SetSpriteZ(Cursor, RenderList.Count - 1);
        }

        /// <summary>
        /// The music is paused only while it is playing, and all Sound cues are paused as well.
        /// </summary>
        public void PauseAllSound()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
            }
            Sound.PauseAllSounds();
        }

        /// <summary>
        /// The music is resumed only if it is paused, so a song that was stopped or never started
        /// is left alone.
        /// </summary>
        public void ResumeAllSound()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            Sound.ResumeAllSounds();
        }


        /// <summary>
        /// Finishes the current round with a ring of 25 puffs around the spot and a sound, and sets
        /// the puff timer that Update waits on. Callers pass pure red for a miss and green for a
        /// hit or hint. The red channel picks the miss or correct cue, and the colour tints the
        /// puffs.
        /// </summary>
        public void DisplayPuff(Color col)
        {
            // While this 1.75-second timer runs, Update refills PhotoRound at six times real time.
            // 1.75 s × 6 = 10.5 s, which covers a full 10-second timer after a miss.
            PuffTimer = TimeSpan.FromSeconds(1.75);
            // 2π/25 radians per puff, so the 25 puffs close a full circle.
            float puffrad = (float)(2 * Math.PI / 25f);
            float currot = 0;
            GameSprites["shutter"].Visible = true;
            Cue cue;
            if (col.R == 255)
            {
                // A numbered Miss cue is picked at random, and the music is paused for it.
                // BeginMiniRound and BeginPhotoRound resume the music.
                cue = GameSoundBank.GetCue("Miss" + Random.Next(1, 4));
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                }
                cue.Play();
            }
            else
            {
                // A hit or hint raises the music to 0.3 and plays the Correct cue.
                MediaPlayer.Volume = .3f;
                cue = GameSoundBank.GetCue("Correct");
                cue.Play();
            }

            // The heartbeat stops here. UpdateTimers starts it again at the next active round.
            HeartBeat.Stop();

            float curx = CurrentPhoto.PhotoSpotOnScreen.X;
            float cury = CurrentPhoto.PhotoSpotOnScreen.Y;
            // The first interval grows by 10 ms per puff (10, 20, up to 250 ms), so the puffs
            // appear one after another around the ring. Each starts hidden and becomes visible
            // after its delay.
            float milisec = 10;
            for (int i = 0; i < 25; i++)
            {
                Sprite puff = new Sprite(Textures["puff"]);
                puff.RunAction(new IntervalAction(TimeSpan.FromMilliseconds(milisec)));
                puff.RunAction(new VisibleAction(true));
                puff.RunAction(new IntervalAction(TimeSpan.FromSeconds(1)));
                puff.RunAction(new IntervalAction(TimeSpan.FromMilliseconds(milisec)));
                puff.RunAction(new KillAction());
                puff.Color = col;
                // Places each puff's centre on the circle of radius PhotoRadius[ShutterChoice]
                // around the spot by subtracting half the puff's size.
                puff.Position = new Vector2(curx + PhotoRadius[ShutterChoice] * (float)Math.Cos(currot) - puff.Width / 2, cury + PhotoRadius[ShutterChoice] * (float)Math.Sin(currot) - puff.Height / 2);
                puff.Visible = false;
                currot += puffrad;
                // All puffs share the name p, which SetUpForMenu passes to RemoveSprite.
                AddSprite("p", puff);
                milisec += 10f;
            }
        }

        /// <summary>
        /// Draws the two timer bars from the fraction of the round left and drives the heartbeat.
        /// percentage = 1 - (T - R)/T, which reduces to R/T. With T 10 and R 4, percentage is 0.4.
        /// </summary>
        public void UpdateTimers()
        {

            float percentage = 1f - (float)(TimePerRound - PhotoRound.TotalSeconds) / TimePerRound;
            // The left bar keeps its right-hand share. With percentage 0.4 the clip starts 60% in,
            // 40% of the width remains, and the sprite moves right by the same 60% so the visible
            // part stays in place.
            GameSprites["timerl"].ClipRect = new Rectangle((int)(GameSprites["timerl"].Width * (1 - percentage)), 0, (int)(GameSprites["timerl"].Width - ((1 - percentage) * GameSprites["timerl"].Width)), GameSprites["timerl"].Height);
            GameSprites["timerl"].Position = new Vector2(170, 16) + new Vector2(GameSprites["timerl"].Width * (1 - percentage), 0);
            // The right bar keeps its left-hand share, the first 40% in the example above.
            GameSprites["timerr"].ClipRect = new Rectangle(0, 0, (int)(GameSprites["timerr"].Width * percentage), GameSprites["timerr"].Height);

            // During an active round the heartbeat gets louder as time runs out. With R/T at 0.4,
            // the Beat category volume is 1 + 1.5 × 0.6 = 1.9 and the music volume drops to 0.15 ×
            // 0.4 = 0.06. If the cue is not playing, it is started instead, and the volume takes
            // effect on the next frame.
            if (IsPhotoRoundActive())
            {
                if (HeartBeat.IsPlaying)
                {
                    AudioCategory ac = GameAudioEngine.GetCategory("Beat");
                    float altper = 1 - percentage;
                    // When PhotoRound exceeds TimePerRound, percentage goes above 1. Clamping
                    // keeps the heartbeat volume from falling below 1.
                    if (altper < 0)
                    {
                        altper = 0;
                    }
                    ac.SetVolume(1 + 1.5f * (altper));
                    MediaPlayer.Volume = .15f * percentage;
                }
                else
                {
                    HeartBeat.Play();
                }
            }

            // While a photo is sliding in, both bars are shown unclipped at their home positions,
            // overriding the clip set above.
            if (PhotoArrived > TimeSpan.Zero)
            {
                GameSprites["timerr"].ClipRect = Rectangle.Empty;
                GameSprites["timerl"].ClipRect = Rectangle.Empty;
                GameSprites["timerl"].Position = new Vector2(170, 16);
                GameSprites["timerr"].Position = new Vector2(1184, 16);
            }
        }

        /// <summary>
        /// Animates the displayed score toward DestinationScore. The step halves until it no longer
        /// overshoots, is at least 1, and then grows by 1 + step/5 each frame. From 0 toward 14500
        /// with step 1, the shown values go 1, 3, 6 and so on, accelerating and then settling onto
        /// the target. When the two are equal, the step resets to 1.
        /// </summary>
        public void UpdateScore()
        {
            int temp = GameScore;
            if (DestinationScore > temp)
            {
                while (temp + ScoreIncrement > DestinationScore)
                {
                    ScoreIncrement /= 2;
                }
                if (ScoreIncrement == 0)
                {
                    ScoreIncrement = 1;
                }
                temp += ScoreIncrement;
                ScoreIncrement += 1 + ScoreIncrement / 5;
                GameScore = temp;
            }
            else if (DestinationScore < temp)
            {
                GameScore = DestinationScore;
            }
            else
            {
                ScoreIncrement = 1;
            }
            GameScore = temp;
            Score.Text = "Round: " + Round + " Score: " + string.Format("{0:###,###,##0}",GameScore);
            // Keeps the draw order photo below score backing below frame, since a new photo or a
            // raised sprite may have shuffled them.
            if (CurrentPhoto != null)
            {
                SetSpriteZ(GameSprites["scorebacking"], GetSpriteZ(GameSprites["frame"]) - 1);
                SetSpriteZ(CurrentPhoto, GetSpriteZ(GameSprites["scorebacking"]) - 1);
            }
            // Centres the score text on (544, 278) from its current measured size.
            Score.Position = new Vector2(544 - Score.Width / 2, 278 - Score.Height / 2);
        }

        /// <summary>
        /// Starts the next round on the same photo. It resumes music paused by a miss, sets
        /// difficulty, picks a new spot and refills the timer. On the fourth mini round it replaces
        /// the photo instead, and that photo's arrival then starts its own first round through
        /// BeginPhotoRound.
        /// </summary>
        public void BeginMiniRound()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }

            // SetDifficulty runs before MiniRound is incremented, so the level uses the previous
            // count.
            SetDifficulty();
            MiniRound++;

            GameSprites["shutter"].Visible = false;
            Cue cue = GameSoundBank.GetCue("shutteropen");
            cue.Play();
            CurrentPhoto.ChooseNewSpot();
            PhotoRound = TimeSpan.FromSeconds(TimePerRound);

            if (InEditMode)
            {
                // In edit mode the round lasts a day, so the timer does not end it while spots are
                // marked.
                PhotoRound = TimeSpan.FromDays(1);
            }

            if (MiniRound == 4)
            {
                DisplayNewPhoto();
            }
        }

        /// <summary>
        /// Merges DestinationScore into the ascending list. It finds the highest index whose score
        /// is below the new one, shifts the entries from 1 to that index down one place (dropping
        /// index 0, the lowest) and writes the new entry there. With the defaults 5000, 15000,
        /// 25000 and so on, a score of 30000 gives eligible 2, and the list becomes 15000, 25000,
        /// 30000, 35000 and onward. If no entry is lower, LastScoreInsert stays -1.
        /// </summary>
        public void InsertScore()
        {
            LastScoreInsert = -1;
            int eligible = -1;
            for (int i = 0; i < HighScoresList.Count; i++)
            {
                if (DestinationScore > HighScoresList.Score[i])
                {
                    eligible = i;
                }
            }

            if (eligible >= 0)
            {
                int lasthighscore = 0;
                string lastname = "Guest";
                int lastlevel = 0;
                for (int i = eligible; i >= 0; i--)
                {
                    // The first pass holds the entry at eligible. Each later pass writes the held
                    // entry one index lower and picks up the one it replaces, so the old index-0
                    // entry is what remains held at the end.
                    if (lasthighscore == 0)
                    {
                        lasthighscore = HighScoresList.Score[i];
                        lastname = HighScoresList.PlayerName[i];
                        lastlevel = HighScoresList.Level[i];
                    }
                    else
                    {
                        int temp = HighScoresList.Score[i];
                        string tname = HighScoresList.PlayerName[i];
                        int levtemp = HighScoresList.Level[i] ;
                        HighScoresList.Score[i] = lasthighscore;
                        HighScoresList.PlayerName[i] = lastname;
                        HighScoresList.Level[i] = lastlevel;
                        lasthighscore = temp;
                        lastname = tname;
                        lastlevel = levtemp;
                    }
                }
                HighScoresList.Score[eligible] = DestinationScore;
                // Uses the gamertag when a profile is present, and Guest otherwise. The level
                // recorded is the number of photos shown.
                HighScoresList.PlayerName[eligible] = GamerProfile == null ? "Guest" : GamerProfile.Gamertag;
                HighScoresList.Level[eligible] = TotalPhotosShown;
                LastScoreInsert = eligible;
            }
        }

        /// <summary>
        /// Row of the last inserted high score, or -1 for none. DisplayHighScores uses it to
        /// highlight that row.
        /// </summary>
        public int LastScoreInsert = -1;

        /// <summary>
        /// Fills HighScoresList from the .sav XML file in the storage container. It falls back to
        /// the defaults when there is no device or no file, and also on any exception, which
        /// additionally sets ErrorLoadingData. InsertScore runs last so the finished game's score
        /// is merged into whichever list was loaded.
        /// </summary>
        protected override void LoadGameData()
        {
            if (StorageDevice == null)
            {
                LoadDefaultScoresList();
            }
            else
            {
                try
                {
                    string filePath = Path.Combine(StorageContainer.Path, DataFileName + ".sav");

                    if (File.Exists(filePath))
                    {
                        using (FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                            HighScoresList = (HighScoreData)serializer.Deserialize(fileStream);
                        }
                    }
                    else
                    {
                        LoadDefaultScoresList();
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    ErrorLoadingData = true;
                    LoadDefaultScoresList();
                }
            }
            base.LoadGameData();
            InsertScore();
        }

        /// <summary>
        /// Shows the table after the base finishes loading and saving, so the highlighted row
        /// reflects the merged list.
        /// </summary>
        protected override void LoadAndSaveGameComplete()
        {
            DisplayHighScores();
            base.LoadAndSaveGameComplete();
        }

        /// <summary>
        /// Covers the case where GameOver found no valid memory unit: once a device is chosen, the
        /// save starts if the game has ended.
        /// </summary>
        protected override void DeviceSelectionComplete()
        {
            if (IsGameOver)
            {
                LoadAndSaveGame();
            }
            base.DeviceSelectionComplete();
        }

        /// <summary>
        /// Puts default scores in the list once, before the first load, so there is a full list
        /// even before any file is read.
        /// </summary>
        protected override void LoadAndSaveGame()
        {
            if (!DefaultScoresLoaded)
            {
                LoadDefaultScoresList();
                DefaultScoresLoaded = true;
            }
            base.LoadAndSaveGame();
        }

        /// <summary>
        /// Writes HighScoresList as XML to the .sav file. File.OpenWrite does not truncate an
        /// existing file, so the stream is rewound and SetLength(0) empties it first. Without this,
        /// a shorter document would leave trailing bytes from the old file. Errors are only traced.
        /// </summary>
        protected override void SaveGameData()
        {
            try
            {
                string filePath = Path.Combine(StorageContainer.Path, DataFileName + ".sav");
                FileStream fileStream = File.OpenWrite(filePath);
                fileStream.Seek(0, System.IO.SeekOrigin.Begin);
                fileStream.SetLength(0);
                using (fileStream)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    serializer.Serialize(fileStream, HighScoresList);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }

            base.SaveGameData();
        }

        /// <summary>
        /// Pauses music and cues, and remembers whether the game was in trial mode when the pause
        /// began.
        /// </summary>
        protected override void GameWasPaused()
        {
            PauseAllSound();
            TrialBeforePause = IsTrialMode;
            base.GameWasPaused();
        }

        /// <summary>
        /// Resumes audio. It then checks whether the game switched from trial to full while paused,
        /// which happens when buying.
        /// </summary>
        protected override void GameWasUnPaused()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            Sound.ResumeAllSounds();

            //This is when buying game
            if (TrialBeforePause && !IsTrialMode && !IsGameOver && IsPlayerSelected)
            {
                if (CurrentPhoto != null)
                {
                    CurrentPhoto.KillAllActions();
                    CurrentPhoto.Visible = false;
                    CurrentPhoto.IsDead = true;
                }
                DisplayNewPhoto();
                Lives = 5;
                Hints = 3;
                SetHeartDisplay();
                DoHeartPop();
            }

            base.GameWasUnPaused();
        }

        /// <summary>
        /// True from a B press until its release in edit mode, while the newest rectangle follows
        /// the cursor.
        /// </summary>
        private bool DrawingRect = false;

        /// <summary>
        /// Stretches the newest edit rectangle from its fixed top-left corner to the cursor centre
        /// each frame while B is held.
        /// </summary>
        public void UpdateDrawingRect()
        {
            if (DrawingRect)
            {
                ColorSprite rect = CurrentRectSprites[CurrentRectSprites.Count - 1];
                rect.Color = new Color(255, 0, 0, 50);
                float curx = GameSprites["cursor"].Position.X + GameSprites["cursor"].Width / 2;
                float cury = GameSprites["cursor"].Position.Y + GameSprites["cursor"].Height / 2;
                rect.Width = (int)(curx - rect.Position.X);
                rect.Height = (int)(cury - rect.Position.Y);
            }
        }

        /// <summary>
        /// Sizes the radar so its scaled width is 2 × radius / 97 times the texture width and
        /// centres it on the cursor centre, one step below the cursor in the draw order. For a
        /// radius of 118 the scale is about 2.43. Edit mode sizes it from EditRadius instead of
        /// ShutterChoice.
        /// </summary>
        public void UpdateRadar()
        {
            if (PhotoRadarOn)
            {
                float curx = GameSprites["cursor"].Position.X + GameSprites["cursor"].Width / 2;
                float cury = GameSprites["cursor"].Position.Y + GameSprites["cursor"].Height / 2;
                float radarscale = 2 * PhotoRadius[ShutterChoice] / 97;

                if (InEditMode)
                {
                    radarscale = 2 * PhotoRadius[EditRadius] / 97;
                }
                GameSprites["radar"].Scale = radarscale;
                GameSprites["radar"].Position = new Vector2(curx, cury) + new Vector2(-GameSprites["radar"].Scale * GameSprites["radar"].Width / 2, -GameSprites["radar"].Scale * GameSprites["radar"].Height / 2);
                GameSprites["radar"].Visible = true;
                SetSpriteZ(GameSprites["radar"], GetSpriteZ(GameSprites["cursor"]) - 1);
            }
            else
            {
                GameSprites["radar"].Visible = false;
            }
        }

        /// <summary>
        /// Fills every row with Guest, a score of 5000 + 10000 × i and level i. This gives 5000 at
        /// index 0 up to 95000 at index 9, in the ascending order that InsertScore expects.
        /// </summary>
        public void LoadDefaultScoresList()
        {
            for (int i = 0; i < HighScoresList.Count; i++)
            {
                HighScoresList.PlayerName[i] = "Guest";
                HighScoresList.Score[i] = 5000 + (10000 * i);
                HighScoresList.Level[i] = i;
            }
        }
        

        /// <summary>
        /// Per-frame driver with these priorities. A pause shows the pause overlay and stops game
        /// logic. A running GameOverTimer counts down to GameOver. A finished game only runs the
        /// base. Otherwise the HUD updates, and then exactly one of three timers advances: photo
        /// arrival, puff or round. base.Update runs at the end of every path.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (!GamePaused)
            {
                // The overlay is hidden only when no game-over countdown is running, because the
                // GAME OVER text reuses the same pause sprites.
                if (GameOverTimer <= TimeSpan.Zero)
                {
                    PausedText.Visible = false;
                    GameSprites["paused"].Visible = false;
                }
            }
            if (GamePaused)
            {
                
                    PausedText.Visible = true;
                    PausedText.Text = "GAME PAUSED";
                    PausedText.Position = PhotoPin - new Vector2(PausedText.Width / 2, PausedText.Height / 2 + 175);
                    GameSprites["paused"].Visible = true;
                    SetSpriteZ(GameSprites["paused"], RenderList.Count - 1);
                    SetSpriteZ(PausedText, RenderList.Count - 1);
                
            }
            else if (GameOverTimer > TimeSpan.Zero)
            {
                GameOverTimer = GameOverTimer - gameTime.ElapsedGameTime;
                if (GameOverTimer <= TimeSpan.Zero)
                {
                    GameOver();
                }
            }
            else
            {
                if (IsGameOver)
                {
                    base.Update(gameTime);
                    return;
                }

                // Cursor movement runs before the timer and radar updates, so the radar is placed
                // around the cursor's new position on the same frame.
                if (GameStarted)
                {
                    UpdateCursor(gameTime);
                    UpdateTimers();
                    UpdateScore();
                    UpdateRadar();
                    UpdateDrawingRect();

                    // Arrival comes first: no round time passes until the photo has finished
                    // sliding in.
                    if (PhotoArrived > TimeSpan.Zero)
                    {
                        PhotoArrived -= gameTime.ElapsedGameTime;
                        if (PhotoArrived <= TimeSpan.Zero)
                        {
                            BeginPhotoRound();
                        }
                    }
                    else if (PuffTimer > TimeSpan.Zero)
                    {
                        // During a puff the round timer refills at six times real time, so the
                        // bars grow back before the next round.
                        PhotoRound += TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds * 6);
                        PuffTimer -= gameTime.ElapsedGameTime;
                        // At the end of the puff, no lives left means GAME OVER is shown and
                        // GameOver is called 0.3 seconds later. Otherwise the next mini round
                        // begins.
                        if (PuffTimer < TimeSpan.Zero)
                        {
                            if (Lives <= 0)
                            {
                                PausedText.Visible = true;
                                PausedText.Text = "GAME OVER";
                                PausedText.Position = PhotoPin - new Vector2(PausedText.Width / 2, PausedText.Height / 2 + 175);
                                GameSprites["paused"].Visible = true;
                                SetSpriteZ(GameSprites["paused"], RenderList.Count - 1);
                                SetSpriteZ(PausedText, RenderList.Count - 1);
                                GameOverTimer = TimeSpan.FromSeconds(.3);
                            }
                            else
                            {
                                BeginMiniRound();
                            }
                        }
                    }
                    else if (PhotoRound > TimeSpan.Zero)
                    {
                        // The round counts down. When it runs out, the timeout costs a life and
                        // starts a red puff, just as a miss does.
                        PhotoRound -= gameTime.ElapsedGameTime;
                        UpdateShutter();
                        if (PhotoRound <= TimeSpan.Zero)
                        {
                            DisplayPuff(new Color(255, 0, 0, 255));
                            Lives--;
                            SetHeartDisplay();
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the first Lives hearts and the first Hints magnifying glasses at full alpha and
        /// the rest at alpha 80. With 3 lives, heart1 to heart3 are bright and heart4 and heart5
        /// are dimmed.
        /// </summary>
        public void SetHeartDisplay()
        {

            for (int i = 0; i < 5; i++)
            {
                if (i < Lives)
                {
                    GameSprites["heart" + (i + 1)].Color = new Color(255, 255, 255, 255);
                }
                else
                {
                    GameSprites["heart" + (i + 1)].Color = new Color(255, 255, 255, 80);
                }
            }

            for (int i = 0; i < 3; i++)
            {
                string name = "hint" + (i + 1);
                if (i < Hints)
                {
                    GameSprites[name].Color = new Color(255, 255, 255, 255);
                }
                else
                {
                    GameSprites[name].Color = new Color(255, 255, 255, 80);
                }

            }
        }


        /// <summary>
        /// Ends the round as a miss with a red puff and moves on to a fresh photo. Lives and streak
        /// are left as they are.
        /// </summary>
        public void EndPhotoRound()
        {
            DisplayPuff(new Color(255, 0, 0, 255));
            DisplayNewPhoto();
            GameSprites["shutter"].Visible = true;
        }

        /// <summary>
        /// Starts the first round on a photo that has just arrived. It resumes music paused by a
        /// miss, hides the shutter, refills the timer, turns on the photo's preview drawing, counts
        /// the round and recomputes difficulty.
        /// </summary>
        public void BeginPhotoRound()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            GameSprites["shutter"].Visible = false;
            PhotoRound = TimeSpan.FromSeconds(TimePerRound);

            if (InEditMode)
            {
                PhotoRound = TimeSpan.FromDays(1);
            }

            GameSprites["shutter"].Visible = false;
            CurrentPhoto.RenderPreview = true;

            Round++;

            SetDifficulty();
        }

        /// <summary>
        /// Maps progress to a round time and a PhotoRadius index. level = TotalPhotosShown × 4 - 4
        /// + MiniRound, so the third photo in mini round 2 gives 8 + 2 = 10. That falls in the "up
        /// to 11" band: 10 seconds and ShutterChoice 2, a radius of 118. The bands run in order,
        /// and anything past 225 gets 5 seconds and index 8.
        /// </summary>
        public void SetDifficulty()
        {
            int level = (TotalPhotosShown * 4 - 4) + MiniRound;
            TimePerRound = 10;
            ShutterChoice = 1;

            if (level <= 4)
            {
                TimePerRound = 10;
                ShutterChoice = 1;
            }
            else if (level <= 7)
            {
                TimePerRound = 10;
                ShutterChoice = 1;
            }
            else if (level <= 11)
            {
                TimePerRound = 10;
                ShutterChoice = 2;
            }
            else if (level <= 15)
            {
                TimePerRound = 10;
                ShutterChoice = 3;
            }
            else if (level <= 20)
            {
                TimePerRound = 9;
                ShutterChoice = 3;
            }
            else if (level <= 30)
            {
                TimePerRound = 9;
                ShutterChoice = 4;
            }
            else if (level <= 40)
            {
                TimePerRound = 10;
                ShutterChoice = 4;
            }
            else if (level <= 50)
            {
                TimePerRound = 10;
                ShutterChoice = 4;
            }
            else if (level <= 60)
            {
                TimePerRound = 10;
                ShutterChoice = 5;
            }
            else if (level <= 70)
            {
                TimePerRound = 9;
                ShutterChoice = 5;
            }
            else if (level <= 80)
            {
                TimePerRound = 8;
                ShutterChoice = 6;
            }
            else if (level <= 90)
            {
                TimePerRound = 7;
                ShutterChoice = 6;
            }
            else if (level <= 100)
            {
                TimePerRound = 8;
                ShutterChoice = 7;
                
            }
            else if (level <= 110)
            {
                TimePerRound = 10;
                ShutterChoice = 2;
            }
            else if (level <= 120)
            {
                TimePerRound = 11;
                ShutterChoice = 3;
            }
            else if (level <= 130)
            {
                TimePerRound = 11;
                ShutterChoice = 5;
            }
            else if (level <= 140)
            {
                TimePerRound = 10;
                ShutterChoice = 4;
            }
            else if (level <= 150)
            {
                TimePerRound = 8;
                ShutterChoice = 4;
            }
            else if (level <= 160)
            {
                TimePerRound = 7;
                ShutterChoice = 4;
            }
            else if (level <= 170)
            {
                TimePerRound = 6;
                ShutterChoice = 5;
            }
            else if (level <= 180)
            {
                TimePerRound = 5;
                ShutterChoice = 2;
            }
            else if (level <= 190)
            {
                TimePerRound = 4;
                ShutterChoice = 1;
            }
            else if (level <= 200)
            {
                TimePerRound = 6;
                ShutterChoice = 5;
            }
            else if (level <= 210)
            {
                TimePerRound = 7;
                ShutterChoice = 6;
            }
            else if (level <= 225)
            {
                TimePerRound = 7;
                ShutterChoice = 7;
            }
            else
            {
                TimePerRound = 5;
                ShutterChoice = 8;
            }
        }

        public bool IsPhotoRoundActive()
        {
            // A round only takes hits, hints and heartbeat while it is unpaused, a player is
            // chosen, the photo has arrived, no puff is running and lives are left, so nothing is
            // taken once the last life is gone.
            return (!GamePaused && IsPlayerSelected && PhotoArrived <= TimeSpan.Zero && PuffTimer <= TimeSpan.Zero && Lives > 0);
        }

        /// <summary>
        /// Edit mode always reports false, so the trial photo limits and caps do not apply while
        /// editing.
        /// </summary>
        public override bool IsTrialMode
        {
            get
            {
                if (InEditMode)
                {
                    return false;
                }
                return base.IsTrialMode;
            }
        }

        /// <summary>
        /// Releasing B in edit mode fixes the size of the rectangle being drawn.
        /// </summary>
        public override void ButtonReleased(Buttons b)
        {
            if (InEditMode && b == Buttons.B)
            {
                DrawingRect = false;
            }

            base.ButtonReleased(b);
        }

        /// <summary>
        /// Shows +score in the big font at (539, 348). Over 3 seconds it slides 960 pixels left and
        /// fades to transparent, then a KillAction runs.
        /// </summary>
        public void DoScorePopUp(int score, float x, float y)
        {
            TextSprite text = new TextSprite(BigFont);
            text.Text = "+" + string.Format("{0:###,###,##0}",score);
            text.Color = Color.White;
            text.Position = new Vector2(539 - text.Width / 2, 348 - text.Height / 2);
            AddSprite("scorepopup" + score, text);
            List<SpriteAction> actions = new List<SpriteAction>();
            actions.Add(new MoveTo(text.Position + new Vector2(-960, 0), TimeSpan.FromSeconds(3)));
            actions.Add(new ColorTo(Color.TransparentBlack, TimeSpan.FromSeconds(3)));
            text.RunAction(new MultiAction(actions.ToArray()));
            text.RunAction(new KillAction());
        }

        

        /// <summary>
        /// Dispatches a button press by mode, checked in this order: edit mode, manual pause (only
        /// Start resumes), the high-score screen (A returns to the menu), then play. In play, X
        /// opens the purchase screen in trial, the left trigger toggles the radar, Start pauses, Y
        /// spends a hint, and A or the right trigger shoots.
        /// </summary>
        public override void ButtonPushed(Buttons b)
        {
            if (InEditMode)
            {
                if (b == Buttons.DPadRight)
                {
                    // With the left trigger held, the D-pad changes the edit radius. Without it,
                    // the D-pad steps through photos 1 to 49 and reloads the current one.
                    if (currentGamePadState.IsButtonDown(Buttons.LeftTrigger))
                    {
                        EditRadius++;
                        if (EditRadius > PhotoRadius.Length - 1)
                        {
                            EditRadius--;
                        }
                    }
                    else
                    {
                        EditPhotoNumber++;
                        if (EditPhotoNumber == MaxPhotos)
                        {
                            EditPhotoNumber--;
                        }
                        DisplayNewPhoto();
                    }
                }
                else if (b == Buttons.Y)
                {
                    // Writes the drawn rectangles through Trace as an else-if branch in the same
                    // shape as the tables in GetPhotoPoints. The leading zero-size rectangle
                    // matches the first entry of those tables.
                    Trace.Write(" else if ( num == " + EditPhotoNumber + " ) \n { ");
                    Trace.Write("rects = new Rectangle [] { new Rectangle(0,0,0,0)");
                    foreach (var r in CurrentRectSprites)
                    {
                        int rx = (int)r.Position.X;
                        int ry = (int)r.Position.Y;
                        int rw = r.Width;
                        int rh = r.Height;
                        Trace.Write(",new Rectangle(" + rx + "," + ry + "," + rw + "," + rh + ")");
                    }
                    Trace.Write(" };\n }");
                }
                else if (b == Buttons.DPadLeft)
                {
                    if (currentGamePadState.IsButtonDown(Buttons.LeftTrigger))
                    {
                        EditRadius--;
                        if (EditRadius < 0)
                        {
                            EditRadius++;
                        }
                    }
                    else
                    {
                        EditPhotoNumber--;
                        if (EditPhotoNumber < 1)
                        {
                            EditPhotoNumber++;
                        }
                        DisplayNewPhoto();
                    }
                }
                else if (b == Buttons.B)
                {
                    // A B press starts a new rectangle at the cursor centre. UpdateDrawingRect
                    // then grows it until B is released.
                    if (!DrawingRect)
                    {
                        DrawingRect = true;
                        float curx = GameSprites["cursor"].Position.X + GameSprites["cursor"].Width / 2;
                        float cury = GameSprites["cursor"].Position.Y + GameSprites["cursor"].Height / 2;
                        ColorSprite spot = new ColorSprite(GraphicsDevice, new Color(255, 255, 255, 200));
                        spot.Position = new Vector2(curx, cury);
                        AddSprite("rect" + CurrentRectSprites.Count , spot);
                        CurrentRectSprites.Add(spot);
                    }
                }
                else if (b == Buttons.A)
                {
                    // A drops a faint radar marker at the cursor. It records the cursor centre
                    // divided by the photo scale in CurrentPhotoPoints.
                    float curx = GameSprites["cursor"].Position.X + GameSprites["cursor"].Width / 2;
                    float cury = GameSprites["cursor"].Position.Y + GameSprites["cursor"].Height / 2;
                    Sprite spot = new Sprite(Textures["radar"]);
                    spot.Position = new Vector2(curx - spot.Width / 2, cury - spot.Height / 2);
                    AddSprite("marker" + CurrentPointSprites.Count, spot);
                    CurrentPhotoPoints.Add(new Point((int)(curx / CurrentPhoto.Scale), (int)(cury / CurrentPhoto.Scale)));
                    CurrentPointSprites.Add(spot);
                    spot.Color = new Color(255, 255, 255, 100);
                }
            }
            else if (ManualPause)
            {
                if (b == Buttons.Start)
                {
                    ManualPause = false;
                    ResumeAllSound();
                }
            }
            else if (GameSprites["highscoresback"].Visible)
            {
                if (b == Buttons.A)
                {
                    GameSoundBank.GetCue("Click").Play();
                    SetUpForMenu();
                }
            }
            else
            {
                if (b == Buttons.X)
                {
                    if (IsTrialMode)
                    {
                        ShowPurchaseScreen(SelectedPlayer);
                    }
                }
                else if (b == Buttons.LeftTrigger)
                {
                    PhotoRadarOn = !PhotoRadarOn;
                }
                else if (b == Buttons.Start)
                {
                    ManualPause = true;
                    PauseAllSound();
                }
                else if (b == Buttons.Y)
                {
                    // A hint needs an active round and a hint left. It scores 2500 and ends the
                    // round as a hit with a green puff, without changing the streak.
                    if (IsPhotoRoundActive() && Hints > 0)
                    {
                        GameSoundBank.GetCue("Hintused").Play();
                        Hints--;
                        DestinationScore += 2500;
                        DisplayPuff(new Color(0, 255, 0, 255));
                        SetHeartDisplay();
                    }
                }
                else if (b == Buttons.RightTrigger || b == Buttons.A)
                {
                    if (IsPhotoRoundActive())
                    {
                        // Hit test: the Euclidean distance from the cursor centre to the spot's
                        // screen position must be at most PhotoRadius[ShutterChoice].
                        float curx = GameSprites["cursor"].Position.X + GameSprites["cursor"].Width / 2;
                        float cury = GameSprites["cursor"].Position.Y + GameSprites["cursor"].Height / 2;
                        float spotx = CurrentPhoto.PhotoSpotOnScreen.X;
                        float spoty = CurrentPhoto.PhotoSpotOnScreen.Y;
                        float dista = (float)Math.Sqrt((spotx - curx) * (spotx - curx) + (spoty - cury) * (spoty - cury));

                        if (dista <= PhotoRadius[ShutterChoice])
                        {
                            DisplayPuff(new Color(0, 255, 0, 255));
                            PhotosInARow++;
                            // Every fifth hit in a row grants a life, capped at 3 in trial and 5
                            // otherwise. A life that stays under the cap also plays the NewLife
                            // cue and a heart burst. Lives has already been raised here, so
                            // DoHeartPop bursts from the new heart.
                            if (PhotosInARow % 5 == 0)
                            {
                                Lives++;
                                if (IsTrialMode && Lives > 3)
                                {
                                    Lives = 3;
                                }
                                else
                                {
                                    if (Lives > 5)
                                    {
                                        Lives = 5;
                                    }
                                    else
                                    {
                                        GameSoundBank.GetCue("NewLife").Play();
                                        DoHeartPop();
                                    }
                                }
                                SetHeartDisplay();
                            }

                            // Hit score = (radius - distance) × 50 + the share of time left × 100
                            // + MaxPhotos × streak² + 9000. With radius 118, distance 18, 5 of 10
                            // seconds left and a streak of 3, that is 5000 + 50 + 450 + 9000 =
                            // 14500. The streak has already been incremented by this point.
                            int score = (int)((PhotoRadius[ShutterChoice] - dista) * 50);
                            score += (int)(PhotoRound.TotalSeconds / TimePerRound * 100);
                            score += MaxPhotos * PhotosInARow * PhotosInARow;
                            score += 9000;
                            DestinationScore += score;
                            DoScorePopUp(score, curx, cury);
                        }
                        else
                        {
                            // A miss breaks the streak, costs a life and ends the round with a red
                            // puff. If that was the last life, Update shows game over when the
                            // puff ends.
                            PhotosInARow = 0;
                            DisplayPuff(new Color(255, 0, 0, 255));
                            Lives--;
                        }
                    }
                }
                // Refreshes hearts and hints after any play-mode button, which also covers the
                // life lost to a miss above.
                SetHeartDisplay();
            }
            base.ButtonPushed(b);
        }

        /// <summary>
        /// Appends 1 to 49 to the pool. PlayerSelected clears the pool before calling this, and
        /// GetRandomPhotoNumber calls it again once the pool is empty.
        /// </summary>
        public void FillAllPhotos()
        {
            for (int i = 1; i < MaxPhotos; i++)
            {
                AvailablePhotos.Add(i);
            }
        }

        /// <summary>
        /// Draws a photo number without repeats by removing it from the pool. When the last one is
        /// taken, the pool refills, so a full cycle shows each photo once before any repeats.
        /// </summary>
        public int GetRandomPhotoNumber()
        {
            int rand = Random.Next(0, AvailablePhotos.Count);
            int ret = AvailablePhotos[rand];
            AvailablePhotos.RemoveAt(rand);
            if (AvailablePhotos.Count == 0)
            {
                FillAllPhotos();
            }
            return ret;
        }

        /// <summary>
        /// Inclusive on all four edges: a point on the Right or Bottom line counts as inside.
        /// </summary>
        public bool IsPointInside(Microsoft.Xna.Framework.Rectangle r, Point pt)
        {
            if (pt.X >= r.Left && pt.X <= r.Right)
            {
                if (pt.Y >= r.Top && pt.Y <= r.Bottom)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the candidate spot positions for photo num in texture pixels. It walks a 10-pixel
        /// grid over the texture and keeps each point that falls in none of the photo's rectangles.
        /// Photos without a table keep the whole grid. The rectangles are in screen coordinates for
        /// the photo as drawn centred on PhotoPin at MaxPhotoHeight, and each is mapped back to
        /// texture space before testing.
        /// </summary>
        public List<Point> GetPhotoPoints(int num, Texture2D tex)
        {
            List<Point> ret = new List<Point>();


            // The default holds only a zero-size rectangle, so it excludes nothing from the grid
            // of points starting at 10.
            Rectangle[] rects = new Rectangle[] { new Rectangle(0, 0, 0, 0) };
            
            if (num == 1)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 947, 122), new Rectangle(487, 537, 146, 231), new Rectangle(1346, 513, 95, 544),new Rectangle(487,983,239,73),new Rectangle(1239,917,122,140) };
            }
            else if (num == 3)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(915, 422, 472, 118), new Rectangle(1019, 529, 369, 171), new Rectangle(1115, 700, 272, 356) };
            }
            else if (num == 6)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(943, 443, 138, 207), new Rectangle(1065, 861, 146, 195) };
            }
            else if (num == 9)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(802, 422, 639, 94), new Rectangle(1127, 924, 314, 132), new Rectangle(487, 953, 285, 104), new Rectangle(520, 540, 316, 119) };
            }
            else if (num == 10)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 294, 634), new Rectangle(835, 422, 552, 152), new Rectangle(1172, 796, 215, 261), new Rectangle(838, 965, 252, 92) };
            }
            else if (num == 11)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(485, 422, 958, 137), new Rectangle(485, 940, 958, 117), new Rectangle(485, 513, 99, 458), new Rectangle(1307, 542, 137, 423), new Rectangle(755, 548, 151, 106) };
            }
            else if (num == 12)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 809, 353, 248), new Rectangle(841, 895, 306, 161), new Rectangle(1147, 940, 264, 116) };
            }
            else if (num == 13)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(367, 928, 1194, 129), new Rectangle(842, 517, 331, 352), new Rectangle(1454, 422, 107, MaxPhotoHeight) };
            }
            else if (num == 14)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(859, 422, 582, 263), new Rectangle(929, 869, 512, 188), new Rectangle(487, 446, 188, 247), new Rectangle(695, 422, 167, 110), new Rectangle(800, 536, 175, 57), new Rectangle(686, 550, 42, 138) };
            }
            else if (num == 15)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 840, 386, 217), new Rectangle(1023, 422, 364, 295), new Rectangle(541, 422, 327, 118),new Rectangle(541,694,104,157), new Rectangle(1315,875,72,182), new Rectangle(862,1001,313,56),new Rectangle(827,757,86,97) };
            }
            else if (num == 16)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(630, 835, 811, 221), new Rectangle(748, 804, 0, 0),new Rectangle(748,754,221,89),new Rectangle(487,659,109,398) };
            }
            else if (num == 17)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(1086, 422, 347, 254),new Rectangle(1050,759,292,256)};
            }
            else if (num == 18)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(839, 822, 602, 153), new Rectangle(1316, 422, 126, MaxPhotoHeight), new Rectangle(487, 422, 30, MaxPhotoHeight), new Rectangle(487, 1032, 955, 25) };
            }
            else if (num == 19)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 223, 218), new Rectangle(765, 422, 387, 167), new Rectangle(1152, 422, 235, 249), new Rectangle(993, 830, 93, 226), new Rectangle(794, 785, 80, 75), new Rectangle(541, 788, 74, 269) };
            }
            else if (num == 20)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(726, 422, 175, 313), new Rectangle(820, 422, 279, 97), new Rectangle(1038, 422, 164, 219), new Rectangle(1009, 641, 118, 82) };
            }
            else if (num == 21)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 954, 90), new Rectangle(487, 512, 267, 71), new Rectangle(779, 522, 580, 48), new Rectangle(1044, 570, 229, 95), new Rectangle(1257, 500, 106, 156), new Rectangle(753, 504, 587, 81) };
            }
            else if (num == 22)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(479, 422, 793, 288), new Rectangle(1018, 711, 264, 127), new Rectangle(1282, 422, 168, 126), new Rectangle(571, 697, 99, 173) };
            }
            else if (num == 23)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 954, 114), new Rectangle(487, 521, 160, 536), new Rectangle(1130, 930, 311, 127), new Rectangle(1338, 523, 103, 534), new Rectangle(1074, 538, 367, 78), new Rectangle(1163, 763, 137, 180), new Rectangle(634, 959, 136, 97), new Rectangle(771, 1014, 428, 43), new Rectangle(638, 529, 132, 112) };
            }
            else if (num == 24)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 213, 194), new Rectangle(698, 422, 689, 124) };
            }
            else if (num == 25)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 846, 209), new Rectangle(691, 632, 472, 80) };
            }
            else if (num == 26)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 302, 206), new Rectangle(737, 422, 580, 111), new Rectangle(897, 534, 437, 120), new Rectangle(1121, 873, 315, 89) };
            }
            else if (num == 27)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(640, 422, 747, 218), new Rectangle(541, 551, 267, 181), new Rectangle(541, 746, 300, 122), new Rectangle(541, 965, 257, 92), new Rectangle(541, 422, 212, 187) };
            }
            else if (num == 28)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(804, 885, 153, 100), new Rectangle(981, 1014, 221, 42), new Rectangle(1060, 781, 134, 151), new Rectangle(1112, 668, 90, 80), new Rectangle(926, 686, 94, 120) };
            }
            else if (num == 29)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(950, 601, 323, 224), new Rectangle(1100, 422, 341, 255), new Rectangle(1034, 515, 105, 124) };
            }
            else if (num == 30)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 444, 634), new Rectangle(900, 942, 487, 115), new Rectangle(1245, 841, 143, 156), new Rectangle(1310, 735, 77, 172), new Rectangle(1346, 671, 41, 154) };
            }
            else if (num == 31)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 608, 126), new Rectangle(1061, 811, 380, 246), new Rectangle(1295, 422, 146, 431), new Rectangle(488, 530, 173, 526), new Rectangle(899, 878, 260, 178), new Rectangle(1088, 422, 328, 95), new Rectangle(633, 517, 145, 122) };
            }
            else if (num == 32)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 130, MaxPhotoHeight), new Rectangle(681, 901, 760, 156), new Rectangle(570, 422, 872, 144), new Rectangle(692, 566, 554, 84), new Rectangle(1294, 541, 147, 498), new Rectangle(1131, 864, 197, 12) };
            }
            else if (num == 33)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 422, 297, 76), new Rectangle(1075, 422, 312, 97), new Rectangle(1205, 520, 182, 537), new Rectangle(541, 493, 177, 426), new Rectangle(541, 905, 71, 141), new Rectangle(701, 485, 115, 135) };
            }
            else if (num == 34)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(541, 668, 192, 388), new Rectangle(733, 901, 245, 155), new Rectangle(1115, 422, 272, 141), new Rectangle(1203, 564, 184, 493), new Rectangle(1099, 832, 210, 225), new Rectangle(748, 422, 235, 77) };
            }
            else if (num == 35)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 422, 258, MaxPhotoHeight), new Rectangle(746, 422, 695, 99), new Rectangle(1246, 522, 195, 535), new Rectangle(1155, 659, 114, 307), new Rectangle(745, 512, 150, 71), new Rectangle(739, 583, 87, 215), new Rectangle(1124, 517, 218, 85) };
            }
            else if (num == 36)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(909, 422, 532, MaxPhotoHeight), new Rectangle(759, 772, 172, 284), new Rectangle(487, 772, 198, 284), new Rectangle(487, 422, 488, 114) };
            }     
            else if (num == 38)
            {
                rects = new Rectangle[]{new Rectangle(0,0,0,0),new Rectangle(717,780,101,68),new Rectangle(696,839,801,217),new Rectangle(1085,679,412,200),new Rectangle(1391,422,106,470),new Rectangle(432,422,282,193),new Rectangle(646,422,851,126),new Rectangle(432,625,81,432),new Rectangle(484,984,280,72),new Rectangle(432,561,140,146),new Rectangle(515,559,164,139),new Rectangle(496,676,121,159),new Rectangle(985,759,151,90)};
            }
            else if (num == 39)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(647, 422, 331, 171), new Rectangle(979, 422, 303, 112), new Rectangle(647, 662, 214, 250), new Rectangle(1041, 652, 241, 68), new Rectangle(1115, 901, 166, 155) };
            }
            else if (num == 40)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(452, 422, 602, 203), new Rectangle(452, 605, 399, 452), new Rectangle(834, 806, 119, 250), new Rectangle(951, 939, 110, 117), new Rectangle(1155, 422, 322, 86), new Rectangle(1161, 503, 168, 42), new Rectangle(1142, 546, 125, 41), new Rectangle(1239, 653, 237, 107), new Rectangle(1393, 748, 84, 308), new Rectangle(1375, 558, 97, 102), new Rectangle(1278, 611, 128, 51), new Rectangle(1408, 511, 68, 75) };
            }
            else if (num == 41)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(894, 610, 72, 186), new Rectangle(913, 735, 233, 65), new Rectangle(1223, 847, 75, 192), new Rectangle(703, 437, 80, 170), new Rectangle(503, 422, 58, MaxPhotoHeight) };
            }
            else if (num == 43)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(1095, 806, 343, 251), new Rectangle(490, 727, 261, 277), new Rectangle(490, 422, 948, 144), new Rectangle(490, 567, 251, 243), new Rectangle(1129, 550, 309, 235) };
            }
            else if (num == 44)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(500, 422, 396, 302), new Rectangle(793, 422, 374, 113), new Rectangle(1141, 627, 203, 214), new Rectangle(1253, 841, 132, 215), new Rectangle(800, 683, 84, 374) };
            }
            else if (num == 45)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(1053, 808, 378, 249), new Rectangle(928, 422, 355, 106), new Rectangle(1181, 665, 175, 201), new Rectangle(883, 959, 374, 97) };
            }
            else if (num == 46)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(726, 422, 476, 74), new Rectangle(1089, 492, 113, 565), new Rectangle(726, 775, 177, 281), new Rectangle(904, 1000, 298, 56), new Rectangle(1009, 797, 176, 259), new Rectangle(726, 470, 92, 335) };
            }
            else if (num == 47)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(487, 716, 227, 341), new Rectangle(787, 585, 137, 259) };
            }
            else if (num == 48)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(753, 422, 138, 158), new Rectangle(852, 422, 324, 81), new Rectangle(1135, 503, 41, 553), new Rectangle(896, 798, 279, 258), new Rectangle(753, 733, 126, 324), new Rectangle(1020, 668, 156, 117), new Rectangle(1010, 764, 166, 173), new Rectangle(753, 559, MaxPhotos, 258) };
            }
            else if (num == 49)
            {
                rects = new Rectangle[] { new Rectangle(0, 0, 0, 0), new Rectangle(753, 422, 422, 93), new Rectangle(856, 515, 193, 160), new Rectangle(753, 496, 141, 103), new Rectangle(753, 599, 49, 250), new Rectangle(1098, 497, 78, 273) };
            }



            // In edit mode, holding the right shoulder overlays this photo's rectangles in
            // translucent red for 10 seconds.
            if (InEditMode && currentGamePadState.IsButtonDown(Buttons.RightShoulder))
            {
                foreach (Rectangle r in rects)
                {
                    if (r != Rectangle.Empty)
                    {
                        ColorSprite spot = new ColorSprite(GraphicsDevice, new Color(255, 0, 0, 100));
                        AddSprite("sor" + r.X, spot);
                        spot.Position = new Vector2(r.X, r.Y);
                        spot.Width = r.Width;
                        spot.Height = r.Height;
                        spot.RunAction(new IntervalAction(TimeSpan.FromSeconds(10)));
                        spot.RunAction(new KillAction());
                    }
                }
            }
            // Repeats the on-screen layout for this texture. For a 1000 × 1270 texture, ssize is
            // 0.5, leftx is 965 - 250 = 715 and lefty is 740 - 317.5 = 422.5.
            float ssize = MaxPhotoHeight / (float)tex.Height;
            float leftx = PhotoPin.X - ssize * tex.Width / 2;
            float lefty = PhotoPin.Y - ssize * tex.Height / 2;
            // The grid starts at 10, not 0, and stops short of the texture's width and height, so
            // no point lies on the texture's outer edges.
            for (int x = 10; x < tex.Width; x += 10)
            {
                for (int y = 10; y < tex.Height; y += 10)
                {
                    bool goodPoint = true;
                    Point tpoint = new Point(x, y);
                    foreach (Rectangle r in rects)
                    {
                        // Screen to texture: subtract the photo's top-left corner and divide by
                        // the scale. With the numbers above, the screen rectangle (815, 422, 100,
                        // 50) becomes (200, -1, 200, 100), with the int casts truncating toward
                        // zero.
                        Rectangle tr = new Rectangle((int)((r.X - leftx) / ssize), (int)((r.Y - lefty) / ssize), (int)(r.Width / ssize), (int)(r.Height / ssize));
                        if (IsPointInside(tr, tpoint))
                        {
                            goodPoint = false;
                            break;
                        }
                    }
                    if (goodPoint)
                    {
                        ret.Add(new Point(x, y));
                    }
                }

            }
            // Holding the right stick in edit mode draws every second kept point as a 4-pixel red
            // dot, mapped back to the screen with the same layout, for 10 seconds.
            if (InEditMode && currentGamePadState.IsButtonDown(Buttons.RightStick))
            {
                int p = 0;
                foreach (var r in ret)
                {
                    if (p % 2 == 0)
                    {
                        ColorSprite spot = new ColorSprite(GraphicsDevice, new Color(255, 0, 0, 255));
                        AddSprite("sor" + r.X, spot);
                        spot.Position = new Vector2(leftx + (r.X - 2) * ssize, lefty + (r.Y - 2) * ssize);
                        spot.Width = 4;
                        spot.Height = 4;
                        spot.RunAction(new IntervalAction(TimeSpan.FromSeconds(10)));
                        spot.RunAction(new KillAction());
                    }
                    p++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Photo shown in edit mode, moved by the D-pad and kept between 1 and MaxPhotos - 1.
        /// </summary>
        private int EditPhotoNumber = 1;

        /// <summary>
        /// Edit-mode markers, recorded points and drawn rectangles. DisplayNewPhoto clears them
        /// whenever the photo changes in edit mode.
        /// </summary>
        List<Point> CurrentPhotoPoints = new List<Point>();
        List<Sprite> CurrentPointSprites = new List<Sprite>();
        List<ColorSprite> CurrentRectSprites = new List<ColorSprite>();
        
        /// <summary>
        /// Replaces the current photo. It counts the new photo, resets mini rounds and difficulty,
        /// picks a number, builds the spot candidates, slides the old photo out to the right and
        /// the new one in from the left, and sets PhotoArrived so that Update starts the round when
        /// the slide ends.
        /// </summary>
        public void DisplayNewPhoto()
        {
            GameSoundBank.PlayCue("NewPhoto");

            MiniRound = 0;
            TotalPhotosShown++;
            SetDifficulty();
            string name = "";
            // A number is drawn from the pool on every call, even when trial mode or edit mode
            // then overrides the choice.
            int num = GetRandomPhotoNumber();

            // From the fourth photo of a trial game on, the trial image is shown and the purchase
            // screen is opened.
            if (IsTrialMode && TotalPhotosShown>=4)
            {
                name = "Photos/trial";
                ShowPurchaseScreen(SelectedPlayer);
            }
            else
            {
                if (IsTrialMode)
                {
                    // In trial mode, numbers are drawn again until one is no greater than
                    // MaxScores (10). Each rejected number is also removed from the pool.
                    while (num > MaxScores)
                    {
                        num = GetRandomPhotoNumber();
                    }
                }

                if (InEditMode)
                {
                    num = EditPhotoNumber;
                }

                name = "Photos/" + num;
            }
            PhotoTimer = TimeSpan.Zero;
            if (CurrentPhoto != null)
            {
                // The outgoing photo moves 2000 pixels right over half a second and is then
                // killed.
                CurrentPhoto.RunAction(new MoveTo(CurrentPhoto.Position + new Vector2(2000, 0), MoveTo.HalfSecond));
                CurrentPhoto.RunAction(new KillAction());
            }
            // The candidate points come from the number drawn, while the texture comes from name.
            List<Point> points = GetPhotoPoints(num, Textures[name]);
            CurrentPhoto = new PhotoSprite(points, DeviceManager.GraphicsDevice, Textures[name]);
            CurrentPhoto.RenderPreview = false;
            AddSprite("next", CurrentPhoto);
            ScaleForPhoto(CurrentPhoto);
            SetSpriteZ(CurrentPhoto, GetSpriteZ(GameSprites["frame"]) - 1);
            float xclip = CurrentPhoto.Scale * CurrentPhoto.Width / 2;
            float yclip = CurrentPhoto.Scale * CurrentPhoto.Height / 2;
            // Starts the photo at x = -4 × half its width, fully off the left edge, vertically
            // centred on PhotoPin. It then slides until it is centred on PhotoPin.
            CurrentPhoto.Position = PhotoPin + new Vector2(-PhotoPin.X - 4 * xclip, -yclip);
            CurrentPhoto.RunAction(new MoveTo(new Vector2(PhotoPin.X - xclip, PhotoPin.Y - yclip), MoveTo.HalfSecond));
            GameSprites["shutter"].Visible = true;
            // PhotoArrived matches the slide's duration, so the round begins as the photo comes to
            // rest.
            PhotoArrived = MoveTo.HalfSecond;
            PhotoRound = TimeSpan.FromSeconds(TimePerRound);

            if (InEditMode)
            {
                PhotoRound = TimeSpan.FromDays(1);
            }

            // Edit-mode markers and rectangles belong to the previous photo, so they are flagged
            // dead, hidden and forgotten here.
            if (InEditMode)
            {
                foreach (var p in CurrentPointSprites)
                {
                    p.IsDead = true;
                    p.Visible = false;
                }
                CurrentPhotoPoints.Clear();

                foreach (var p in CurrentRectSprites)
                {
                    p.IsDead = true;
                    p.Visible = false;
                }
                CurrentRectSprites.Clear();
            }
        }

        
    }
}
