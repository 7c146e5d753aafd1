/*
 * Registers the shared services, adds the content, console, FPS and screen components, and then
 * runs the menus as a state machine keyed on the active screen. Initialize must finish
 * base.Initialize, which initializes every component added before it, before it copies the content
 * font and shows the main menu. Each Update acts on at most one newly pressed key for the active
 * screen, and it changes screens only through ActivateScreen. Help and Credits remember in
 * returnScreen whether the main menu or the pause menu opened them, and Space goes back there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dungeon_Dive {
    /// <summary>
    /// The game: it registers the services, holds the screens and switches between them.
    /// </summary>
    public class Game1 : Game {

        GraphicsDeviceManager graphics;
        /// <summary>
        /// Last frame's keyboard, used by Pressed. It is stored every frame whatever screen is
        /// active, so a held key acts once.
        /// </summary>
        KeyboardState oldKeyboardState;

        List<GameScreen> screens;
        GameScreen activeScreen;
        // The screen that showed Help or Credits, which Space goes back to.
        GameScreen returnScreen;
        MainMenuScreen mainMenuScreen;
        MainScreen mainScreen;
        PauseMenuScreen pauseMenuScreen;
        HelpScreen helpScreen;
        CreditScreen creditScreen;

        public FPSCounter FPSCounter { get; private set; }
        public GameOverScreen GameOverScreen { get; private set; }

        public Game1() {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize() {
            // Each service is registered before the first component that reads it is created.
            Services.AddService(typeof(Log), new Log("log.txt"));
            Services.AddService(typeof(GraphicsDeviceManager), graphics);
            Services.AddService(typeof(XMLEngine), new XMLEngine());
            Services.AddService(typeof(PythonEngine), new PythonEngine());
            Services.AddService(typeof(Random), new Random());

            // First in Components, so its SpriteBatch, Font and sounds exist before the others load.
            ContentManager contentManager = new ContentManager(this);
            Services.AddService(typeof(ContentManager), contentManager);
            Components.Add(contentManager);

            Console console = new Console(this);
            // Created hidden and disabled; Game1 never turns it on.
            console.Visible = false;
            console.Enabled = false;
            Services.AddService(typeof(Console), console);
            Components.Add(console);

            FPSCounter = new FPSCounter(this);
            FPSCounter.Visible = false;
            Components.Add(FPSCounter);

            mainMenuScreen = new MainMenuScreen(this);
            mainScreen = new MainScreen(this);
            pauseMenuScreen = new PauseMenuScreen(this);
            helpScreen = new HelpScreen(this);
            creditScreen = new CreditScreen(this);
            GameOverScreen = new GameOverScreen(this);
            screens = new List<GameScreen> { mainMenuScreen, mainScreen, pauseMenuScreen, helpScreen, creditScreen, GameOverScreen };
            foreach (GameScreen screen in screens) Components.Add(screen);

            // Initializes the components added above, which for XNA's drawable components also
            // runs LoadContent; the Font reads below come after it.
            base.Initialize();

            console.Font = contentManager.Font;
            FPSCounter.Font = contentManager.Font;
            // Until this call every screen keeps the default Enabled and Visible of true, so all
            // of them would run and draw.
            ActivateScreen(mainMenuScreen);
        }

        /// <summary>
        /// Hides every screen and shows the given one.
        /// </summary>
        public void ActivateScreen(GameScreen screen) {
            foreach (GameScreen s in screens) s.Hide();
            screen.Show();
            activeScreen = screen;
        }

        /// <summary>
        /// Runs before base.Update, so SelectedIndex is as the menu left it last frame. The
        /// branches exclude each other, so at most one screen change happens per frame.
        /// </summary>
        protected override void Update(GameTime gameTime) {
            KeyboardState keyboardState = Keyboard.GetState();

            if (activeScreen == mainMenuScreen && Pressed(keyboardState, Keys.Enter)) {
                switch (mainMenuScreen.Menu.SelectedIndex) {
                    case 0: // Continue
                        // A false LoadProgress falls back to a new level, so Continue enters the
                        // main screen either way.
                        if (!mainScreen.LoadProgress()) mainScreen.ResetLevel();
                        ActivateScreen(mainScreen);
                        break;
                    case 1: // Start New Game
                        mainScreen.ResetLevel();
                        ActivateScreen(mainScreen);
                        break;
                    case 2: // Help
                        ShowInfoScreen(helpScreen);
                        break;
                    case 3: // Credits
                        ShowInfoScreen(creditScreen);
                        break;
                    case 4: // Exit
                        Exit();
                        break;
                }
            }
            else if (activeScreen == mainScreen && Pressed(keyboardState, Keys.Escape)) {
                ActivateScreen(pauseMenuScreen);
            }
            else if (activeScreen == pauseMenuScreen && Pressed(keyboardState, Keys.Enter)) {
                switch (pauseMenuScreen.PauseMenu.SelectedIndex) {
                    case 0: // Resume Game
                        ActivateScreen(mainScreen);
                        break;
                    case 1: // Help
                        ShowInfoScreen(helpScreen);
                        break;
                    case 2: // Save and Quit
                        // Progress is written before Exit asks the game to close.
                        mainScreen.SaveProgress();
                        Exit();
                        break;
                }
            }
            else if ((activeScreen == helpScreen || activeScreen == creditScreen) && Pressed(keyboardState, Keys.Space)) {
                // Either the main menu or the pause menu, whichever called ShowInfoScreen.
                ActivateScreen(returnScreen);
            }
            else if (activeScreen == GameOverScreen && Pressed(keyboardState, Keys.Space)) {
                ActivateScreen(mainMenuScreen);
            }

            // Kept after the checks so that the next frame's Pressed compares against this one.
            oldKeyboardState = keyboardState;
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        /// <summary>
        /// True only on the frame the key goes down: down now, up last frame.
        /// </summary>
        private bool Pressed(KeyboardState keyboardState, Keys key) {
            return keyboardState.IsKeyDown(key) && oldKeyboardState.IsKeyUp(key);
        }

        private void ShowInfoScreen(GameScreen screen) {
            // Read before ActivateScreen replaces activeScreen.
            returnScreen = activeScreen;
            ActivateScreen(screen);
        }
    }
}
