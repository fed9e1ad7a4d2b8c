using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Devices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows.Controls;

namespace FingerWorksSLXNA
{
    public partial class MainPage : PhoneApplicationPage
    {
        ContentManager contentManager;
        GameTimer timer;
        SpriteBatch spriteBatch;

        public bool vibration;
        public bool sound;
        double time;
        double currentTime;
        int explosionCount;
        bool play;

        List<Explosion> explosions;
        UIElementRenderer elementRenderer;

        public MainPage()
        {
            // Must run first: it looks up the toggles used below.
            InitializeComponent();

            //load settings
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            // All three keys are written together on first run, so a non-empty store is assumed to
            // hold each of them.
            if (settings.Count == 0)
            {
                settings.Add("vibration", false);
                settings.Add("sound", false);
                settings.Add("play", false);
            }
            
            vibration = (bool)settings["vibration"];
            sound = (bool)settings["sound"];
            play = (bool)settings["play"];

            //update toggles
            soundToggle.IsChecked = sound;
            vibrationToggle.IsChecked = vibration;

            contentManager = (Application.Current as App).Content;
            timer = new GameTimer();
            // 333333 ticks is 33.3 ms, 30 updates a second.
            timer.UpdateInterval = TimeSpan.FromTicks(333333);
            timer.Update += OnUpdate;
            // Subscribed before the explosions' Draw handlers in OnNavigatedTo, so the page
            // texture is drawn first and particles land on top.
            timer.Draw += OnDraw;

            this.LayoutUpdated += new EventHandler(MainPageLayoutUpdated);
        }

        void MainPageLayoutUpdated(object sender, EventArgs e)
        {
            // The draw initializes basic XNA drawing, not requiring the full XNA overhead.
            // However, we want to call Draw when we are sure that the screen size and the
            // application's layout has been udpated.  To do this, we handle the LayoutUpdated
            // event of the page, which will tell us when this information is available.
            // This means that our OnDraw method will only be called after the app's
            // layout has been updated.
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                SharedGraphicsDeviceManager.Current.PreferredBackBufferWidth = (int)ActualWidth;
                SharedGraphicsDeviceManager.Current.PreferredBackBufferHeight = (int)ActualHeight;
            }

            // The UIElementRenderer may be used in many different sitations.
            // Here, we use it to render the page's Silverlight elements for the game.
            if (elementRenderer == null)
            {
                // Created once, at the first layout's size; later size changes do not resize it.
                // OnDraw needs it to exist.
                elementRenderer = new UIElementRenderer(this, (int)ActualWidth, (int)ActualHeight);
            }

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            vibration = false;
            sound = false;
            // time is the least gap in ms between two started explosions; explosionCount is the
            // size of the pool they come from.
            time = 100;
            currentTime = 0;
            explosionCount = 14;
            play = false;

            explosions = new List<Explosion>();

            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Stored values override the defaults above; a missing key leaves false.
            settings.TryGetValue("vibration", out vibration);
            settings.TryGetValue("sound", out sound);
            settings.TryGetValue("play", out play);

            SharedGraphicsDeviceManager.Current.GraphicsDevice.SetSharingMode(true);
            spriteBatch = new SpriteBatch(SharedGraphicsDeviceManager.Current.GraphicsDevice);

            //add explosions
            for (int index = 0; index < explosionCount; index++)
            {
                // Each visit builds a fresh pool; OnNavigatedFrom unhooks the old one from the
                // timer.
                Explosion explosion = new Explosion(spriteBatch);
                explosion.Initialize(contentManager);
                timer.Update += explosion.Update;
                timer.Draw += explosion.Draw;
                explosions.Add(explosion);
            }

            timer.Start();
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            timer.Stop();

            SharedGraphicsDeviceManager.Current.GraphicsDevice.SetSharingMode(false);

            //pause sounds, and let go of the explosions: coming back makes new ones
            for (int index = 0; index < explosionCount; index++)
            {
                explosions[index].fireworksSoundInstance.Pause();
                timer.Update -= explosions[index].Update;
                timer.Draw -= explosions[index].Draw;
            }

            //save project
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Only play is saved here; the toggles are saved on the button click.
            settings["play"] = play;

            base.OnNavigatedFrom(e);
        }

        void OnUpdate(object sender, GameTimerEventArgs e)
        {
            if (play)
            {
                TouchCollection touches = TouchPanel.GetState();
                bool started = false;
                // Time keeps building while nobody touches, so the first touch after a pause
                // starts at once.
                currentTime += e.ElapsedTime.TotalMilliseconds;

                // At most one explosion per update, at the newest touch; with all 14 busy nothing
                // starts and the timer is not reset.
                if (currentTime >= time)
                {
                    //start a new explosion, if background isn't touched, to prevent ghosting
                    for (int index = touches.Count - 1; index >= 0 && started == false; index--)
                    {
                        for (int index2 = 0; index2 < explosionCount && started == false; index2++)
                        {
                            if (!explosions[index2].Enabled)
                            {
                                explosions[index2].Start(touches[index].Position, sound, vibration);
                                started = true;
                                currentTime = 0;
                            }
                        }
                    }
                }
            }
        }


        void OnDraw(object sender, GameTimerEventArgs e)
        {
            // This draw only prepares the Game's XNA view.
            SharedGraphicsDeviceManager.Current.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
            
            // Draw the page's Silverlight elements.
            elementRenderer.Render();

            spriteBatch.Begin();
            // Draw the whole rendered area to the screen as a texture.
            spriteBatch.Draw(elementRenderer.Texture, Vector2.Zero, Microsoft.Xna.Framework.Color.White);
            spriteBatch.End();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //save settings
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // IsChecked is a bool? stored as is; the .Value reads below throw if a toggle is
            // indeterminate.
            settings["vibration"] = vibrationToggle.IsChecked;
            settings["sound"] = soundToggle.IsChecked;
            vibration = vibrationToggle.IsChecked.Value;
            sound = soundToggle.IsChecked.Value;

            FadeButtonsOut.Begin();
            play = true;         
        }
    }//end class
}//end namespace
