/*
 * xUnit tests drive FingerWorks through the phone classes in the same order the example uses.
 * Helpers read private fields by reflection, tap a point for exactly one frame, and run frames of
 * the shared GameTimer loop. The assertions then inspect the page's explosions and particles, the
 * sprites the graphics device recorded, the sound instances, the vibrator's list and the saved
 * settings. The frame loop, the device manager, the vibrator and the service are static or
 * "current" objects shared across tests, so some tests compare counts against values taken just
 * before acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using FingerWorksSLXNA;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

//the app on a first run, joined as the example joins it; the page is left after each test
public class AppTests : IDisposable
{
    App app;
    MainPage page;

    public AppTests()
    {
        // Removing the file makes the settings start empty, because every ApplicationSettings
        // access reads this file afresh.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.txt"));
        Start();
    }

    public void Dispose()
    {
        app.RootFrame.GoBack();
    }

    void Start()
    {
        app = new App();
        app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        page = (MainPage)app.RootFrame.Content;
    }

    static T Field<T>(object owner, string name)
    {
        // This reads an instance field of the object's runtime type, public or not. A wrong name
        // makes GetField return null, and the call then throws.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    ToggleSwitch Toggle(string name)
    {
        return (ToggleSwitch)page.FindName(name);
    }

    List<Explosion> Explosions
    {
        get { return Field<List<Explosion>>(page, "explosions"); }
    }

    List<DrawnSprite> Sprites
    {
        get { return SharedGraphicsDeviceManager.Current.GraphicsDevice.Sprites; }
    }

    void Play()
    {
        ((Button)page.FindName("button")).OnClick();
        // At GameTimer's default interval of 333333 ticks, four frames come to about 133 ms.
        RunFrames(4);
    }

    static void RunFrames(int frames)
    {
        for (int frame = 0; frame < frames; frame++)
            GameTimer.RunFrame();
    }

    static void Touch(float x, float y)
    {
        TouchPanel.SetState(new Vector2(x, y));
        GameTimer.RunFrame();
        // Clearing straight after the frame makes each call a tap that lasts exactly one frame.
        TouchPanel.SetState();
    }

    [Fact]
    public void LaunchLoadsAppXamlRegistersTheDeviceAndShowsTheFrameOnFirstNavigation()
    {
        App launched = new App();
        // RootVisual stays null until the frame navigates, as the assertion after Navigate checks.
        Assert.Null(launched.RootVisual);
        PhoneApplicationService service = (PhoneApplicationService)launched.ApplicationLifetimeObjects.Find(o => o is PhoneApplicationService);
        // The compiler backs each field-like event with a private field of the same name, which is
        // non-null once a handler has been subscribed.
        foreach (string lifecycle in new[] { "Launching", "Activated", "Deactivated", "Closing" })
            Assert.NotNull(Field<Delegate>(service, lifecycle));
        // Current is the manager constructed most recently, so this checks that the app's services
        // hand back the device manager this App just created.
        Assert.Same(SharedGraphicsDeviceManager.Current, launched.Services.GetService(typeof(IGraphicsDeviceService)));
        Assert.Equal("Content", launched.Content.RootDirectory);

        launched.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        Assert.Same(launched.RootFrame, launched.RootVisual);
        // This leaves the extra page; the fixture's own page is left in Dispose.
        launched.RootFrame.GoBack();
    }

    [Fact]
    public void ServiceProviderAddsGetsRemovesAndChecksItsArguments()
    {
        AppServiceProvider services = new AppServiceProvider();
        services.AddService(typeof(IServiceProvider), services);
        Assert.Same(services, services.GetService(typeof(IServiceProvider)));
        services.RemoveService(typeof(IServiceProvider));
        // After removal, the lookup throws rather than returning null.
        Assert.Throws<KeyNotFoundException>(() => services.GetService(typeof(IServiceProvider)));

        Assert.Throws<ArgumentNullException>(() => services.AddService(null, services));
        Assert.Throws<ArgumentNullException>(() => services.AddService(typeof(IServiceProvider), null));
        // Registering under typeof(string) fails with ArgumentException, while the same object was
        // accepted above under IServiceProvider.
        Assert.Throws<ArgumentException>(() => services.AddService(typeof(string), services));
        Assert.Throws<ArgumentNullException>(() => services.GetService(null));
        Assert.Throws<ArgumentNullException>(() => services.RemoveService(null));
    }

    [Fact]
    public void FirstRunStoresFalseSettingsAndALaterRunReadsTheSavedOnes()
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        // On a first run, the app has already stored all three keys as false before the test reads
        // them.
        Assert.Equal(3, settings.Count);
        Assert.False((bool)settings["vibration"] || (bool)settings["sound"] || (bool)settings["play"]);
        Assert.False(Toggle("soundToggle").IsChecked);

        Toggle("soundToggle").IsChecked = true;
        Play();
        // GoBack followed by a new App stands for closing and relaunching, and the new page's
        // switches are read from the file that Play wrote.
        app.RootFrame.GoBack();
        Start();
        Assert.True(Toggle("soundToggle").IsChecked);
        Assert.False(Toggle("vibrationToggle").IsChecked);
    }

    [Fact]
    public void PageStartMakesFourteenExplosionsWithContentAndTheRendererAfterLayout()
    {
        Assert.Equal(14, Explosions.Count);
        Assert.All(Explosions, explosion => Assert.InRange(Field<List<Particle>>(explosion, "particles").Count, 150, 200));
        Assert.NotNull(Field<Texture2D>(Explosions[0], "texture"));
        Assert.NotNull(Explosions[0].fireworksSoundInstance);
        Assert.True(SharedGraphicsDeviceManager.Current.GraphicsDevice.SharingMode);
        Assert.Equal(480, SharedGraphicsDeviceManager.Current.PreferredBackBufferWidth);
        Assert.Equal(800, SharedGraphicsDeviceManager.Current.PreferredBackBufferHeight);
        // The test name ties the renderer to layout, which Navigate performs at 480 by 800.
        Assert.NotNull(Field<UIElementRenderer>(page, "elementRenderer"));
    }

    [Fact]
    public void PlaySavesTheTogglesFadesTheButtonsOutAndTurnsPlayOn()
    {
        Toggle("vibrationToggle").IsChecked = true;
        Play();
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        Assert.True((bool)settings["vibration"]);
        Assert.False((bool)settings["sound"]);
        Assert.True(((Storyboard)page.FindName("FadeButtonsOut")).Begun);
        Assert.True(Field<bool>(page, "play"));
    }

    [Fact]
    public void LeavingStopsTheTimerEndsSharingPausesTheSoundsAndSavesPlay()
    {
        Toggle("soundToggle").IsChecked = true;
        Play();
        Touch(240, 400);
        app.RootFrame.GoBack();

        Assert.Equal(SoundState.Paused, Explosions[0].fireworksSoundInstance.State);
        Assert.False(SharedGraphicsDeviceManager.Current.GraphicsDevice.SharingMode);
        Assert.True((bool)IsolatedStorageSettings.ApplicationSettings["play"]);
        // Clearing and then running a frame that records no sprite shows that nothing draws after
        // leaving the page.
        SharedGraphicsDeviceManager.Current.GraphicsDevice.Clear(Color.Black);
        GameTimer.RunFrame();
        Assert.Empty(Sprites);
    }

    [Fact]
    public void ComingBackToThePageRunsOnlyItsNewExplosions()
    {
        Play();
        Touch(240, 400);
        Particle left = Field<List<Particle>>(Explosions[0], "particles")[0];
        //the phone leaves the page and comes back to it, as on a switch to another app
        foreach (string navigation in new[] { "OnNavigatedFrom", "OnNavigatedTo" })
            typeof(MainPage).GetMethod(navigation, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { new NavigationEventArgs() });
        // The particle belongs to an explosion made before leaving, so if the old explosions still
        // ran, this frame would move it. The single sprite drawn is the page itself.
        Vector2 position = left.position;
        GameTimer.RunFrame();
        Assert.Equal(position, left.position);
        Assert.Single(Sprites);
    }

    [Fact]
    public void TouchStartsOneExplosionAtItsPointOnlyWhilePlayingAndOnceEach100Ms()
    {
        RunFrames(4);
        Touch(240, 400);
        // Before Play, a tap enables no explosion.
        Assert.DoesNotContain(Explosions, explosion => explosion.Enabled);

        Play();
        Touch(240, 400);
        Assert.True(Explosions[0].Enabled);
        Assert.Single(Explosions, explosion => explosion.Enabled);
        Rectangle start = Field<List<Particle>>(Explosions[0], "particles")[0].rectangles[1];
        Assert.Equal(240, start.X);
        // The particle's second trail rectangle starts at the tapped point, 240 by 400.
        Assert.Equal(400, start.Y);

        // This tap comes one frame, about 33 ms, after the first, so no second explosion starts.
        Touch(100, 200);
        Assert.Single(Explosions, explosion => explosion.Enabled);
    }

    [Fact]
    public void ParticlesBurstFallTrailAndDieThenTheExplosionIsIdleAndSilent()
    {
        Toggle("soundToggle").IsChecked = true;
        Toggle("vibrationToggle").IsChecked = true;
        Play();
        //the first particle lives at least 3.6 s
        Explosion explosion = Explosions[0];
        Field<Dictionary<string, double>>(Field<DNA>(explosion, "dna"), "genes")["lifespan"] = 1;
        int vibrations = VibrateController.Default.Started.Count;
        Touch(240, 400);
        Assert.Equal(vibrations + 1, VibrateController.Default.Started.Count);
        // With the lifespan gene set to 1, the expected vibration lasts exactly one second.
        Assert.Equal(TimeSpan.FromSeconds(1), VibrateController.Default.Started[vibrations]);
        Assert.Equal(SoundState.Playing, explosion.fireworksSoundInstance.State);

        //moved from the point; gravity, then air friction
        Particle particle = Field<List<Particle>>(explosion, "particles")[0];
        Assert.NotEqual(new Vector2(240, 400), particle.position);
        float fallSpeed = particle.velocity.Y;
        GameTimer.RunFrame();
        // For example, a fall speed of -2 becomes (-2 + 0.03) × 0.95 = -1.8715, compared to four
        // decimal places.
        Assert.Equal((fallSpeed + .03f) * .95f, particle.velocity.Y, 4);

        //the sound fades after 0.5 s
        RunFrames(11);
        Assert.Equal(.9f, explosion.fireworksSoundInstance.Volume);
        RunFrames(4);
        Assert.True(explosion.fireworksSoundInstance.Volume < .9f);

        //the trail follows the particle
        int trailMoves = 0;
        // This runs until the first particle dies. On each frame where the head rectangle moved,
        // the new head must equal the particle's rectangle and the old head must have shifted to
        // second place.
        while (particle.alive)
        {
            Rectangle head = particle.rectangles[0];
            GameTimer.RunFrame();
            if (!particle.rectangles[0].Equals(head))
            {
                trailMoves++;
                Assert.Equal(particle.rectangle, particle.rectangles[0]);
                Assert.Equal(head, particle.rectangles[1]);
            }
        }
        Assert.True(trailMoves > 1);

        // 150 more frames, or 5 s, give every other particle time to die as well.
        RunFrames(150);
        Assert.All(Field<List<Particle>>(explosion, "particles"), p => Assert.False(p.alive));
        Assert.False(explosion.Enabled);
        Assert.Equal(SoundState.Stopped, explosion.fireworksSoundInstance.State);
    }

    [Fact]
    public void NoVibrationNorSoundWhenTheyAreOff()
    {
        Play();
        int vibrations = VibrateController.Default.Started.Count;
        Touch(240, 400);
        Assert.True(Explosions[0].Enabled);
        Assert.Equal(vibrations, VibrateController.Default.Started.Count);
        Assert.Equal(SoundState.Stopped, Explosions[0].fireworksSoundInstance.State);
    }

    [Fact]
    public void EachFrameDrawsThePageThenEveryLiveParticleAndItsTrailAdditively()
    {
        Play();
        Touch(240, 400);
        Assert.Same(Field<UIElementRenderer>(page, "elementRenderer").Texture, Sprites[0].Texture);
        Assert.Equal(new Rectangle(0, 0, 480, 800), Sprites[0].Place);
        Assert.Null(Sprites[0].BlendState);

        List<Particle> particles = Field<List<Particle>>(Explosions[0], "particles");
        // There is one sprite for the page plus three for each live particle, so 160 live
        // particles give 481 sprites.
        Assert.Equal(1 + 3 * particles.FindAll(p => p.alive).Count, Sprites.Count);
        Assert.All(Sprites.GetRange(1, Sprites.Count - 1), sprite => Assert.Same(BlendState.Additive, sprite.BlendState));
        // Index 3 is the third sprite after the page, and it is matched to the first particle's
        // own rectangle. Its tint is the color scaled by LifespanPercentage, so a channel of 200
        // at 0.5 gives 100.
        Assert.Equal(particles[0].rectangle, Sprites[3].Place);
        Assert.Equal(particles[0].color * particles[0].LifespanPercentage, Sprites[3].Color);
    }
}
