/*
 * Runs the game as a state machine over GameState. Update passes each frame's keyboard state to
 * UpdateFrame, which hands it to the handler for the current state, and Draw renders that same
 * state. Menus share MenuChoice and the static selected index. Level choices go through OpenLevel
 * or CreateMap into StartLevel, and the editor writes maps back through MapLoader. The map, items,
 * player and state are public statics that other classes and the tests read and change directly.
 * Key presses are found by comparing keys with oldKeys, so UpdateFrame must be called once per
 * frame with that frame's full keyboard state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tile_Engine.Effects;
using Tile_Engine.Entity;
using Tile_Engine.Items;
using Tile_Engine.Tiles;
using Tile_Engine.Utils;

namespace Tile_Engine
{
    public class Game1 : Game
    {
        public enum GameState { Launching, InMenu, Paused, InSettings, Selecting, Playing, Editing, Ingnore }

        /// <summary>
        /// Static so the settings menu and the tests can reach it; changes to the preferred size
        /// and to full screen reach the window only when ApplySettings calls ApplyChanges.
        /// </summary>
        public static GraphicsDeviceManager graphics;
        /// <summary>
        /// Indexed [x, y] in tile units, as FacedTile and the editor cursor use it; CreateMap
        /// replaces the whole array.
        /// </summary>
        public static Tile[,] tiles;
        public static List<Item> items = new List<Item>();
        public static Player player;
        public static GameState currentState;
        public static bool isEditing;
        private static SpriteFont font;
        /// <summary>
        /// Highlighted line of whichever menu is open; UpdateFrame sets it back to 0 after a state
        /// change, and DrawMenu colours that line.
        /// </summary>
        public static int selected;

        /// <summary>
        /// Width and height pairs that row 0 of the settings menu cycles through with Left and
        /// Right.
        /// </summary>
        private static int[][] resolutions = { new int[] { 800, 600 }, new int[] { 1024, 768 }, new int[] { 1280, 720 } };
        /// <summary>
        /// Indexed by direction 0 to 3, the same index given to Constants.getKeyForConfig and to
        /// arrows, so configured key d, arrow d and step d share one direction.
        /// </summary>
        private static Vector2[] steps = { new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0), new Vector2(0, 1) }; //vlavo, hore, vpravo, dole
        private static Keys[] arrows = { Keys.Left, Keys.Up, Keys.Right, Keys.Down };
        /// <summary>
        /// Compound that F6 appends standalone maps to; SaveToCompound creates it if it is missing.
        /// </summary>
        private const string compoundPath = "levels/levelCompound.lvlc";

        SpriteBatch spriteBatch;
        Texture2D tileSheet, playerSheet;
        /// <summary>
        /// keys holds this frame's state and oldKeys the previous frame's; Pressed needs both to
        /// see a key go down.
        /// </summary>
        KeyboardState keys, oldKeys;
        /// <summary>
        /// State at the start of the previous frame, compared with currentState to reset selected.
        /// </summary>
        GameState lastState;
        /// <summary>
        /// Path of the compound the open level came from; F5 saves back into it when compoundX is 0
        /// or more.
        /// </summary>
        string compoundFile;

        Vector2 editorCamera;
        /// <summary>
        /// compoundX and compoundY place the open map inside compoundFile, and -1 marks a
        /// standalone map; cursorX and cursorY count tiles, and the place fields choose what Enter
        /// puts there.
        /// </summary>
        int cursorX, cursorY, placeType, placeSubType, compoundX, compoundY;
        byte placeRotation;
        bool placingItems;
        /// <summary>
        /// Door picked with L; the next L on a tile that is not a door binds it there. StartLevel
        /// clears it.
        /// </summary>
        Door pickedDoor;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            currentState = GameState.Launching;
        }

        protected override void Initialize()
        {
            // Settings come as volume, full-screen flag (1 means on), width and height; when Load
            // gives null, the defaults are saved first so the next start finds them.
            int[] settings = Settings.Load();
            if (settings == null)
            {
                settings = Settings.defaults;
                Settings.SaveAll(settings[0], settings[1], settings[2], settings[3]);
            }
            Sounds.volume = settings[0];
            graphics.IsFullScreen = settings[1] == 1;
            graphics.PreferredBackBufferWidth = settings[2];
            graphics.PreferredBackBufferHeight = settings[3];
            ApplySettings();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Sounds.sounds.Add(Content.Load<SoundEffect>("step").CreateInstance());
            Fader.launchBG[0] = Content.Load<Texture2D>("launch");
            Fader.menuBG[0] = Content.Load<Texture2D>("menu1");
            Fader.menuBG[1] = Content.Load<Texture2D>("menu2");
            tileSheet = Content.Load<Texture2D>("tiles");
            playerSheet = Content.Load<Texture2D>("player");
            font = Content.Load<SpriteFont>("font");
        }

        private void ApplySettings()
        {
            graphics.ApplyChanges();
            // Constants mirrors the size only after ApplyChanges, so Draw, the editor camera clamp
            // and map culling keep the old size until the settings menu applies the change.
            Constants.windowWidth = graphics.PreferredBackBufferWidth;
            Constants.windowHeight = graphics.PreferredBackBufferHeight;
        }

        protected override void Update(GameTime gameTime)
        {
            UpdateFrame(Keyboard.GetState());
            base.Update(gameTime);
        }

        /// <summary>
        /// One frame of the game with the keys of that frame.
        /// </summary>
        public void UpdateFrame(KeyboardState state)
        {
            keys = state;
            // On the first frame in a new state the highlight goes back to the top line; during
            // the frame in which the state changes, selected keeps its old value.
            if (currentState != lastState)
                selected = 0;
            lastState = currentState;

            // Escape pauses before the switch, so this same frame already runs UpdatePause instead
            // of the game.
            if ((currentState == GameState.Playing || currentState == GameState.Editing) && Pressed(Keys.Escape))
            {
                Sounds.PauseAll();
                currentState = GameState.Paused;
            }

            switch (currentState)
            {
                case GameState.Launching: Fader.LaunchFade(); break;
                case GameState.InMenu: Fader.MenuBgFade(); UpdateMainMenu(); break;
                case GameState.InSettings: UpdateSettings(); break;
                case GameState.Paused: UpdatePause(); break;
                case GameState.Selecting: UpdateLevelSelect(); break;
                case GameState.Playing: UpdatePlaying(); break;
                case GameState.Editing: UpdateEditor(); break;
            }
            // Stored last, so every Pressed call in this frame compares against the previous
            // frame.
            oldKeys = state;
        }

        private bool Pressed(Keys key)
        {
            // True only on the frame the key goes down, so holding a key does not repeat a menu
            // choice.
            return keys.IsKeyDown(key) && oldKeys.IsKeyUp(key);
        }

        /// <summary>
        /// Moves the highlight; returns the line chosen with Enter, else -1.
        /// </summary>
        private int MenuChoice(int count)
        {
            // Up wraps from the top line to the last: with 4 lines, (0 + 4 - 1) % 4 = 3. Down
            // wraps from 3 back to 0.
            if (Pressed(Keys.Up))
                selected = (selected + count - 1) % count;
            if (Pressed(Keys.Down))
                selected = (selected + 1) % count;
            return Pressed(Keys.Enter) ? selected : -1;
        }

        #region Menus
        private void UpdateMainMenu()
        {
            // Rows: 0 play and 1 edit both open the level select and set isEditing for what
            // follows; 2 opens settings; 3 quits.
            switch (MenuChoice(Constants.getMenuItems(0).Length))
            {
                case 0: isEditing = false; LevelSelect.OpenLevelSelect(); break;
                case 1: isEditing = true; LevelSelect.OpenLevelSelect(); break;
                case 2: currentState = GameState.InSettings; break;
                case 3: Exit(); break;
            }
        }

        private void UpdateSettings()
        {
            int choice = MenuChoice(Constants.getMenuItems(2).Length);
            // +1 for Right and -1 for Left, with Right winning if both go down together; only rows
            // 0 to 2 use it.
            int step = Pressed(Keys.Right) ? 1 : Pressed(Keys.Left) ? -1 : 0;

            if (selected == 0 && step != 0)
            {
                // An unlisted size gives -1, so Right lands on index 0 and Left on 1. From 800×600
                // (index 0), Left gives (0 - 1 + 3) % 3 = 2, which is 1280×720. Only the preferred
                // size changes here; row 3 applies it.
                int i = Array.FindIndex(resolutions, r => r[0] == graphics.PreferredBackBufferWidth && r[1] == graphics.PreferredBackBufferHeight);
                i = (i + step + resolutions.Length) % resolutions.Length;
                graphics.PreferredBackBufferWidth = resolutions[i][0];
                graphics.PreferredBackBufferHeight = resolutions[i][1];
            }
            else if (selected == 1 && step != 0)
            {
                Sounds.ChangeVolume(step > 0);
                // Volume is stored at once, unlike size and full screen, which are saved only by
                // row 3.
                Settings.Save("Volume", Sounds.volume);
            }
            else if (selected == 2 && (step != 0 || choice == 2))
                graphics.IsFullScreen = !graphics.IsFullScreen;
            else if (choice == 3)
            {
                // Saves all four values in the order Settings.Load returns them.
                ApplySettings();
                Settings.SaveAll(Sounds.volume, graphics.IsFullScreen ? 1 : 0, Constants.windowWidth, Constants.windowHeight);
            }
            else if (choice == 4)
                currentState = GameState.InMenu;
        }

        private void UpdatePause()
        {
            switch (MenuChoice(Constants.getMenuItems(1).Length))
            {
                // Resume goes back to the mode the level was opened in; row 1 stops the sounds
                // that PauseAll only paused.
                case 0: Sounds.ResumeAll(); currentState = isEditing ? GameState.Editing : GameState.Playing; break;
                case 1: Sounds.StopAll(); currentState = GameState.InMenu; break;
                case 2: Exit(); break;
            }
        }

        private void UpdateLevelSelect()
        {
            int choice = MenuChoice(LevelSelect.levels.Count);
            // Row 0 goes back. In edit mode row 1 asks for a new map instead of opening a level.
            // Every other row opens that entry of LevelSelect.levels, and so does row 1 when
            // playing.
            if (choice == 0 || Pressed(Keys.Escape))
                currentState = GameState.InMenu;
            else if (choice == 1 && isEditing)
                CreateMap(Constants.showNewMapPrompt());
            else if (choice > 0)
                OpenLevel(LevelSelect.levels[choice]);
        }
        #endregion

        #region Levels
        private void OpenLevel(Level level)
        {
            // An entry for a whole compound file (x below 0) is not a map. Choosing it reopens the
            // level select and loads the compound's maps, which the tests then find as entries
            // with x of 0 or more.
            if (level.path.EndsWith(".lvlc") && level.x < 0)
            {
                LevelSelect.OpenLevelSelect();
                MapLoader.LoadLevelCompound(level.path);
                return;
            }
            if (level.x < 0)
                MapLoader.LoadLevel(level.path);
            else
                MapLoader.LoadLevelFromCompound(level.path, level.x, level.y);
            // Remembered so that F5 in the editor writes a compound map back to the file it came
            // from.
            compoundFile = level.path;
            StartLevel(level.x, level.y);
        }

        /// <summary>
        /// Makes a new map from the new map prompt's name, width and height.
        /// </summary>
        public void CreateMap(string[] prompt)
        {
            int width, height;
            // The state is set before validation, so a refused prompt leaves the level select open
            // and the old map kept.
            currentState = GameState.Selecting;
            // An empty name, or a width or height that is not a whole number such as 12.5, is
            // refused.
            if (prompt[0] == "" || !int.TryParse(prompt[1], out width) || !int.TryParse(prompt[2], out height))
                return;

            tiles = MapBuilder.BuildMap(width, height);
            items = new List<Item>();
            Constants.mapName = prompt[0];
            Constants.mapWidth = width;
            Constants.mapHeight = height;
            // -1 marks the map as standalone, so F5 saves it with SaveMap and F6 appends it to the
            // shared compound.
            StartLevel(-1, -1);
        }

        private void StartLevel(int x, int y)
        {
            // Each start gets a fresh player and resets the editor to cursor (1, 1), type 1,
            // subtype 0, rotation 0 and tile mode, so nothing carries over from the previous
            // level.
            player = new Player();
            compoundX = x;
            compoundY = y;
            editorCamera = Vector2.Zero;
            cursorX = cursorY = placeType = 1;
            placeSubType = placeRotation = 0;
            placingItems = false;
            pickedDoor = null;
            currentState = isEditing ? GameState.Editing : GameState.Playing;
        }

        private void UpdatePlaying()
        {
            foreach (Tile tile in tiles)
                tile.Update();
            foreach (Item item in items)
                item.Update();
            player.Update();

            // Movement uses held keys rather than Pressed, so the player moves on every frame a
            // direction key stays down.
            for (byte direction = 0; direction < 4; direction++)
                if (keys.IsKeyDown(Constants.getKeyForConfig(direction)))
                    player.Move(direction);

            // E and Q act on the tile in front of the player, worked out again from its current
            // position and rotation.
            if (Pressed(Keys.E))
                FacedTile().Use();
            if (Pressed(Keys.Q))
                FacedTile().SecondaryUse();
        }

        /// <summary>
        /// The tile beside the player's centre on the side it faces.
        /// </summary>
        private Tile FacedTile()
        {
            // rotation is in degrees with 0 facing up: x is offset by sin and y by minus cos, so 0
            // steps one tile up and 90 one tile right.
            double angle = player.rotation * Math.PI / 180;
            float half = Constants.playerDimension / 2f;
            // The probe point is one tile from the player's centre. With 32-pixel tiles, a
            // 16-pixel player at (40, 70) facing 90 degrees gives x = floor((40 + 8 + 32) / 32) =
            // 2 and y = floor((70 + 8 - 0) / 32) = 2.
            int x = (int)Math.Floor((player.absolutePosition.X + half + Math.Sin(angle) * Constants.tileDimension) / Constants.tileDimension);
            int y = (int)Math.Floor((player.absolutePosition.Y + half - Math.Cos(angle) * Constants.tileDimension) / Constants.tileDimension);
            return tiles[x, y];
        }
        #endregion

        #region Editor
        private void UpdateEditor()
        {
            // Held movement keys pan the camera by eCameraMoveSpeed pixels per frame. Each arrow
            // press moves the cursor one tile, but only if Constants.isValidPoint accepts the
            // target.
            for (byte d = 0; d < 4; d++)
            {
                if (keys.IsKeyDown(Constants.getKeyForConfig(d)))
                    editorCamera += steps[d] * new Vector2(Constants.eCameraMoveSpeed, Constants.eCameraMoveSpeed);
                if (Pressed(arrows[d]) && Constants.isValidPoint(cursorX + (int)steps[d].X, cursorY + (int)steps[d].Y))
                {
                    cursorX += (int)steps[d].X;
                    cursorY += (int)steps[d].Y;
                }
            }
            // Keeps the view inside the map. Max comes last, so a map narrower than the window
            // pins the camera to 0: 10 tiles of 32 pixels in an 800-pixel window give Min(x, 320 -
            // 800) = -480, then Max(0, -480) = 0.
            editorCamera.X = Math.Max(0, Math.Min(editorCamera.X, Constants.mapWidth * Constants.tileDimension - Constants.windowWidth));
            editorCamera.Y = Math.Max(0, Math.Min(editorCamera.Y, Constants.mapHeight * Constants.tileDimension - Constants.windowHeight));

            if (Pressed(Keys.Tab))
            {
                // Switching between tiles and items restarts at type 1, subtype 0; rotation is
                // kept.
                placingItems = !placingItems;
                placeType = 1;
                placeSubType = 0;
            }
            if (Pressed(Keys.T))
            {
                // T cycles types 1 to 8 for tiles and 1 to 4 for items: 8 % 8 + 1 = 1 wraps
                // around, and 3 % 8 + 1 = 4 advances.
                placeType = placeType % (placingItems ? 4 : 8) + 1;
                placeSubType = 0;
            }
            // Y cycles the subtype from 0 up to and including the count the Constants helper gives
            // for the current type.
            if (Pressed(Keys.Y))
                placeSubType = (placeSubType + 1) % ((placingItems ? Constants.eNumOfItemSubs(placeType) : Constants.eNumOfTileSubs(placeType)) + 1);
            // Quarter turns 0 to 3. Neither T nor Y resets them, so the rotation carries into
            // later placements.
            if (Pressed(Keys.R))
                placeRotation = (byte)((placeRotation + 1) % 4);

            // Pixel position of the cursor tile, which a created tile or item takes as its own.
            int posX = cursorX * Constants.tileDimension, posY = cursorY * Constants.tileDimension;
            // In tile mode Enter always replaces the tile; in item mode an item is added only
            // where Constants.canPlaceItemAt allows it.
            if (Pressed(Keys.Enter) && !placingItems)
                tiles[cursorX, cursorY] = Constants.createTile(posX, posY, placeType, placeSubType, placeRotation);
            else if (Pressed(Keys.Enter) && Constants.canPlaceItemAt(cursorX, cursorY))
                items.Add(Constants.createItem(posX, posY, placeType, placeSubType, placeRotation));
            if (Pressed(Keys.Delete))
            {
                // Delete puts back a plain type 1 tile and removes whatever item Constants.itemAt
                // gives for that cell.
                tiles[cursorX, cursorY] = Constants.createTile(posX, posY, 1, 0, 0);
                items.Remove(Constants.itemAt(cursorX, cursorY));
            }

            // L on a door always picks it, so a door is never bound to another door this way; L
            // anywhere else binds the picked door to the tile there.
            if (Pressed(Keys.L) && tiles[cursorX, cursorY] is Door)
                pickedDoor = (Door)tiles[cursorX, cursorY];
            else if (Pressed(Keys.L) && pickedDoor != null)
                pickedDoor.bindTo(tiles[cursorX, cursorY]);

            // A standalone map is saved by itself; a compound map is saved back into its own
            // compound at its own place.
            if (Pressed(Keys.F5) && compoundX < 0)
                MapLoader.SaveMap();
            else if (Pressed(Keys.F5))
                MapLoader.SaveLevelToCompound(compoundFile, compoundX, compoundY);
            if (Pressed(Keys.F6))
                SaveToCompound();
        }

        private void SaveToCompound()
        {
            if (!File.Exists(compoundPath))
                MapLoader.CreateLevelCompound(compoundPath);
            // A map that already lives in a compound is saved back into compoundFile, not copied
            // into the shared one.
            if (compoundX >= 0)
            {
                MapLoader.SaveLevelToCompound(compoundFile, compoundX, compoundY);
                return;
            }
            // The list is cleared before the compound is read, so levels.Count then equals the
            // number of maps in it and the new map goes after the last at (Count, 0). The second
            // map saved this way lands at (1, 0).
            LevelSelect.levels.Clear();
            MapLoader.LoadLevelCompound(compoundPath);
            MapLoader.SaveLevelToCompound(compoundPath, LevelSelect.levels.Count, 0);
        }
        #endregion

        #region Drawing
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            Rectangle screen = new Rectangle(0, 0, Constants.windowWidth, Constants.windowHeight);
            Vector2 half = new Vector2(Constants.playerDimension / 2, Constants.playerDimension / 2);

            switch (currentState)
            {
                case GameState.Launching:
                    // Launch and menu backgrounds fill the window, tinted by the Fader's current
                    // colour for the fade.
                    spriteBatch.Draw(Fader.launchBG[Fader.currentTexture], screen, new Color(Fader.cColor));
                    break;
                case GameState.InMenu:
                    spriteBatch.Draw(Fader.menuBG[Fader.currentTexture], screen, new Color(Fader.cColor));
                    DrawMenu(spriteBatch, Constants.getMenuItems(0));
                    break;
                case GameState.InSettings:
                    DrawMenu(spriteBatch, Constants.getMenuItems(2));
                    break;
                case GameState.Paused:
                    DrawMenu(spriteBatch, Constants.getMenuItems(1));
                    break;
                case GameState.Selecting:
                    LevelSelect.DrawLevelSelect(spriteBatch);
                    break;
                case GameState.Playing:
                    // The player sprite is placed by position plus half its size and turned
                    // rotation / 90 quarter turns; any tool with a type other than 0 is drawn over
                    // it the same way.
                    DrawMap(player.cameraPosition);
                    DrawSprite(playerSheet, player.position + half, Constants.getPlayerTexture(), player.rotation / 90, Constants.playerScale);
                    if (player.currentTool.type != 0)
                        DrawSprite(tileSheet, player.position + half, Constants.getItemTexture(player.currentTool.type, player.currentTool.subType), player.rotation / 90, Constants.tileScale);
                    break;
                case GameState.Editing:
                    DrawMap(editorCamera);
                    // The preview shows what Enter would place, at the cursor tile shifted by the
                    // same vector and camera as the map.
                    Vector2 cursor = new Vector2(cursorX * Constants.tileDimension, cursorY * Constants.tileDimension) + Constants.shiftVector - editorCamera;
                    DrawSprite(tileSheet, cursor, placingItems ? Constants.getItemTexture(placeType, placeSubType) : Constants.getTileTextureRectange(placeType, placeSubType), placeRotation, Constants.tileScale);
                    spriteBatch.DrawString(font, (placingItems ? "Predmet " : "Dlaždica ") + placeType + ", podtyp " + placeSubType + ", otočenie " + placeRotation, new Vector2(10, 10), Color.White);
                    break;
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        public static void DrawMenu(SpriteBatch spriteBatch, string[] lines)
        {
            // Lines are 40 pixels apart starting at (100, 100), and the line at selected is
            // yellow. The method is static and uses the font loaded in LoadContent.
            for (int i = 0; i < lines.Length; i++)
                spriteBatch.DrawString(font, lines[i], new Vector2(100, 100 + i * 40), i == selected ? Color.Yellow : Color.White);
        }

        private void DrawMap(Vector2 camera)
        {
            // Adding shiftVector minus the camera turns map positions into screen positions.
            Vector2 offset = Constants.shiftVector - camera;
            foreach (Tile tile in tiles)
            {
                Vector2 at = tile.position + offset;
                // Tiles lying more than one tile outside the window are skipped; the effects and
                // items drawn below are not culled.
                if (at.X < -Constants.tileDimension || at.Y < -Constants.tileDimension || at.X > Constants.windowWidth + Constants.tileDimension || at.Y > Constants.windowHeight + Constants.tileDimension)
                    continue;
                // A usable tile first draws its background tile type at subtype 0, unrotated, and
                // then draws itself on top.
                if (tile is UsableTile)
                    DrawSprite(tileSheet, at, Constants.getTileTextureRectange(((UsableTile)tile).bgTile, 0), 0, Constants.tileScale);
                DrawSprite(tileSheet, at, Constants.getTileTextureRectange(tile.type, tile.subType), tile.rotation, Constants.tileScale);
            }
            // Effects are drawn in a second pass so that no later tile covers them; items come
            // last, and only while inWorld.
            foreach (Tile tile in tiles)
                if (tile is UsableTile)
                    foreach (Effect effect in ((UsableTile)tile).effects)
                        DrawSprite(tileSheet, effect.position + offset, Constants.getEffectTexture(effect.type, effect.subType), effect.rotation, Constants.tileScale);
            foreach (Item item in items)
                if (item.inWorld)
                    DrawSprite(tileSheet, item.position + offset, Constants.getItemTexture(item.type, item.subType), item.rotation, Constants.tileScale);
        }

        private void DrawSprite(Texture2D texture, Vector2 position, Rectangle source, float quarterTurns, float scale)
        {
            // quarterTurns times π/2 gives the angle in radians. The sprite turns about
            // Constants.texelShift, which lands on position; it is drawn untinted at layer 0.
            spriteBatch.Draw(texture, position, source, Color.White, quarterTurns * (float)Math.PI / 2, Constants.texelShift, scale, SpriteEffects.None, 0);
        }
        #endregion
    }
}
