/*
 * Shows the profile's error types, each a pair of an error and its correction, as rows in a list:
 * custom types come first and carry a trash icon, and default types follow without one. Clicking a
 * row's tick area flips the tick at once and asks the service, on a new thread, to toggle the
 * type. The trash icon asks for confirmation and then deletes the type on a thread, and the add
 * form checks its input before creating a type on a thread. The list is rebuilt from the service's
 * profile each time the window becomes visible and on each ProfileUpdateDone, which also resets
 * the add form. A click counts only when the press and the release land on the same element, which
 * _mouseSender tracks.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Linq;
using AppWriter.GarveTec_API;

namespace AppWriter.Windows
{
    public partial class ErrorTypesWindow
    {
        private readonly AppWriterService _service;
        /// <summary>
        /// Element that got the last left-button press, either a tick grid or a trash image. A
        /// release acts only when it comes from this same element, so pressing on one element and
        /// releasing on another does nothing.
        /// </summary>
        private object _mouseSender;
        /// <summary>
        /// Holds only the most recently started request thread; each new request overwrites the
        /// reference.
        /// </summary>
        private Thread ExThread;

        public ErrorTypesWindow(AppWriterService service)
        {
            // Set before InitializeComponent so that localized text looked up on this thread uses
            // the application's culture.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);

            InitializeComponent();

            this._service = service;

            // APIRequestStart and APIRequestEnd have empty handlers; only ProfileUpdateDone drives
            // any refresh.
            _service.APIRequestStart += _service_APIRequestStart;
            _service.APIRequestEnd += _service_APIRequestEnd;
            _service.ProfileUpdateDone += _service_ProfileUpdateDone;
        }

        public void UpdateWindow()
        {
            // Rows are rebuilt from scratch. Custom types are added before default ones so they
            // appear on top, and only they get a trash icon.
            ErrorTypeList.Children.Clear();

            foreach (var t in _service.MyProfile.CustomErrorTypes)
            {
                AddErrorType(t, true);
            }

            foreach (var t in _service.MyProfile.DefaultErrorTypes)
            {
                AddErrorType(t, false);
            }
        }

        /// <summary>
        /// Each row is a bottom-bordered Border around a DockPanel whose Tag holds the ErrorType.
        /// The click handlers find the item by walking Parent links up from the clicked element to
        /// that panel.
        /// </summary>
        private void AddErrorType(ErrorType errorType, bool deletable)
        {
            var errorTypeBox = new Border
                {
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    BorderBrush = (Brush)(new BrushConverter().ConvertFromString("#eee")),
                };

            var panel = new DockPanel
                {
                    Tag = errorType
                };

            errorTypeBox.Child = panel;

            var checkmarkBox = new Border
            {
                BorderThickness = new Thickness(1, 0, 0, 0),
                BorderBrush = (Brush)(new BrushConverter().ConvertFromString("#eee")),
            };
            // Right-docked children are placed from the right edge in the order they are added:
            // the tick box is outermost, then the trash icon, and the text block fills the rest.
            checkmarkBox.SetValue(DockPanel.DockProperty, Dock.Right);
            panel.Children.Add(checkmarkBox);

            var checkbox = new Grid();
            checkbox.Width = 34;
            checkbox.Height = 34;
            checkbox.Cursor = Cursors.Hand;
            checkbox.Background = Brushes.Transparent;
            checkbox.MouseLeftButtonDown += MouseDownHandler;
            checkbox.MouseLeftButtonUp += MouseUpTick;
            checkmarkBox.Child = checkbox;

            var checkmark = new Image();
            checkmark.Height = 14;
            checkmark.Width = 14;
            checkmark.Source = new BitmapImage(new Uri("/AppWriter;component/Images/tick.png", UriKind.Relative));
            // Hidden keeps the tick's slot in the 34x34 grid. MouseUpTick reads this Visible or
            // Hidden state to decide which way to flip it.
            checkmark.Visibility = errorType.Enabled ? Visibility.Visible : Visibility.Hidden;
            checkbox.Children.Add(checkmark);

            Image trash = null;

            if (deletable)
            {
                trash = new Image();
                trash.Height = 14;
                trash.Width = 14;
                trash.Margin = new Thickness(0, 0, 10, 0);
                trash.Cursor = Cursors.Hand;
                trash.Source = new BitmapImage(new Uri("/AppWriter;component/Images/trash.png", UriKind.Relative));
                // The trash icon shows only on enabled custom types and is collapsed otherwise.
                // MouseUpTick does not change it, so it follows Enabled only after the list is
                // rebuilt.
                trash.Visibility = errorType.Enabled ? Visibility.Visible : Visibility.Collapsed;
                trash.SetValue(DockPanel.DockProperty, Dock.Right);
                trash.MouseLeftButtonDown += MouseDownHandler;
                trash.MouseLeftButtonUp += MouseUpTrash;
                panel.Children.Add(trash);
            }

            // For example, error "teh" with correct "the" is shown as "teh → the".
            var textblock = new TextBlock { Text = errorType.Error + " → " + errorType.Correct, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 0, 0) };
            var colorConverter = new BrushConverter();
            textblock.Foreground = (Brush)colorConverter.ConvertFrom("#000000");
            panel.Children.Add(textblock);

            ErrorTypeList.Children.Add(errorTypeBox);
        }

        private void MouseDownWindow(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }
        private void ClickClose(object sender, RoutedEventArgs e)
        {
            Hide();
        }
        private void MouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Handling the press keeps it from bubbling further up the element tree. Recording the
            // sender lets the release handler check it is the same element.
            e.Handled = true;
            _mouseSender = sender;
        }
        private void MouseUpTick(object sender, MouseButtonEventArgs e)
        {
            if (_mouseSender == sender)
            {
                // Walk up from the tick grid: Grid, then its Border (the tick box), then the
                // DockPanel whose Tag is the ErrorType.
                var image = ((Grid)sender).Children.OfType<Image>().FirstOrDefault();
                var border = ((Border)((Grid)sender).Parent);
                var dockpanel = (DockPanel)border.Parent;

                var errorType = (ErrorType)dockpanel.Tag;

                // The tick is flipped before the service answers. If the request fails, only the
                // message is shown; a later rebuild from the profile brings the tick back in line.
                if (image.Visibility == Visibility.Hidden)
                {
                    image.Visibility = Visibility.Visible;
                }
                else
                {
                    image.Visibility = Visibility.Hidden;
                }

                // Runs the service call off the UI thread so the window stays responsive while the
                // request is in progress.
                this.ExThread = new Thread(delegate()
                    {
                        if (!_service.ToggleErrorType(errorType))
                        {
                            MessageBox.Show(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                        }
                    });
                this.ExThread.Start();

            }

            // Cleared on every release, matching or not, so an old press cannot pair with a later
            // release.
            _mouseSender = null;
        }

        /// <summary>
        /// MessageBoxManager is registered only around this one Show call, with the OK and Cancel
        /// texts set from translations just before.
        /// </summary>
        private MessageBoxResult ShowOKCancelMessageBox(string messageText, string boxCaption)
        {
            MessageBoxManager.OK = AppWriter.Resources.Translations.Ok;
            MessageBoxManager.Cancel = AppWriter.Resources.Translations.Cancel;
            MessageBoxManager.Register();
            var result = MessageBox.Show(messageText, boxCaption, MessageBoxButton.OKCancel);
            MessageBoxManager.Unregister();
            return result;
        }

        private void MouseUpTrash(object sender, MouseButtonEventArgs e)
        {
            if (_mouseSender == sender)
            {
                var result = ShowOKCancelMessageBox(AppWriter.Resources.Translations.Delete_this_type_of_error, AppWriter.Resources.Translations.Delete_error_type);

                if (result == MessageBoxResult.OK)
                {
                    // The trash image sits directly in the DockPanel, one level fewer than the
                    // tick grid, which is wrapped in a Border.
                    var trash = (Image)sender;

                    var panel = (DockPanel)trash.Parent;
                    var errorType = (ErrorType)panel.Tag;

                    this.ExThread = new Thread(delegate()
                        {
                            if (!_service.DeleteErrorType(errorType))
                            {
                                MessageBox.Show(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                            }
                        });
                    this.ExThread.Start();
                }
            }

            _mouseSender = null;
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue true means the window is becoming visible. Rebuilding here makes each
            // showing reflect the current profile.
            if ((bool)e.NewValue)
            {
                // Update the manager of error types
                UpdateWindow();
            }
        }

        private void ClickAddErrorType(object sender, RoutedEventArgs e)
        {
            BtnAddErrorType.Visibility = Visibility.Hidden;
            BtnCancelAddErrorType.Visibility = Visibility.Visible;

            AddErrorTypeBox.Visibility = Visibility.Visible;
        }
        private void ClickCancelAddErrorType(object sender, RoutedEventArgs e)
        {
            BtnAddErrorType.Visibility = Visibility.Visible;
            BtnCancelAddErrorType.Visibility = Visibility.Hidden;

            AddErrorTypeBox.Visibility = Visibility.Hidden;
        }

        private void ClickCreateErrorType(object sender, RoutedEventArgs e)
        {
            var error = TxtErrorTypeError.Text;
            var correct = TxtErrorTypeCorrect.Text;

            // Only exactly empty text is rejected; a value made only of spaces passes.
            if (error == "")
            {
                MessageBox.Show(AppWriter.Resources.Translations.You_must_provide_an_error);
                return;
            }
            if (correct == "")
            {
                MessageBox.Show(AppWriter.Resources.Translations.Correct_should_be_filled);
                return;
            }

            // A pair already in either list is rejected here, before any request is sent.
            if (this._service.MyProfile.CustomErrorTypes.GetErrorType(error, correct) != null ||
                this._service.MyProfile.DefaultErrorTypes.GetErrorType(error, correct) != null)
            {
                MessageBox.Show(AppWriter.Resources.Translations.Error_type_exists);
                return;
            }

            // The thread uses the error and correct strings captured above, so it never reads the
            // text boxes.
            this.ExThread = new Thread(delegate()
            {
                if (!_service.CreateErrorType(error, correct))
                {
                    MessageBox.Show(AppWriter.Resources.Translations.There_was_an_error_please_try_again);
                }
            });
            this.ExThread.Start();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration waits for Loaded because the window's native handle exists by then.
            _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
        }

        #region --- service handler methods ---

        private void _service_APIRequestStart(object sender, EventArgs e)
        {
        }
        private void _service_APIRequestEnd(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Dispatcher.Invoke runs the reset and the rebuild on the thread that owns the controls,
        /// so this works whichever thread raises the event. It closes the add form, clears its
        /// fields and rebuilds the list.
        /// </summary>
        private void _service_ProfileUpdateDone(object sender, EventArgs e)
        {
            // Update the AddErrorType dialog
            BtnAddErrorType.Dispatcher.Invoke
                (System.Windows.Threading.DispatcherPriority.Normal,
                (Action)delegate() { 
                    TxtErrorTypeError.Text = "";
                    TxtErrorTypeCorrect.Text = "";
                    BtnAddErrorType.Visibility = Visibility.Visible;
                    BtnCancelAddErrorType.Visibility = Visibility.Hidden;
                    AddErrorTypeBox.Visibility = Visibility.Hidden;
                    
                    // Update the manager of error types
                    UpdateWindow();
                }
            );
        }
        #endregion
    }
}
