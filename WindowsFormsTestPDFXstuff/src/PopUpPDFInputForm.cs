/*
 * A borderless pop-up, owned by a reader form, holds one text box for typing text that is handed
 * to that reader. Enter passes the text to the reader's InsertTextFromPopUp, then clears the box,
 * refocuses the reader and hides the pop-up; Escape does the same without passing the text. Zoom,
 * explicit sizing and, when AutoSizeToText is set, text changes and focus resize the box and then
 * copy its width and height to the form. _currentFont keeps the unzoomed base font, so each zoom
 * scales from it rather than from the last zoom.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsTestPDFXstuff
{
    public partial class PopUpPDFInputForm : Form
    {
        private FormPDFReader _formReader;
        /// <summary>
        /// Base font at 100% zoom; SetZoom reads it but never replaces it, so zooming 12pt to 150
        /// and then to 200 gives 24pt, not 36pt.
        /// </summary>
        private Font _currentFont;
        public bool AutoSizeToText;

        public string InputText
        {
            get { return textBoxPDFInputText.Text; }
            set { textBoxPDFInputText.Text = value; }
        }

        public Font InputFont
        {
            get { return textBoxPDFInputText.Font; }
            // Setting the font also makes it the new base for later zooms.
            set { textBoxPDFInputText.Font = value; _currentFont = value; }
        }

        public bool InputMultiline
        {
            get { return textBoxPDFInputText.Multiline; }
            set { textBoxPDFInputText.Multiline = value; }
        }

        /// <summary>
        /// ResizeToText uses these two values: the smallest box width and the space added after the
        /// measured text.
        /// </summary>
        private int _minWidth = 20;
        private int _paddingRight = 5;
        private string _defaultFontName = "Arial";
        private int _defaultFontSize = 12;

        public PopUpPDFInputForm(FormPDFReader formReader)
        {
            InitializeComponent();

            Owner = formReader;
            _formReader = formReader;

            _currentFont = new Font(_defaultFontName, _defaultFontSize, FontStyle.Regular);
            textBoxPDFInputText.Font = _currentFont;
        }

        public void FocusInput()
        {
            textBoxPDFInputText.Focus();
            // Puts the caret after the last character.
            textBoxPDFInputText.SelectionStart = textBoxPDFInputText.Text.Length;
        }

        public void ResetInputFont()
        {
            _currentFont = new Font(_defaultFontName, _defaultFontSize, FontStyle.Regular);
            textBoxPDFInputText.Font = _currentFont;
        }

        public void SetZoom (float zoomPercent)
        {
            // For example, a 12pt base at 150 gives an 18pt box font.
            textBoxPDFInputText.Font = new Font(_currentFont.Name, (_currentFont.Size * zoomPercent / 100), _currentFont.Style);

            this.Width = textBoxPDFInputText.Width;
            this.Height = textBoxPDFInputText.Height;
            if (AutoSizeToText) { ResizeToText(); }
        }

        public void SetSize(int width, int height)
        {
            textBoxPDFInputText.Width = width;
            textBoxPDFInputText.Height = height;

            this.Width = textBoxPDFInputText.Width;
            this.Height = textBoxPDFInputText.Height;
            ResetScroll();
        }

        public void ResizeToText()
        {
            int width = TextRenderer.MeasureText(textBoxPDFInputText.Text, textBoxPDFInputText.Font).Width;

            // For example, a measured width of 10 is under 15, so it becomes 20; a width of 100
            // becomes 105.
            if (width < (_minWidth - _paddingRight)) { width = _minWidth; }
            else { width += _paddingRight; }

            textBoxPDFInputText.Width = width;

            this.Width = textBoxPDFInputText.Width;
            this.Height = textBoxPDFInputText.Height;
            ResetScroll();
        }

        private void ResetScroll ()
        {
            // Selecting the first character and then restoring the saved start and length makes
            // the box re-scroll its view while keeping the user's caret and selection.
            int currentStart = textBoxPDFInputText.SelectionStart;
            int currentLength = textBoxPDFInputText.SelectionLength;
            textBoxPDFInputText.SelectionStart = 0;
            textBoxPDFInputText.SelectionLength = 1;
            textBoxPDFInputText.SelectionStart = currentStart;
            textBoxPDFInputText.SelectionLength = currentLength;
        }

        private void StampTheText()
        {
            // The text is passed on before the box is cleared on the next line.
            _formReader.InsertTextFromPopUp(textBoxPDFInputText.Text);

            textBoxPDFInputText.Text = "";
            _formReader.Focus();
            this.Hide();
        }

        private void textBoxPDFInputText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                // Test for shift key.
                if (textBoxPDFInputText.Multiline && e.Shift == true)
                {
                    // Add new line.
                    return;
                }
                
                // A single-line box stamps on Shift+Enter too.
                // The key goes no further, so no newline lands in the cleared box.
                e.SuppressKeyPress = true;
                StampTheText();
            }

            // Escape drops the typed text; nothing is passed to the reader.
            if (e.KeyCode == Keys.Escape)
            {
                textBoxPDFInputText.Text = "";
                _formReader.Focus();
                this.Hide();
            }
        }

        private void textBoxPDFInputText_TextChanged(object sender, EventArgs e)
        {
            if (AutoSizeToText) { ResizeToText(); }
        }

        private void textBoxPDFInputText_GotFocus(object sender, EventArgs e)
        {
            if (AutoSizeToText) { ResizeToText(); }
        }
    }
}
