/*
 * Exercises the AppWriter service end to end against the server reached through ServicesFixture,
 * one xUnit class fixture shared by every test here, so its configuration, account and OCR credits
 * carry over from test to test. Each test builds a service, either fresh on the fixture's
 * configuration or already signed in, and then calls the login, profile, dictionary, error-type,
 * OCR or speech methods. It checks their results, the events they raise and the code the API
 * client stored for the last refused request. Two helpers build a PDF holding only a picture of
 * text with iTextSharp and read PDF text back through the pdftotext program.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using AppWriter.Configuration;
using Xunit;

namespace AppWriter.Tests
{
    public class AppWriterServiceTests : IClassFixture<ServicesFixture>
    {
        /// <summary>
        /// The same fixture object is handed to every test of this class, so a session id or
        /// profile name one test writes into its configuration is what the next test starts from.
        /// </summary>
        private readonly ServicesFixture _services;

        public AppWriterServiceTests(ServicesFixture services)
        {
            _services = services;
        }

        [Fact]
        public void Login_RaisesLoggedIn_WithoutLicence_AndARememberedSessionStaysValid()
        {
            // The end of this test builds a second service on a new AppWriterConfiguration. The
            // session id it validates must therefore have been stored by Login when remember is
            // true, not only held by this object.
            var service = new AppWriterService(_services.Configuration);
            var loggedIn = 0;
            service.LoggedIn += (s, e) => loggedIn++;

            Assert.True(service.Login(ServicesFixture.UserName, ServicesFixture.Password, true));
            // Close runs before the checks; with the session remembered it must not end the
            // session, which the restarted service below proves.
            service.Close();

            Assert.Equal(1, loggedIn);
            Assert.Equal(ServicesFixture.Email, service.User.Email);
            // A user without a licence still gets an OCR request record, while AWLicenseInfo stays
            // null.
            Assert.NotNull(service.User.OCRRequests);
            Assert.Null(service.User.AWLicenseInfo);
            var restarted = new AppWriterService(new AppWriterConfiguration());
            Assert.True(restarted.ValidateSession(restarted.Configuration.SessionId));
        }

        [Fact]
        public void Login_WrongPassword_Fails_AndASessionNotRememberedEndsWithTheProgram()
        {
            var service = new AppWriterService(_services.Configuration);
            var loggedIn = 0;
            service.LoggedIn += (s, e) => loggedIn++;
            var log = new System.Collections.Generic.List<string>();
            // The logger raises a static event, so a handler collects its messages to check the
            // line the failed login writes. It is removed right after so later log entries don't
            // land in this list.
            EventHandler<Helpers.LogEventArgs> logged = (s, e) => log.Add(e.Message);
            Helpers.Logger.OnLogEntryAdded += logged;

            Assert.False(service.Login(ServicesFixture.UserName, "wrong", true));
            Helpers.Logger.OnLogEntryAdded -= logged;
            // GetError returns the code of the last refused request, here the one user/login
            // answered with.
            Assert.Equal("USER_LOGIN_INVALID", service.ApiRequests.GetError());
            Assert.Equal(0, loggedIn);
            Assert.EndsWith("Error user/login: USER_LOGIN_INVALID", log.Last());

            // Logging in without remember and then closing must clear the stored session id in the
            // shared configuration to an empty string.
            Assert.True(service.Login(ServicesFixture.UserName, ServicesFixture.Password, false));
            service.Close();
            Assert.Equal("", _services.Configuration.SessionId);
        }

        [Fact]
        public void Logout_RaisesLoggedOut_AndEndsTheSession()
        {
            var service = _services.SignedInService();
            // The session id is read before Logout so the server can be asked about it afterwards.
            var session = service.ApiRequests.SessionId;
            var loggedOut = false;
            service.LoggedOut += (s, e) => loggedOut = true;

            service.Logout();

            Assert.True(loggedOut);
            Assert.Equal("", _services.Configuration.SessionId);
            // The old id no longer validates, so Logout ended the session on the server and not
            // only in the local configuration.
            Assert.False(service.ValidateSession(session));

            // A refused user/info after logout leaves no earlier user's data or licence.
            service.GetUserInfo();
            Assert.Null(service.User.Email);
            Assert.Null(service.User.AWLicenseInfo);
        }

        [Fact]
        public void ReadDocument_WithoutASelectionToRead_OnlyRaisesPlaybackStopped()
        {
            var service = _services.SignedInService();
            // A BlockingCollection is used because the playback events may come from another
            // thread; TryTake waits up to 5000 ms for the first one.
            var events = new System.Collections.Concurrent.BlockingCollection<string>();
            service.PlaybackLoading += (s, e) => events.Add("loading");
            service.PlaybackStarted += (s, e) => events.Add("started");
            service.PlaybackStopped += (s, e) => events.Add("stopped");
            service.Initialize();

            service.ReadDocument();

            Assert.True(events.TryTake(out var first, 5000));
            Assert.Equal("stopped", first);
            // After Close nothing else may have arrived: with no selection to read, neither
            // loading nor started is raised.
            service.Close();
            Assert.Empty(events);
        }

        [Fact]
        public void ForgotPassword_AnswersTheThreeErrorCodes_AndSucceedsForAKnownAddress()
        {
            var service = new AppWriterService(_services.Configuration);
            // Each pair is an input and the code it must produce: an empty string, text with no
            // address form, and a well-formed address no user has.
            foreach (var (email, code) in new[] { ("", "USER_EMAIL_NOT_SET"), ("no address", "USER_EMAIL_INVALID"), ("nobody@example.com", "USER_EMAIL_UNKNOWN") })
            {
                Assert.False(service.ForgotUsernameOrPassword(email, "da-DK"));
                Assert.Equal(code, service.ApiRequests.GetError());
            }
            Assert.True(service.ForgotUsernameOrPassword(ServicesFixture.Email, "da-DK"));
        }

        [Fact]
        public void Profile_SetProfileAndEachSetting_AreReadBack()
        {
            var service = _services.SignedInService();
            var requests = 0;
            // Counts every finished API request, which pins how many server calls the steps below
            // make.
            service.APIRequestEnd += (s, e) => requests++;

            Assert.Contains("en-GB", service.GetProfiles());
            Assert.True(service.SetProfile("en-GB"));
            Assert.Equal("en-GB", _services.Configuration.ProfileName);
            Assert.Equal("en-GB", service.ApplicationCulture);
            // The read-back at the end expects all four settings on, so on the newly selected
            // en-GB profile each toggle must turn its setting from off to on.
            Assert.True(service.ToggleWordPrediction() && service.ToggleReadWords() && service.ToggleReadSentences() && service.ToggleWordPredictionContextIndependent());
            Assert.True(service.SetReaderVoice("en_gb_brian") && service.SetProsodyRate(20));
            // The second voice is refused, and the refusal's code is left for GetError.
            Assert.False(service.SetReaderVoice("da_naja"));
            Assert.Equal("PROFILE_VOICE_INVALID", service.ApiRequests.GetError());

            service.UpdateProfile();
            var p = service.MyProfile;
            Assert.True(p.WordPredictions && p.ReadWords && p.ReadSentences && p.WordPredictionsContextIndependent);
            Assert.Equal("en_gb_brian", p.ReaderVoice);
            Assert.Equal(20, p.ProsodyRate);
            // Ten requests, one per call: GetProfiles, SetProfile, four toggles, three voice and
            // rate calls, and UpdateProfile. ApplicationCulture, GetError and reading MyProfile
            // add none.
            Assert.Equal(10, requests);
            // Settings are kept per profile, so loading da-DK shows word prediction still off; the
            // toggles changed only en-GB.
            service.GetProfile("da-DK");
            Assert.False(service.MyProfile.WordPredictions);
        }

        [Fact]
        public void Dictionaries_CreateRenameDisableDelete_AndEntriesRaiseProfileUpdateDone()
        {
            var service = _services.SignedInService();
            var updates = 0;
            service.ProfileUpdateDone += (s, e) => updates++;

            Assert.True(service.CreateSpecificDictionary("Biology"));
            service.UpdateProfile();
            // Neither creating a dictionary nor refreshing the profile raises ProfileUpdateDone.
            Assert.Equal(0, updates);
            // The key is looked up by name because the server assigns it; Single also fails the
            // test if two dictionaries carry the name.
            var key = service.MyProfile.Dictionaries.Single(d => d.Name == "Biology").Key;
            service.RenameSpecificDictionary(key, "Biology 2");
            Assert.True(service.CreateSpecificDictionaryEntry(key, "photosynthesis"));
            // Adding the same word a second time is refused.
            Assert.False(service.CreateSpecificDictionaryEntry(key, "photosynthesis"));
            // The entry shows in MyProfile without an UpdateProfile call, so a successful entry
            // change updates the local profile at once.
            Assert.Equal(new[] { "photosynthesis" }, service.MyProfile.Dictionaries.GetDictionaryByKey(key).Entries);
            Assert.Contains("photosynthesis", service.GetPredictions("photo"));
            // A disabled dictionary no longer feeds predictions, though its entries remain.
            service.EnableOrDisableDictionary(key, false);
            service.UpdateProfile();
            Assert.Equal("Biology 2", service.MyProfile.Dictionaries.GetDictionaryByKey(key).Name);
            Assert.DoesNotContain("photosynthesis", service.GetPredictions("photo"));
            Assert.True(service.DeleteSpecificDictionaryEntry(key, "photosynthesis"));
            Assert.Empty(service.MyProfile.Dictionaries.GetDictionaryByKey(key).Entries);
            // Two updates across rename, the entry calls and disabling, which the test's name ties
            // to the two successful entry changes, the add and the delete.
            Assert.Equal(2, updates);

            // The dictionary keyed default can't be deleted.
            Assert.False(service.DeleteSpecificDictionary("default"));
            Assert.True(service.DeleteSpecificDictionary(key));
            service.UpdateProfile();
            Assert.Null(service.MyProfile.Dictionaries.GetDictionaryByKey(key));
        }

        [Fact]
        public void ErrorTypes_CreateToggleDelete_AndTheDuplicateLookups()
        {
            var service = _services.SignedInService();
            var updates = 0;
            service.ProfileUpdateDone += (s, e) => updates++;
            // Default and custom error types are separate lists, each looked up by its pair of
            // words. The first pair is already among the defaults, so creating it below is refused
            // with ERRORTYPE_EXISTS.
            Assert.NotNull(service.MyProfile.DefaultErrorTypes.GetErrorType("idag", "i dag"));
            Assert.Null(service.MyProfile.CustomErrorTypes.GetErrorType("hvis", "vis"));

            Assert.True(service.CreateErrorType("hvis", "vis"));
            var created = service.MyProfile.CustomErrorTypes.GetErrorType("hvis", "vis");
            // A new error type starts enabled, so one toggle turns it off.
            Assert.True(created.Enabled);
            Assert.False(service.CreateErrorType("idag", "i dag"));
            Assert.Equal("ERRORTYPE_EXISTS", service.ApiRequests.GetError());
            Assert.True(service.ToggleErrorType(created));
            Assert.False(service.MyProfile.CustomErrorTypes.GetErrorType("hvis", "vis").Enabled);
            Assert.True(service.DeleteErrorType(created));
            Assert.Null(service.MyProfile.CustomErrorTypes.GetErrorType("hvis", "vis"));
            // Three updates, matching the three calls that succeeded: create, toggle and delete.
            Assert.Equal(3, updates);
        }

        [Fact]
        public void OCR_NeedsCredits_ChecksTheFileAndLanguage_AndCountsTheRequest()
        {
            var service = _services.SignedInService();
            var folder = Pdfs.Folder();
            var page = Path.Combine(folder, "page.pdf");
            var ocred = Path.Combine(folder, "page_OCRed.pdf");
            File.WriteAllBytes(page, TextImagePdf("Hello reading world"));
            // A file with a .pdf name but plain-text content, so the type check has to look past
            // the name.
            File.WriteAllText(Path.Combine(folder, "note.pdf"), "not a PDF");

            // The account starts with no OCR credits: 0 used of 0.
            service.GetOCRRequests();
            Assert.Equal((0, 0), (service.User.OCRRequests.Used, service.User.OCRRequests.Total));
            // All three calls below run with zero credits, yet the file and language calls get
            // their own codes. Those checks therefore come before the credit check, and da-DK on a
            // real PDF reaches the credit check.
            Assert.False(service.OCRForSingleFile("da-DK", page, ocred));
            Assert.Equal("OCR_NO_REQUESTS_AVAILABLE", service.ApiRequests.GetError());
            Assert.False(service.OCRForSingleFile("da-DK", Path.Combine(folder, "note.pdf"), ocred));
            Assert.Equal("OCR_FILE_TYPE_INVALID", service.ApiRequests.GetError());
            Assert.False(service.OCRForSingleFile("ru-RU", page, ocred));
            Assert.Equal("OCR_LANGUAGES_INVALID", service.ApiRequests.GetError());

            // One credit is enough for this one-page file, after which Used and Total are both 1.
            _services.GrantOcrCredits(1);
            Assert.True(service.OCRForSingleFile("en-GB", page, ocred));
            service.GetOCRRequests();
            Assert.Equal((1, 1), (service.User.OCRRequests.Used, service.User.OCRRequests.Total));
            Assert.Contains("Hello", PdfText(ocred));
            // The source keeps only its picture, so pdftotext finds no Hello in it, while the
            // result carries readable text.
            Assert.DoesNotContain("Hello", PdfText(page));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Speech_IsAWavInTheProfileVoice_ShorterAtAHigherRate()
        {
            var service = _services.SignedInService();

            // The same sentence is spoken twice. The result starts with the RIFF header of a WAV
            // file, and at prosody rate 50 it must be under 80% of the bytes of the first.
            var normal = service.GetSpeech("Hej med dig, det her er en test");
            Assert.True(service.SetProsodyRate(50));
            var fast = service.GetSpeech("Hej med dig, det her er en test");

            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(normal, 0, 4));
            Assert.True(fast.Length < normal.Length * 0.8);
        }

        /// <summary>A one-page PDF holding only a picture of the text (what a scan gives).</summary>
        private static byte[] TextImagePdf(string text)
        {
            var png = new MemoryStream();
            // The 1200×300 pixel picture is later scaled into a 600×150 point page with zero
            // margins, so the page shows exactly the picture.
            using (var bitmap = new Bitmap(1200, 300))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // A new Bitmap starts transparent, so it is filled white before the black text is
                // drawn.
                graphics.Clear(Color.White);
                graphics.DrawString(text, new Font(FontFamily.GenericSansSerif, 60), Brushes.Black, 40, 100);
                bitmap.Save(png, ImageFormat.Png);
            }
            var pdf = new MemoryStream();
            var document = new iTextSharp.text.Document(new iTextSharp.text.Rectangle(600, 150), 0, 0, 0, 0);
            // GetInstance ties a writer to the stream; the bytes are complete only after
            // document.Close, which is why pdf is read after it.
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, pdf);
            document.Open();
            var image = iTextSharp.text.Image.GetInstance(png.ToArray());
            image.ScaleAbsolute(600, 150);
            document.Add(image);
            document.Close();
            return pdf.ToArray();
        }

        /// <summary>
        /// Passing - as the output file makes pdftotext write the text to standard output.
        /// ReadToEnd returns only once the program has closed it, and the program must be on the
        /// PATH.
        /// </summary>
        private static string PdfText(string pdf)
        {
            using (var process = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return process.StandardOutput.ReadToEnd();
        }
    }
}
