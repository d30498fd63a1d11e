/*
 * Defines a WPF window that loads its XAML layout on construction and lets callers replace the
 * text shown in SplashText.
 */
using System.Windows;
using System.Windows.Controls;

namespace AppWriter.Windows
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            // Replaces any earlier text, so only the latest message is shown.
            SplashText.Text = message;
        }
    }
}
