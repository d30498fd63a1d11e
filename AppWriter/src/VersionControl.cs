using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace AppWriter
{
    /// <summary>
    /// The self-update: the services name the latest version and its installer file.
    /// </summary>
    public class VersionControl
    {
        private readonly AppWriterService _service;
        private string _installerFile;

        public VersionControl(AppWriterService service)
        {
            _service = service;
        }

        // The installer is a Windows program.
        public bool CanUpdate => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// False when the services can't be asked.
        /// </summary>
        public Task<bool> NewVersionAvailable()
        {
            return Task.Run(() =>
            {
                var latest = _service.ApiRequests.Request("version", "latest", null);
                if (latest == null)
                {
                    return false;
                }
                _installerFile = Path.GetFileName((string)latest["file"]);
                return new Version((string)latest["version"]) > new Version(_service.Version);
            });
        }

        /// <summary>
        /// Downloads the installer to the temp folder, starts it and ends this program, which the
        /// installer replaces. A failed download leaves the program running.
        /// </summary>
        public void Update()
        {
            var installer = _service.ApiRequests.RequestBytes("version", "installer", new { file = _installerFile });
            if (installer == null)
            {
                return;
            }
            var path = Path.Combine(Path.GetTempPath(), _installerFile);
            File.WriteAllBytes(path, installer);
            Process.Start(path);
            Environment.Exit(0);
        }
    }
}
