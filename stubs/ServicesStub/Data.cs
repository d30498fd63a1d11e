// Stands in for the vendor's web services: the state the stand-in keeps in memory for its life.
using System.Collections.Generic;
using System.Linq;

namespace ServicesStub
{
    /// <summary>
    /// Holds the per-account state that the server changes. Each account keeps OCR credit counts, a
    /// counter that numbers its new dictionaries, and one Profile per language, made on first use.
    /// A new profile starts with an enabled dictionary keyed "default", the language's first voice
    /// and, for "da" and "en", built-in error pairs. Voices are keyed by full codes such as
    /// "en-GB", while word lists, default errors and Tesseract codes are keyed by the part before
    /// the first hyphen, so "en-GB" and "en-US" share one word list.
    /// </summary>
    public class Account
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public int OcrUsed;
        public int OcrTotal;
        public int NextDictionary;
        public readonly Dictionary<string, Profile> Profiles = new Dictionary<string, Profile>();
    }

    public class Profile
    {
        public bool WordPredictions { get; set; }
        public bool WordPredictionsContextIndependent { get; set; }
        public bool ReadWords { get; set; }
        public bool ReadSentences { get; set; }
        public string ReaderVoice { get; set; }
        public int ProsodyRate { get; set; }
        public List<UserDictionary> Dictionaries { get; } = new List<UserDictionary> { new UserDictionary { Key = "default", Name = "Default", Enabled = true } };
        public List<ErrorType> CustomErrorTypes { get; } = new List<ErrorType>();
        public List<ErrorType> DefaultErrorTypes { get; } = new List<ErrorType>();
    }

    public class UserDictionary
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public List<string> Entries { get; } = new List<string>();
    }

    public class ErrorType
    {
        public string Error { get; set; }
        public string Correct { get; set; }
        public bool Enabled { get; set; } = true;
    }

    static class Languages
    {
        // The profile languages and their voices, as the client's language menu offers them.
        public static readonly Dictionary<string, string[]> Voices = new Dictionary<string, string[]>
        {
            { "cy-WA", new[] { "cy_geraint", "cy_gwyneth" } }, { "da-DK", new[] { "da_naja", "da_mads" } },
            { "de-DE", new[] { "de_hans", "de_marlene" } }, { "en-AU", new[] { "en_au_nicole", "en_au_russell" } },
            { "en-GB", new[] { "en_gb_amy", "en_gb_brian", "en_gb_emma" } },
            { "en-US", new[] { "en_us_chipmunk", "en_us_eric", "en_us_ivy", "en_us_jennifer", "en_us_joey", "en_us_kendra", "en_us_kimberly", "en_us_salli" } },
            { "en-WA", new[] { "en_wls_geraint", "en_wls_gwyneth" } }, { "es-ES", new[] { "es_conchita", "es_enrique" } },
            { "es-US", new[] { "es_us_miguel", "es_us_penelope" } }, { "fr-CA", new[] { "fr_ca_chantal" } },
            { "fr-FR", new[] { "fr_celine", "fr_mathieu" } }, { "is-IS", new[] { "is_dora", "is_karl" } },
            { "it-IT", new[] { "it_carla", "it_giorgio" } }, { "nl-NL", new[] { "nl_lotte", "nl_ruben" } },
            { "pl-PL", new[] { "pl_agnieszka", "pl_ewa", "pl_jacek", "pl_jan", "pl_maja" } },
            { "ro-RO", new[] { "ro_carmen" } }, { "sv-SE", new[] { "sv_se_astrid" } }
        };

        // The OCR dialog's languages and their tesseract codes.
        public static readonly Dictionary<string, string> Tesseract = new Dictionary<string, string>
        {
            { "da", "dan" }, { "en", "eng" }, { "sv", "swe" }, { "nl", "nld" }, { "fr", "fra" }, { "de", "deu" }, { "it", "ita" }, { "es", "spa" }
        };

        static readonly Dictionary<string, string> Words = new Dictionary<string, string>
        {
            { "da", "af alle anden at bare begynde bil blive bog børn da dag de dem den der det dig du efter eller en er et fik for fra før godt gå han hans har havde hende hendes her hun hus hvad hvis hvor i ikke jeg kan kom komme kunne lige lille man med meget men mig min mod måske ned noget nu når og også om op os over på sagde se selv sig sin skal skole skulle som stor så til tog ud under var ved vi vil ville være år" },
            { "en", "about after again all also and another any are because been before being between both but came can come could day did different does down each even every first from get good great had has have he help her here him his home house how into just know like little long look made make many more most much must my never new no not now number of off old on only or other our out over people place right said same say see she should show small some sound still such take than that the their them then there these they thing think this those through time to two under up use very want was water way we well went were what when where which while who why will with word work world would write year you your" },
            { "sv", "att av bara barn bil bok de dem den det du efter eller en ett från för ha han har hon hus i inte jag kan med men mig min när och om på sig skola som stor så till under var vi vill år" },
            { "de", "aber als also am auch auf aus bei bin bis das dass dem den der des die doch du ein eine er es für haben hat ich ihr im in ist ja kann mit nach nicht noch nur oder schule sehr sein sich sie sind so und uns von war was wenn wie wir wird zu zum" }
        };

        static readonly Dictionary<string, string[][]> DefaultErrors = new Dictionary<string, string[][]>
        {
            { "da", new[] { new[] { "idag", "i dag" }, new[] { "istedet", "i stedet" }, new[] { "ligeså", "lige så" } } },
            { "en", new[] { new[] { "alot", "a lot" }, new[] { "teh", "the" }, new[] { "recieve", "receive" } } }
        };

        public static string Short(string language) => (language ?? "").Split('-')[0];

        public static IEnumerable<string> WordList(string language) => Words.TryGetValue(Short(language), out var w) ? w.Split(' ') : new string[0];

        public static Profile NewProfile(string language)
        {
            var profile = new Profile { ReaderVoice = Voices[language][0] };
            if (DefaultErrors.TryGetValue(Short(language), out var pairs))
                profile.DefaultErrorTypes.AddRange(pairs.Select(p => new ErrorType { Error = p[0], Correct = p[1] }));
            return profile;
        }
    }
}
