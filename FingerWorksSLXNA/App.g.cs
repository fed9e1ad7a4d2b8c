// The members that the XAML build generates from App.xaml.
using System;
using System.Windows;

namespace FingerWorksSLXNA
{
    public partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/FingerWorksSLXNA;component/App.xaml", UriKind.Relative));
        }
    }
}
