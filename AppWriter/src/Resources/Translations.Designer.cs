namespace AppWriter.Resources {
    /// <summary>
    ///   The program's texts, read from Translations.resx.
    /// </summary>
    public class Translations {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Translations() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AppWriter.Resources.Translations", typeof(Translations).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AppWriter_PDF_information {
            get { return ResourceManager.GetString("AppWriter_PDF_information", resourceCulture); }
        }

        public static string Log_in_to_AppWriter_to_show_PDF {
            get { return ResourceManager.GetString("Log_in_to_AppWriter_to_show_PDF", resourceCulture); }
        }

        public static string Searching_for_updates {
            get { return ResourceManager.GetString("Searching_for_updates", resourceCulture); }
        }

        public static string Error_No_internet_connection {
            get { return ResourceManager.GetString("Error_No_internet_connection", resourceCulture); }
        }

        public static string Error {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        public static string Initializing {
            get { return ResourceManager.GetString("Initializing", resourceCulture); }
        }

        public static string Signing_in {
            get { return ResourceManager.GetString("Signing_in", resourceCulture); }
        }

        public static string Signed_in {
            get { return ResourceManager.GetString("Signed_in", resourceCulture); }
        }

        public static string NoLicense {
            get { return ResourceManager.GetString("NoLicense", resourceCulture); }
        }

        public static string LicenseExpired {
            get { return ResourceManager.GetString("LicenseExpired", resourceCulture); }
        }

        public static string LicenseDisabled {
            get { return ResourceManager.GetString("LicenseDisabled", resourceCulture); }
        }

        public static string LicenseNoLang {
            get { return ResourceManager.GetString("LicenseNoLang", resourceCulture); }
        }

        public static string There_was_an_error_please_try_again {
            get { return ResourceManager.GetString("There_was_an_error_please_try_again", resourceCulture); }
        }

        public static string WrongUserName {
            get { return ResourceManager.GetString("WrongUserName", resourceCulture); }
        }

        public static string ForgottenEmailText {
            get { return ResourceManager.GetString("ForgottenEmailText", resourceCulture); }
        }

        public static string Email_sent {
            get { return ResourceManager.GetString("Email_sent", resourceCulture); }
        }

        public static string You_must_enter_an_email_address {
            get { return ResourceManager.GetString("You_must_enter_an_email_address", resourceCulture); }
        }

        public static string The_email_address_is_invalid {
            get { return ResourceManager.GetString("The_email_address_is_invalid", resourceCulture); }
        }

        public static string The_email_does_not_exist_in_the_system {
            get { return ResourceManager.GetString("The_email_does_not_exist_in_the_system", resourceCulture); }
        }

        public static string Unexpected_error_reconnect_and_try_again {
            get { return ResourceManager.GetString("Unexpected_error_reconnect_and_try_again", resourceCulture); }
        }

        public static string If_you_want_PDF_to_work_better_with_AppWriter {
            get { return ResourceManager.GetString("If_you_want_PDF_to_work_better_with_AppWriter", resourceCulture); }
        }

        public static string download_it_and_open_it_in_the_AppWriter_PDF_Viewer_instead {
            get { return ResourceManager.GetString("download_it_and_open_it_in_the_AppWriter_PDF_Viewer_instead", resourceCulture); }
        }

        public static string PDFinIENotSupported {
            get { return ResourceManager.GetString("PDFinIENotSupported", resourceCulture); }
        }

        public static string MarkMaxOneWord {
            get { return ResourceManager.GetString("MarkMaxOneWord", resourceCulture); }
        }

        public static string MarkAWord {
            get { return ResourceManager.GetString("MarkAWord", resourceCulture); }
        }

        public static string Offline {
            get { return ResourceManager.GetString("Offline", resourceCulture); }
        }

        public static string Help_link {
            get { return ResourceManager.GetString("Help_link", resourceCulture); }
        }

        public static string Dictionary_with_that_name_already_exists {
            get { return ResourceManager.GetString("Dictionary_with_that_name_already_exists", resourceCulture); }
        }

        public static string Rename {
            get { return ResourceManager.GetString("Rename", resourceCulture); }
        }

        public static string Delete_dictionary_confirm {
            get { return ResourceManager.GetString("Delete_dictionary_confirm", resourceCulture); }
        }

        public static string Delete_dictionary {
            get { return ResourceManager.GetString("Delete_dictionary", resourceCulture); }
        }

        public static string Ok {
            get { return ResourceManager.GetString("Ok", resourceCulture); }
        }

        public static string Cancel {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        public static string Dictionary {
            get { return ResourceManager.GetString("Dictionary", resourceCulture); }
        }

        public static string Remove_this_word_from_the_dictionary {
            get { return ResourceManager.GetString("Remove_this_word_from_the_dictionary", resourceCulture); }
        }

        public static string Remove_word {
            get { return ResourceManager.GetString("Remove_word", resourceCulture); }
        }

        public static string You_must_provide_a_word {
            get { return ResourceManager.GetString("You_must_provide_a_word", resourceCulture); }
        }

        public static string The_word_already_exists {
            get { return ResourceManager.GetString("The_word_already_exists", resourceCulture); }
        }

        public static string Delete_this_type_of_error {
            get { return ResourceManager.GetString("Delete_this_type_of_error", resourceCulture); }
        }

        public static string Delete_error_type {
            get { return ResourceManager.GetString("Delete_error_type", resourceCulture); }
        }

        public static string You_must_provide_an_error {
            get { return ResourceManager.GetString("You_must_provide_an_error", resourceCulture); }
        }

        public static string Correct_should_be_filled {
            get { return ResourceManager.GetString("Correct_should_be_filled", resourceCulture); }
        }

        public static string Error_type_exists {
            get { return ResourceManager.GetString("Error_type_exists", resourceCulture); }
        }
    }
}
