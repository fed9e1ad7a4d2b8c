// Stands in for the Windows Phone SDK: the phone's frame and page, its toolkit's toggle switch,
// its application service and its vibrator. Only what FingerWorks calls, and what the phone does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : UIElement
    {
        public PhoneApplicationPage Content { get; private set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        //creates the page that the XAML's x:Class names and lays it out on the 480x800 screen
        public bool Navigate(Uri source)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            Stream xaml = assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/'));
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            string className = XElement.Load(xaml).Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value;
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(className));
            NavigationEventArgs e = new NavigationEventArgs();
            // Here the page is built and entered before Navigate returns; on the phone navigation
            // completes after the call returns.
            Content?.OnNavigatedFrom(e);
            Content = page;
            page.OnNavigatedTo(e);
            Navigated?.Invoke(this, e);
            page.Layout(480, 800);
            return true;
        }

        //the phone's Back key: leaves the page
        public void GoBack()
        {
            Content?.OnNavigatedFrom(new NavigationEventArgs());
            Content = null;
        }
    }

    public class PhoneApplicationPage : FrameworkElement
    {
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class ToggleSwitch
    {
        public bool? IsChecked { get; set; }
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public PhoneApplicationService()
        {
            Current = this;
        }

        //the phone starts the app from Start
        public void Launch()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        //the phone closes the app on Back
        public void Close()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        //each vibration started, kept so that the phone can report it
        public List<TimeSpan> Started { get; } = new List<TimeSpan>();

        public void Start(TimeSpan duration)
        {
            Started.Add(duration);
        }
    }
}
