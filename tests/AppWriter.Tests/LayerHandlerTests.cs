using System;
using System.IO;
using iTextSharp.text;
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
			var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			var plain = Path.Combine(dir, "plain.pdf");
			var layered = Path.Combine(dir, "layered.pdf");
			var copy = Path.Combine(dir, "copy.pdf");
			using (var doc = new Document())
			{
				PdfWriter.GetInstance(doc, new FileStream(plain, FileMode.Create));
				doc.Open();
				doc.Add(new Paragraph("one"));
				doc.NewPage();
				doc.Add(new Paragraph("two"));
			}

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
