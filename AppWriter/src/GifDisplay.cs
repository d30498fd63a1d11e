using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace AppWriter
{
    /// <summary>
    /// WPF shows only the first frame of a GIF; this steps the Image through all its frames. An
    /// Image without a Source gets the loading GIF.
    /// </summary>
    public class GifDisplay
    {
        private static readonly Uri LoadingGif = new Uri("pack://application:,,,/AppWriter;component/Images/loading-context-menu.gif");

        private readonly Image _image;

        public GifDisplay(Image image)
        {
            _image = image;
        }

        /// <summary>
        /// Called on the Image's thread. The frame follows the clock, so a second GifDisplay on the
        /// same Image keeps the pace; the timer runs only while the Image is loaded.
        /// </summary>
        public void StartGif(int ms)
        {
            var source = _image.Source;
            var frames = (source as BitmapFrame)?.Decoder?.Frames
                ?? new GifBitmapDecoder((source as BitmapImage)?.UriSource ?? LoadingGif, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames;

            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(ms), DispatcherPriority.Render,
                (s, e) => _image.Source = frames[(Environment.TickCount & int.MaxValue) / ms % frames.Count], _image.Dispatcher);

            timer.IsEnabled = _image.IsLoaded;
            _image.Loaded += (s, e) => timer.Start();
            _image.Unloaded += (s, e) => timer.Stop();
        }
    }
}
