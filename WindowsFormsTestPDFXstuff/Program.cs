using System;
using System.Windows.Forms;
using System.Windows.Threading;
using AppWriter;
using AppWriter.Configuration;
using AppWriter.Resources;

namespace WindowsFormsTestPDFXstuff
{
    /// <summary>
    /// Starts the PDF viewer alone where the WPF program can't run, doing for it what MainWindow
    /// does: the viewer, and a PDF given as argument, open only with a valid saved session and licence.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            var configuration = new AppWriterConfiguration();
            var service = new AppWriterService(configuration);
            service.Initialize();

            var form = new FormPDFReader(service);
            service.SetPdfThreadDispatcher(Dispatcher.CurrentDispatcher);
            service.SetPDFXChangeApp(form.axCoPDFXCview1);

            // As in MainWindow, the viewer shows only after a valid session and the licence checks, in their order.
            string refusal = null;
            if (!service.ValidateSession(configuration.SessionId))
            {
                refusal = Translations.Log_in_to_AppWriter_to_show_PDF;
            }
            else
            {
                service.GetUserInfo();
                var licence = service.User.AWLicenseInfo;
                if (licence == null) refusal = Translations.NoLicense;
                else if (licence.Expired) refusal = Translations.LicenseExpired;
                else if (licence.Status == "disabled") refusal = Translations.LicenseDisabled;
                else if (licence.Settings.Languages.Count == 0) refusal = Translations.LicenseNoLang;
            }
            if (refusal != null)
            {
                MessageBox.Show(refusal, Translations.AppWriter_PDF_information);
                service.Close();
                return;
            }

            // A close by the user only hides the viewer, as the host program wants; here that ends the program.
            form.VisibleChanged += (s, e) => { if (!form.Visible) form.BeginInvoke((Action)Application.Exit); };
            form.Show();

            if (args.Length > 0 && args[0].Contains(".pdf"))
                form.PDF_openSpecificDocument(args[0]);

            Application.Run(form);
            service.Close();
        }
    }
}
