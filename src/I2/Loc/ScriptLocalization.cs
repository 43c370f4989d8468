/*
 * Each property looks up the term spelled exactly like its own name, so a renamed property must
 * keep its old string unless the term is renamed too. Nothing is cached: every read asks
 * LocalizationManager again, so text read after a language change comes back in the new language.
 */
namespace I2.Loc
{
    /// <summary>
    /// The game's terms, one property each, read from the localization library in the current
    /// language.
    /// </summary>
    public static class ScriptLocalization
    {
        /// <summary>
        /// All lookups go through here, which also lets code read a term whose name is only known
        /// at run time.
        /// </summary>
        public static string Get(string term)
        {
            return LocalizationManager.GetTranslation(term);
        }

        /// <summary>
        /// Properties follow the alphabetical order of their terms; a new term needs its own
        /// property or a call to Get.
        /// </summary>
        public static string BlackCave { get { return Get("BlackCave"); } }
        public static string Cancel { get { return Get("Cancel"); } }
        public static string CastleOfIllusions { get { return Get("CastleOfIllusions"); } }
        public static string CoinsReceived { get { return Get("CoinsReceived"); } }
        public static string FpsMessage { get { return Get("FpsMessage"); } }
        public static string GameCompleted { get { return Get("GameCompleted"); } }
        public static string HauntedForest { get { return Get("HauntedForest"); } }
        public static string Info { get { return Get("Info"); } }
        public static string Later { get { return Get("Later"); } }
        public static string Level { get { return Get("Level"); } }
        public static string LevelCompleted { get { return Get("LevelCompleted"); } }
        public static string NewCharacter { get { return Get("NewCharacter"); } }
        public static string NewWorld { get { return Get("NewWorld"); } }
        public static string NotAvailable { get { return Get("NotAvailable"); } }
        public static string NotificationBody { get { return Get("NotificationBody"); } }
        public static string NotificationTitle { get { return Get("NotificationTitle"); } }
        public static string Ok { get { return Get("Ok"); } }
        public static string Purchased { get { return Get("Purchased"); } }
        public static string RecMessage { get { return Get("RecMessage"); } }
        public static string Select { get { return Get("Select"); } }
        public static string ShareText { get { return Get("ShareText"); } }
        public static string Skip { get { return Get("Skip"); } }
        public static string SpendCoins { get { return Get("SpendCoins"); } }
        public static string Support { get { return Get("Support"); } }
        public static string TapToContinue { get { return Get("TapToContinue"); } }
        public static string Tutorial { get { return Get("Tutorial"); } }
        /// <summary>
        /// Numbered terms are separate properties; code that walks them by index can build the name
        /// and pass it to Get, for example "TutorialMessage" plus 1.
        /// </summary>
        public static string TutorialMessage0 { get { return Get("TutorialMessage0"); } }
        public static string TutorialMessage1 { get { return Get("TutorialMessage1"); } }
        public static string Unlock { get { return Get("Unlock"); } }
        public static string Version { get { return Get("Version"); } }
        public static string Warning { get { return Get("Warning"); } }
        public static string WorldUnlocked { get { return Get("WorldUnlocked"); } }
        public static string Yes { get { return Get("Yes"); } }
    }
}
