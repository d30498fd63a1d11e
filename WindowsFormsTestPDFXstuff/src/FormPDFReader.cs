/*
 * Shows PDF files in a viewer control under a toolbar and lets the user type text onto pages or
 * into text form fields. Opening a file, with a password prompt when needed, resets the
 * per-document state; turning write mode on copies the document into a work folder and points
 * StampFilesHandling at that copy. In write mode a page click stores an insert target and shows
 * PopUpPDFInputForm, whose text comes back through InsertTextFromPopUp to be stamped with
 * iTextSharp into the working copy, which is then reopened. OCR runs in OCR_DialogForm; the status
 * form methods re-run themselves on the UI thread, so they may be called from other threads.
 * _changed and _ocrUnsaved decide whether closing asks to save first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AppWriter;
using AxPDFXCviewAxLib;
using iTextSharp.text;
using iTextSharp.text.pdf;
using WindowsFormsTestPDFXstuff.Resources;
using Font = System.Drawing.Font;

[assembly: InternalsVisibleTo("AppWriter.Tests")]

namespace WindowsFormsTestPDFXstuff
{
    /// <summary>
    /// The PDF viewer window: the viewer control with a toolbar for open, save as, write, OCR, zoom
    /// and the selection tool. Closing by the user only hides it, so the host can show it again.
    /// </summary>
    public class FormPDFReader : Form
    {
        public AxCoPDFXCview axCoPDFXCview1;
        /// <summary>
        /// True while the shown file is an OCR result; SaveAs then proposes that file's name
        /// instead of the opened one.
        /// </summary>
        public bool m_IsOcrDocument;

        private readonly AppWriterService _service;
        private readonly ZoomToolStrip _toolStrip = new ZoomToolStrip();
        private readonly ToolStripButton _writeButton;
        private readonly StampFilesHandling _stamps = new StampFilesHandling();
        private PopUpPDFInputForm _popUp;
        private Form _ocrStatusForm;
        private Label _ocrStatusLabel;
        private ProgressBar _ocrStatusProgress;

        /// <summary>
        /// The file the user opened, kept apart from DocumentPath because write mode shows a
        /// working copy in another folder.
        /// </summary>
        private string _openedPath;
        /// <summary>
        /// Set after each insert and cleared on open, save and close; it makes closing ask to save.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Set when an OCR result is shown, and cleared on the same events as _changed; closing
        /// then uses the OCR wording.
        /// </summary>
        private bool _ocrUnsaved;

        // Where the next text goes: a 1-based page (0 = none chosen) and a point or a form field.
        private int _insertPage;
        /// <summary>
        /// Taken from PageClick as given; InsertTextFromPopUp uses them directly as the text
        /// position on the page.
        /// </summary>
        private double _insertX, _insertY;
        /// <summary>
        /// Null means a point insert; otherwise the name of a text form field to fill.
        /// </summary>
        private string _insertField;

        public FormPDFReader(AppWriterService service)
        {
            _service = service;
            Text = Translations.AppWriter_PDF_Viewer;
            Size = new Size(900, 800);
            axCoPDFXCview1 = new AxCoPDFXCview { Dock = DockStyle.Fill };
            axCoPDFXCview1.PageClick += Viewer_PageClick;
            // The button toggles on its own Checked state, which SetWriteMode keeps in step with
            // the mode.
            _writeButton = new ToolStripButton(Translations.WriteInPDF, null, (s, e) => SetWriteMode(!_writeButton.Checked));
            // Each zoom click scales by 1.25 both ways, e.g. 100 becomes 125 and then 156.25, and
            // one zoom out after one zoom in returns to the start.
            _toolStrip.Items.AddRange(new ToolStripItem[]
            {
                new ToolStripButton(Translations.Open, null, (s, e) => Open_DocumentINPDFXWindow()),
                new ToolStripButton(Translations.SaveAs, null, (s, e) => SaveAs()),
                _writeButton,
                new ToolStripButton(Translations.OCR_Scan, null, (s, e) => StartOcr()),
                new ToolStripButton(Translations.ZoomIn, null, (s, e) => axCoPDFXCview1.Zoom *= 1.25),
                new ToolStripButton(Translations.ZoomOut, null, (s, e) => axCoPDFXCview1.Zoom /= 1.25),
                new ToolStripButton(Translations.Use_the_selection_tool, null, (s, e) => SelectToolCommandExecute())
            });
            // Added before the tool strip, so the strip docks first and the viewer fills only the
            // space left beside it.
            Controls.Add(axCoPDFXCview1);
            Controls.Add(_toolStrip);
            FormClosing += FormPDFReader_FormClosing;
        }

        /// <summary>
        /// Asks for the password of a protected file until it is right or the prompt is cancelled.
        /// The shared PDFPassword changes only when the file opens.
        /// </summary>
        public void PDF_openSpecificDocument(string path)
        {
            // An unprotected file is opened with this empty password.
            string password = "";
            try
            {
                // Each wrong password asks again; a null from AskPassword means Cancel and leaves
                // the shown document as it was.
                if (PdfHelper.IsPasswordProtected(path))
                {
                    do
                    {
                        password = AskPassword();
                        if (password == null)
                            return;
                    } while (!PdfHelper.IsPasswordCorrect(path, password));
                }
            }
            catch (Exception)
            {
                // Any failure while checking the file stops here, before the viewer is touched.
                MessageBox.Show(Translations.ErrorOpeningDocument, Translations.Error);
                return;
            }

            // Write mode ends before the new file replaces the shown one, so the pop-up hides and
            // no insert target carries over.
            SetWriteMode(false);
            int errorCode;
            axCoPDFXCview1.OpenDocument(path, password, out errorCode, 0);
            if (errorCode != 0)
            {
                MessageBox.Show(Translations.CannotOpenDocument, Translations.Error);
                return;
            }
            PDFPassword.Password = password;
            // For a protected file, its permissions are stored beside the password.
            if (PDFPassword.HasPassword())
                PDFPassword.Permissions = PdfHelper.GetPermissions(path);
            _openedPath = path;
            m_IsOcrDocument = false;
            // A freshly opened file has nothing pending, so closing won't ask to save.
            _changed = _ocrUnsaved = false;
            Text = Translations.AppWriter_PDF_Viewer + " - " + Path.GetFileName(path);
        }

        public void Open_DocumentINPDFXWindow()
        {
            // The filter lists both extension cases.
            using (var dialog = new OpenFileDialog { Filter = "PDF|*.pdf;*.PDF", Title = Translations.Open_PDF })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    PDF_openSpecificDocument(dialog.FileName);
            }
        }

        /// <summary>
        /// The selection tool is the viewer's plain mode, so choosing it ends write mode.
        /// </summary>
        public void SelectToolCommandExecute()
        {
            SetWriteMode(false);
        }

        public void ShowOcrStatusForm()
        {
            // Calls from another thread are re-run on the UI thread through Invoke, which waits
            // for them to finish.
            if (InvokeRequired) { Invoke((Action)ShowOcrStatusForm); return; }
            _ocrStatusLabel = new Label { Location = new Point(12, 12), Size = new Size(296, 20) };
            _ocrStatusProgress = new ProgressBar { Location = new Point(12, 40), Size = new Size(296, 20) };
            // Centred over this form, e.g. Left 100 and Width 900 give x = 100 + (900 - 320) / 2 =
            // 390.
            _ocrStatusForm = new Form
            {
                Text = Translations.OCR_status,
                ClientSize = new Size(320, 72),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = new Point(Left + (Width - 320) / 2, Top + (Height - 72) / 2)
            };
            _ocrStatusForm.Controls.Add(_ocrStatusLabel);
            _ocrStatusForm.Controls.Add(_ocrStatusProgress);
            // Shown with this form as owner, so it stays in front of it.
            _ocrStatusForm.Show(this);
        }

        public void SetOcrStatusFormStatusText(string text)
        {
            if (InvokeRequired) { Invoke((Action<string>)SetOcrStatusFormStatusText, text); return; }
            // Text sent before the form exists or after it closed is ignored.
            if (_ocrStatusForm != null)
                _ocrStatusLabel.Text = text;
        }

        public void SetOcrStatusFormProgress(int percent)
        {
            if (InvokeRequired) { Invoke((Action<int>)SetOcrStatusFormProgress, percent); return; }
            // Clamped to the bar's 0 to 100 range, which would otherwise throw, e.g. 130 shows as
            // 100 and -5 as 0.
            if (_ocrStatusForm != null)
                _ocrStatusProgress.Value = Math.Max(0, Math.Min(100, percent));
        }

        public void CloseOcrStatusForm()
        {
            if (InvokeRequired) { Invoke((Action)CloseOcrStatusForm); return; }
            _ocrStatusForm?.Close();
            // Cleared so later text and progress calls do nothing and the next Show builds a fresh
            // form.
            _ocrStatusForm = null;
        }

        /// <summary>
        /// Called after OCR_DialogForm opened its result in the viewer: that file is now the
        /// document, not yet saved.
        /// </summary>
        public void PDF_UpdateInfoAfterOcrOpen()
        {
            // Without an open document the state stays unchanged.
            if (axCoPDFXCview1.DocumentPath == null)
                return;
            m_IsOcrDocument = true;
            // Marked as unsaved OCR rather than changed, so closing offers to save with the OCR
            // wording.
            _ocrUnsaved = true;
            _changed = false;
            Text = Translations.AppWriter_PDF_Viewer + " - " + Path.GetFileName(axCoPDFXCview1.DocumentPath);
        }

        public int GetCurrentPageCommandExecute()
        {
            // -1 signals that no document is open.
            return axCoPDFXCview1.DocumentPath == null ? -1 : axCoPDFXCview1.CurrentPage;
        }

        /// <summary>
        /// Writes the text at the chosen point (Helvetica 12, top left at the point) or into the
        /// chosen form field of the working copy, keeps the password, records a stamp for a point,
        /// and shows the working copy again at the same page.
        /// </summary>
        public void InsertTextFromPopUp(string text)
        {
            // Empty text does nothing and keeps the insert target for the next try.
            if (string.IsNullOrEmpty(text))
                return;
            // 0 means no click since write mode started or since the last insert.
            if (_insertPage == 0)
            {
                MessageBox.Show(Translations.Choose_position_before_input_text);
                return;
            }

            // The whole working copy is read first; data also serves as the backup written back
            // when recording the stamp fails.
            string working = _stamps.GetLatestFileToEdit();
            byte[] data = File.ReadAllBytes(working);
            var stream = new MemoryStream();
            try
            {
                using (var reader = PdfHelper.GetReader(data))
                using (var stamper = new PdfStamper(reader, stream))
                {
                    if (_insertField != null)
                    {
                        stamper.AcroFields.SetField(_insertField, text);
                    }
                    else
                    {
                        // The over content draws above the page's existing content; _insertPage is
                        // 1-based, as iTextSharp numbers pages.
                        var content = stamper.GetOverContent(_insertPage);
                        content.BeginText();
                        content.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 12);
                        // The y is lowered by the font size so the text's top sits at the click,
                        // e.g. a click at y = 700 puts the baseline at 688.
                        content.ShowTextAligned(Element.ALIGN_LEFT, text, (float)_insertX, (float)_insertY - 12, 0);
                        content.EndText();
                    }
                }
            }
            catch (BadPasswordException)
            {
                // Opened with the user password only, the library refuses to stamp.
                MessageBox.Show(Translations.There_was_an_error_please_try_again);
                return;
            }
            // Taken after the using block, because the stamper writes the finished document into
            // the stream when it is disposed.
            File.WriteAllBytes(working, stream.ToArray());
            PDFPassword.AddToPdf(working);

            // A field value needs no stamp record; only point text is recorded.
            if (_insertField == null)
            {
                var stamp = new StampObject();
                // The width is estimated at 6 units per character, e.g. "Hello" gives 30.
                stamp.StampObjectSetObjectValues(0, working, _insertPage, (int)_insertX, (int)_insertY, text.Length * 6, text);
                try
                {
                    _stamps.AddStampInfoNew(stamp);
                }
                catch (Exception)
                {
                    // Without its record the text is taken out again, so trying again writes it once.
                    File.WriteAllBytes(working, data);
                    MessageBox.Show(Translations.There_was_an_error_please_try_again);
                    return;
                }
            }

            // The page is saved before reopening, since OpenDocument shows the file anew, and
            // restored right after.
            int page = axCoPDFXCview1.CurrentPage;
            int errorCode;
            axCoPDFXCview1.OpenDocument(working, PDFPassword.Password, out errorCode, 0);
            axCoPDFXCview1.CurrentPage = page;
            _changed = true;
            // Cleared so the next text needs a new click.
            _insertPage = 0;
        }

        /// <summary>
        /// A folder under the machine-wide common application data folder, shared by all users,
        /// holding working copies.
        /// </summary>
        internal static string WorkFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Solleria", "AppWriter");

        /// <summary>
        /// Starting shows the notice while its setting is on and copies the document to the work
        /// folder, unless it is that copy already.
        /// </summary>
        private void SetWriteMode(bool on)
        {
            // Asking for write mode without a document falls to the off branch, so the button
            // never stays checked without a file.
            if (on && axCoPDFXCview1.DocumentPath != null)
            {
                // OK on the notice turns it off for good by saving the setting; any other answer
                // still goes on into write mode.
                if (AppWriter.Properties.Settings.Default.ShowEditPDFNotice && EditPDFDialog.Show() == DialogResult.OK)
                {
                    AppWriter.Properties.Settings.Default.ShowEditPDFNotice = false;
                    AppWriter.Properties.Settings.Default.Save();
                }
                string document = axCoPDFXCview1.DocumentPath;
                // After an insert the viewer shows the working copy itself, so turning write mode
                // on again keeps that copy and its stamp list.
                if (document != _stamps.GetLatestFileToEdit())
                {
                    // The copy takes the document's name with ".pdf", e.g. "Report.PDF" becomes
                    // "Report.pdf" in the work folder.
                    string working = Path.Combine(WorkFolder, Path.GetFileNameWithoutExtension(document) + ".pdf");
                    Directory.CreateDirectory(WorkFolder);
                    // When the shown file already sits at that path, copying it onto itself is
                    // skipped.
                    if (working != document)
                        File.Copy(document, working, true);
                    _stamps.SetFileToEdit(working);
                    // The stamp list is reloaded from the copy's metadata, so earlier inserts are
                    // known.
                    _stamps.ReadStampPDFInfoFromMetaDataAndInitList();
                }
                _writeButton.Checked = true;
                _writeButton.ToolTipText = Translations.StopWriting;
                axCoPDFXCview1.Cursor = Cursors.IBeam;
            }
            else
            {
                _writeButton.Checked = false;
                _writeButton.ToolTipText = Translations.StartWriting;
                axCoPDFXCview1.Cursor = Cursors.Default;
                _popUp?.Hide();
                _insertPage = 0;
            }
        }

        /// <summary>
        /// In write mode a click opens the pop-up there, or over a text form field with its value.
        /// </summary>
        internal void Viewer_PageClick(object sender, PageClickEventArgs e)
        {
            // Outside write mode clicks keep their plain viewer behaviour.
            if (!_writeButton.Checked)
                return;
            // The pop-up is created once and reused for every later click.
            if (_popUp == null)
                _popUp = new PopUpPDFInputForm(this);

            _insertPage = e.Page;
            _insertX = e.X;
            _insertY = e.Y;
            _insertField = axCoPDFXCview1.GetFieldAt(e.Page, e.X, e.Y);
            if (_insertField != null)
            {
                // Only text fields take typed values; any other field type is handled as a click
                // on a plain point.
                using (var reader = PdfHelper.GetReader(axCoPDFXCview1.DocumentPath))
                    if (reader.AcroFields.GetFieldType(_insertField) != AcroFields.FIELD_TYPE_TEXT)
                        _insertField = null;
            }

            if (_insertField != null)
            {
                var field = new PDFTextField(axCoPDFXCview1, _insertField);
                if (field.Multiline && AppWriter.Properties.Settings.Default.ShowEditMultilineFormFieldNotice
                    && EditMultilineFormFieldDialog.Show() == DialogResult.OK)
                {
                    AppWriter.Properties.Settings.Default.ShowEditMultilineFormFieldNotice = false;
                    AppWriter.Properties.Settings.Default.Save();
                }
                // Converts PDF points, 72 per inch, to 96 DPI pixels at the current zoom, e.g.
                // zoom 150 gives 1.5 × 96 / 72 = 2, so a field 100 points wide gets a 200-pixel
                // pop-up.
                double scale = axCoPDFXCview1.Zoom / 100 * 96 / 72;
                _popUp.AutoSizeToText = false;
                _popUp.InputMultiline = field.Multiline;
                // A field with no text size set falls back to 12.
                _popUp.InputFont = new Font("Arial", field.TextSize > 0 ? (float)field.TextSize : 12);
                _popUp.SetZoom((float)axCoPDFXCview1.Zoom);
                _popUp.SetSize((int)((field.Right - field.Left) * scale), (int)((field.Top - field.Bottom) * scale));
                // field.Page is one lower than the page number PageToScreen takes.
                _popUp.Location = axCoPDFXCview1.PageToScreen(field.Page + 1, field.Left, field.Top);
                _popUp.InputText = field.Value;
            }
            else
            {
                _popUp.InputMultiline = false;
                _popUp.ResetInputFont();
                // A point pop-up starts empty in the default font and grows with its text.
                _popUp.AutoSizeToText = true;
                _popUp.SetZoom((float)axCoPDFXCview1.Zoom);
                _popUp.Location = e.ScreenLocation;
                _popUp.InputText = "";
            }
            _popUp.Show();
            _popUp.FocusInput();
        }

        private void StartOcr()
        {
            string document = axCoPDFXCview1.DocumentPath;
            // The OCR counts are requested only when a document is open, just before they are
            // checked.
            if (document != null)
                _service.GetOCRRequests();
            // Without a document or the credit counts (not signed in) there is nothing to scan with.
            if (document == null || _service.User?.OCRRequests == null)
            {
                MessageBox.Show(Translations.Cannot_use_OCR);
                return;
            }
            // OCR_DialogForm only splits files whose path holds ".pdf".
            if (!document.Contains(".pdf"))
            {
                MessageBox.Show(Translations.Document_cannot_be_ocr_scanned);
                return;
            }
            // Write mode ends so the pop-up is hidden while OCR runs.
            SetWriteMode(false);
            new OCR_DialogForm(_service, this, document, axCoPDFXCview1.PageCount).Show(this);
        }

        /// <summary>
        /// False when there is no document or the dialog was cancelled.
        /// </summary>
        private bool SaveAs()
        {
            if (axCoPDFXCview1.DocumentPath == null)
                return false;
            // The OCR result proposes its own name; otherwise the user's opened file is named, not
            // the working copy.
            string name = Path.GetFileName(m_IsOcrDocument ? axCoPDFXCview1.DocumentPath : _openedPath);
            using (var dialog = new SaveFileDialog { Filter = "PDF|*.pdf", FileName = name, Title = Translations.SaveAs })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                SaveDocumentAs(dialog.FileName);
                return true;
            }
        }

        /// <summary>
        /// Copies the shown file, which already carries the document's password.
        /// </summary>
        internal void SaveDocumentAs(string fileName)
        {
            // Saving onto the shown file itself skips the copy, as File.Copy would fail on it; the
            // flags are cleared either way.
            if (fileName != axCoPDFXCview1.DocumentPath)
                File.Copy(axCoPDFXCview1.DocumentPath, fileName, true);
            _changed = _ocrUnsaved = false;
        }

        private string AskPassword()
        {
            using (var form = new Form
            {
                Name = "PasswordForm",
                Text = Translations.The_document_is_password_protected,
                ClientSize = new Size(350, 110),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false,
                MaximizeBox = false,
                StartPosition = FormStartPosition.CenterScreen
            })
            {
                var label = new Label { Left = 10, Top = 12, Width = 330, Text = Translations.Enter_the_password_to_this_document_to_view_it };
                var box = new TextBox { Left = 10, Top = 40, Width = 330, UseSystemPasswordChar = true };
                var ok = new Button { Left = 170, Top = 75, Width = 80, Text = Translations.Ok, DialogResult = DialogResult.OK };
                var cancel = new Button { Left = 260, Top = 75, Width = 80, Text = Translations.Cancel, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                // Enter and Esc act as OK and Cancel.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel gives null, which ends the password loop; OK with an empty box gives an
                // empty string.
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }

        /// <summary>
        /// Unsaved OCR results or changes are offered for saving first. A close by the user hides
        /// the window and closes the document; after the host disposed the viewer it really closes.
        /// </summary>
        private void FormPDFReader_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_ocrUnsaved || _changed)
            {
                // When both flags are set, the OCR question is asked.
                var answer = _ocrUnsaved
                    ? MessageBox.Show(Translations.You_have_not_saved_the_OCR_document + Environment.NewLine + Translations.Save_OCR_document + "?", Translations.AppWriter_PDF_Viewer, MessageBoxButtons.YesNoCancel)
                    : MessageBox.Show(Translations.You_have_not_saved_the_your_changes, Translations.Save_changed_document, MessageBoxButtons.YesNoCancel);
                // Cancel, or Yes followed by a cancelled save dialog, keeps the form open; No goes
                // on and discards the changes.
                if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveAs()))
                {
                    e.Cancel = true;
                    return;
                }
            }
            if (e.CloseReason == CloseReason.UserClosing && !axCoPDFXCview1.IsDisposed)
            {
                e.Cancel = true;
                SetWriteMode(false);
                axCoPDFXCview1.CloseAllDocuments();
                // Cleared after closing the documents, so the next close doesn't ask about a
                // document no longer shown.
                _changed = _ocrUnsaved = false;
                Text = Translations.AppWriter_PDF_Viewer;
                Hide();
            }
        }
    }
}
