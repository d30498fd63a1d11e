/*
 * Reads one form field's page, value, multiline flag, rectangle, font and size from a loaded
 * viewer control. It runs a short JavaScript snippet for each property and parses the text that
 * comes back. Once the page is known, the rectangle is shifted by the offset between that page's
 * crop box and media box lower-left corners. All values are set in the constructor and are
 * read-only afterwards.
 */
using AxPDFXCviewAxLib;
using System;
using System.Collections.Generic;

namespace WindowsFormsTestPDFXstuff
{
    class PDFTextField
    {
        public string ID { get; private set; }
        public int Page { get; private set; }
        public string Value { get; private set; }
        public bool Multiline { get; private set; }
        public double Left { get; private set; }
        public double Top { get; private set; }
        public double Right { get; private set; }
        public double Bottom { get; private set; }
        public string TextColor { get; private set; }
        public string TextFont { get; private set; }
        public double TextSize { get; private set; }

        /// <summary>
        /// Each name is appended to the field variable in the script, so each one costs a separate
        /// script run. A value is stored only when the switch below has a matching case.
        /// </summary>
        private List<string> _jsProperties = new List<string>()
        {
            "page",
            "value",
            "multiline",
            "rect",
            "textColor",
            "textFont",
            "textSize"
        };

        /// <summary>
        /// Parses PDFXCview JavaScript expression and gets PDF Text field parameters
        /// </summary>
        public PDFTextField(AxCoPDFXCview axCoPDFXCview, string fieldId)
        {
            ID = fieldId;
            string result = null;

            foreach (string prop in _jsProperties)
            {
                // The id is escaped so that quotes or line breaks in it cannot end the
                // single-quoted literal. The value of the script's last expression comes back in
                // result.
                axCoPDFXCview.RunJavaScript(
                    "var f = this.getField('" + EscapeJavaScript(fieldId) + "'); if (f != null) f." + prop + ";",
                    out result, 0, 0);
                switch (prop)
                {
                    case "page":
                        Page = int.Parse(result);
                        break;
                    case "value":
                        Value = result;
                        break;
                    case "multiline":
                        Multiline = result == "true";
                        break;
                    case "rect":
                        // Expects four comma-separated numbers: "72, 700.5, 300, 680" gives Left
                        // 72, Top 700.5, Right 300 and Bottom 680. The invariant culture keeps the
                        // dot as the decimal separator whatever the machine's locale.
                        var coords = result.Split(',');
                        Left = Convert.ToDouble(coords[0].Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        Top = Convert.ToDouble(coords[1].Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        Right = Convert.ToDouble(coords[2].Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        Bottom = Convert.ToDouble(coords[3].Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "textFont":
                        TextFont = result;
                        break;
                    case "textSize":
                        TextSize = Convert.ToDouble(result.Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    default:
                        break;
                }
            }

            // The page number read by the script selects which page's boxes are fetched. The boxed
            // results are unboxed as double below.
            object mbX, mbY;
            axCoPDFXCview.DoDocumentVerb(0, "Pages[" + Page + "].Mediabox.Left", "get", null, out mbX);
            axCoPDFXCview.DoDocumentVerb(0, "Pages[" + Page + "].Mediabox.Bottom", "get", null, out mbY);
            object cbX, cbY;
            axCoPDFXCview.DoDocumentVerb(0, "Pages[" + Page + "].CropBox.Left", "get", null, out cbX);
            axCoPDFXCview.DoDocumentVerb(0, "Pages[" + Page + "].CropBox.Bottom", "get", null, out cbY);
            // adjust offsets
            Left = Left + (double)cbX - (double)mbX;
            Right = Right + (double)cbX - (double)mbX;
            Top = Top + (double)cbY - (double)mbY;
            Bottom = Bottom + (double)cbY - (double)mbY;
        }

        private static string EscapeJavaScript(string value)
        {
            if (value == null)
                return null;

            // Backslashes are doubled first, so the escapes added for quotes and line breaks are
            // not doubled again: it's\x becomes it\'s\\x.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
