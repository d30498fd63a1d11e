/*
 * Decides whether a PDF is protected, opens it with the password kept in PDFPassword, checks
 * candidate passwords and encrypts output. Protection is detected by opening a file with no
 * password and checking which exception comes back. When the library reports encryption type R = 6
 * as unknown, the path-based GetReader and IsPasswordCorrect first run DecryptToPDF1Standard. That
 * method replaces the file on disk with a decrypted copy made by an external command-line tool,
 * and the result is then opened.
 */
using iTextSharp.text.exceptions;
using iTextSharp.text.pdf;
using BadPasswordException = iTextSharp.text.pdf.BadPasswordException;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WindowsFormsTestPDFXstuff
{
    public class PdfHelper
    {
        /// <summary>
        /// A protected file is opened twice: once in IsPasswordProtected to detect the protection,
        /// and once here with PasswordBytes.
        /// </summary>
        public static PdfReader GetReader(string path)
        {
            if (PdfHelper.IsPasswordProtected(path))
            {
                try
                {
                    return new PdfReader(path, PDFPassword.PasswordBytes);
                }
                catch (InvalidPdfException ipe)
                {
                    // Only this exact message triggers the fallback. After the file is decrypted
                    // in place, it is reopened with the same password bytes.
                    if (ipe.Message == "Unknown encryption type R = 6")
                    {
                        try
                        {
                            PdfHelper.DecryptToPDF1Standard(path, PDFPassword.Password);
                            return new PdfReader(path, PDFPassword.PasswordBytes);
                        }
                        catch (Exception exd)
                        {
                            throw exd;
                        }
                    }
                    throw ipe;
                }
            }
            return new PdfReader(path);
        }

        /// <summary>
        /// Works like the path overload but on bytes in memory, and has no fallback for the R = 6
        /// case.
        /// </summary>
        public static PdfReader GetReader(byte[] pdfData)
        {
            if (PdfHelper.IsPasswordProtected(pdfData))
            {
                return new PdfReader(pdfData, PDFPassword.PasswordBytes);
            }
            return new PdfReader(pdfData);
        }

        /// <summary>
        /// Add a password to a _pdf
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="outputStream"></param>
        /// <param name="password"></param>
        /// <param name="permissions"></param>
        public static void AddPassword(PdfReader reader, FileStream outputStream, string password, long permissions)
        {
            // The same string serves as both user and owner password. Permissions is cast to int,
            // which keeps only the low 32 bits of a larger value.
            PdfEncryptor.Encrypt(reader, outputStream, true, password, password, (int)permissions);
        }

        /// <summary>
        /// Get the permissions of the _pdf
        /// </summary>
        public static long GetPermissions(string pdfFullname)
        {
            // Goes through GetReader, so a protected file opens with the stored password, and an R
            // = 6 file is decrypted on disk first.
            using (PdfReader reader = GetReader(pdfFullname))
            return reader.Permissions;
        }

        public static bool IsPasswordProtected(string pdfFullname)
        {
            try
            {
                // Opening with no password succeeds only for unprotected files, and a needed
                // password shows up as BadPasswordException. Other read errors propagate to the
                // caller.
                using (var r = new PdfReader(pdfFullname))
                    return false;
            }
            catch (BadPasswordException) { return true; }
            catch (InvalidPdfException ipe)
            {
                if (ipe.Message == "Unknown encryption type R = 6")
                    return true;

                throw ipe;
            }
        }

        public static bool IsPasswordCorrect(string pdfFullname, string password)
        {
            try
            {
                // Tries the UTF-8 bytes first and then the ISO-8859-1 bytes of the same text,
                // since the two differ for characters beyond ASCII.
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
                using (var r = new PdfReader(pdfFullname, passwordBytes))
                    return true;
            }
            catch (BadPasswordException)
            {
                try
                {
                    byte[] passwordBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(password);
                    using (var r = new PdfReader(pdfFullname, passwordBytes))
                        return true;
                }
                catch (BadPasswordException) { return false; }
            }
            catch (InvalidPdfException ipe)
            {
                if (ipe.Message == "Unknown encryption type R = 6")
                {
                    try
                    {
                        // A right password leaves the file decrypted on disk, and the recursive
                        // call then opens it. A wrong one restores the file and returns false.
                        PdfHelper.DecryptToPDF1Standard(pdfFullname, password);
                        return IsPasswordCorrect(pdfFullname, password);
                    }
                    catch (BadPasswordException) { return false; }
                }
                    
                throw ipe;
            }
        }

        public static bool IsPasswordProtected(byte[] pdfData)
        {
            // Unlike the path overload, an R = 6 error is not caught here and reaches the caller.
            try
            {
                using (var r = new PdfReader(pdfData))
                    return false;
            }
            catch (BadPasswordException) { return true; }
        }

        public static bool IsPasswordCorrect(byte[] pdfData, string password)
        {
            try
            {
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
                using (var r = new PdfReader(pdfData, passwordBytes))
                    return true;
            }
            catch (BadPasswordException)
            {
                try
                {
                    byte[] passwordBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(password);
                    using (var r = new PdfReader(pdfData, passwordBytes))
                        return true;
                }
                catch (BadPasswordException) { return false; }
            }
        }

        public static void DecryptToPDF1Standard(string fileName, string password)
        {
            // The original is moved beside itself with a suffix: C:\docs\a.pdf becomes
            // C:\docs\a_pdf_2.0.pdf. The directory comes from removing the file name text from the
            // full path. If that copy already exists, File.Copy throws before anything is deleted.
            // On success, the tool's decrypted output takes the original path and the suffixed
            // copy is kept.
            string inputFile = Path.Combine(Path.GetFullPath(fileName).Replace(Path.GetFileName(fileName), ""), Path.GetFileNameWithoutExtension(fileName) + "_pdf_2.0" + ".pdf");
            File.Copy(fileName, inputFile);
            File.Delete(fileName);

            ProcessStartInfo info = new ProcessStartInfo();
            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.FileName = "cpdf.exe";
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // The password is passed as an owner= argument, and every argument is quoted so that
            // spaces and quotes survive.
            info.Arguments = string.Format("-decrypt {0} {1} -o {2}", QuoteArgument(inputFile), QuoteArgument("owner=" + password), QuoteArgument(fileName));

            try
            {
                using (Process process = Process.Start(info))
                {
                    var outputString = process.StandardOutput.ReadToEnd();
                    var errorString = process.StandardError.ReadToEnd();

                    // Any text on standard error counts as failure; the catch below restores the
                    // original file to its path before the exception leaves this method.
                    if (!string.IsNullOrEmpty(errorString))
                    {
                        if (errorString.StartsWith("Bad owner or user password when reading document"))
                            throw new BadPasswordException("Bad owner or user password when reading document");
                        else
                            throw new Exception(errorString);
                    }

                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
                // The tool could not be started or failed: the original goes back to its path,
                // over any partial output there.
                if (File.Exists(inputFile))
                {
                    File.Copy(inputFile, fileName, true);
                    File.Delete(inputFile);
                }
                throw;
            }
        }

        /// <summary>
        /// Quotes one argument for the usual Windows command-line parsing, where backslashes matter
        /// only before a quote or the closing quote. Such backslashes are doubled, and each
        /// embedded quote gets one more backslash: a"b becomes "a\"b", a\"b becomes "a\\\"b", and
        /// C:\dir\ becomes "C:\dir\\". Null becomes an empty quoted string.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
                value = "";

            StringBuilder builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                    builder.Append('\\', backslashes * 2 + 1);
                else
                    builder.Append('\\', backslashes);

                backslashes = 0;
                builder.Append(c);
            }
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }
    }
}
