// Stands in for the Windows Phone SDK: Silverlight's System.Windows and its isolated storage settings.
// Only what FingerWorks calls; XAML is read for the elements that this stand-in has.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        //reads the XAML that "/Assembly;component/File.xaml" names into the component
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            XElement root = XElement.Load(Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]));
            Type[] types = typeof(Application).Assembly.GetTypes();
            foreach (XElement element in root.Descendants())
            {
                Type type = types.FirstOrDefault(t => t.Name == element.Name.LocalName);
                if (type == null)
                    continue;
                object created = Activator.CreateInstance(type);
                foreach (XAttribute attribute in element.Attributes())
                {
                    string name = attribute.Name.LocalName;
                    EventInfo handler = type.GetEvent(name);
                    if (attribute.Name.Namespace != XNamespace.None)
                    {
                        if (name == "Name")
                            ((FrameworkElement)component).names[attribute.Value] = created;
                    }
                    else if (handler != null)
                    {
                        //hook the component's method of that name
                        handler.AddEventHandler(created, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                    }
                    else
                    {
                        // Values are set as the attribute's raw string, without the type
                        // conversion that Silverlight's XAML parser performs.
                        type.GetProperty(name).SetValue(created, attribute.Value);
                    }
                }
                if (element.Parent.Name.LocalName.EndsWith(".ApplicationLifetimeObjects"))
                    ((Application)component).ApplicationLifetimeObjects.Add(created);
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names = new Dictionary<string, object>();
        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }
        public event EventHandler LayoutUpdated;

        public object FindName(string name)
        {
            object found;
            names.TryGetValue(name, out found);
            return found;
        }

        //lays the element out on the screen
        internal void Layout(double width, double height)
        {
            ActualWidth = width;
            ActualHeight = height;
            LayoutUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Button
    {
        public object Content { get; set; }
        public event EventHandler<RoutedEventArgs> Click;

        //the user taps the button
        public void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
        //the animations are not rendered; the phone reports that they began
        public bool Begun { get; private set; }

        public void Begin()
        {
            Begun = true;
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Ink
{
    //App.xaml.cs has a using of this namespace
    public class Stroke
    {
    }
}

namespace System.IO.IsolatedStorage
{
    //kept in a file beside the program, written at each change, so that the next start reads it
    public class IsolatedStorageSettings
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.txt");
        Dictionary<string, object> values = new Dictionary<string, object>();

        IsolatedStorageSettings()
        {
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t');
                    values[parts[0]] = Convert.ChangeType(parts[2], Type.GetType(parts[1]));
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            // Each access builds a new instance from the file, whereas Silverlight returns one
            // instance for the whole app.
            get { return new IsolatedStorageSettings(); }
        }

        public int Count
        {
            get { return values.Count; }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                values[key] = value;
                // Saving on every set differs from Silverlight, which writes the settings on Save
                // or when the app exits.
                Save();
            }
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
            Save();
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object found;
            bool has = values.TryGetValue(key, out found);
            value = has ? (T)found : default(T);
            return has;
        }

        void Save()
        {
            File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + pair.Value.GetType() + "\t" + pair.Value));
        }
    }
}
