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
    /// does: a PDF given as argument opens only with a valid saved session.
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

            // A close by the user only hides the viewer, as the host program wants; here that ends the program.
            form.VisibleChanged += (s, e) => { if (!form.Visible) form.BeginInvoke((Action)Application.Exit); };
            form.Show();

            if (args.Length > 0 && args[0].Contains(".pdf"))
            {
                if (service.ValidateSession(configuration.SessionId))
                    form.PDF_openSpecificDocument(args[0]);
                else
                    MessageBox.Show(Translations.Log_in_to_AppWriter_to_show_PDF, Translations.AppWriter_PDF_information);
            }

            Application.Run(form);
            service.Close();
        }
    }
}
