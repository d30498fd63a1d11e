/*
 * Runs LayerHandler twice over a two-page PDF: first adding the AppWriter layer into one copy,
 * then removing it from that copy into another. Between the runs it checks each page's content
 * with iTextSharp.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using WindowsFormsTestPDFXstuff;
using Xunit;

namespace AppWriter.Tests
{
	public class LayerHandlerTests
	{
		[Fact]
		public void AddThenRemoveAppWriterLayer()
		{
			var dir = Pdfs.Folder();
			var plain = Pdfs.Make(Path.Combine(dir, "plain.pdf"), 2);
			var layered = Path.Combine(dir, "layered.pdf");
			var copy = Path.Combine(dir, "copy.pdf");
			var adder = new LayerHandler(plain, layered);
			adder.AddAppWriterLayer();
			adder.Close();

			var reader = new PdfReader(layered);
			for (int page = 1; page <= 2; page++)
			{
				var content = System.Text.Encoding.ASCII.GetString(reader.GetPageContent(page));
				Assert.Contains("(HEJ MED DIG JENS)", content);
				Assert.Contains("/OC", content);
			}
			reader.Close();

			// Console output is captured because the removal writes the layer's name there; the
			// original writer is restored right after.
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			var remover = new LayerHandler(layered, copy);
			remover.RemoveAppWriterLayer();
			remover.Close();
			Console.SetOut(console);

			Assert.Contains("AppWriterStampLayer", output.ToString());
			Assert.Equal(2, new PdfReader(copy).NumberOfPages);
		}
	}
}
