/*
 * Stamps every page of a PDF with rotated red text inside a named optional-content layer, or lists
 * the layers a PDF holds, and writes the result to a second file. The constructor opens the input
 * with one PdfReader, and both methods stamp from that reader. Close releases it, so call Close
 * after whichever method is used. Each method recreates the output file from scratch.
 */
using System;
using System.Collections.Generic;
using System.IO;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace WindowsFormsTestPDFXstuff
{
  public class LayerHandler
  {
    private string _inputFilename;
    private string _outputFilename;
    private PdfReader _pdfReader;

    public LayerHandler(string inputFilename, string outputFilename)
    {
      _inputFilename = inputFilename;
      _outputFilename = outputFilename;
      _pdfReader = new PdfReader(_inputFilename);
    }

    public void Close()
    {
      _pdfReader.Close();
    }

    public void AddAppWriterLayer()
    {
      using (FileStream stream = new FileStream(_outputFilename, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        using (PdfStamper pdfStamper = new PdfStamper(_pdfReader, stream))
        {
          int numberOfPdfPages = _pdfReader.NumberOfPages;

          PdfLayer layer = new PdfLayer("AppWriterStampLayer", pdfStamper.Writer);

          // iText numbers pages from 1, so the loop runs from 1 through NumberOfPages inclusive.
          for (int i = 1; i <= numberOfPdfPages; i++)
          {
            iTextSharp.text.Rectangle pageRectangle = _pdfReader.GetPageSize(i);

            // Over content is drawn above the page's existing content, so the page's own graphics
            // do not hide the text.
            PdfContentByte contentByte = pdfStamper.GetOverContent(i);

            contentByte.BeginLayer(layer);

            contentByte.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false), 50);
            PdfGState gState = new PdfGState();
            gState.FillOpacity = 1.0f;
            contentByte.SetGState(gState);
            contentByte.SetColorFill(BaseColor.Red);

            contentByte.BeginText();
            // The text is centered on the page midpoint and turned 45 degrees; on a 612 by 792
            // page that point is (306, 396).
            contentByte.ShowTextAligned(Element.ALIGN_CENTER, "HEJ MED DIG JENS", pageRectangle.Width / 2, pageRectangle.Height / 2, 45);
            contentByte.EndText();

            contentByte.EndLayer();
          }
        }
      }
    }

    public void RemoveAppWriterLayer()
    {
      // The stream is closed even when the stamper or the layer listing fails.
      using (FileStream stream = new FileStream(_outputFilename, FileMode.Create))
      {
        PdfStamper pdfStamper = new PdfStamper(_pdfReader, stream);

        IDictionary<string, PdfLayer> layers = pdfStamper.GetPdfLayers();
        foreach (KeyValuePair<string, PdfLayer> kv in layers)
        {
          Console.WriteLine(kv.Key);
        }

        // Closing the stamper writes the document into the stream before the using block disposes
        // the stream.
        pdfStamper.Close();
      }
    }
  }
}
