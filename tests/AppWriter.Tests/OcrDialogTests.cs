/*
 * Drives the OCR dialog of the PDF viewer form through reflection on its private fields and
 * methods, on the shared UI thread from Ui. One test checks how the dialog turns its page-choice
 * controls into a sorted page list and which message each bad input shows. The others start full
 * OCR runs from the toolbar and pump messages until the viewer shows the result. They check that
 * pages reach the server only with credits, that a server stopping mid-run ends in an error
 * message with the dialogs closed, and that a protected document keeps its password. All tests
 * share one ServicesFixture and change its credits and server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsTestPDFXstuff;
using Xunit;
using T = WindowsFormsTestPDFXstuff.Resources.Translations;

namespace AppWriter.Tests
{
    public class OcrDialogTests : IClassFixture<ServicesFixture>
    {
        /// <summary>
        /// Private members are reached by name, so renaming a field or method used below breaks
        /// these tests at run time, not at compile time.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ServicesFixture _services;

        public OcrDialogTests(ServicesFixture services)
        {
            _services = services;
        }

        private static Control Field(OCR_DialogForm dialog, string name)
        {
            return (Control)typeof(OCR_DialogForm).GetField(name, Private).GetValue(dialog);
        }

        private static List<int> PageList(OCR_DialogForm dialog)
        {
            return (List<int>)typeof(OCR_DialogForm).GetMethod("getPagesSortedList", Private).Invoke(dialog, null);
        }

        /// <summary>
        /// Fills both interval boxes and returns the list the dialog computes from them.
        /// </summary>
        private static List<int> Interval(OCR_DialogForm dialog, string from, string to)
        {
            Field(dialog, "textBoxPageFrom").Text = from;
            Field(dialog, "textBoxPagesTo").Text = to;
            return PageList(dialog);
        }

        [Fact]
        public void PageListRules()
        {
            // Ten pages with the viewer on page 4, so the current page and the interval bounds
            // give different lists.
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "ten.pdf"), 10);
            var service = _services.SignedInService();
            Ui.Run(() =>
            {
                var viewer = new FormPDFReader(service);
                viewer.PDF_openSpecificDocument(path);
                viewer.axCoPDFXCview1.CurrentPage = 4;
                var dialog = new OCR_DialogForm(service, viewer, path, 10);
                var messages = Ui.CollectMessages();

                // By default all ten pages are listed in order.
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, PageList(dialog));
                ((RadioButton)Field(dialog, "radioButtonCurrentPage")).Checked = true;
                Assert.Equal(new[] { 4 }, PageList(dialog));

                // The value " 4 " is accepted, so spaces around a number are allowed.
                Assert.Equal(new[] { 2, 3, 4 }, Interval(dialog, "2", " 4 "));
                // Each bad pair gives an empty list and one message: a non-number from, a
                // non-number to, a from of 0, a to above 10, and a from above the to. The messages
                // are checked in that order below.
                foreach (var bad in new[] { new[] { "a", "5" }, new[] { "1", "b" }, new[] { "0", "5" }, new[] { "2", "11" }, new[] { "5", "2" } })
                    Assert.Empty(Interval(dialog, bad[0], bad[1]));
                Assert.Equal(new[]
                {
                    T.From_page_should_be_a_number, T.To_page_should_be_a_number, T.From_page_should_be_a_number_bigger_than_0,
                    T.To_page_Can_not_be_bigger_than_the_number_of_pages_in_the_document, T.From_page_should_be_bigger_or_same_as_To_page
                }, messages);

                // Commas split the list, ranges are expanded, duplicates dropped, pages above the
                // page count left out and the rest sorted: 3, 1-2, 2, 40 gives 1, 2, 3. No message
                // is shown for 40, since the next message is the sixth.
                Field(dialog, "textBoxPages").Text = "3, 1-2, 2, 40";
                Assert.Equal(new[] { 1, 2, 3 }, PageList(dialog));
                Field(dialog, "textBoxPages").Text = "x-y, 12";
                // One unreadable range empties the whole list.
                Assert.Empty(PageList(dialog));
                Assert.Equal(T.The_interval_can_not_be_read, messages[5]);
                viewer.Dispose();
            });
        }
    
        /// <summary>Starts the OCR from the toolbar's button; started runs once the start handler waits for its first step.</summary>
        private static void StartOcr(FormPDFReader viewer, Action started = null)
        {
            Ui.Click(viewer, T.OCR_Scan);
            var dialog = Application.OpenForms.OfType<OCR_DialogForm>().Single();
            // Calling the private click handler directly needs no sender.
            typeof(OCR_DialogForm).GetMethod("buttonStartOCR_Click", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
            started?.Invoke();
        }

        private static void WaitWhile(Func<bool> condition)
        {
            // Pumps the message loop every 20 ms so the OCR's UI work and the message-box timers
            // keep running on this thread. After two minutes it gives up so the next assert fails
            // instead of the test hanging.
            for (var until = DateTime.Now.AddMinutes(2); condition() && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
        }

        /// <summary>Starts the OCR and waits for the result to be shown; returns a copy of it.</summary>
        private static string Ocr(FormPDFReader viewer, Action started = null)
        {
            StartOcr(viewer, started);
            WaitWhile(() => !viewer.m_IsOcrDocument);
            Assert.True(viewer.m_IsOcrDocument);
            // The shown result is copied to a new folder so a later run that replaces it can't
            // change what is checked.
            string copy = Path.Combine(Pdfs.Folder(), "result.pdf");
            File.Copy(viewer.axCoPDFXCview1.DocumentPath, copy);
            return copy;
        }

        [Fact]
        public void OcrOfTwoPages_SendsThemOnlyWithCredits()
        {
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "two.pdf"), 2);
            var service = _services.SignedInService();
            Ui.Run(() =>
            {
                var viewer = new FormPDFReader(service);
                viewer.Show();
                var messages = Ui.CollectMessages();
                viewer.PDF_openSpecificDocument(path);
                // With no credits the run still opens a result holding both pages, and uses no OCR
                // request.
                string copied = Ocr(viewer);
                Assert.Equal(0, service.User.OCRRequests.Used);

                // Two credits for two pages; each page costs one request, so Used reaches 2.
                _services.GrantOcrCredits(2);
                viewer.PDF_openSpecificDocument(path);
                string scanned = Ocr(viewer);
                service.GetOCRRequests();
                Assert.Equal(2, service.User.OCRRequests.Used);
                // Both runs end with the same finished message, whether credits were spent or not.
                Assert.Equal(new[] { T.OCR_finished_opening_the_OCR_ed_document, T.OCR_finished_opening_the_OCR_ed_document }, messages);
                foreach (var result in new[] { copied, scanned })
                {
                    Assert.Contains("Page 1", Pdfs.Text(result, 1));
                    Assert.Contains("Page 2", Pdfs.Text(result, 2));
                }

                // The services stop answering during a run: the error is shown, and the dialog and the status form close.
                _services.GrantOcrCredits(1);
                viewer.PDF_openSpecificDocument(path);
                // The server stops once the start handler returns, so the failure hits mid-run. It
                // is started again on the port of ServicesUrl so the fixture still works for later
                // tests.
                StartOcr(viewer, () => _services.Server.Stop());
                WaitWhile(() => Application.OpenForms.OfType<OCR_DialogForm>().Any());
                _services.Server.Start(new Uri(_services.Configuration.ServicesUrl).Port);
                Assert.Equal(T.There_was_an_error_please_try_again, messages.Last());
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == T.OCR_status);
                viewer.Dispose();
            });

            // Pages are split into the folder named.
            string pages = "pages-" + Guid.NewGuid().ToString("N");
            // The folder name is taken under FormPDFReader.WorkFolder, and page N becomes the only
            // page of filePage_N.pdf.
            new PDF_HelpingClass().CreateOnePagePDFs(new List<int> { 2 }, path, pages);
            Assert.Contains("Page 2", Pdfs.Text(Path.Combine(FormPDFReader.WorkFolder, pages, "filePage_2.pdf"), 1));
        }

        [Fact]
        public void OcrOfAProtectedPdf_ReplacesAnEarlierResult_AndKeepsThePassword()
        {
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "locked.pdf"), 2, "pw");
            var service = _services.SignedInService();
            Ui.Run(() =>
            {
                var viewer = new FormPDFReader(service);
                viewer.Show();
                Ui.CollectMessages();
                // Every password prompt during this body is answered with pw.
                Ui.AnswerPassword("pw");
                viewer.PDF_openSpecificDocument(path);
                string first = Ocr(viewer);
                // An earlier result still lies in the OCR folder (the viewer holds it open on Windows), so the new one gets a numbered name first.
                viewer.PDF_openSpecificDocument(path);
                string earlier = Path.Combine(FormPDFReader.WorkFolder, "OCR_Files", "locked OCR.pdf");
                // The earlier result is placed only once the second run has started, so the name
                // clash happens during that run. The shown file still ends up with the plain name.
                string second = Ocr(viewer, () => File.Copy(path, earlier));
                Assert.EndsWith(@"OCR_Files\locked OCR.pdf", viewer.axCoPDFXCview1.DocumentPath);
                foreach (var result in new[] { first, second })
                {
                    // Both results open with pw and refuse another password, so OCR keeps the
                    // source's password.
                    Assert.True(PdfHelper.IsPasswordCorrect(result, "pw"));
                    Assert.False(PdfHelper.IsPasswordCorrect(result, "other"));
                    Assert.Contains("Page 2", Pdfs.Text(result, 2, "pw"));
                }
                viewer.Dispose();
            });
        }
    }
}
