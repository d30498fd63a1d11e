// Stand-in for the PDF-XChange Viewer ActiveX control (its AxPDFXCviewAxLib interop wrapper), which
// is a Windows-only renderer that is not rebuilt here. It holds only the members the project calls.
// It answers from the open file with iTextSharp.LGPLv2.Core and shows the pages as pictures made by
// poppler's pdftoppm, one under the other in a scrolling panel.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace AxPDFXCviewAxLib
{
    /// <summary>
    /// Keeps one document at a time. OpenDocument reads the file, records every page's crop box and
    /// keeps the bytes and password, then Render rasterises all pages and scrolls to page 1, while
    /// CloseAllDocuments drops everything. Each query parses the kept bytes afresh with a new
    /// reader, so only the crop boxes are cached. Page points and pixels convert through Scale,
    /// which matches the resolution Render passes to pdftoppm, with y flipped against the crop box
    /// top. OpenDocument reports 0 on success, 2 for a bad password and 1 for any other failure.
    /// </summary>
    public class PageClickEventArgs : EventArgs
    {
        /// <summary>1-based page, and the point in PDF user space (points, y up).</summary>
        public int Page { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public Point ScreenLocation { get; set; }
    }

    public class AxCoPDFXCview : Control
    {
        private const int Gap = 8;
        private readonly Panel _panel = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DimGray };
        private readonly List<PictureBox> _pages = new List<PictureBox>();
        private readonly List<iTextSharp.text.Rectangle> _cropBoxes = new List<iTextSharp.text.Rectangle>();
        private byte[] _data;
        private string _password;
        private double _zoom = 100;
        private int _currentPage;

        public event EventHandler<PageClickEventArgs> PageClick;

        public AxCoPDFXCview()
        {
            Controls.Add(_panel);
            _panel.Scroll += (s, e) => UpdateCurrentPage();
            _panel.MouseWheel += (s, e) => UpdateCurrentPage();
        }

        public string DocumentPath { get; private set; }
        public int PageCount => _cropBoxes.Count;

        /// <summary>Percent; 100 shows a point as 96/72 pixels.</summary>
        public double Zoom
        {
            get { return _zoom; }
            set { _zoom = Math.Max(10, Math.Min(800, value)); if (_data != null) Render(); }
        }

        /// <summary>1-based, 0 when no document is open. Setting it scrolls to that page.</summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value < 1 || value > _pages.Count) return;
                _currentPage = value;
                _panel.AutoScrollPosition = new Point(0, _pages[value - 1].Top - _panel.AutoScrollPosition.Y - Gap);
            }
        }

        public void OpenDocument(string file, string password, out int errorCode, int flags)
        {
            try
            {
                var data = File.ReadAllBytes(file);
                using (var reader = Read(data, password))
                {
                    _cropBoxes.Clear();
                    for (int i = 1; i <= reader.NumberOfPages; i++)
                        _cropBoxes.Add(reader.GetCropBox(i));
                }
                _data = data;
                _password = password;
                DocumentPath = file;
                errorCode = 0;
            }
            catch (BadPasswordException) { errorCode = 2; return; }
            catch (Exception) { errorCode = 1; return; }
            Render();
            CurrentPage = 1;
        }

        public void CloseAllDocuments()
        {
            _data = null;
            DocumentPath = null;
            _cropBoxes.Clear();
            ClearPages();
            _currentPage = 0;
        }

        /// <summary>
        /// Answers "var f = this.getField('id'); if (f != null) f.prop;" for page (0-based),
        /// value, multiline, rect (left, top, right, bottom), textColor, textFont and textSize.
        /// </summary>
        public void RunJavaScript(string js, out string result, int docId, int flags)
        {
            result = null;
            var m = Regex.Match(js, @"getField\('((?:[^'\\]|\\.)*)'\);.*f\.(\w+);");
            if (_data == null || !m.Success) return;
            string name = Regex.Unescape(m.Groups[1].Value);
            using (var reader = Read(_data, _password))
            {
                var fields = reader.AcroFields;
                var item = fields.GetFieldItem(name);
                if (item == null) return;
                var merged = item.GetMerged(0);
                var da = (merged.GetAsString(PdfName.Da)?.ToString() ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int tf = Array.IndexOf(da, "Tf");
                float[] pos = fields.GetFieldPositions(name);
                switch (m.Groups[2].Value)
                {
                    case "page": result = ((int)pos[0] - 1).ToString(); break;
                    case "value": result = fields.GetField(name); break;
                    case "multiline":
                        int ff = merged.GetAsNumber(PdfName.Ff)?.IntValue ?? 0;
                        result = (ff & PdfFormField.FF_MULTILINE) != 0 ? "true" : "false";
                        break;
                    case "rect": result = string.Join(",", new[] { pos[1], pos[4], pos[3], pos[2] }.Select(v => v.ToString(CultureInfo.InvariantCulture))); break;
                    case "textColor": result = string.Join(",", da.Skip(tf + 1).Take(da.Length - tf - 2)); break;
                    case "textFont": result = tf >= 2 ? da[tf - 2].TrimStart('/') : ""; break;
                    case "textSize": result = tf >= 1 ? da[tf - 1] : "0"; break;
                }
            }
        }

        /// <summary>Answers "get" of Pages[n].Mediabox|CropBox.Left|Bottom|Right|Top (n 0-based) as a double.</summary>
        public void DoDocumentVerb(int docId, string path, string verb, object dataIn, out object dataOut)
        {
            dataOut = null;
            var m = Regex.Match(path, @"^Pages\[(\d+)\]\.(Mediabox|CropBox)\.(Left|Bottom|Right|Top)$");
            if (verb != "get" || _data == null || !m.Success) return;
            using (var reader = Read(_data, _password))
            {
                int page = int.Parse(m.Groups[1].Value) + 1;
                var box = m.Groups[2].Value == "CropBox" ? reader.GetCropBox(page) : reader.GetPageSize(page);
                switch (m.Groups[3].Value)
                {
                    case "Left": dataOut = (double)box.Left; break;
                    case "Bottom": dataOut = (double)box.Bottom; break;
                    case "Right": dataOut = (double)box.Right; break;
                    default: dataOut = (double)box.Top; break;
                }
            }
        }

        /// <summary>The name of the form field whose widget covers the point, or null.</summary>
        public string GetFieldAt(int page, double x, double y)
        {
            if (_data == null) return null;
            using (var reader = Read(_data, _password))
            {
                var fields = reader.AcroFields;
                foreach (var name in fields.Fields.Keys)
                {
                    float[] p = fields.GetFieldPositions(name);
                    for (int i = 0; p != null && i + 4 < p.Length; i += 5)
                        if ((int)p[i] == page && x >= p[i + 1] && x <= p[i + 3] && y >= p[i + 2] && y <= p[i + 4])
                            return name;
                }
            }
            return null;
        }

        /// <summary>Screen point of a point in PDF user space on a 1-based page.</summary>
        public Point PageToScreen(int page, double x, double y)
        {
            var crop = _cropBoxes[page - 1];
            double scale = Scale;
            return _pages[page - 1].PointToScreen(new Point((int)((x - crop.Left) * scale), (int)((crop.Top - y) * scale)));
        }

        private double Scale => 96.0 / 72.0 * _zoom / 100.0;

        private static PdfReader Read(byte[] data, string password)
        {
            return string.IsNullOrEmpty(password) ? new PdfReader(data) : new PdfReader(data, Encoding.UTF8.GetBytes(password));
        }

        private void ClearPages()
        {
            foreach (var pb in _pages)
            {
                _panel.Controls.Remove(pb);
                pb.Image?.Dispose();
                pb.Dispose();
            }
            _pages.Clear();
        }

        /// <summary>Renders every page with pdftoppm at the zoom and stacks them, keeping the current page.</summary>
        private void Render()
        {
            int keep = _currentPage;
            ClearPages();
            _panel.AutoScrollPosition = Point.Empty;
            string dir = Path.Combine(Path.GetTempPath(), "pdfxcview-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string input = Path.Combine(dir, "in.pdf");
                File.WriteAllBytes(input, _data);
                var info = new ProcessStartInfo("pdftoppm", string.Format(CultureInfo.InvariantCulture, "-r {0:0.##} -png {1}\"{2}\" \"{3}\"",
                    96 * _zoom / 100, string.IsNullOrEmpty(_password) ? "" : "-upw \"" + _password.Replace("\"", "\\\"") + "\" ", input, Path.Combine(dir, "p")))
                { UseShellExecute = false, CreateNoWindow = true };
                using (var process = Process.Start(info))
                    process.WaitForExit();
                int top = Gap;
                foreach (var png in Directory.GetFiles(dir, "p-*.png").OrderBy(f => f, StringComparer.Ordinal))
                {
                    Bitmap image;
                    using (var loaded = new Bitmap(png))
                        image = new Bitmap(loaded);
                    var pb = new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(Gap, top), Tag = _pages.Count + 1 };
                    pb.MouseClick += Page_MouseClick;
                    _pages.Add(pb);
                    _panel.Controls.Add(pb);
                    top += image.Height + Gap;
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
            _currentPage = Math.Min(Math.Max(keep, 1), _pages.Count);
            CurrentPage = _currentPage;
        }

        private void Page_MouseClick(object sender, MouseEventArgs e)
        {
            var pb = (PictureBox)sender;
            int page = (int)pb.Tag;
            var crop = _cropBoxes[page - 1];
            _currentPage = page;
            _panel.Focus();
            PageClick?.Invoke(this, new PageClickEventArgs
            {
                Page = page,
                X = crop.Left + e.X / Scale,
                Y = crop.Top - e.Y / Scale,
                ScreenLocation = pb.PointToScreen(e.Location)
            });
        }

        /// <summary>The current page is the first one whose lower edge is still in view.</summary>
        private void UpdateCurrentPage()
        {
            var first = _pages.FirstOrDefault(pb => pb.Bottom > Gap);
            if (first != null)
                _currentPage = (int)first.Tag;
        }
    }
}
