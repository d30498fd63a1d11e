using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace AppWriter.Windows
{
    /// <summary>
    /// The modal new-version prompt. MainWindow reads Result and PostponeTime after ShowDialog
    /// returns and closes the window itself.
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private readonly AppWriterService _service;

        public UpdateWindow(AppWriterService service)
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            _service = service;
        }

        /// <summary>
        /// None until a button is pressed; the X gives Cancel, which leaves the update date alone.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        public DateTime PostponeTime { get; private set; }

        private void ClickYes(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            Close();
        }

        private void ClickNo(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            PostponeTime = DateTime.Now.AddDays(int.Parse((string)((ComboBoxItem)PostponeSelect.SelectedItem).Tag));
            Close();
        }

        /// <summary>
        /// Closing (not hiding) is what ends ShowDialog; MainWindow's later Close is then a no-op.
        /// </summary>
        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            Close();
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }
    }
}
