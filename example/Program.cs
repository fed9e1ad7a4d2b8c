// The phone's part: starts FingerWorks, hands it the user's actions from standard input, one a line
// (sound on|off, vibration on|off, play, touch X Y, wait MS, back), and prints what the phone shows and does.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FingerWorksSLXNA;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

/// <summary>
/// Each action runs against the page through the same calls the phone would make. The loop stops at
/// the end of input or at a line that is just "back".
/// </summary>
class Program
{
    static App app;
    static MainPage page;
    /// <summary>
    /// Holds every tapped point in order, including earlier taps, because Report groups the
    /// particle sprites by the nearest of these points.
    /// </summary>
    static List<Vector2> touched = new List<Vector2>();
    /// <summary>
    /// Holds the vibrator's count at the last report, so that each report shows only the vibrations
    /// started since then.
    /// </summary>
    static int vibrations;

    static void Main()
    {
        app = new App();
        // Current is the service constructed most recently, here the one that new App() created,
        // so Launching reaches the app before any page exists.
        PhoneApplicationService.Current.Launch();
        app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        page = (MainPage)app.RootFrame.Content;
        Console.WriteLine("launched: " + Toggles());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "back")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                // Adding "Toggle" to "sound" or "vibration" gives the name the page registered for
                // that switch. Any second word other than "on" turns the switch off, and a missing
                // second word throws.
                case "sound":
                case "vibration":
                    ((ToggleSwitch)page.FindName(words[0] + "Toggle")).IsChecked = words[1] == "on";
                    Console.WriteLine(Toggles());
                    break;
                case "play":
                    ((Button)page.FindName("button")).OnClick();
                    bool faded = ((Storyboard)page.FindName("FadeButtonsOut")).Begun;
                    Console.WriteLine("play: buttons " + (faded ? "faded out" : "shown"));
                    break;
                case "touch":
                    //a tap lasts one frame
                    touched.Add(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                    // Last is the point just added. SetState with no arguments then empties the
                    // panel, so the frames that follow see no touch.
                    TouchPanel.SetState(touched.Last());
                    GameTimer.RunFrame();
                    TouchPanel.SetState();
                    Console.WriteLine("touch " + words[1] + "," + words[2] + ": " + Report());
                    break;
                case "wait":
                    //30 frames a second, a report each half second
                    int frames = int.Parse(words[1]) * 3 / 100;
                    // For example, wait 1000 gives 1000 × 3 / 100 = 30 frames, reported at frames
                    // 15 and 30 as 500 and 1000 ms. Wait 600 gives 18 frames, reported at 500 and
                    // 600 ms, and anything under 34 ms runs no frame.
                    for (int frame = 1; frame <= frames; frame++)
                    {
                        GameTimer.RunFrame();
                        if (frame % 15 == 0 || frame == frames)
                            Console.WriteLine("at " + (frame * 100 / 3) + " ms: " + Report());
                    }
                    break;
                default:
                    Console.WriteLine("unknown action: " + line);
                    break;
            }
        }

        // The page leaves first, then Closing is raised. The settings are then read from a new
        // instance that loads the file, and a key the app never stored throws
        // KeyNotFoundException.
        app.RootFrame.GoBack();
        PhoneApplicationService.Current.Close();
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        Console.WriteLine("back: saved vibration " + settings["vibration"] + ", sound " + settings["sound"] + ", play " + settings["play"]);
    }

    static string Toggles()
    {
        return "sound " + (((ToggleSwitch)page.FindName("soundToggle")).IsChecked == true ? "on" : "off")
            + ", vibration " + (((ToggleSwitch)page.FindName("vibrationToggle")).IsChecked == true ? "on" : "off");
    }

    //the last frame's particle sprites around each touched point, the popping sound and the vibrations
    static string Report()
    {
        List<DrawnSprite> sprites = SharedGraphicsDeviceManager.Current.GraphicsDevice.Sprites.FindAll(s => s.BlendState == BlendState.Additive);
        string report = sprites.Count + " particle sprites";
        // Each sprite goes to the touched point with the smallest sum of horizontal and vertical
        // distance from its top-left corner, and ties go to the earlier tap because OrderBy is
        // stable. A group's box spans its smallest left and top edges to its largest right and
        // bottom edges.
        foreach (IGrouping<Vector2, DrawnSprite> group in sprites.GroupBy(s => touched.OrderBy(t => Math.Abs(t.X - s.Place.X) + Math.Abs(t.Y - s.Place.Y)).First()))
        {
            report += "; around " + group.Key.X + "," + group.Key.Y + ": " + group.Count() + " in (" + group.Min(s => s.Place.X) + "," + group.Min(s => s.Place.Y)
                + ")-(" + group.Max(s => s.Place.X + s.Place.Width) + "," + group.Max(s => s.Place.Y + s.Place.Height) + ")";
        }
        // The content manager caches by asset name, so this is the same SoundEffect whose
        // instances the explosions created. Stopped instances are left out.
        IEnumerable<string> sounds = app.Content.Load<SoundEffect>("Fireworks_popping").Instances
            .Where(i => i.State != SoundState.Stopped).Select(i => i.State + " at volume " + i.Volume.ToString("0.00"));
        report += "; sound " + (sounds.Any() ? string.Join(", ", sounds) : "stopped");
        report += "; vibrations " + (VibrateController.Default.Started.Count - vibrations);
        vibrations = VibrateController.Default.Started.Count;
        return report;
    }
}
