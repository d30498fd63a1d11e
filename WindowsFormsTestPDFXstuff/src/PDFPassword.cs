/*
 * Keeps one process-wide password and permission value, read and written under a single lock, and
 * applies them to files on disk. An empty password means no protection: HasPassword is false,
 * PasswordBytes is null and AddToPdf leaves the file untouched. PdfHelper reads Password and
 * PasswordBytes to open protected input, and the helper class calls AddToPdf after writing output
 * so that output is encrypted with the same password.
 */
using System;
using System.IO;
using System.Text;

namespace WindowsFormsTestPDFXstuff
{
    public static class PDFPassword
    {
        static PDFPassword()
        {
            _password = "";
            _permissions = 0;
        }

        private static string _password;
        /// <summary>
        /// Passed to the encryptor as its permission flags. It is kept apart from the password, so
        /// Reset leaves it as it was.
        /// </summary>
        private static long _permissions;
        private static readonly object locker = new object();

        public static string Password
        {
            get
            {
                lock (locker)
                {
                    return _password;
                }
            }
            set
            {
                lock (locker)
                {
                    _password = value;
                }
            }
        }

        public static long Permissions
        {
            get
            {
                lock (locker)
                {
                    return _permissions;
                }
            }
            set
            {
                lock (locker)
                {
                    _permissions = value;
                }
            }
        }

        /// <summary>
        /// Rewrites the file in place, which is why it is read fully into memory before
        /// FileMode.Create truncates it; if reading or encrypting fails, that content is written
        /// back before the error is passed on. If no password is set, the file is left unchanged.
        /// </summary>
        public static void AddToPdf(string destinationFile)
        {
            if (PDFPassword.HasPassword())
            {
                byte[] pdfData = File.ReadAllBytes(destinationFile);
                try
                {
                    using (FileStream fileStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write))
                    using (var reader = PdfHelper.GetReader(pdfData))
                    {
                        // If the in-memory data is already protected, GetReader opens it with this
                        // same stored password before it is encrypted again.
                        PdfHelper.AddPassword(reader, fileStream, PDFPassword.Password, PDFPassword.Permissions);
                    }
                }
                catch (Exception)
                {
                    File.WriteAllBytes(destinationFile, pdfData);
                    throw;
                }
            }
        }
        public static bool HasPassword()
        {
            return !string.IsNullOrEmpty(PDFPassword.Password);
        }

        public static byte[] PasswordBytes
        {
            get
            {
                // Password takes the same lock again. The lock is re-entrant on one thread, so
                // this nested read does not block.
                lock (locker)
                {
                    string password = PDFPassword.Password;
                    if (!string.IsNullOrEmpty(password))
                        return Encoding.UTF8.GetBytes(password);

                    // Null, not an empty array, when no password is set. Both GetReader overloads
                    // use these bytes only after they find the file protected.
                    return null;
                }
            }
        }

        public static void Reset()
        {
            Password = "";
        }
    }
}
