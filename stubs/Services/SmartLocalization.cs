// Stands in for SmartLocalization: loads the English language file from Resources (one KEY=Text line per key) and answers text lookups.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public readonly string languageCode;

		public SmartCultureInfo(string languageCode)
		{
			this.languageCode = languageCode;
		}
	}

	public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

	public class LanguageManager
	{
		static LanguageManager s_Instance;

		readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();
		readonly SmartCultureInfo m_Culture = new SmartCultureInfo("en");

		/// <summary>Called after the language changes; English is the only language here.</summary>
		public ChangeLanguageEventHandler OnChangeLanguage;

		LanguageManager()
		{
			// The file is Resources/Language_en.txt.
			TextAsset file = Resources.Load("Language_" + m_Culture.languageCode) as TextAsset;
			foreach (string line in file.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
					m_Texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
			}
		}

		public static LanguageManager Instance
		{
			get
			{
				if (s_Instance == null)
					s_Instance = new LanguageManager();
				return s_Instance;
			}
		}

		public static bool HasInstance
		{
			get { return s_Instance != null; }
		}

		public SmartCultureInfo CurrentlyLoadedCulture
		{
			get { return m_Culture; }
		}

		/// <summary>Null for a key the language file does not have.</summary>
		public string GetTextValue(string key)
		{
			string text;
			m_Texts.TryGetValue(key, out text);
			return text;
		}
	}
}
