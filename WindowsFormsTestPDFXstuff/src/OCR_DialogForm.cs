/*
 * Shows a dialog where the user picks which pages of the open PDF to send for OCR and in which
 * language, then runs the job and opens the result in the viewer. The start handler turns the
 * choice into a sorted page list and runs three background stages. First the helper splits the
 * source into one-page files, then SendRequest sends each page to the service, then the merge
 * joins processed and unprocessed pages into one output file. _ocrCancelled and _noCredits are
 * shared between the dialog's thread and those stages: CancelOCR sets the first and closes
 * everything, and the handler checks it after each stage. All intermediate files live in one temp
 * folder under the common application data folder; the handler clears it at the start and the
 * merge empties it of everything but the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using WindowsFormsTestPDFXstuff.Properties;
using System.Text.RegularExpressions;
using AppWriter;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Threading;
using System.Globalization;
using WindowsFormsTestPDFXstuff.Resources;
using System.Threading.Tasks;

namespace WindowsFormsTestPDFXstuff
{
    public class OCR_DialogForm : Form
    {
        // Keeps the message box on top of all other windows (MB_TOPMOST)
        private const MessageBoxOptions MessageBoxTopMost = (MessageBoxOptions)0x40000;

        private AppWriterService _service;
        private FormPDFReader _formReader;

        /// <summary>
        /// Full path of the source PDF; the output name is derived from its file name, and pages
        /// with no OCR result are extracted from it.
        /// </summary>
        private string _docPathName;
        /// <summary>
        /// Set by CancelOCR, read after each await in the start handler and before each page in
        /// SendRequest, which runs on a worker thread.
        /// </summary>
        private bool _ocrCancelled;
        /// <summary>
        /// Set when the service reports no requests left; remaining pages are then copied
        /// unprocessed and the final success message is skipped.
        /// </summary>
        private bool _noCredits;

        /// <summary>
        /// Page count given by the caller; it bounds every page number accepted in
        /// getPagesSortedList and sizes the page array in the merge.
        /// </summary>
        private int _numberOfPages;

        private IContainer components;
        private Label labelOcrRequests;
        private RadioButton radioButtonHeleDokumentet;
        private RadioButton radioButtonPages;
        private TextBox textBoxPages;
        private Label label1;
        private ComboBox comboBoxLanguage;
        private Label LabelOCRDescription;
        private Label labelLanguage;
        private Panel panelMoreOptions;
        private Label labelToPage;
        private TextBox textBoxPageFrom;
        private RadioButton radioButtonInterval;
        private RadioButton radioButtonCurrentPage;
        private TextBox textBoxPagesTo;
        private Label labelMoreOptions;
        private PictureBox imageTriangleDown;
        private PictureBox imageTriangleRight;
        private Label buttonStartOCR;
        private Label buttonCancelOCR;

        /// <summary>
        /// Supplies the localized format string for the request counter in SetOcrRequests.
        /// </summary>
        private readonly ResourceManager _resources = new ResourceManager(typeof (OCR_DialogForm));

        private PDF_HelpingClass m_helper = new PDF_HelpingClass();

        /// <summary>
        /// Keys are localized language names shown in the combo box; values are the culture codes
        /// passed to the OCR service. The map is bound through a BindingSource in the constructor,
        /// so keys must be distinct.
        /// </summary>
        private Dictionary<string, string> _dictLanguage = new Dictionary<string, string>
                                                               {
                                                                   {Translations.Danish, "da-DK"},
                                                                   {Translations.English, "en-GB"},
                                                                   {Translations.Swedish, "sv-SE"},
                                                                   {Translations.Dutch, "nl-NL"},
                                                                   {Translations.French, "fr-FR"},
                                                                   {Translations.German, "de-DE"},
                                                                   {Translations.Italian, "it-IT"},
                                                                   {Translations.Spanish, "es-ES"}
                                                               };

        public OCR_DialogForm(AppWriterService service, FormPDFReader formReader, string m_DocName, int pages)
        {
            // The UI culture must be set before InitializeComponent, because ApplyResources there
            // loads texts and layout for the current UI culture; the combo box can only be bound
            // after its control exists.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(service.ApplicationCulture);
            _service = service;
            _formReader = formReader;
            _numberOfPages = pages;

            _docPathName = m_DocName;

            InitializeComponent();
            

            comboBoxLanguage.DataSource = new BindingSource(_dictLanguage, null);
            comboBoxLanguage.DisplayMember = "Key";
            comboBoxLanguage.ValueMember = "Value";

            // Shows the counters held on the service's user at construction; nothing in this file
            // updates the label afterwards, even though SendRequest refreshes the counters on the
            // service.
            SetOcrRequests(_service.User.OCRRequests.Used, _service.User.OCRRequests.Total);

            
        }

        private void OCR_DialogForm_Load(object sender, EventArgs e)
        {
            // Runs in Load because the window handle exists by then. ToggleMoreOptions flips the
            // options panel from the visibility the designer resources gave it and resizes the
            // form to match.
            _service.AddHandleToIgnoreList(this.Handle);
            CenterToParent();
            
            ToggleMoreOptions();
        }

        public void SetOcrRequests(int used, int total)
        {
            // The resource text is used as a format string taking used and total as arguments 0
            // and 1.
            labelOcrRequests.Text = string.Format(_resources.GetObject("labelOcrRequests.Text").ToString(), used, total);
        }

        private void FixButton(Button button)
        {
            button.TabStop = false;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
        }

        /// <summary>
        /// Unlike the Cancel button, this also sets the flag so a running start handler stops at
        /// its next check, and closes the OCR status form. SendRequest calls it from a worker
        /// thread, so it runs itself on the dialog's thread.
        /// </summary>
        public void CancelOCR()
        {
            if (InvokeRequired) { Invoke((Action)CancelOCR); return; }
            _ocrCancelled = true;
            _formReader.CloseOcrStatusForm();
            Close();
        }

        private void buttonCancelOCR_Click(object sender, EventArgs e)
        {
            // The dialog is hidden once a job starts, so this runs only before one and just closes
            // it.
            Close();
        }

        private async void buttonStartOCR_Click(object sender, EventArgs e)
        {
            // Runs on the UI thread; each await returns here, where the cancel flag is checked
            // before the next stage. Both flags are reset so a start begins with no leftover
            // cancel or no-credit state.
            _ocrCancelled = false;
            _noCredits = false;
            // Generate filename
            var filename = Regex.Replace(Path.GetFileName(_docPathName), @"\.pdf$", "",
                                         RegexOptions.IgnoreCase);

            // Fix filename for overwriting old OCR'ed documents
            if (_formReader.m_IsOcrDocument)
            {
                // Strips an OCR suffix so a new run reuses the base name: "Report OCR 2.pdf"
                // becomes "Report OCR 2" above and "Report" here, and the output is named "Report
                // OCR.pdf" again.
                filename = Regex.Replace(filename, @" OCR( \d+)?$", "");
            }

            // Generate the temp directory in Solleria AppWriter AppData
            string docFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var directory = Path.Combine(docFolder, "Solleria");
            var solleriaFolder = Path.Combine(directory, "AppWriter");
            // The trailing backslash matters, because later paths are built by plain string
            // concatenation onto this folder.
            var tempDirectory = Path.Combine(solleriaFolder, @"OCR_Files\");
            // Clearing leftovers from an earlier run keeps stale _OCRed files out of the merge,
            // which takes every such file it finds.
            if (Directory.Exists(tempDirectory))
                m_helper.ClearDirectory(tempDirectory);

            // Generate pagesList from user input
            var pagesSortedList = getPagesSortedList();

            // Only continue if document contains pages
            if (pagesSortedList.Count == 0)
            {
                // An empty list means the input was invalid and a message was already shown; the
                // dialog stays visible so the user can correct it.
                return;
            }

            // Convert language string
            var choosenLanguage = (string)comboBoxLanguage.SelectedValue;
            // Falls back to en-GB when nothing is selected or the value is not one of the mapped
            // codes.
            if (!_dictLanguage.ContainsValue(choosenLanguage))
                choosenLanguage = "en-GB";

            // Hidden, not closed, so CancelOCR can still close it while the stages run.
            Hide();
            _formReader.ShowOcrStatusForm();

            _formReader.SetOcrStatusFormStatusText(Translations.Prepare_PDF_document);
            // Progress reads 5 during preparation, 5 to 95 during the page requests, 95 at the
            // merge and 100 at the end.
            _formReader.SetOcrStatusFormProgress(5);

            // Create the one page documents asynchronicly
            await Task.Factory.StartNew(() => m_helper.CreateOnePagePDFs(pagesSortedList, _docPathName, @"OCR_Files\"));

            // A cancel during splitting ends here; CancelOCR has already closed the status form
            // and the dialog.
            if (_ocrCancelled)
            {
                return;
            }

            // Send the requests for the pdf pages asynchronicly
            await Task.Factory.StartNew(() => SendRequest(choosenLanguage, pagesSortedList));

            if (_ocrCancelled)
            {
                return;
            }

            _formReader.SetOcrStatusFormStatusText(Translations.Merge_PDF_document);
            _formReader.SetOcrStatusFormProgress(95);

            // Save to file
            string outputFilename = "";
            await Task.Factory.StartNew(() =>
            {
                // Picks the first free name: "Report OCR.pdf", then "Report OCR 1.pdf", "Report
                // OCR 2.pdf" and so on. The name must be chosen before the merge, because the
                // merge deletes every other file in the folder.
                outputFilename = tempDirectory + filename + " OCR.pdf";
                int i = 1;
                while (File.Exists(outputFilename))
                {
                    outputFilename = tempDirectory + filename + " OCR " + i + ".pdf";
                    i++;
                }

                MergeOCRedPagesIntoDocument(outputFilename);
            });


            if (_ocrCancelled)
            {
                return;
            }

            _formReader.SetOcrStatusFormStatusText(Translations.OCR_finished);
            _formReader.SetOcrStatusFormProgress(100);
            // After a no-credit stop the remaining pages were merged unprocessed, so the success
            // message is not shown.
            if (!_noCredits)
                MessageBox.Show(Translations.OCR_finished_opening_the_OCR_ed_document, Translations.OCR_finished, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
            _formReader.CloseOcrStatusForm();
            Close();
            // Viewer documents are closed before the rename below and before the output is
            // reopened.
            _formReader.axCoPDFXCview1.CloseAllDocuments();

            // A numbered name is moved to the plain " OCR.pdf" name, replacing any file already
            // there, so repeated runs end with one output name.
            if (Regex.IsMatch(outputFilename, " OCR \\d+\\.pdf"))
            {
                var fileName = tempDirectory + filename + " OCR.pdf";
                if (File.Exists(fileName))
                    File.Delete(fileName);
                File.Move(outputFilename, fileName);
                outputFilename = fileName;

                // Set the password again
                PDFPassword.AddToPdf(outputFilename);
            }

            int errorCode;
            _formReader.axCoPDFXCview1.OpenDocument(outputFilename, PDFPassword.Password, out errorCode, 0);
            _formReader.PDF_UpdateInfoAfterOcrOpen();
        }

        private List<int> getPagesSortedList()
        {
            // Builds the page list for the selected mode: whole document, current page, from/to
            // interval, or a free list. On bad input it shows a message and returns an empty list,
            // which makes the start handler stop. The result is always sorted ascending.
            var pagesList = new List<int>();

            if (radioButtonHeleDokumentet.Checked)
            {
                for (int i = 1; i <= _numberOfPages; i++)
                {
                    pagesList.Add(i);
                }
            }
            else if (radioButtonCurrentPage.Checked)
            {
                // Get the current page
                var currentPageIndex = _formReader.GetCurrentPageCommandExecute();

                // If there was an error
                if (currentPageIndex == -1)
                {
                    MessageBox.Show(Translations.There_was_an_error_please_try_again);
                }
                else
                {
                    pagesList.Add(currentPageIndex);
                }
            }
            else if (radioButtonInterval.Checked)
            {
                int from;
                if (int.TryParse(textBoxPageFrom.Text.Trim(), out from))
                {
                    int to;
                    if (int.TryParse(textBoxPagesTo.Text.Trim(), out to))
                    {
                        // The rules are checked in this order and only the first failing one is
                        // reported, e.g. from 0 to 9 in a 5-page document reports the from error.
                        if (from <= 0)
                        {
                            MessageBox.Show(Translations.From_page_should_be_a_number_bigger_than_0);
                        }
                        else if (to > _numberOfPages)
                        {
                            MessageBox.Show(Translations.To_page_Can_not_be_bigger_than_the_number_of_pages_in_the_document);
                        }
                        else if (from > to)
                        {
                            MessageBox.Show(Translations.From_page_should_be_bigger_or_same_as_To_page);
                        }
                        else
                        {
                            for (int i = from; i <= to; i++)
                            {
                                pagesList.Add(i);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(Translations.To_page_should_be_a_number);
                    }
                }
                else
                {
                    MessageBox.Show(Translations.From_page_should_be_a_number);
                }
            }
            else
            {
                // List mode reads comma-separated entries, each a single page or an a-b range. For
                // example, "3, 1-2, 7" in a 5-page document yields 1, 2, 3. Out-of-range pages are
                // dropped silently, and the set removes duplicates such as the 2 in "1-3,2".
                var pagesListInt = new HashSet<int>();
                var text = textBoxPages.Text;
                foreach (var interval in text.Split(','))
                {
                    var arr = interval.Split('-');
                    if (arr.Length == 1)
                    {
                        // Check if the inout is a valid number
                        var regexNumbers = new Regex("^\\d+$");
                        if (regexNumbers.Match(arr[0].Trim()).Success)
                        {
                            int page;
                            if (int.TryParse(arr[0].Trim(), out page))
                            {
                                if (page > 0 && page <= _numberOfPages)
                                {
                                    pagesListInt.Add(page);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Check if the input is a valid number
                        var regexNumbers = new Regex("^\\d+$");
                        if (regexNumbers.Match(arr[0].Trim()).Success
                           && regexNumbers.Match(arr[1].Trim()).Success)
                        {
                            int from;
                            int to;

                            if (int.TryParse(arr[0].Trim(), out from)
                                && int.TryParse(arr[1].Trim(), out to))
                            {
                                // A reversed range such as 5-2 adds nothing, and a range past the
                                // end keeps only valid pages, e.g. 4-8 in a 5-page document adds 4
                                // and 5.
                                for (int i = from; i <= to; i++)
                                {
                                    if (i > 0 && i <= _numberOfPages)
                                    {
                                        pagesListInt.Add(i);
                                    }
                                }
                            }
                        }
                    }
                }

                // Add the items with a List<int> and a loop to be backwards compatible
                for (int i = 0; i < pagesListInt.Count; i++)
                {
                    // The set's order is not defined; the Sort below gives the final order.
                    pagesList.Add(pagesListInt.ElementAt(i));
                }
                
                // Only list mode reports an empty result here; the current-page and interval modes
                // show their own messages.
                if (pagesList.Count == 0)
                {
                    MessageBox.Show(Translations.The_interval_can_not_be_read);
                }
            }
            
            pagesList.Sort();
            return pagesList;
        }

        // Send OCR requests one by one
        public void SendRequest(string language, List<int> pages)
        {
            // Generate the temp directory
            string docFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Reads filePage_N.pdf from this folder and writes filePage_N_OCRed.pdf next to it,
            // the name the merge looks for. If the folder is missing, no page is sent.
            var directory = System.IO.Path.Combine(docFolder, "Solleria");
            var solleriaFolder = System.IO.Path.Combine(directory, "AppWriter");
            var tempDirectory = System.IO.Path.Combine(solleriaFolder, @"OCR_Files\");

            // If there was an error generating the pdf's
            if (Directory.Exists(tempDirectory))
            {
                // Runs on a worker thread; i counts handled pages for progress, while page is the
                // document page number.
                var i = 0;
                foreach (var page in pages)
                {
                    if (_ocrCancelled)
                    {
                        return;
                    }

                    // Maps progress onto 5 to 95, e.g. the third of four pages (i = 2) gives 2/4 ×
                    // 90 + 5 = 50.
                    var percentage = (int)Math.Round((float)i / pages.Count * 90.0) + 5;
                    _formReader.SetOcrStatusFormStatusText(String.Format(Translations.OCR_ed_page_status, i + 1, pages.Count));
                    _formReader.SetOcrStatusFormProgress(percentage);

                    var filenameUnOCRed = tempDirectory + "filePage_" + page + ".pdf";
                    var filenameOCRed = tempDirectory + "filePage_" + page + "_OCRed.pdf";

                    // Receives the current ocr requests status used/total (* 100%)
                    // Saves the information to the _service singleton
                    _service.GetOCRRequests();

                    // The counters were refreshed on the service just before, so each page is
                    // checked against the current balance. After a no-credit error every remaining
                    // page takes the copy branch.
                    if (_service.User.OCRRequests.Total > 0 &&
                            _service.User.OCRRequests.Used < _service.User.OCRRequests.Total 
                            && !_noCredits)
                    {
                        bool success = _service.OCRForSingleFile(language, filenameUnOCRed, filenameOCRed);
                        if (!success)
                        {
                            
                            // The service's last error code picks the reaction. No requests left
                            // keeps the job going without further requests; any other code cancels
                            // the whole job.
                            var error = _service.ApiRequests.GetError();
                            
                            switch (error)
                            {
                                case "OCR_FILE_TYPE_INVALID":
                                    MessageBox.Show(Translations.The_document_is_not_a_valid_PDF_document, Translations.Error);
                                    // CancelOCR moves itself to the dialog's thread and sets the
                                    // flag, so this loop returns at its next check.
                                    CancelOCR();
                                    break;
                                    
                                case "OCR_NO_REQUESTS_AVAILABLE":
                                    // The failed page gets no _OCRed file, so the merge takes that
                                    // page from the source document.
                                    _noCredits = true;
                                    
                                    MessageBox.Show(Translations.You_dont_have_any_OCR_credits, Translations.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                                    break;
                                    
                                case "OCR_ACTION_NOT_SET":
                                case "OCR_ACTION_INVALID":
                                case "OCR_LANGUAGES_NOT_SET":
                                case "OCR_LANGUAGES_INVALID":
                                case "OCR_FILE_NOT_SET":
                                case "OCR_FILE_EMPTY":
                                case "OCR_FILE_INVALID":
                                case "OCR_FILE_MAX_SIZE_EXCEEDED":
                                case "OCR_UNKNOWN_UPLOAD_ERROR":
                                case "OCR_FILE_MOVE_ERROR":
                                case "OCR_REQUEST_ERROR":
                                    MessageBox.Show(Translations.There_was_an_error_please_try_again);
                                    CancelOCR();
                                    break;
                                    
                                default:
                                    MessageBox.Show(Translations.There_was_an_error_please_try_again);
                                    CancelOCR();
                                    break;
                            }

                        }
                    }
                    else
                    {
                        // If we're out of ocr credits, then just copy the file, then we will OCR the document but mark N for every page not OCR'ed
                        File.Copy(filenameUnOCRed, filenameOCRed);
                    }
                    // Counts every page, whether sent, copied or failed, so progress advances
                    // evenly.
                    i++;
                }
            }
        }
        /// <summary>
        /// Assembles the output from every page of the document, not only the selected ones. A page
        /// with a filePage_N_OCRed.pdf result uses it; any other page is extracted from the source
        /// into unOCRed_N.pdf. Pages keep document order, and the folder is afterwards emptied
        /// except for the output file.
        /// </summary>
        private void MergeOCRedPagesIntoDocument(string outputFilename)
        {
            // Generate the temp directory
            string docFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var directory = System.IO.Path.Combine(docFolder, "Solleria");
            var solleriaFolder = System.IO.Path.Combine(directory, "AppWriter");
            var tempDirectory = System.IO.Path.Combine(solleriaFolder, @"OCR_Files\");

            // If the temp directory does not exist, then create it
            if (!Directory.Exists(tempDirectory))
            {
                // Creating the folder lets the merge still run, with every page taken from the
                // source.
                Directory.CreateDirectory(tempDirectory);
            }

            string[] fileNames = Directory.GetFiles(tempDirectory);
            var fileExists = new List<string>();

            string filenameUnOCRed;
            string filenameOCRed;
            // Index page - 1 holds the file chosen for that page.
            string[] filenames = new string[_numberOfPages];

            foreach (var f in fileNames)
            {
                if (f.Contains("OCRed.pdf"))
                    fileExists.Add(tempDirectory + Path.GetFileName(f));
            }

            for (int page = 1; page <= _numberOfPages; page++)
            {
                filenameOCRed = tempDirectory + "filePage_" + page + "_OCRed.pdf";
                // The path is built the same way as in SendRequest, and the found files are listed
                // in that form (tempDirectory plus file name). Both naming schemes must
                // stay in step or every page falls back to the source.
                if (!fileExists.Contains(filenameOCRed))
                {
                    filenameUnOCRed = tempDirectory + "unOCRed_" + page + ".pdf";
                    m_helper.ExtractPage(_docPathName, filenameUnOCRed, page, true);
                    filenames[page - 1] = filenameUnOCRed;
                }
                else
                {
                    filenames[page - 1] = filenameOCRed;
                }
            }

            // The array order sets the page order of the merged output.
            m_helper.MergePDFFiles(outputFilename, filenames);

            foreach (var filename in Directory.GetFiles(tempDirectory))
            {
                try
                {
                    // Compared by file name only. A failed delete is ignored so one locked file
                    // does not abort the job.
                    if (Path.GetFileName(filename) != Path.GetFileName(outputFilename))
                        File.Delete(filename);
                }
                catch (Exception)
                {

                }
            }
        }

        private void labelMoreOptions_Click(object sender, EventArgs e)
        {
            ToggleMoreOptions();
        }

        private void imageTriangleRight_Click(object sender, EventArgs e)
        {
            ToggleMoreOptions();
        }

        private void imageTriangleDown_Click(object sender, EventArgs e)
        {
            ToggleMoreOptions();
        }

        private void ToggleMoreOptions()
        {
            // Collapsing also resets the choice to the whole document, so a hidden option never
            // selects the pages. The form grows and shrinks by the panel height, so the two
            // branches must stay paired.
            if (panelMoreOptions.Visible)
            {
                panelMoreOptions.Visible = false;
                imageTriangleDown.Visible = false;
                imageTriangleRight.Visible = true;
                radioButtonHeleDokumentet.Checked = true;

               
                Height -= panelMoreOptions.Height;
            }
            else
            {
                imageTriangleRight.Visible = false;
                imageTriangleDown.Visible = true;
                panelMoreOptions.Visible = true;
                Height += panelMoreOptions.Height;
            }
        }

        private void radioButtonHeleDokumentet_CheckedChanged(object sender, EventArgs e)
        {
            // The whole-document button sits on the form while the other three sit in the options
            // panel. WinForms groups radio buttons only within one container, so these handlers
            // clear the others by hand.
            if (radioButtonHeleDokumentet.Checked)
            {
                radioButtonCurrentPage.Checked = false;
                radioButtonInterval.Checked = false;
                radioButtonPages.Checked = false;
            }
        }

        private void radioButtonCurrentPage_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonCurrentPage.Checked)
            {
                radioButtonHeleDokumentet.Checked = false;
                radioButtonInterval.Checked = false;
                radioButtonPages.Checked = false;
            }
        }

        private void radioButtonInterval_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonInterval.Checked)
            {
                radioButtonHeleDokumentet.Checked = false;
                radioButtonCurrentPage.Checked = false;
                radioButtonPages.Checked = false;
            }
        }

        private void radioButtonPages_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonPages.Checked)
            {
                radioButtonHeleDokumentet.Checked = false;
                radioButtonCurrentPage.Checked = false;
                radioButtonInterval.Checked = false;
            }
        }

        private void textBoxPages_TextChanged(object sender, EventArgs e)
        {
            // Typing in a page field selects the mode that reads it.
            radioButtonPages.Checked = true;
        }

        private void textBoxPageFrom_TextChanged(object sender, EventArgs e)
        {
            radioButtonInterval.Checked = true;
        }

        private void textBoxPagesTo_TextChanged(object sender, EventArgs e)
        {
            radioButtonInterval.Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(OCR_DialogForm));
            this.labelOcrRequests = new Label();
            this.radioButtonHeleDokumentet = new RadioButton();
            this.radioButtonPages = new RadioButton();
            this.textBoxPages = new TextBox();
            this.label1 = new Label();
            this.comboBoxLanguage = new ComboBox();
            this.LabelOCRDescription = new Label();
            this.labelLanguage = new Label();
            this.panelMoreOptions = new Panel();
            this.radioButtonCurrentPage = new RadioButton();
            this.textBoxPagesTo = new TextBox();
            this.labelToPage = new Label();
            this.textBoxPageFrom = new TextBox();
            this.radioButtonInterval = new RadioButton();
            this.labelMoreOptions = new Label();
            this.buttonCancelOCR = new Label();
            this.buttonStartOCR = new Label();
            this.imageTriangleRight = new PictureBox();
            this.imageTriangleDown = new PictureBox();
            this.panelMoreOptions.SuspendLayout();
            ((ISupportInitialize)(this.imageTriangleRight)).BeginInit();
            ((ISupportInitialize)(this.imageTriangleDown)).BeginInit();
            this.SuspendLayout();
            // 
            // labelOcrRequests
            // 
            resources.ApplyResources(this.labelOcrRequests, "labelOcrRequests");
            this.labelOcrRequests.ForeColor = Color.FromArgb(0, 0, 0);
            this.labelOcrRequests.Name = "labelOcrRequests";
            // 
            // radioButtonHeleDokumentet
            // 
            resources.ApplyResources(this.radioButtonHeleDokumentet, "radioButtonHeleDokumentet");
            this.radioButtonHeleDokumentet.Checked = true;
            this.radioButtonHeleDokumentet.ForeColor = Color.FromArgb(0, 0, 0);
            this.radioButtonHeleDokumentet.Name = "radioButtonHeleDokumentet";
            this.radioButtonHeleDokumentet.TabStop = true;
            this.radioButtonHeleDokumentet.UseVisualStyleBackColor = true;
            this.radioButtonHeleDokumentet.CheckedChanged += new EventHandler(this.radioButtonHeleDokumentet_CheckedChanged);
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            this.radioButtonPages.ForeColor = Color.FromArgb(0, 0, 0);
            this.radioButtonPages.Name = "radioButtonPages";
            this.radioButtonPages.TabStop = true;
            this.radioButtonPages.UseVisualStyleBackColor = true;
            this.radioButtonPages.CheckedChanged += new EventHandler(this.radioButtonPages_CheckedChanged);
            // 
            // textBoxPages
            // 
            resources.ApplyResources(this.textBoxPages, "textBoxPages");
            this.textBoxPages.ForeColor = Color.FromArgb(0, 0, 0);
            this.textBoxPages.Name = "textBoxPages";
            this.textBoxPages.TextChanged += new EventHandler(this.textBoxPages_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = Color.FromArgb(0, 0, 0);
            this.label1.Name = "label1";
            // 
            // comboBoxLanguage
            // 
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.ForeColor = Color.FromArgb(0, 0, 0);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            // 
            // LabelOCRDescription
            // 
            resources.ApplyResources(this.LabelOCRDescription, "LabelOCRDescription");
            this.LabelOCRDescription.ForeColor = Color.FromArgb(0, 0, 0);
            this.LabelOCRDescription.Name = "LabelOCRDescription";
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            this.labelLanguage.ForeColor = Color.FromArgb(0, 0, 0);
            this.labelLanguage.Name = "labelLanguage";
            // 
            // panelMoreOptions
            // 
            resources.ApplyResources(this.panelMoreOptions, "panelMoreOptions");
            this.panelMoreOptions.Controls.Add(this.radioButtonCurrentPage);
            this.panelMoreOptions.Controls.Add(this.textBoxPagesTo);
            this.panelMoreOptions.Controls.Add(this.labelToPage);
            this.panelMoreOptions.Controls.Add(this.textBoxPageFrom);
            this.panelMoreOptions.Controls.Add(this.radioButtonInterval);
            this.panelMoreOptions.Controls.Add(this.radioButtonPages);
            this.panelMoreOptions.Controls.Add(this.textBoxPages);
            this.panelMoreOptions.Controls.Add(this.label1);
            this.panelMoreOptions.Name = "panelMoreOptions";
            // 
            // radioButtonCurrentPage
            // 
            resources.ApplyResources(this.radioButtonCurrentPage, "radioButtonCurrentPage");
            this.radioButtonCurrentPage.ForeColor = Color.FromArgb(0, 0, 0);
            this.radioButtonCurrentPage.Name = "radioButtonCurrentPage";
            this.radioButtonCurrentPage.TabStop = true;
            this.radioButtonCurrentPage.UseVisualStyleBackColor = true;
            this.radioButtonCurrentPage.CheckedChanged += new EventHandler(this.radioButtonCurrentPage_CheckedChanged);
            // 
            // textBoxPagesTo
            // 
            resources.ApplyResources(this.textBoxPagesTo, "textBoxPagesTo");
            this.textBoxPagesTo.ForeColor = Color.FromArgb(0, 0, 0);
            this.textBoxPagesTo.Name = "textBoxPagesTo";
            this.textBoxPagesTo.TextChanged += new EventHandler(this.textBoxPagesTo_TextChanged);
            // 
            // labelToPage
            // 
            resources.ApplyResources(this.labelToPage, "labelToPage");
            this.labelToPage.ForeColor = Color.FromArgb(0, 0, 0);
            this.labelToPage.Name = "labelToPage";
            // 
            // textBoxPageFrom
            // 
            resources.ApplyResources(this.textBoxPageFrom, "textBoxPageFrom");
            this.textBoxPageFrom.ForeColor = Color.FromArgb(0, 0, 0);
            this.textBoxPageFrom.Name = "textBoxPageFrom";
            this.textBoxPageFrom.TextChanged += new EventHandler(this.textBoxPageFrom_TextChanged);
            // 
            // radioButtonInterval
            // 
            resources.ApplyResources(this.radioButtonInterval, "radioButtonInterval");
            this.radioButtonInterval.ForeColor = Color.FromArgb(0, 0, 0);
            this.radioButtonInterval.Name = "radioButtonInterval";
            this.radioButtonInterval.TabStop = true;
            this.radioButtonInterval.UseVisualStyleBackColor = true;
            this.radioButtonInterval.CheckedChanged += new EventHandler(this.radioButtonInterval_CheckedChanged);
            // 
            // labelMoreOptions
            // 
            resources.ApplyResources(this.labelMoreOptions, "labelMoreOptions");
            this.labelMoreOptions.Cursor = Cursors.Hand;
            this.labelMoreOptions.ForeColor = Color.FromArgb(0, 0, 0);
            this.labelMoreOptions.Name = "labelMoreOptions";
            this.labelMoreOptions.Click += new EventHandler(this.labelMoreOptions_Click);
            // 
            // buttonCancelOCR
            // 
            resources.ApplyResources(this.buttonCancelOCR, "buttonCancelOCR");
            this.buttonCancelOCR.BackColor = Color.Transparent;
            this.buttonCancelOCR.Cursor = Cursors.Hand;
            this.buttonCancelOCR.Image = Properties.Resources.ocr_dialog_button;
            this.buttonCancelOCR.Name = "buttonCancelOCR";
            this.buttonCancelOCR.Click += new EventHandler(this.buttonCancelOCR_Click);
            // 
            // buttonStartOCR
            // 
            resources.ApplyResources(this.buttonStartOCR, "buttonStartOCR");
            this.buttonStartOCR.BackColor = Color.Transparent;
            this.buttonStartOCR.Cursor = Cursors.Hand;
            this.buttonStartOCR.Image = Properties.Resources.ocr_dialog_button;
            this.buttonStartOCR.Name = "buttonStartOCR";
            this.buttonStartOCR.Click += new EventHandler(this.buttonStartOCR_Click);
            // 
            // imageTriangleRight
            // 
            resources.ApplyResources(this.imageTriangleRight, "imageTriangleRight");
            this.imageTriangleRight.Cursor = Cursors.Hand;
            this.imageTriangleRight.Image = Properties.Resources.small_triangle_right;
            this.imageTriangleRight.Name = "imageTriangleRight";
            this.imageTriangleRight.TabStop = false;
            this.imageTriangleRight.Click += new EventHandler(this.imageTriangleRight_Click);
            // 
            // imageTriangleDown
            // 
            resources.ApplyResources(this.imageTriangleDown, "imageTriangleDown");
            this.imageTriangleDown.Cursor = Cursors.Hand;
            this.imageTriangleDown.Image = Properties.Resources.small_triangle_down;
            this.imageTriangleDown.Name = "imageTriangleDown";
            this.imageTriangleDown.TabStop = false;
            this.imageTriangleDown.Click += new EventHandler(this.imageTriangleDown_Click);
            // 
            // OCR_DialogForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.Controls.Add(this.buttonCancelOCR);
            this.Controls.Add(this.buttonStartOCR);
            this.Controls.Add(this.labelMoreOptions);
            this.Controls.Add(this.panelMoreOptions);
            this.Controls.Add(this.labelLanguage);
            this.Controls.Add(this.LabelOCRDescription);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.radioButtonHeleDokumentet);
            this.Controls.Add(this.labelOcrRequests);
            this.Controls.Add(this.imageTriangleRight);
            this.Controls.Add(this.imageTriangleDown);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OCR_DialogForm";
            this.TopMost = true;
            this.Load += new EventHandler(this.OCR_DialogForm_Load);
            this.panelMoreOptions.ResumeLayout(false);
            this.panelMoreOptions.PerformLayout();
            ((ISupportInitialize)(this.imageTriangleRight)).EndInit();
            ((ISupportInitialize)(this.imageTriangleDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
