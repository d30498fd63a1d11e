/*
 * Supplies the helpers shared by the test classes and checks the PDF viewer form: opening and
 * zooming, password prompts, text written onto pages, form fields, edit notices, and the password
 * and decryption helpers. Ui runs each WinForms body on one long-lived STA thread. It answers the
 * dialogs a body opens with 100 ms timers that are disposed when that body ends. Pdfs makes
 * temporary PDFs with iTextSharp and reads their text with pdftotext. Tests do their UI work
 * inside Ui.Run and check the written files afterwards, often by opening them again with
 * iTextSharp.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppWriter;
using AppWriter.Configuration;
using AxPDFXCviewAxLib;
using iTextSharp.text;
using iTextSharp.text.pdf;
using WindowsFormsTestPDFXstuff;
using Xunit;
using Settings = AppWriter.Properties.Settings;

namespace AppWriter.Tests
{
    /// <summary>
    /// Runs WinForms code on one STA thread kept for all tests (Mono's WinForms synchronization
    /// context posts to the first UI thread only) and answers the dialogs it opens.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Bodies waiting for the UI thread. Nothing ever completes the collection, so the thread
        /// waits for work for the whole run.
        /// </summary>
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        /// <summary>
        /// Timers started by Answer and CollectMessages during the current body, disposed by Run
        /// when it ends.
        /// </summary>
        private static readonly List<System.Windows.Forms.Timer> Timers = new List<System.Windows.Forms.Timer>();

        static Ui()
        {
            // IsBackground lets the test process exit even though the loop never ends.
            var thread = new Thread(() => { foreach (var action in Work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            // The apartment must be set before Start; WinForms and ActiveX controls need a
            // single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Blocks the caller until body has run on the UI thread, then rethrows any failure wrapped
        /// so xUnit reports it on the test's thread. Bodies run one at a time, in the order queued.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
                finally
                {
                    // Disposing the timers stops answers set up by this body from acting on the
                    // forms of a later one.
                    Timers.ForEach(t => t.Dispose());
                    Timers.Clear();
                    done.Set();
                }
            });
            done.Wait();
            if (error != null) throw new Exception("UI thread failed", error);
        }

        private static System.Windows.Forms.Timer Every100ms(Action tick)
        {
            // A WinForms timer ticks through the message loop of the thread that created it, so
            // answers happen only while the body pumps messages, as inside a modal dialog or
            // DoEvents.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => tick();
            timer.Start();
            Timers.Add(timer);
            return timer;
        }

        /// <summary>Every 100 ms hands each newly shown form of type T to answer (which closes it).</summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            // seen.Add is false for a form already handed over, so each form is answered once even
            // if it stays open across ticks.
            var seen = new HashSet<Form>();
            Every100ms(() =>
            {
                // ToList copies the matches first, because answering closes forms and so changes
                // OpenForms.
                foreach (var form in Application.OpenForms.OfType<T>().Where(f => f.Visible && seen.Add(f)).ToList())
                    answer(form);
            });
        }

        /// <summary>Answers the viewer's password prompts with password.</summary>
        public static void AnswerPassword(string password)
        {
            // Every visible form is handed over, but only the one named PasswordForm is filled in.
            // Setting DialogResult on a modal form closes it.
            Answer<Form>(f => { if (f.Name == "PasswordForm") { Find<TextBox>(f).Text = password; f.DialogResult = DialogResult.OK; } });
        }

        /// <summary>Closes Mono's message boxes, keeping their texts.</summary>
        public static List<string> CollectMessages()
        {
            var texts = new List<string>();
            // Mono's private message-box form and its text field are found by name through
            // reflection.
            var type = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
            var field = type.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            var seen = new HashSet<Form>();
            Every100ms(() =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => type.IsInstanceOfType(f) && f.Visible && seen.Add(f)).ToList())
                {
                    texts.Add((string)field.GetValue(box));
                    box.Close();
                }
            });
            // The list is returned at once and filled later by the timer, so callers read it after
            // the steps that show messages.
            return texts;
        }

        /// <summary>Hands a control the key-down and character messages of Enter, as the message loop does.</summary>
        public static void PressEnter(Control control)
        {
            // WndProc is protected, so reflection calls it to hand the control a key-down for
            // Return followed by the character message for a carriage return, with no message
            // queue in between.
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, Helpers.NativeMethods.WM_KEYDOWN, (IntPtr)Keys.Return, IntPtr.Zero) });
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x102, (IntPtr)'\r', IntPtr.Zero) });
        }

        public static T Find<T>(Control parent) where T : Control
        {
            // Searches depth first: direct children of type T before any grandchild, then each
            // child's subtree in order; null when nothing matches.
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        public static void Click(FormPDFReader viewer, string button)
        {
            // The item is found by its shown text, so button must be the displayed caption. First
            // throws when no item has it.
            Find<ZoomToolStrip>(viewer).Items.Cast<ToolStripItem>().First(i => i.Text == button).PerformClick();
        }

        /// <summary>Ticks "don't show again" if asked and presses OK.</summary>
        public static void Confirm(Form notice, bool dontShowAgain)
        {
            // The first check box and the first button found in the notice are taken as its
            // don't-show-again box and its OK button.
            Find<CheckBox>(notice).Checked = dontShowAgain;
            Find<Button>(notice).PerformClick();
        }
    }

    static class Pdfs
    {
        public static string Folder()
        {
            // A new uniquely named folder under the temp path on every call, so tests never share
            // files.
            string folder = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A PDF whose page n reads "Page n", with an optional text field on page 1 at 100,600-300,630.</summary>
        public static string Make(string path, int pages, string password = null, string field = null, bool multiline = false)
        {
            using (var stream = new FileStream(path, FileMode.Create))
            {
                // iTextSharp ignores NewPage on a page that is still empty, so the loop's first
                // call adds no blank page.
                var document = new Document(PageSize.A4);
                var writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                for (int i = 1; i <= pages; i++)
                {
                    document.NewPage();
                    document.Add(new Paragraph("Page " + i));
                    if (i == 1 && field != null)
                        writer.AddAnnotation(new TextField(writer, new iTextSharp.text.Rectangle(100, 600, 300, 630), field) { Options = multiline ? BaseField.MULTILINE : 0, FontSize = 10 }.GetTextField());
                }
                document.Close();
            }
            if (password != null)
            {
                // Encryption needs the finished file, so its bytes are read first and the same
                // path is overwritten with the protected copy, which allows printing.
                byte[] data = File.ReadAllBytes(path);
                using (var stream = new FileStream(path, FileMode.Create))
                using (var reader = new PdfReader(data))
                    PdfHelper.AddPassword(reader, stream, password, PdfWriter.AllowPrinting);
            }
            return path;
        }

        public static string Text(string path, int page, string password = null)
        {
            // -f and -l limit the output to one page, and -upw passes the user password when one
            // is given. The path is quoted but the password is not, so a password with a space
            // would be split.
            var info = new ProcessStartInfo("pdftotext", $"-f {page} -l {page} {(password == null ? "" : "-upw " + password + " ")}\"{path}\" -")
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
                return process.StandardOutput.ReadToEnd();
        }
    }

    public class PdfViewerTests
    {
        private static FormPDFReader NewViewer()
        {
            // Each viewer gets its own service on a new default configuration, without signing in.
            var viewer = new FormPDFReader(new AppWriterService(new AppWriterConfiguration()));
            viewer.Show();
            return viewer;
        }

        [Fact]
        public void OpeningAPdfShowsItsPages()
        {
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "three.pdf"), 3);
            Ui.Run(() =>
            {
                var viewer = NewViewer();
                viewer.PDF_openSpecificDocument(path);
                Assert.Equal(3, viewer.axCoPDFXCview1.PageCount);
                Assert.Equal(1, viewer.GetCurrentPageCommandExecute());
                viewer.axCoPDFXCview1.CurrentPage = 3;
                Ui.Click(viewer, "Zoom in");
                // After one Zoom in step the zoom is 125, and the current page stays 3.
                Assert.Equal(125, viewer.axCoPDFXCview1.Zoom);
                Assert.Equal(3, viewer.GetCurrentPageCommandExecute());
                viewer.Dispose();
            });
        }

        [Fact]
        public void ProtectedPdfOpensOnlyWithTheRightPassword_AndSaveAsKeepsIt()
        {
            string folder = Pdfs.Folder();
            string path = Pdfs.Make(Path.Combine(folder, "secret.pdf"), 2, "s3cret");
            string copy = Path.Combine(folder, "copy.pdf");
            Ui.Run(() =>
            {
                var viewer = NewViewer();
                // Answers in the order asked. The first open gets a wrong password, then a cancel,
                // which ends it with no document. The second open gets a wrong one and then the
                // right one, so a wrong password is asked again.
                var answers = new Queue<string>(new[] { "wrong", null, "wrong", "s3cret" });
                Ui.Answer<Form>(f =>
                {
                    if (f.Name != "PasswordForm") return;
                    string answer = answers.Dequeue();
                    Ui.Find<TextBox>(f).Text = answer;
                    f.DialogResult = answer == null ? DialogResult.Cancel : DialogResult.OK;
                });
                viewer.PDF_openSpecificDocument(path);
                Assert.Null(viewer.axCoPDFXCview1.DocumentPath);
                viewer.PDF_openSpecificDocument(path);
                // All four answers were used, so there were exactly four prompts.
                Assert.Empty(answers);
                Assert.Equal(2, viewer.axCoPDFXCview1.PageCount);

                viewer.SaveDocumentAs(copy);
                // Save as keeps the protection and the same password.
                Assert.True(PdfHelper.IsPasswordProtected(copy));
                Assert.True(PdfHelper.IsPasswordCorrect(copy, "s3cret"));
                viewer.Dispose();
            });
        }

        [Fact]
        public void TextWrittenAtAPointIsInTheSavedPdf_WithItsStampRecord()
        {
            string folder = Pdfs.Folder();
            string path = Pdfs.Make(Path.Combine(folder, "write.pdf"), 2, "pw");
            string saved = Path.Combine(folder, "saved.pdf");
            Ui.Run(() =>
            {
                // Turning the edit notice off keeps its dialog from stopping the Write step; the
                // setting stays off for later tests in this process.
                Settings.Default.ShowEditPDFNotice = false;
                var viewer = NewViewer();
                Ui.AnswerPassword("pw");
                viewer.PDF_openSpecificDocument(path);
                Ui.Click(viewer, "Write");
                viewer.axCoPDFXCview1.CurrentPage = 2;
                // Viewer_PageClick is called directly with a page and coordinates instead of a
                // real mouse click.
                viewer.Viewer_PageClick(viewer.axCoPDFXCview1, new PageClickEventArgs { Page = 2, X = 100, Y = 700 });
                // An empty text writes nothing, as the single stamp found later shows; the second
                // call writes at the clicked point on page 2.
                viewer.InsertTextFromPopUp("");
                viewer.InsertTextFromPopUp("Hello stamp");
                Assert.Equal(2, viewer.GetCurrentPageCommandExecute());
                var messages = Ui.CollectMessages();
                // The first Close is refused while changes are unsaved, showing one message and
                // leaving the form visible. After SaveDocumentAs, Close goes through.
                viewer.Close();
                Assert.True(viewer.Visible);
                viewer.SaveDocumentAs(saved);
                viewer.Close();
                Assert.False(viewer.Visible);
                Assert.Equal(new[] { WindowsFormsTestPDFXstuff.Resources.Translations.You_have_not_saved_the_your_changes }, messages);
                viewer.Dispose();
            });
            Assert.Contains("Hello stamp", Pdfs.Text(saved, 2, "pw"));
            Assert.DoesNotContain("Hello stamp", Pdfs.Text(saved, 1, "pw"));
            // The stamp's record is read back from the saved file's metadata: exactly one, on page
            // 2, holding the written text.
            var stamps = new StampFilesHandling();
            stamps.SetFileToEdit(saved);
            stamps.ReadStampPDFInfoFromMetaDataAndInitList();
            var stamp = Assert.Single(stamps.StampFilesMeta.Values);
            Assert.Equal(2, stamp.Page);
            Assert.Equal("Hello stamp", stamp.Text);
        }

        [Fact]
        public void WritingRefusedWithoutTheOwnerPassword_ShowsTheError_AndLeavesTheWorkingCopy()
        {
            string folder = Pdfs.Folder();
            string plain = Pdfs.Make(Path.Combine(folder, "plain.pdf"), 1);
            // A unique file name, because the viewer's working copy in the shared WorkFolder takes
            // the file's name.
            string path = Path.Combine(folder, "owner-" + Guid.NewGuid().ToString("N") + ".pdf");
            using (var reader = new PdfReader(plain))
            using (var stream = new FileStream(path, FileMode.Create))
                PdfEncryptor.Encrypt(reader, stream, true, "secret", "owner", PdfWriter.AllowPrinting);
            string working = Path.Combine(FormPDFReader.WorkFolder, Path.GetFileName(path));
            Ui.Run(() =>
            {
                Settings.Default.ShowEditPDFNotice = false;
                var viewer = NewViewer();
                Ui.AnswerPassword("secret");
                viewer.PDF_openSpecificDocument(path);
                Ui.Click(viewer, "Write");
                // The bytes before the write, to show the failed write leaves the working copy
                // unchanged.
                byte[] before = File.ReadAllBytes(working);
                viewer.Viewer_PageClick(viewer.axCoPDFXCview1, new PageClickEventArgs { Page = 1, X = 100, Y = 700 });
                var messages = Ui.CollectMessages();
                viewer.InsertTextFromPopUp("Hello");
                Assert.Equal(new[] { WindowsFormsTestPDFXstuff.Resources.Translations.There_was_an_error_please_try_again }, messages);
                Assert.Equal(before, File.ReadAllBytes(working));
                Assert.True(viewer.Visible);
                viewer.Dispose();
            });
            // Adding the password fails the same way and leaves the file as it was,
            Assert.ThrowsAny<Exception>(() => PDFPassword.AddToPdf(working));
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(working));
            // and a stamp whose record can't be written into the file is not kept.
            var stamps = new StampFilesHandling();
            stamps.SetFileToEdit(working);
            Assert.ThrowsAny<Exception>(() => stamps.AddStampInfoNew(new StampObject()));
            Assert.Empty(stamps.StampFilesMeta);
        }

        [Fact]
        public void ExternalDecryption_GetsItsArguments_AndKeepsTheFileWhenTheToolIsMissing()
        {
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "r6.pdf"), 1, "pw");
            byte[] original = File.ReadAllBytes(path);
            // With no decryption tool found, the call throws and the file keeps its bytes.
            Assert.ThrowsAny<Exception>(() => PdfHelper.DecryptToPDF1Standard(path, "pw"));
            Assert.Equal(original, File.ReadAllBytes(path));

            // A tool that takes the arguments "-decrypt in owner=password -o out" and copies in to out.
            string tools = Pdfs.Folder(), searchPath = Environment.GetEnvironmentVariable("PATH");
            // The script runs through its #! line once chmod makes it executable. Its argument
            // check fails with exit code 2 and prints the arguments to standard error.
            File.WriteAllText(Path.Combine(tools, "cpdf.exe"), "#!/bin/sh\n[ \"$1 $3 $4\" = \"-decrypt owner=pw -o\" ] || { echo \"bad arguments: $*\" >&2; exit 2; }\ncp \"$2\" \"$5\"\n");
            Process.Start("chmod", "+x " + Path.Combine(tools, "cpdf.exe")).WaitForExit();
            // The tools folder goes first on PATH, joined with the Unix separator, and the old
            // value is restored in finally so later tests don't find the script.
            Environment.SetEnvironmentVariable("PATH", tools + ":" + searchPath);
            try { PdfHelper.DecryptToPDF1Standard(path, "pw"); }
            finally { Environment.SetEnvironmentVariable("PATH", searchPath); }
            // The call now completes, and the file still holds the original bytes.
            Assert.Equal(original, File.ReadAllBytes(path));
        }

        [Fact]
        public void ClickOnAFormFieldFillsIt()
        {
            string folder = Pdfs.Folder();
            string path = Pdfs.Make(Path.Combine(folder, "form.pdf"), 1, field: "name");
            string saved = Path.Combine(folder, "saved.pdf");
            string notes = Pdfs.Make(Path.Combine(folder, "notes.pdf"), 1, field: "notes", multiline: true);
            string savedNotes = Path.Combine(folder, "saved-notes.pdf");
            Ui.Run(() =>
            {
                Settings.Default.ShowEditPDFNotice = false;
                var viewer = NewViewer();
                viewer.PDF_openSpecificDocument(path);
                Ui.Click(viewer, "Write");
                // The point 150,610 lies inside the field's rectangle 100,600-300,630 on page 1,
                // so the click lands on the field rather than on free space.
                viewer.Viewer_PageClick(viewer.axCoPDFXCview1, new PageClickEventArgs { Page = 1, X = 150, Y = 610 });
                var popUp = Application.OpenForms.OfType<PopUpPDFInputForm>().Single();
                // The pop-up takes the field's font size of 10.
                Assert.Equal(10, popUp.InputFont.Size);
                // The text becomes the field's value, which is read back from AcroFields after
                // saving.
                viewer.InsertTextFromPopUp("John Doe");
                viewer.SaveDocumentAs(saved);

                // In a multiline field, Enter writes the text and leaves the pop-up empty.
                Settings.Default.ShowEditMultilineFormFieldNotice = false;
                viewer.PDF_openSpecificDocument(notes);
                Ui.Click(viewer, "Write");
                viewer.Viewer_PageClick(viewer.axCoPDFXCview1, new PageClickEventArgs { Page = 1, X = 150, Y = 610 });
                popUp.InputText = "Some notes";
                Ui.PressEnter(Ui.Find<TextBox>(popUp));
                Assert.Equal("", popUp.InputText);
                viewer.SaveDocumentAs(savedNotes);
                viewer.Dispose();
            });
            // The field values are checked in the saved files once the UI body has finished.
            using (var reader = new PdfReader(saved))
                Assert.Equal("John Doe", reader.AcroFields.GetField("name"));
            using (var reader = new PdfReader(savedNotes))
                Assert.Equal("Some notes", reader.AcroFields.GetField("notes"));
        }

        [Fact]
        public void NoticesShowWhileTheirSettingIsOn_UntilDontShowAgain()
        {
            string path = Pdfs.Make(Path.Combine(Pdfs.Folder(), "multi.pdf"), 1, field: "notes", multiline: true);
            Ui.Run(() =>
            {
                Settings.Default.ShowEditPDFNotice = true;
                Settings.Default.ShowEditMultilineFormFieldNotice = true;
                int editNotices = 0, multilineNotices = 0;
                // Each notice is confirmed as it appears, and "don't show again" is ticked the
                // second time. That turns its setting off, so the third round shows neither
                // notice.
                Ui.Answer<EditPDFDialog>(f => Ui.Confirm(f, ++editNotices == 2));
                Ui.Answer<EditMultilineFormFieldDialog>(f => Ui.Confirm(f, ++multilineNotices == 2));
                var viewer = NewViewer();
                viewer.PDF_openSpecificDocument(path);
                var click = new PageClickEventArgs { Page = 1, X = 150, Y = 610 };
                // Three rounds of Write, a click in the multiline field and back to the selection
                // tool; each round can show both the edit notice and the multiline-field notice.
                for (int i = 0; i < 3; i++)
                {
                    Ui.Click(viewer, "Write");
                    viewer.Viewer_PageClick(viewer.axCoPDFXCview1, click);
                    Ui.Click(viewer, "Use the selection tool");
                }
                Assert.Equal(2, editNotices);
                Assert.Equal(2, multilineNotices);
                // Ticking "don't show again" stored false in both settings.
                Assert.False(Settings.Default.ShowEditPDFNotice);
                Assert.False(Settings.Default.ShowEditMultilineFormFieldNotice);
                viewer.Dispose();
            });
        }
    }
}
