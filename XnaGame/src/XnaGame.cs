using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using System.IO;
using System.IO.IsolatedStorage;
using XnaGame.Renderables;

namespace XnaGame
{
    /// <summary>
    /// Base game that renders every sprite in RenderList into a fixed 1920x1080 target, then scales
    /// that target to the title safe area.
    /// </summary>
    public class XnaGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The data filename, must be changed before calling the load and save functions for it to use it.
        /// </summary>
        public static string DataFileName = "GenericSave";
        protected const int ScreenWidth = 1920, ScreenHeight = 1080;
        /// <summary>
        /// Kept for derived games; it is not read anywhere in this class.
        /// </summary>
        protected static int SpriteCount = 0;
        #region constructor
        
        public XnaGame ()
		{
            // The handlers are attached before GamerServicesComponent is created. They only track
            // the profile of the selected player.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(PlayerSignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(PlayerSignedOut);

            GamerServices = new GamerServicesComponent(this);
            Components.Add(GamerServices);
            
            Content.RootDirectory = "Content";
            DeviceManager = new GraphicsDeviceManager(this);
            DeviceManager.PreferredBackBufferWidth = ScreenWidth;
            DeviceManager.PreferredBackBufferHeight = ScreenHeight;
            // Created here but neither added to Components nor drawn in this class.
            safeAreaOverlay = new SafeAreaOverlay(this);
		}
    #endregion

        protected Random Random = new Random();
        /// <summary>
        /// Draw order: a lower index is drawn first and so appears underneath. The index serves as
        /// the sprite Z.
        /// </summary>
        protected List<Sprite> RenderList = new List<Sprite>();
        /// <summary>
        /// Holds one sprite per name. AddSprite overwrites any existing entry but leaves the old
        /// sprite in RenderList.
        /// </summary>
        protected Dictionary<String, Sprite> GameSprites = new Dictionary<string, Sprite>();
        protected Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();
        protected float GlobalScaleFactor = 1.0f;
        #region sprite/structure management
        /// <summary>
        /// remove a sprite from the globals lists
        /// </summary>
        /// <param name="spr"></param>
        protected void RemoveSprite(Sprite spr)
        {
            // The name is dropped only while it still holds this sprite, as AddSprite may have
            // given it to a newer one.
            ((ICollection<KeyValuePair<String, Sprite>>)GameSprites).Remove(new KeyValuePair<String, Sprite>(spr.Name, spr));
            RenderList.Remove(spr);
        }
        /// <summary>
        /// remove a sprite from the globals lists by name
        /// </summary>
        /// <param name="name"></param>
        protected void RemoveSprite(string name)
        {
            Sprite spr = null;
            // Loops while the name exists. Each call to RemoveSprite(spr) removes that key, so the
            // loop ends after one pass.
            while(GameSprites.TryGetValue(name, out spr))
            {
                RemoveSprite(spr);
            }
            // Also removes unkeyed sprites with the same name, such as those left behind when
            // AddSprite overwrote a name.
            for (int i = 0; i < RenderList.Count; i++)
            {
                if (RenderList[i].Name == name)
                {
                    RenderList.RemoveAt(i);
                    // Steps back so the element that shifted into slot i is not skipped.
                    --i;
                }
            }
        }
        /// <summary>
        /// get a sprites Z from its reference
        /// </summary>
        /// <param name="spr"></param>
        /// <returns></returns>
        protected int GetSpriteZ(Sprite spr)
        {
            for (int i = 0; i < RenderList.Count; i++)
            {
                if (RenderList[i] == spr)
                    return i;
            }
            // -1 means the sprite is not in RenderList.
            return -1;
        }
        /// <summary>
        /// set a sprites Z
        /// </summary>
        /// <param name="spr"></param>
        /// <param name="newZ"></param>
        protected void SetSpriteZ(Sprite spr,int newZ)
        {
            // Removing before inserting means newZ is an index into the list without the sprite.
            // It must be between 0 and Count minus 1, or Insert throws.
            RenderList.Remove(spr);
            RenderList.Insert(newZ, spr);
        }
        /// <summary>
        /// add a sprite to the gloabl lists and assigning its name
        /// </summary>
        /// <param name="sprName"></param>
        /// <param name="sprite"></param>
        protected void AddSprite(String sprName,Sprite sprite)
        {
            // The dictionary key always sets the sprite name, so RemoveSprite(string) can find the
            // sprite again.
            GameSprites[sprName] = sprite;
            GameSprites[sprName].Name = sprName;
            RenderList.Add(GameSprites[sprName]);
        }

        /// <summary>
        /// loading a content file and assigning it to the global list
        /// </summary>
        /// <param name="strTexName"></param>
        protected void LoadTexture(String strTexName)
        {
            Textures[strTexName] = Content.Load<Texture2D>(strTexName);

        }
        #endregion
        #region content loading
        /// <summary>
        /// Creates the sprite batch, the font and the main render target with its depth buffer.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Font");
            // The depth buffer is made to match the render target's size and multisampling. The
            // screen's own buffer is kept so it can be restored after drawing.
            RenderTarget = CreateRenderTarget(GraphicsDevice, 0, SurfaceFormat.Rgba32);
            StencilBuffer = CreateDepthStencil(RenderTarget);
            DefaultDepthBuffer = GraphicsDevice.DepthStencilBuffer;
        }

        /// <summary>
        /// Creates a depth stencil buffer that matches the given render target,
        /// using the format of the device's current depth buffer.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target)
        {
            // Size and multisampling must match the target, otherwise the device cannot use the
            // two together.
            return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height, target.GraphicsDevice.DepthStencilBuffer.Format, target.MultiSampleType, target.MultiSampleQuality);
        }

        /// <summary>
        /// Creates a depth stencil buffer with the requested depth format if the adapter
        /// supports it, otherwise falls back to the device's current depth format.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        public static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target, DepthFormat depth)
        {
            // Falls back to the current device depth format when the requested one cannot be
            // paired with the target's format.
            if (GraphicsAdapter.DefaultAdapter.CheckDepthStencilMatch(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, target.Format, depth))
            {
                return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height, depth, target.MultiSampleType, target.MultiSampleQuality);
            }
            return CreateDepthStencil(target);
        }
        #endregion
        #region protected fields and properties

        /// <summary>
        /// A component to handle XBOX LIVE and also Guide to bring
        /// memory unit selection dialog during the EndRun method.
        /// </summary>
        protected GamerServicesComponent GamerServices;

        /// <summary>
        /// The graphics device manager for handling graphics device
        /// management.
        /// </summary>
        protected GraphicsDeviceManager DeviceManager;

        /// <summary>
        /// a sprite drawn in on every draw call that covers the outer screen edges to test for the safe area
        /// </summary>
        protected SafeAreaOverlay safeAreaOverlay;
        
        /// <summary>
        /// A sprite batch object for drawing sprites.
        /// </summary>
        protected SpriteBatch spriteBatch;

        /// <summary>
        /// Font used in game rendering.
        /// </summary>
        protected SpriteFont font;

        /// <summary>
        /// Used to detect whether device selection dialog has displayed.
        /// </summary>
        private bool ShowStorageDialog = false;

        /// <summary>
        /// Used to keep track of the gameplay time.
        /// </summary>
        protected GameTime LastGameTime;

        /// <summary>
        /// Keeps the current state of the keyboard.
        /// </summary>
        protected KeyboardState currentKeyboardState;

        /// <summary>
        /// Keeps the current state of the gamepad.
        /// </summary>
        protected GamePadState currentGamePadState;

        /// <summary>
        /// Keeps the previous state of the keyboad.
        /// </summary>
        protected KeyboardState previousKeyboardState;

        /// <summary>
        /// Keeps the previous state of the gamepad.
        /// </summary>
        protected GamePadState previousGamePadState;

        /// <summary>
        /// Marks whether load/save data operation failed
        /// due to invalid data file structure or missing
        /// file.
        /// </summary>
        protected bool ErrorLoadingData;

        /// <summary>
        /// Marks whether a memory unit is requested.
        /// </summary>
        protected bool RequestMemoryUnit;

        /// <summary>
        /// Storage container for load and save operations.
        /// </summary>
        protected StorageContainer StorageContainer;

        /// <summary>
        /// Storage device to save or load game data.
        /// </summary>
        protected StorageDevice StorageDevice;

        /// <summary>
        /// Asynchronous result for saving and loading game data.
        /// </summary>
        protected IAsyncResult AsyncResult;

        /// <summary>
        /// An object that can be passed into the asynchronous
        /// storage operations.
        /// </summary>
        protected object StateObject;

        /// <summary>
        /// The profile of the selected local gamer.
        /// </summary>
        protected SignedInGamer GamerProfile;

        /// <summary>
        /// A boolean to determine whether a player should be
        /// chosen.
        /// </summary>
        protected bool ChoosePlayer;

        /// <summary>
        /// A boolean to determine whether the player as been
        /// selected.
        /// </summary>
		protected bool IsPlayerSelected;

        /// <summary>
        /// The selected player user index.
        /// </summary>
        protected PlayerIndex SelectedPlayer;

        /// <summary>
        /// To determine whether the game was paused on 
        /// previous loop.
        /// </summary>
        protected bool WasPaused;

        /// <summary>
        /// The main render used to draw to the screen, note that it has a different size than the viewport
        /// </summary>
        protected RenderTarget2D RenderTarget;

        /// <summary>
        /// the stencil buffer used with the viewport render taget
        /// </summary>
        protected DepthStencilBuffer StencilBuffer;

        /// <summary>
        /// point depth buffer to the main screen, as we need this to render and draw
        /// </summary>
        protected DepthStencilBuffer DefaultDepthBuffer;

        /// <summary>
        /// Audio engine object
        /// </summary>
        protected AudioEngine GameAudioEngine;

        /// <summary>
        /// WaveBank object with its required wave bank audio file.
        /// </summary>
        protected WaveBank GameWaveBank;

        /// <summary>
        /// SoundBank object with its required elements.
        /// </summary>
        protected SoundBank GameSoundBank;

        /// <summary>
        /// regardless if on all platform, we only want to call this code once, this is why we use this junk
        /// </summary>
        protected bool FirstRender = false;

        /// <summary>
        /// Marks if the game is paused and update logic should be halted
        /// </summary>
        protected bool ManualPause = false;
        
        /// <summary>
        /// Get the game pause state. Game will automatically pause if
        /// guide is visible.
        /// </summary>
        protected virtual bool GamePaused
        {
            get
            {
                // Any exception, for example from Guide before gamer services are ready, counts as
                // not paused.
                try
                {
                    if (ManualPause)
                    {
                        return true;
                    }
                    // A selected player whose pad is disconnected also pauses the game. Update
                    // then polls only that pad until it comes back.
                    if (Guide.IsVisible || !IsActive || (IsPlayerSelected && !currentGamePadState.IsConnected))
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
                return false;
            }
        }
        #endregion
        #region player sign in/out handling
        private void PlayerSignedIn(object sender, SignedInEventArgs args)
        {
            // Only a sign-in on the selected pad after selection replaces the profile.
            if (args.Gamer.PlayerIndex == SelectedPlayer && IsPlayerSelected)
            {
                GamerProfile = args.Gamer;
            }
        }

        private void PlayerSignedOut(object sender, SignedOutEventArgs args)
        {
            if (args.Gamer == GamerProfile)
            {
                GamerProfile = null;
            }
        }
        #endregion
        #region load/save and file IO handling code
        /// <summary>
        /// Called when data device selection is displayed.
        /// </summary>
        protected virtual void DeviceSelectionComplete()
        {
            // Clearing RequestMemoryUnit stops Update from polling the selector. A null
            // StorageDevice is left for the game to handle.
            RequestMemoryUnit = false;
            ShowStorageDialog = false;
        }

        protected virtual void GameWasPaused()
        {
        }

        protected virtual void GameWasUnPaused()
        {
        }

        /// <summary>
        /// Returns whether the memory unit exists and 
        /// should be used to save game data.
        /// </summary>
        public bool MemoryUnitValid
        {
            get
            {
                return (StorageDevice != null && StorageDevice.IsConnected);
            }
        }
        /// <summary>
        /// Shows data device selector.
        /// </summary>
        public void ShowMemoryDialog()
        {
            // only show dialog if the guide is not visible and
            // if the game currently does not have a memory unit.
            if (!Guide.IsVisible && !MemoryUnitValid && !ShowStorageDialog)
            {
                // show data device selector and loading the data if
                // the player selected a device.
                AsyncResult = Guide.BeginShowStorageDeviceSelector(null, null);
                // Prevents a second selector from being opened while the first is still pending.
                ShowStorageDialog = true;
            }
        }


        /// <summary>
        /// Returns whether the data device selection window is complete
        /// or not.
        /// </summary>
        public bool IsDeviceSelectionComplete
        {
            get
            {
                // Null until ShowMemoryDialog has been called once.
                return (AsyncResult != null && AsyncResult.IsCompleted);
            }
        }

        /// <summary>
        /// Called when the load or save operation completes.
        /// </summary>
        protected virtual void LoadAndSaveGameComplete()
        {
        }

        /// <summary>
        /// Loads the game data.
        /// </summary>
        protected virtual void LoadGameData()
        {
        }

        /// <summary>
        /// Saves the game data.
        /// </summary>
        protected virtual void SaveGameData()
        {
        }

        /// <summary>
        /// Loads and saves the game data onto the selected
        /// memory unit.
        /// </summary>
        protected virtual void LoadAndSaveGame()
        {
            try
            {
                // Requires StorageDevice to be non-null. A null device throws, and the catch then
                // runs the load without storage.
                StorageContainer = StorageDevice.OpenContainer(DataFileName);
                ErrorLoadingData = false;
                LoadGameData();

                // Saving only after a successful load avoids overwriting a save that failed to
                // read. A bad file is deleted instead, so the next run starts clean.
                if (!ErrorLoadingData)
                {
                    SaveGameData();
                }
                else
                {
                    string filename = System.IO.Path.Combine(StorageContainer.Path, XnaGame.DataFileName + ".sav");
                    // The file name must match the DataFileName plus ".sav" used by the overrides.
                    System.IO.File.Delete(filename);
                }
                StorageContainer.Dispose();
                StorageContainer = null;
                LoadAndSaveGameComplete();
            }
            catch
            {
                // On any storage failure, the device is dropped and LoadGameData is still called.
                // Overrides must therefore cope with a null StorageDevice and StorageContainer.
                StorageDevice = null;
                if (StorageContainer != null)
                {
                    StorageContainer.Dispose();
                    StorageContainer = null;
                }
                LoadGameData();
                LoadAndSaveGameComplete();
            }
        }

#endregion

        #region game loop handlers
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, player states and AI.
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Update(GameTime gameTime)
        {

            try
            {
                if (RequestMemoryUnit)
                {
                    if (MemoryUnitValid)
                    {
                        // device selection done already, call the
                        // DeviceSelectionComplete() method.
                        DeviceSelectionComplete();
                    }
                    else
                    {
                        if (IsDeviceSelectionComplete)
                        {
                            // device selection complte, set the storage device to
                            // either valid device or null.
                            try
                            {
                                // EndShowStorageDeviceSelector returns null if the player
                                // cancelled, and can throw if the Guide was dismissed. Both cases
                                // leave the device null.
                                StorageDevice = Guide.EndShowStorageDeviceSelector(AsyncResult);
                            }
                            catch
                            {
                                StorageDevice = null;
                            }
                            // call the same method to update the UI
                            DeviceSelectionComplete();
                        }
                        else
                        {
                            // if we don't have a memory unit and the memory unit storage 
                            // device selection dialog is not displayed, then call the storage
                            // device selection dialog
                            ShowMemoryDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }


            // Pause and unpause callbacks fire only on a change of state, compared with the value
            // stored at the end of the previous frame.
            if (!WasPaused && GamePaused)
            {
                GameWasPaused();
            }
            else if (WasPaused && !GamePaused)
            {
                GameWasUnPaused();
            }

            // While the selected pad is disconnected, only the input states are refreshed. Buttons
            // raise no events and sprites do not tick until the pad reconnects.
            if (IsPlayerSelected && !currentGamePadState.IsConnected)
            {
                
                previousKeyboardState = currentKeyboardState;
                previousGamePadState = currentGamePadState;

                currentKeyboardState = Keyboard.GetState();
                currentGamePadState = GamePad.GetState(SelectedPlayer);

                if (currentGamePadState.IsConnected)
                {
                    // Once the pad reconnects, the profile is looked up again in case it changed
                    // while the pad was disconnected.
                    FindSignedInPlayer();
                }
            }
            else
            {
                HandleInput(gameTime);
                if (!GamePaused)
                {
                    for (int i = 0; i < RenderList.Count; i++)
                    {
                        // Dead sprites are removed here, before they tick again, and stepping back
                        // keeps the next sprite from being skipped.
                        if (RenderList[i].IsDead)
                        {
                            // The name is dropped only while it still holds this sprite, as AddSprite
                            // may have given it to a newer one.
                            ((ICollection<KeyValuePair<String, Sprite>>)GameSprites).Remove(new KeyValuePair<String, Sprite>(RenderList[i].Name, RenderList[i]));
                            RenderList.RemoveAt(i);
                            --i;
                        }
                        else
                        {
                            RenderList[i].Tick(gameTime.ElapsedGameTime);
                        }
                    }
                }
            }
            WasPaused = GamePaused;

            // GameAudioEngine must be created by the derived game before the first Update, or this
            // line throws.
            GameAudioEngine.Update();

            LastGameTime = gameTime;

            base.Update(gameTime);
        }

        /// <summary>
        /// A helper method to specify correct gaming screen size depending
        /// on whether the game is running on the Xbox 360 or on a Windows PC.
        /// Returns a valid render target.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="numberLevels"></param>
        /// <param name="surface"></param>
        /// <returns></returns>
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice device, int numberLevels, SurfaceFormat surface)
        {
            // Set default format
            MultiSampleType type = device.PresentationParameters.MultiSampleType;
            // If the surface format is unsupported as a render target, the display format is used
            // with the requested multisampling. Otherwise multisampling is disabled when the
            // format cannot support it.
            if (!GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, TextureUsage.None, QueryUsages.None, ResourceType.RenderTarget, surface))
                // Doesn't support HDR, so fall back to regular 32-bit
                surface = device.DisplayMode.Format;
            else
                if (!GraphicsAdapter.DefaultAdapter.CheckDeviceMultiSampleType(DeviceType.Hardware, surface, device.PresentationParameters.IsFullScreen, type))
                // Doesn't support antialiasing for 64-bit so I turned it off here. 
                // For your games determine hardware that you are targeting and if both HDR and AA are supported.
                type = MultiSampleType.None;
            // Check texture dimensions so adapter supports it
            int width, height;
            CheckTextureSize(ScreenWidth, ScreenHeight, out width, out height);
            // Create rendertarget
            return new RenderTarget2D(
                            device,
                            width,
                            height,
                            numberLevels,
                            surface,
                            type,
                            0);
        }

        /// <summary>
        /// Check a given width and height to see if it's greater than maximum allowed
        /// if it is, then sets it to the max value. Returns true if the size changed 
        /// as well, allowing for callers to re-adjust there textures in photoshop to 
        /// the new preferred value
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="newwidth"></param>
        /// <param name="newheight"></param>
        /// <returns></returns>
        public static bool CheckTextureSize(int width, int height, out int newwidth, out int newheight)
        {
            bool dimensionsChanged = false;
            // Get our hardware capabilities
            GraphicsDeviceCapabilities capabilities = GraphicsAdapter.DefaultAdapter.GetCapabilities(DeviceType.Hardware);
            // If we require that textures are a certain power of 2, we need to adjust our texture size here
            if (capabilities.TextureCapabilities.RequiresPower2)
            {
                dimensionsChanged = true;
                // Rounds up to the next power of two. For example, 1920 becomes 2048 and 1080
                // becomes 2048.
                double power = Math.Ceiling(Math.Log(width) / Math.Log(2.0));
                width = (int)Math.Pow(2, power);
                power = Math.Ceiling(Math.Log(height) / Math.Log(2.0));
                height = (int)Math.Pow(2, power);
            }
            // If we need to have a square texture, we need to pick the highest dimension and use that for our texture size
            if (capabilities.TextureCapabilities.RequiresSquareOnly)
            {
                dimensionsChanged = true;
                // Uses the larger side, so with the values above the result is 2048x2048.
                width = Math.Max(width, height);
                height = width;
            }
            // See if the graphics card has a maximum texture size and isn't large enough to hold our texture, then change dimensions
            newwidth = Math.Min(capabilities.MaxTextureWidth, width);
            newheight = Math.Min(capabilities.MaxTextureHeight, height);
            return dimensionsChanged;
        }

        /// <summary>
        /// This is called when this first draw call is made.
        /// </summary>
        protected virtual void OnFirstRender() { }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // if it's the first render call, call the OnFirstRender method
            if (!FirstRender)
            {
                OnFirstRender();
                FirstRender = true;
            }

            // Update our structures
            DefaultDepthBuffer = GraphicsDevice.DepthStencilBuffer;
            // The depth buffer must match the render target before that target is bound, and the
            // screen buffer is restored afterwards.
            GraphicsDevice.DepthStencilBuffer = StencilBuffer;
            // Tell graphics device to draw to our designated render target and not the screen
            GraphicsDevice.SetRenderTarget(0, RenderTarget);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // Sprites draw in list order with the default sort, so Z is simply the list index.
            foreach (Sprite spr in RenderList)
            {
                // draw foreach sprite if it's visible
                if (spr.Visible)
                {
                    spr.Draw(spriteBatch);
                }
            }
            spriteBatch.End();

            // Switch back to the default render target (screen)
            // Depth buffer is not recored by our sprite batch
            // This is because depth buffer isn't defined in 2D (isnt this stupid)
            // we want our spritebath to not write or test depth
            GraphicsDevice.SetRenderTarget(0, null);


            // Draw our render target to the screen
            // Grab the texture from the render target
            Texture2D tex = RenderTarget.GetTexture();

            // The device's own depth buffer must be put back before drawing to the back buffer,
            // whose size differs.
            GraphicsDevice.DepthStencilBuffer = DefaultDepthBuffer;


            // we want to draw in a viewport that holds a constant resolution with scaling as it resizes in correct proportions
            // the viewport on the 360 and PC are different resolutions
            GraphicsDevice.Clear(Color.Black);

            // Maps the 1920x1080 canvas to the back buffer. For example, a 1280x720 back buffer
            // gives a scale of 0.667 on both axes.
            float scale_width = GraphicsDevice.PresentationParameters.BackBufferWidth / (float)ScreenWidth;
            float scale_height = GraphicsDevice.PresentationParameters.BackBufferHeight / (float)ScreenHeight;


            // Centres the canvas on the origin, scales it, then moves it to the centre of the
            // title safe area, so GlobalScaleFactor shrinks the image around that centre.
            Vector3 position = new Vector3(-(ScreenWidth / 2), -(ScreenHeight / 2), 0.0f);
            Vector3 scaling = new Vector3((scale_width) * GlobalScaleFactor, (scale_height) * GlobalScaleFactor , 1.0f);

            // create our transform matrix and draw the apropriate texture in the correct proportions on any device size
            Matrix transform = Matrix.CreateTranslation(position) * Matrix.CreateScale(scaling) * Matrix.CreateTranslation(new Vector3(GraphicsDevice.Viewport.TitleSafeArea.Center.X, GraphicsDevice.Viewport.TitleSafeArea.Center.Y, 0.0f));
            // Blending is off, so the whole target is copied opaquely, including its black
            // background.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, transform);
            spriteBatch.Draw(tex, new Vector2(0, 0), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }



        #endregion

        #region Input Handling
        public virtual void ButtonReleased(Buttons b)
        {

        }
        /// <summary>
        /// Handles the press of any button on a controller.
        /// </summary>
        /// <param name="b"></param>
        public virtual void ButtonPushed(Buttons b)
        {
            // Back exits the game during play. An override that does not call the base method
            // disables this.
            if (b == Buttons.Back)
            {
                this.Exit();
            }

        }

        /// <summary>
        /// Finds the local gamer that has selected on the 
        /// local gamer selection screen.
        /// </summary>
        protected void FindSignedInPlayer()
        {
            SignedInGamerCollection signedInGamers = Gamer.SignedInGamers;
            for (int i = 0; i < signedInGamers.Count; ++i)
            {
                SignedInGamer gamer = signedInGamers[i];
                // Leaves GamerProfile unchanged when no gamer is signed in on the selected pad.
                if (gamer.PlayerIndex == SelectedPlayer)
                {
                    GamerProfile = gamer;
                    break;
                }
            }
        }

        /// <summary>
        /// Overload this to do something as soon as the player is selected
        /// on the local gamer selector.
        /// </summary>
        protected virtual void PlayerSelected()
        {
        }
        #region Marketplace handling code
        /// <summary>
        /// Shows the free/full version marketplace.
        /// </summary>
        /// <param name="index"></param>
        public void ShowPurchaseScreen(PlayerIndex index)
        {
            try
            {
                Guide.ShowMarketplace(index);
                // Pauses the game by hand while the marketplace is shown.
                GameWasPaused();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                FindSignedInPlayer();
                try
                {
                    // If the marketplace cannot be shown, a sign-in prompt for one pane is offered
                    // instead. Any failure of that prompt is ignored.
                    Guide.ShowSignIn(1, true);
                }
                catch
                {
                }
            }

        }

        public virtual bool IsTrialMode
        {
            get
            {
                // Any exception from Guide is treated as the full version.
                try
                {
                    if (Guide.IsTrialMode)
                        return true;
                }
                catch
                {
                    return false;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Takes care of input.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected virtual void HandleInput(GameTime gameTime)
        {
            previousKeyboardState = currentKeyboardState;
            previousGamePadState = currentGamePadState;

            currentKeyboardState = Keyboard.GetState();
            currentGamePadState = GamePad.GetState(SelectedPlayer);

            if (ChoosePlayer && !IsPlayerSelected)
            {
                // Before selection, every connected pad is scanned. Pressing Start chooses the
                // player, the right thumbstick adjusts the screen scale and X opens purchase while
                // in trial mode.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
                {
                    GamePadCapabilities capabilities = GamePad.GetCapabilities(i);
                    GamePadState state = GamePad.GetState(i);
                    if (capabilities.GamePadType == GamePadType.GamePad && state.IsButtonDown(Buttons.RightThumbstickUp))
                    {
                        // The scale changes by 0.1 per second held and is clamped between 0.6 and
                        // 1.0. For example, 16 ms adds 0.0016.
                        GlobalScaleFactor += (float)(gameTime.ElapsedGameTime.TotalMilliseconds) * 0.0001f;
                        if (GlobalScaleFactor >= 1.0)
                            GlobalScaleFactor = 1.0f;
                    }
                    else if (capabilities.GamePadType == GamePadType.GamePad && state.IsButtonDown(Buttons.RightThumbstickDown))
                    {
                        GlobalScaleFactor -= (float)(gameTime.ElapsedGameTime.TotalMilliseconds) * 0.0001f;
                        if (GlobalScaleFactor <= 0.6)
                            GlobalScaleFactor = 0.6f;
                    }
                    else
                    if (capabilities.GamePadType == GamePadType.GamePad && state.IsButtonDown(Buttons.X))
                    {
                        if (IsTrialMode)
                        {
                            ShowPurchaseScreen(i);
                        }
                    }
                    else
                    if (capabilities.GamePadType == GamePadType.GamePad && state.IsButtonDown(Buttons.Start))
                    {
                        SelectedPlayer = i;
                        IsPlayerSelected = true;
                        ChoosePlayer = false;
                        PlayerSelected();
                        FindSignedInPlayer();
                        if (!MemoryUnitValid)
                        {
                            RequestMemoryUnit = true;
                            ShowMemoryDialog();
                        }
                        // Input is read again for the chosen pad, so the Start press is not
                        // reported as a ButtonPushed on the next frame.
                        currentKeyboardState = Keyboard.GetState();
                        currentGamePadState = GamePad.GetState(SelectedPlayer);
                        return;
                    }
                    else if (state.IsButtonDown(Buttons.Back))
                    {
                        Exit();
                    }
                }
                // No button events are raised until a player has been selected.
                return;
            }
            // Covers button flags from bit 0 to bit 30, the last stick direction. A bit that is not
            // a defined button never reads as down, so it raises nothing.
            for (int i = 0; i < 31; i++)
            {
                Buttons button = (Buttons)(1 << i);
                // An edge is detected by comparing with the previous frame, so a held button
                // raises one push and one release.
                if (!previousGamePadState.IsButtonDown(button) && currentGamePadState.IsButtonDown(button))
                {
                    ButtonPushed(button);
                }
                else if (previousGamePadState.IsButtonDown(button) && !currentGamePadState.IsButtonDown(button))
                {
                    ButtonReleased(button);
                }

            }
        }
        #endregion
    }
}
