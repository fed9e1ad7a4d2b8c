// The members that the XAML build generates from MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace FingerWorksSLXNA
{
    public partial class MainPage
    {
        internal Storyboard FadeButtonsOut;
        internal ToggleSwitch soundToggle;
        internal ToggleSwitch vibrationToggle;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/FingerWorksSLXNA;component/MainPage.xaml", UriKind.Relative));
            this.FadeButtonsOut = ((Storyboard)(this.FindName("FadeButtonsOut")));
            this.soundToggle = ((ToggleSwitch)(this.FindName("soundToggle")));
            this.vibrationToggle = ((ToggleSwitch)(this.FindName("vibrationToggle")));
        }
    }
}
