// Stand-in for the SmartLocalization library: it keeps the current language and tells listeners
// when it changes; it loads no translated texts.
namespace SmartLocalization {
	public class LanguageManager {
		public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
		static LanguageManager instance;
		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }
		public static bool HasInstance { get { return instance != null; } }
		public event ChangeLanguageEventHandler OnChangeLanguage;
		public string CurrentLanguageCode { get; private set; }

		public void ChangeLanguage(string languageCode) {
			CurrentLanguageCode = languageCode;
			OnChangeLanguage?.Invoke(this);
		}
	}
}
