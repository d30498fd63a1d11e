/*
 * Records text stamps for one PDF as "stampN" entries in its document info dictionary, with the
 * same dictionary also written out as XMP metadata. Each entry's value is seven fields joined by
 * '¤': id, file path, page, X, Y, width guess and text. SetFileToEdit must be called first, since
 * most methods work on latestEditedFile and the constructor leaves it empty.
 * FindAllStampsInfoInMetadata reads the raw entries, ReadStampPDFInfoFromMetaDataAndInitList
 * parses them into StampFilesMeta, and AddStampInfoNew assigns an id and writes a new entry. Each
 * writer stamps a temp copy beside the file, deletes the original, copies the temp back, deletes
 * the temp, then calls PDFPassword.AddToPdf.
 */
using iTextSharp.text;
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text.pdf;
using System.Windows.Forms;
using System.Linq;
using iTextSharp.text.xml.xmp;

namespace WindowsFormsTestPDFXstuff
{
    public class StampFilesHandling
    {
        /// <summary>
        /// Path used by every instance method that takes no file argument;
        /// RemoveALLStampInfoLinesFromMetaDataInFile and RefillStampData write to the path they are
        /// given instead.
        /// </summary>
        private String latestEditedFile;   //get latest editable file

        /// <summary>
        /// In-memory view keyed by stamp id; ReadStampPDFInfoFromMetaDataAndInitList replaces it
        /// wholesale, and AddStampInfoNew adds to it without rereading the file.
        /// </summary>
        public Dictionary<int, StampObject> StampFilesMeta = new Dictionary<int, StampObject>();
        PDF_HelpingClass helper = new PDF_HelpingClass();

        public StampFilesHandling()
        {
            latestEditedFile = "";
        }

        /// <summary>
        /// Any exception is written to the console and swallowed. If reading the metadata fails,
        /// the previous list is kept; if parsing fails partway, the new list holds only the records
        /// before the bad one.
        /// </summary>
        public void ReadStampPDFInfoFromMetaDataAndInitList()
        {
            try
            {                      
                //Get PDF stamps INFOS From MetaData
                Dictionary<int, String> stampInfolines = FindAllStampsInfoInMetadata();

                StampFilesMeta =  new Dictionary<int, StampObject>();
                string[] lineParts;
                StampObject so;

                //find all metas containig the Stamps for the file
                foreach (KeyValuePair<int, String> kvp in stampInfolines)
                {
                    string lineInfo = kvp.Value;     
                    // For example, "3¤C:\a.pdf¤2¤100¤200¤80¤Hi" gives seven parts. A "removed"
                    // value gives one part and text containing '¤' gives more than seven, so both
                    // are skipped.
                    lineParts = lineInfo.Split('¤');

                    //if lineater med 7, så addas lineInfon till modellen
                    so = new StampObject();
                    if (lineParts.Length == 7)
                    {                        
                        // The id comes from the record's first field, not from the metadata key;
                        // the writers in this class put the key's number there.
                        so.ID = Convert.ToInt32(lineParts[0]);
                        so.FileNameWithPath = lineParts[1];                        
                        so.Page = Convert.ToInt32(lineParts[2]);                        
                        so.X = Convert.ToInt32(lineParts[3]);
                        so.Y = Convert.ToInt32(lineParts[4]);
                        so.stampWidthGuess = Convert.ToInt32(lineParts[5]);
                        so.Text = lineParts[6];
                        
                        // When two records carry the same id, the first one enumerated is kept.
                        if (!StampFilesMeta.ContainsKey(so.ID))
                        {
                            StampFilesMeta.Add(so.ID, so);
                        }
                    }
                }    
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in ReadStampPDFInfoFromMETA(): " + e.Message);
            }
        }
        /// <summary>
        /// The id is the lowest number not used as a metadata key. Entries marked "removed" keep
        /// their keys, so their ids are not reused. For example, keys 1, 2 and 4 give i = 3.
        /// </summary>
        public void AddStampInfoNew(StampObject stampObject)
        {
            //stampObject tillmetadate (stamp345, pdfFilePAth, sidnr, X, Y, idnr)
            Dictionary<int, String> stampInfolines = FindAllStampsInfoInMetadata();
            
            int i = 1;
            while (stampInfolines.ContainsKey(i))
            {
                i++;
            }
            string stampFirstInfo = i + "¤" + stampObject.FileNameWithPath + "¤" + stampObject.Page + "¤";
            stampFirstInfo += stampObject.X.ToString() + "¤" + stampObject.Y.ToString() + "¤" + stampObject.stampWidthGuess.ToString();
            stampFirstInfo += "¤" + stampObject.Text;
           
            // If the in-memory list already holds i, the lowest id free in the list is used for
            // the list, the metadata key and the record.
            if (!StampFilesMeta.ContainsKey(i))
            {
                StampFilesMeta.Add(i, stampObject);
            }
            else
            {
                i = 1;
                while (StampFilesMeta.ContainsKey(i))
                {
                    i++;
                }
                StampFilesMeta.Add(i, stampObject);
                // Swaps only the leading id and keeps everything from the first '¤', so
                // "3¤a.pdf¤…" becomes "5¤a.pdf¤…" when 5 is the lowest id free in the list.
                stampFirstInfo = i + stampFirstInfo.Substring(stampFirstInfo.IndexOf('¤'));
            }
            // The same object is stored in the list, so setting ID here also updates the list
            // entry.
            stampObject.ID = i;

            //add meta to PDF
            string stampID = "stamp" + i.ToString();
            try
            {
                AddStampInfoToFileMetadata(stampID, stampFirstInfo);
            }
            catch (Exception)
            {
                // The file has no record of it, so neither does the list.
                StampFilesMeta.Remove(i);
                throw;
            }
        }

        /// <summary>
        /// The temp name is made by replacing ".pdf" with "TempX.pdf", which is case-sensitive. A
        /// path without a lowercase ".pdf" therefore gives a temp path equal to the source.
        /// </summary>
        private void AddStampInfoToFileMetadata(String stampID, String stampInfo)
        {
            try
            {
                String file = latestEditedFile;
                String file2 = file;
                String file3 = file.Replace(".pdf", "TempX.pdf");

                using (var reader = PdfHelper.GetReader(file2))
                {
                    using (
                            var fileStreamX = new FileStream(file3, FileMode.Create)
                        )
                    {
                        using (var stamper = new PdfStamper(reader, fileStreamX))
                        {
                            var dicX = reader.Info;
                            // If the key is already taken, the record goes under the lowest free
                            // "stampN" key instead, while its text keeps the id it was given.
                            if  (!dicX.ContainsKey(stampID))
                            {
                                dicX.Add(stampID, stampInfo);
                            }
                            else
                            {
                                int i = 1;
                                string stampIDX = "stamp" + i.ToString();
                                while (dicX.ContainsKey(stampIDX))
                                {
                                    i++;
                                    stampIDX = "stamp" + i.ToString();
                                }
                                dicX.Add(stampIDX, stampInfo);
                            }

                            // The same edited dictionary feeds both MoreInfo and the XMP packet,
                            // so the two metadata copies match.
                            stamper.MoreInfo = dicX;
                            using (var ms = new MemoryStream())
                            {
                                var xmp = new XmpWriter(ms, dicX);                                                                                                                                
                                xmp.Close();
                                stamper.XmpMetadata = ms.ToArray();                               
                            }
                        }
                    }
                }
                // The reader, stream and stamper have all been disposed by now, so the temp file
                // is complete and the source is no longer open before it is deleted and replaced.
                helper.DeleteIfExists(file2);
                File.Copy(file3, file2);
                helper.DeleteIfExists(file3);

                PDFPassword.AddToPdf(file2);
               
            }
            catch (Exception e)
            {

                // Failures are written to the console and passed on to the caller.
                Console.WriteLine("Error adding stamp to metadata" + e.Message);
                throw;

            }            
        }

        /// <summary>
        /// Any key containing "stamp" anywhere is parsed by deleting that text and converting the
        /// rest. For example, "stamp12" gives 12. A non-numeric remainder throws FormatException.
        /// Two keys that give the same number, such as "stamp1" and "stamp01", throw
        /// ArgumentException. Values marked "removed" are returned too.
        /// </summary>
        public Dictionary<int, String> FindAllStampsInfoInMetadata()
        {
            String file = latestEditedFile; 
            String file2 = file;         

            Dictionary<int, String> xmpX = new Dictionary<int, string>();
            List<int> stampIDs = new List<int>();
            
            using (var reader2 = PdfHelper.GetReader(file2))
            {
                var dic = reader2.Info;

                foreach (KeyValuePair<string, string> kvp in dic)
                {
                    if (kvp.Key.Contains("stamp"))
                    {
                        string stampID = kvp.Key.Replace("stamp", "");
                        int IDXasInt = Convert.ToInt32(stampID);
                        stampIDs.Add(IDXasInt);
                        xmpX.Add(IDXasInt, kvp.Value);
                    }
                }
            }

            return xmpX;
        }

        /// <summary>
        /// Filters StampFilesMeta by page number, so the result reflects the last parse or add
        /// rather than the file. The metadata read still throws if the file cannot be opened.
        /// </summary>
        public Dictionary<int, StampObject> GetPageStampsNew(int pageNBr)
        {
            Dictionary<int, StampObject> pageStamps = new Dictionary<int, StampObject>();

            Dictionary<int, String> stampInfolines = FindAllStampsInfoInMetadata();

           
            foreach (KeyValuePair<int, StampObject> kvp in StampFilesMeta)
            {
                int idnr = kvp.Key;
                StampObject so = kvp.Value;
                if (so.Page == pageNBr)
                {
                    pageStamps.Add(idnr, so);
                }
            }
            return pageStamps;
        }

        /// <summary>
        /// Overwrites the entry with "removed" instead of deleting the key, which keeps its id
        /// taken for AddStampInfoNew. StampFilesMeta is not changed. With no matching key, the file
        /// is still rewritten unchanged.
        /// </summary>
        public void RemoveStampInfoLineFromMetaData(int lineID)
        {
            String file = latestEditedFile;
            String file2 = file;
            String file3 = file.Replace(".pdf", "TempX.pdf");
            var stampIDX = "stamp" + lineID.ToString();
            
            using (var reader = PdfHelper.GetReader(file2))
            {
                using (
                        var fileStreamX = new FileStream(file3, FileMode.Create)
                    )
                {
                    using (var stamper = new PdfStamper(reader, fileStreamX))
                    {
                        var dicX = reader.Info;
                        if (dicX.ContainsKey(stampIDX))
                        {
                            dicX[stampIDX] = "removed";
                        }
                        
                        stamper.MoreInfo = dicX;
                        using (var ms = new MemoryStream())
                        {
                            var xmp = new XmpWriter(ms, dicX);
                            xmp.Close();
                            stamper.XmpMetadata = ms.ToArray();
                        }
                    }
                }
            }
            helper.DeleteIfExists(file2);
            File.Copy(file3, file2);
            helper.DeleteIfExists(file3);
            PDFPassword.AddToPdf(file2);
        }

        /// <summary>
        /// Only keys beginning with "stamp" are marked, unlike the "Contains" test used when
        /// reading. Keys are collected first so the dictionary is not changed while it is being
        /// enumerated.
        /// </summary>
        public void RemoveALLStampInfoLinesFromMetaDataInFile(String inputFile)
        {
            //inputfile som pdffil med path
            String file = inputFile;            
            String file3 = inputFile.Replace(".pdf", "TempX.pdf");
            List<string> stampIDXF = new List<string>();

            using (var reader = PdfHelper.GetReader(file))
            {
                using (
                        var fileStreamX = new FileStream(file3, FileMode.Create)
                    )
                {
                    using (var stamper = new PdfStamper(reader, fileStreamX))
                    {
                        var dicX = reader.Info;
                        foreach (KeyValuePair<string, string> kvp in dicX)
                        {
                            if (kvp.Key.StartsWith("stamp"))
                            {
                                stampIDXF.Add(kvp.Key);
                            }
                        }
                        foreach (string sid in stampIDXF)
                        {
                            dicX[sid] = "removed";
                        }

                        stamper.MoreInfo = dicX;
                        using (var ms = new MemoryStream())
                        {
                            var xmp = new XmpWriter(ms, dicX);
                            xmp.Close();
                            stamper.XmpMetadata = ms.ToArray();
                        }
                    }
                }
            }

            helper.DeleteIfExists(file);
            File.Copy(file3, file);
            helper.DeleteIfExists(file3);

            PDFPassword.AddToPdf(file);
        }

        /// <summary>
        /// Opens the file for exclusive read/write. Any IOException, including
        /// FileNotFoundException for a missing file, counts as locked. Other exceptions, such as
        /// access denied, propagate to the caller.
        /// </summary>
        public static bool IsFileLocked(string fileName)
        {
            FileStream stream = null;

            try
            {
                stream = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        public string GetLatestFileToEdit()
        {
            return latestEditedFile;
        }

        public void SetFileToEdit(string editFile)
        {
            latestEditedFile = editFile;
        }

        /// <summary>
        /// Writes each entry from tempSaveAllStamps into the given file, skipping values that start
        /// with "removed". Add throws ArgumentException if the file already has that "stampN" key.
        /// The reload that follows reads latestEditedFile, so it reflects this write only when both
        /// paths are the same.
        /// </summary>
        public void RefillStampData(string editedFileToOutput, Dictionary<int, string> tempSaveAllStamps)
        {
            //inputfile som pdffil med path
            String file = editedFileToOutput;
            String file2 = file;
            String file3 = file.Replace(".pdf", "TempXX.pdf");
            string stampIDXF = "";
            string stampInfo = "";

            using (var reader = PdfHelper.GetReader(file2))
            {
                using (
                        var fileStreamX = new FileStream(file3, FileMode.Create)
                    )
                {
                    using (var stamper = new PdfStamper(reader, fileStreamX))
                    {
                        var dicX = reader.Info;
                        foreach (KeyValuePair<int, string> kvp in tempSaveAllStamps)
                        {
                            stampIDXF = "stamp" + kvp.Key.ToString();
                            stampInfo = kvp.Value;
                            if (!kvp.Value.StartsWith("removed"))
                            {
                                //get stampnr from stampID as number...=kvp.Key
                                if (!stampInfo.StartsWith(kvp.Key.ToString() + "¤"))
                                {
                                    // Rewrites the leading id to match the key; for example, key 4
                                    // with "2¤f.pdf¤…" becomes "4¤f.pdf¤…". A value with no '¤'
                                    // makes IndexOf return -1, and Substring then throws
                                    // ArgumentOutOfRangeException.
                                    int indexFirst = stampInfo.IndexOf('¤');
                                    stampInfo = stampInfo.Substring(indexFirst);
                                    stampInfo = kvp.Key.ToString() + stampInfo;
                                }
                                dicX.Add(stampIDXF, stampInfo);
                            }
                        }

                        stamper.MoreInfo = dicX;
                        using (var ms = new MemoryStream())
                        {
                            var xmp = new XmpWriter(ms, dicX);
                            xmp.Close();
                            stamper.XmpMetadata = ms.ToArray();
                        }
                    }
                }
            }

            helper.DeleteIfExists(file2);
            File.Copy(file3, file2);
            helper.DeleteIfExists(file3);

            //refresh the new file meta to stampcollection
            ReadStampPDFInfoFromMetaDataAndInitList();

            PDFPassword.AddToPdf(file2);
        }
        
    }

    /// <summary>
    /// Holds one stamp record; its fields mirror the seven '¤'-separated parts in the metadata.
    /// </summary>
    public class StampObject
    {
        public static int New;
        public int ID;
        public string FileNameWithPath;
        public string Text;
        public int Page;
        public int X;
        public int Y;
        public int stampWidthGuess;

        /// <summary>
        /// Parameters follow the same order as the stored record: id, path, page, X, Y, width,
        /// text.
        /// </summary>
        public void StampObjectSetObjectValues(int ID, string fileName, int pageNBR, int X, int Y, int width, string inputText)
        {
            this.ID = ID;
            this.FileNameWithPath = fileName;
            this.Text = inputText;
            this.Page = pageNBR;
            this.X = X;
            this.Y = Y;
            this.stampWidthGuess = width;
        }
    }
}
