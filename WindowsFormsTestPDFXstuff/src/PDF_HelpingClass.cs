/*
 * Performs file-level page operations with iTextSharp. It splits chosen pages into one-page files
 * under a fixed application-data folder, merges several files onto A4 pages, and swaps one page
 * for another file's first page, with small delete and copy helpers alongside. Input is opened
 * through PdfHelper.GetReader, so protected files open with the stored password. Merged and
 * replaced output passes through PDFPassword.AddToPdf, which encrypts it when a password is set.
 * Most methods catch errors and only print them to the console, so callers see a failure as
 * missing output rather than as an exception.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;

namespace WindowsFormsTestPDFXstuff
{
    class PDF_HelpingClass
    {
        public void CreateOnePagePDFs(List<int> pagesList, string pdfSource, string directoryName)
        {
            // Contains matches ".pdf" anywhere in the path, not only as the extension. A missing
            // source does nothing.
            if (File.Exists(pdfSource) && pdfSource.Contains(".pdf"))
            {
                // Output goes to a fixed subfolder path under CommonApplicationData plus
                // directoryName, created when absent. Existing page files there are overwritten.
                string appDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); ;
                string wizzyFolder = Path.Combine(appDataPath, "Solleria");
                string appWriterFolder = Path.Combine(wizzyFolder, "AppWriter");
                string DocFolder = Path.Combine(appWriterFolder, directoryName);
                string pdfFilesFolder = DocFolder;
                if (!Directory.Exists(pdfFilesFolder))
                {
                    Directory.CreateDirectory(pdfFilesFolder);
                }

                foreach (int iPage in pagesList)
                {
                    // Rebuilt from the folder on each pass, so the previous page's file name is
                    // not carried into the next path.
                    pdfFilesFolder = Path.Combine(appWriterFolder, directoryName);
                    // The output goes inside the folder, e.g. "<directoryName>\filePage_3.pdf".
                    pdfFilesFolder = Path.Combine(pdfFilesFolder, "filePage_" + iPage + ".pdf");

                    // Page numbers are 1-based. The one-page files are left unencrypted, and a
                    // failing page is only printed, so the loop goes on with the rest.
                    ExtractPage(pdfSource, pdfFilesFolder, iPage, false);
                }
            }
        }

        /// <summary>
        /// Deletes only files at the top level and leaves subfolders in place. The first file that
        /// cannot be deleted stops the loop, and the error is printed.
        /// </summary>
        public void ClearDirectory(string directoryPath)
        {
            try
            {
                // Проверяем существует ли директория
                if (Directory.Exists(directoryPath))
                {
                    // Если существует - получаем все файлы из нее
                    string[] files = Directory.GetFiles(directoryPath);

                    foreach (string file in files)
                    {
                        // Удаляем файл
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Печатаем ошибку
                Console.WriteLine("Clear directory error" + ex.Message);
            }
        }

        /// <summary>
        /// The new document takes the source page's size with rotation applied. A missing source
        /// produces no file and no message.
        /// </summary>
        public void ExtractPage(string sourcePdfPath, string outputPdfPath, int pageNumber, bool addPassword = true)
        {
            PdfReader pdfReader = null;
            iTextSharp.text.Document sourceDocument = null;
            PdfCopy pdfCopyProvider = null;
            PdfImportedPage importedPage = null;
            FileStream outputStream = null;

            try
            {
                if (File.Exists(sourcePdfPath))
                {
                    // Intialize a new PdfReader instance with the contents of the source Pdf file:
                    pdfReader = PdfHelper.GetReader(sourcePdfPath);

                    sourceDocument = new iTextSharp.text.Document(pdfReader.GetPageSizeWithRotation(pageNumber));

                    // Initialize an instance of the PdfCopyClass with the source 
                    // document and an output file stream:
                    pdfCopyProvider = new PdfCopy(
                            sourceDocument,
                            outputStream = new System.IO.FileStream(outputPdfPath, FileMode.Create));

                    sourceDocument.Open();

                    // Extract the desired page number:
                    importedPage = pdfCopyProvider.GetImportedPage(
                                                pdfReader,
                                                pageNumber);
                    pdfCopyProvider.AddPage(importedPage);

                    // Closing the document finishes the copy; the output stream is closed as well
                    // (the library leaves it open). This must happen before AddToPdf reopens the file.
                    sourceDocument.Close();
                    outputStream.Close();
                    pdfReader.Close();
                    // With the default of true, the extracted page is encrypted whenever a
                    // password is set.
                    if (addPassword)
                        PDFPassword.AddToPdf(outputPdfPath);
                }
            }
            catch (Exception ex)
            {
                // A partly written output file stays on disk. Closing the reader and the stream
                // releases their file handles.
                Console.WriteLine("CreatePage failed: " + pageNumber + Environment.NewLine + ex.Message);
                if (pdfReader != null)
                    pdfReader.Close();
                if (outputStream != null)
                    outputStream.Close();
            }
        }

        public void MergePDFFiles(string destinationFile, string[] sourceFiles)
        {
            FileStream outputStream = null;
            List<PdfReader> readerList = new List<PdfReader>();
            try
            {
                // Any existing destination is deleted first. If that fails, the error is only
                // printed, and FileMode.Create still truncates the file below.
                DeleteIfExists(destinationFile);
                string[] _sourceFiles = new string[sourceFiles.Length];
                _sourceFiles = sourceFiles;
                int f = 0;

                // Every output page is A4, whatever the size of the source pages.
                var document = new Document(PageSize.A4);

                // open the writer
                var writer = PdfWriter.GetInstance(document, outputStream = new FileStream(destinationFile, FileMode.Create));
                document.Open();
                var cb = writer.DirectContent;
                PdfImportedPage page;
                int rotation;

                while (f < _sourceFiles.Length)
                {
                    PdfReader reader = PdfHelper.GetReader(_sourceFiles[f]);
                    int numberOfPages = reader.NumberOfPages;
                    int iPage = 0;

                    while (iPage < numberOfPages)
                    {
                        // Incremented before use, so pages run from 1 to numberOfPages, as the
                        // library's 1-based numbering needs.
                        iPage++;

                        document.SetPageSize(PageSize.A4);
                        document.NewPage();
                        page = writer.GetImportedPage(reader, iPage);
                        rotation = reader.GetPageRotation(iPage);

                        // Quarter-turned pages get the matrix (0, -1, 1, 0, 0, h), which maps (x,
                        // y) to (y, h - x), where h is the rotated page height. For a 612 by 792
                        // page rotated 90, h is 612, so (612, 0) lands at (0, 0). Other pages are
                        // drawn unscaled at the origin.
                        if (rotation == 90 || rotation == 270)
                        {
                            cb.AddTemplate(page, 0, -1f, 1f, 0, 0, reader.GetPageSizeWithRotation(iPage).Height);
                        }
                        else
                        {
                            cb.AddTemplate(page, 1f, 0, 0, 1f, 0, 0);
                        }
                    }
                    f++;

                    // Readers stay open until the document is closed, because the writer may still
                    // draw content from imported pages until then.
                    readerList.Add(reader);
                }
                document.Close();
                writer.Close();
                // The library leaves the stream open, and AddToPdf below rewrites the file.
                outputStream.Close();
                foreach (PdfReader rd in readerList)
                {
                    rd.Close();
                }
                // Runs after the stream and every reader are closed, so the file can be read and
                // rewritten.
                PDFPassword.AddToPdf(destinationFile);
            }
            catch (Exception e)
            {
                Console.WriteLine("Merge PDF FAIL: " + e.Message);
                // Releases the destination and the sources read so far.
                if (outputStream != null)
                    outputStream.Close();
                foreach (PdfReader rd in readerList)
                    rd.Close();
            }
        }

        public void ReplacePage(string sourcePdfPath, string inputReplacePath, int pageToReplace, string outPutfile)
        {
            try
            {
                using (PdfReader reader = PdfHelper.GetReader(sourcePdfPath))
                {
                    using (PdfReader pageReader = PdfHelper.GetReader(inputReplacePath))
                    {
                        // Page 1 only sizes the document. PdfCopy keeps each imported page's own
                        // size.
                        using (iTextSharp.text.Document doc = new iTextSharp.text.Document(reader.GetPageSizeWithRotation(1)))
                        {
                            using (FileStream stream = new FileStream(outPutfile, FileMode.Create))
                            {
                                using (PdfCopy pdfCopy = new PdfCopy(doc, stream))
                                {
                                    doc.Open();
                                    // Output keeps the source page count. With 5 pages and
                                    // pageToReplace 3, the result is pages 1 and 2, the other
                                    // file's first page, then pages 4 and 5. A number outside 1 to
                                    // the page count gives an unchanged copy.
                                    for (int i = 1; i <= reader.NumberOfPages; i++)
                                    {
                                        if (pageToReplace == i)
                                        {
                                            pdfCopy.AddPage(pdfCopy.GetImportedPage(pageReader, 1));
                                        }
                                        else
                                        {
                                            pdfCopy.AddPage(pdfCopy.GetImportedPage(reader, i));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs after every using block has ended, when the output stream and both readers
                // are closed.
                PDFPassword.AddToPdf(outPutfile);
            }
            catch (Exception e)
            {
                Console.WriteLine("ReplacePage PDF error: " + e.Message);
            }
        }

        public bool DeleteIfExists(string deleteFile)
        {
            // True only when the file existed and was deleted. A failed delete is printed and
            // returns false.
            bool result = false;
            try
            {
                if (File.Exists(deleteFile))
                {
                    File.Delete(deleteFile);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error with delete file: " + ex.Message);
                ;
            }
            return result;
        }

        public bool CopyIfSourceExists(string source, string newCopy)
        {
            bool result = false;
            if (File.Exists(source))
            {
                // Copy without overwrite throws if newCopy already exists, and nothing here
                // catches that. False means only that the source was missing.
                File.Copy(source, newCopy);
                result = true;
            }
            return result;
        }
    }
}
