namespace WindowsFormsTestPDFXstuff.Resources {
    /// <summary>
    ///   En typ med starka strängar för lokalisering osv.
    /// </summary>
    // Den här klassen har genererats automatiskt av StronglyTypedResourceBuilder
    // -klassen via ett verktyg som Resgen eller Visual Studio.
    // Om du ska redigera klassen använder du alternativet /str med Resgen
    // eller startar om Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Translations {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Translations() {
        }
        
        /// <summary>
        ///   Returnerar cachelagrad ResourceManager-instans som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WindowsFormsTestPDFXstuff.Resources.Translations", typeof(Translations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter den aktuella trådens CurrentUICulture-egenskap för alla
        ///   resursåtgärder med hjälp av den här starkt typade resursklassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar AppWriter PDF Viewer.
        /// </summary>
        public static string AppWriter_PDF_Viewer {
            get {
                return ResourceManager.GetString("AppWriter_PDF_Viewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar AppWriter Help.
        /// </summary>
        public static string AppWriterHelp {
            get {
                return ResourceManager.GetString("AppWriterHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Back.
        /// </summary>
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Can not use OCR.
        /// </summary>
        public static string Cannot_use_OCR {
            get {
                return ResourceManager.GetString("Cannot_use_OCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Can not open document.
        /// </summary>
        public static string CannotOpenDocument {
            get {
                return ResourceManager.GetString("CannotOpenDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Please choose a text position before you input text..
        /// </summary>
        public static string Choose_position_before_input_text {
            get {
                return ResourceManager.GetString("Choose_position_before_input_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Clear selection.
        /// </summary>
        public static string ClearSelection {
            get {
                return ResourceManager.GetString("ClearSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Close.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Copy.
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Danish.
        /// </summary>
        public static string Danish {
            get {
                return ResourceManager.GetString("Danish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Document can not be OCR-scanned.
        /// </summary>
        public static string Document_cannot_be_ocr_scanned {
            get {
                return ResourceManager.GetString("Document_cannot_be_ocr_scanned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Den här filen kan ej skrivas ut.
        /// </summary>
        public static string Document_cannot_be_printed {
            get {
                return ResourceManager.GetString("Document_cannot_be_printed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Don&apos;t show again.
        /// </summary>
        public static string Dont_show_again {
            get {
                return ResourceManager.GetString("Dont_show_again", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Dutch.
        /// </summary>
        public static string Dutch {
            get {
                return ResourceManager.GetString("Dutch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Edit.
        /// </summary>
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Editing page.
        /// </summary>
        public static string Editing_page {
            get {
                return ResourceManager.GetString("Editing_page", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar English.
        /// </summary>
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Enter the password to this document to view it.
        /// </summary>
        public static string Enter_the_password_to_this_document_to_view_it {
            get {
                return ResourceManager.GetString("Enter_the_password_to_this_document_to_view_it", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Error opening document.
        /// </summary>
        public static string ErrorOpeningDocument {
            get {
                return ResourceManager.GetString("ErrorOpeningDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Exit full screen.
        /// </summary>
        public static string ExitFullscreen {
            get {
                return ResourceManager.GetString("ExitFullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar File.
        /// </summary>
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Forward.
        /// </summary>
        public static string Forward {
            get {
                return ResourceManager.GetString("Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar French.
        /// </summary>
        public static string French {
            get {
                return ResourceManager.GetString("French", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar From page should be a number.
        /// </summary>
        public static string From_page_should_be_a_number {
            get {
                return ResourceManager.GetString("From_page_should_be_a_number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar From page should be a number bigger than 0.
        /// </summary>
        public static string From_page_should_be_a_number_bigger_than_0 {
            get {
                return ResourceManager.GetString("From_page_should_be_a_number_bigger_than_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar From page should be bigger than or same as To page.
        /// </summary>
        public static string From_page_should_be_bigger_or_same_as_To_page {
            get {
                return ResourceManager.GetString("From_page_should_be_bigger_or_same_as_To_page", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Full screen.
        /// </summary>
        public static string FullScreen {
            get {
                return ResourceManager.GetString("FullScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar German.
        /// </summary>
        public static string German {
            get {
                return ResourceManager.GetString("German", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Help.
        /// </summary>
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Insert.
        /// </summary>
        public static string Insert {
            get {
                return ResourceManager.GetString("Insert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Text.
        /// </summary>
        public static string InsertText {
            get {
                return ResourceManager.GetString("InsertText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Italian.
        /// </summary>
        public static string Italian {
            get {
                return ResourceManager.GetString("Italian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Left.
        /// </summary>
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Merge PDF document.
        /// </summary>
        public static string Merge_PDF_document {
            get {
                return ResourceManager.GetString("Merge_PDF_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Multiline dialog multiline textfield.
        /// </summary>
        public static string Multiline_dialog_multiline_textfield {
            get {
                return ResourceManager.GetString("Multiline_dialog_multiline_textfield", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar OCR-ed page.
        /// </summary>
        public static string OCR_ed_page_status {
            get {
                return ResourceManager.GetString("OCR_ed_page_status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar OCR finished.
        /// </summary>
        public static string OCR_finished {
            get {
                return ResourceManager.GetString("OCR_finished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar OCR finished opening the OCR-ed document.
        /// </summary>
        public static string OCR_finished_opening_the_OCR_ed_document {
            get {
                return ResourceManager.GetString("OCR_finished_opening_the_OCR_ed_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Start OCR scan.
        /// </summary>
        public static string OCR_Scan {
            get {
                return ResourceManager.GetString("OCR_Scan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar OCRed page.
        /// </summary>
        public static string OCR_status {
            get {
                return ResourceManager.GetString("OCR_status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Open.
        /// </summary>
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Open PDF.
        /// </summary>
        public static string Open_PDF {
            get {
                return ResourceManager.GetString("Open_PDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar PDF Dialog.
        /// </summary>
        public static string PDFDialog {
            get {
                return ResourceManager.GetString("PDFDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Prepare PDF document.
        /// </summary>
        public static string Prepare_PDF_document {
            get {
                return ResourceManager.GetString("Prepare_PDF_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Print.
        /// </summary>
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Quit.
        /// </summary>
        public static string Quit {
            get {
                return ResourceManager.GetString("Quit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Read document.
        /// </summary>
        public static string ReadDocument {
            get {
                return ResourceManager.GetString("ReadDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Recent.
        /// </summary>
        public static string RecentFiles {
            get {
                return ResourceManager.GetString("RecentFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Right.
        /// </summary>
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Rotate.
        /// </summary>
        public static string Rotate {
            get {
                return ResourceManager.GetString("Rotate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Save changed document.
        /// </summary>
        public static string Save_changed_document {
            get {
                return ResourceManager.GetString("Save_changed_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Do you want to store the OCR-printed document to file.
        /// </summary>
        public static string Save_OCR_document {
            get {
                return ResourceManager.GetString("Save_OCR_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Save as.
        /// </summary>
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Save text.
        /// </summary>
        public static string SaveText {
            get {
                return ResourceManager.GetString("SaveText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Search.
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Select all.
        /// </summary>
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Spanish.
        /// </summary>
        public static string Spanish {
            get {
                return ResourceManager.GetString("Spanish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Start writing.
        /// </summary>
        public static string StartWriting {
            get {
                return ResourceManager.GetString("StartWriting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Stop writing.
        /// </summary>
        public static string StopWriting {
            get {
                return ResourceManager.GetString("StopWriting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Swedish.
        /// </summary>
        public static string Swedish {
            get {
                return ResourceManager.GetString("Swedish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar The document is not a valid PDF document..
        /// </summary>
        public static string The_document_is_not_a_valid_PDF_document {
            get {
                return ResourceManager.GetString("The_document_is_not_a_valid_PDF_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar The document is password protected.
        /// </summary>
        public static string The_document_is_password_protected {
            get {
                return ResourceManager.GetString("The_document_is_password_protected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar The interval can not be read.
        /// </summary>
        public static string The_interval_can_not_be_read {
            get {
                return ResourceManager.GetString("The_interval_can_not_be_read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar There was an error, please try again.
        /// </summary>
        public static string There_was_an_error_please_try_again {
            get {
                return ResourceManager.GetString("There_was_an_error_please_try_again", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar To page can not be bigger than the number of pages in the document.
        /// </summary>
        public static string To_page_Can_not_be_bigger_than_the_number_of_pages_in_the_document {
            get {
                return ResourceManager.GetString("To_page_Can_not_be_bigger_than_the_number_of_pages_in_the_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar To page should be a number.
        /// </summary>
        public static string To_page_should_be_a_number {
            get {
                return ResourceManager.GetString("To_page_should_be_a_number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Toggle thumbnails.
        /// </summary>
        public static string ToggleThumbnails {
            get {
                return ResourceManager.GetString("ToggleThumbnails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Use hand tool.
        /// </summary>
        public static string Use_hand_tool {
            get {
                return ResourceManager.GetString("Use_hand_tool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Use the selection tool.
        /// </summary>
        public static string Use_the_selection_tool {
            get {
                return ResourceManager.GetString("Use_the_selection_tool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Used OCR credits.
        /// </summary>
        public static string Used_OCR_credits {
            get {
                return ResourceManager.GetString("Used_OCR_credits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar View.
        /// </summary>
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar View bookmarks.
        /// </summary>
        public static string View_bookmarks {
            get {
                return ResourceManager.GetString("View_bookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar View document overview.
        /// </summary>
        public static string View_doucment_overview {
            get {
                return ResourceManager.GetString("View_doucment_overview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Write.
        /// </summary>
        public static string WriteInPDF {
            get {
                return ResourceManager.GetString("WriteInPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar You don&apos;t have any OCR credits..
        /// </summary>
        public static string You_dont_have_any_OCR_credits {
            get {
                return ResourceManager.GetString("You_dont_have_any_OCR_credits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar You have not saved the OCR-printed document to file.
        /// </summary>
        public static string You_have_not_saved_the_OCR_document {
            get {
                return ResourceManager.GetString("You_have_not_saved_the_OCR_document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar You have not saved the your changes..
        /// </summary>
        public static string You_have_not_saved_the_your_changes {
            get {
                return ResourceManager.GetString("You_have_not_saved_the_your_changes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Zoom in.
        /// </summary>
        public static string ZoomIn {
            get {
                return ResourceManager.GetString("ZoomIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Zoom out.
        /// </summary>
        public static string ZoomOut {
            get {
                return ResourceManager.GetString("ZoomOut", resourceCulture);
            }
        }
    }
}
