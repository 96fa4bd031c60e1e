using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using BrariVan.Framework.ErrorHandling;
using System.Collections.Generic;
using System.Collections;

namespace BrariVan.Utility.Common {
	//-------	Class Primary functions of this class is to read and update
				// list of translations
	//-------	Assumption
				// - Translation file is a read write file, it is designed to open and read /
				// write the changes back into the file.
				// there fore there is no need for the program to save back the translation file automatically
	#region LegacyTranslatTXTAdapter

	[DebuggerNonUserCode()]
	public class LegacyTranslatTXTAdapter {

		#region Private Constants

		private const String FILE_NOT_FOUND = "File not found";
		private const Char TAB_CHAR = '\t';
		/// <summary>
		/// Files are read and written as Windows-1252, so characters outside that code page cannot
		/// round-trip.
		/// </summary>
		private const int CODEPAGE_WINDOWS = 1252;

		private const String LANGTYPE_KEY = "key"; //Index = 0
		private const String LANGTYPE_EN = "en-US"; //Index = 1
		private const String LANGTYPE_FR = "fr-FR"; //Index = 2
		private const String LANGTYPE_PT = "pt-BR"; //Index = 3
		private const String LANGTYPE_DE = "de-DE"; //Index = 4
		private const String LANGTYPE_ES = "es-ES"; //Index = 5
		/// <summary>
		/// Any culture not in the supported list maps here; a row with fewer than seven columns
		/// has no translation for it.
		/// </summary>
		private const int CUSTOM_LANGUAGE_INDEX = 6;
		private const int CR = 13; // Carriage Return
		private const int LF = 10; // Line Feed
		/// <summary>
		/// Six columns: the key, then the same text for all five built-in languages; the custom
		/// column is added later on demand.
		/// </summary>
		private const string BLANK_TRANS_ENTRY = "{0}\t{1}\t{1}\t{1}\t{1}\t{1}";

		#endregion

		#region Private Members

		private Dictionary<String, List<String>> _translatMap;
		private ArrayList _supportedLanguages;

		#endregion

		#region Class Methods
		///////////////////////////////////////////////////////////////////////////
		//////  Constructor /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public LegacyTranslatTXTAdapter(string fileName) : this(new MemoryStream(File.ReadAllBytes(fileName))){}
		/// <summary>
		/// The map is loaded before the language list is built, so a load failure leaves no
		/// half-built instance.
		/// </summary>
		public LegacyTranslatTXTAdapter(Stream strTranslat){
			LoadStream(strTranslat);
			// List order defines column indexes: "key" is 0, "en-US" 1, through "es-ES" 5.
			_supportedLanguages = new ArrayList(5);
            _supportedLanguages.Add(LANGTYPE_KEY);
            _supportedLanguages.Add(LANGTYPE_EN);
			_supportedLanguages.Add(LANGTYPE_FR);
            _supportedLanguages.Add(LANGTYPE_PT);
            _supportedLanguages.Add(LANGTYPE_DE);
            _supportedLanguages.Add(LANGTYPE_ES);
		}
		///////////////////////////////////////////////////////////////////////////
		//////  Load Streams /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void LoadStream(Stream strTranslat) {
			// The reader is never disposed, so the caller owns the stream; the string-path
			// constructor reads the whole file first and closes it.
			StreamReader srTranslat = new StreamReader(strTranslat, Encoding.GetEncoding(CODEPAGE_WINDOWS));
			char[]cArr = {TAB_CHAR};
			_translatMap = new Dictionary<String, List<String>>();

			while(!srTranslat.EndOfStream) {
				String strLine = srTranslat.ReadLine();
				String[] argReplaceStr = strLine.Split(cArr);
				List<String> aList = new List<String>(argReplaceStr);
				// Column 0 is the key; a later line with the same key replaces the earlier one,
				// and a blank line is stored under an empty key.
				_translatMap[argReplaceStr[0]] = aList;
			}
		}
		///////////////////////////////////////////////////////////////////////////
		//////  Save Streams /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void SaveStream(Stream strTranslat) {
			StreamWriter srTranslat = new StreamWriter(strTranslat,Encoding.GetEncoding(CODEPAGE_WINDOWS));

			// Rows are written back in dictionary order, tab-joined with CRLF endings, as the load
			// split them.
			foreach(List<string> aList in _translatMap.Values) {
				srTranslat.Write(string.Join(TAB_CHAR.ToString(), aList.ToArray())
						+ Convert.ToChar(CR) + Convert.ToChar(LF));
			}

			srTranslat.Flush();
		}

		#region TryGet and Get

		/// <summary>
		/// Gets the translation for the specified key and language index if the translation exists.
		/// Returns the key if no translation found.
		/// </summary>
		/// <param name="key">Key for which we want the translation.</param>
		/// <param name="nLangIndex">Language index to look for translation.</param>
		/// <returns>Translation for the specified key and language index. Key if no translation found.</returns>
		public String getTranslation(String key, int nLangIndex){
			string translation;
			if(!TryGetTranslation(key,nLangIndex,out translation))
				translation = key;
			return translation;
		}

		/// <summary>
		/// Gets the translation for the specified key and language index if the translation exists.
		/// Returns false if no translation found.
		/// </summary>
		/// <param name="key">Key for which we want the translation.</param>
		/// <param name="nLangIndex">Language index to look for translation.</param>
		/// <param name="translation">Out parameter holding the translation value if it exists or null otherwise.</param>
		/// <returns>True if translation found, false otherwise.</returns>
		public bool TryGetTranslation(String key, int nLangIndex, out string translation){
			bool hasTranslation = false;
			translation = null;

			// Out-of-range indexes, including 0 (the key column), fall back to English at index 1.
			if (nLangIndex < 1 || nLangIndex > CUSTOM_LANGUAGE_INDEX)
				nLangIndex = 1;
			
			// A row shorter than nLangIndex + 1 columns has no translation for that language, for
			// example a custom-language lookup (index 6) on a six-column row.
			if (this._translatMap.ContainsKey(key) && this._translatMap[key].Count > nLangIndex){
				hasTranslation = true;
				translation = this._translatMap[key][nLangIndex];
			}
			return hasTranslation;
		}

		/// <summary>
		/// Gets the translation for the specified key and language if the translation exists. Returns the key if no translation found.
		/// </summary>
		/// <param name="key">Key for which we want the translation.</param>
		/// <param name="sLanguageCulture">The language to look for translation.</param>
		/// <returns>Translation for the specified key and language. Key if no translation found.</returns>
		public string getTranslation(string key, string sLanguageCulture){
			return getTranslation(key, GetLanguageIndex(sLanguageCulture));
		}

		/// <summary>
		/// Gets the translation for the specified key and language if the translation exists. 
		/// Returns false if no translation found.
		/// </summary>
		/// <param name="key">Key for which we want the translation.</param>
		/// <param name="sLanguageCulture">The language to look for translation.</param>
		/// <param name="translation">Out parameter holding the translation value if it exists or null otherwise.</param>
		/// <returns>True if translation found, false otherwise.</returns>
		public bool TryGetTranslation(string key, string sLanguageCulture, out string translation){
			return TryGetTranslation(key, GetLanguageIndex(sLanguageCulture), out translation);
		}
		#endregion

		/// <summary>
		/// Returns a 0 based index that maps to a supported language culture in the _supportedLanguages array list.
		/// </summary>
		/// <param name="sLanguageCulture">The language culture </param>
		/// <returns>The 0 based index.</returns>
		private int GetLanguageIndex(string sLanguageCulture){
			// Matching is exact and case-sensitive, so "en-us" gets the custom index 6.
			if (this._supportedLanguages.Contains(sLanguageCulture) == true){
				return this._supportedLanguages.IndexOf(sLanguageCulture);
			}
			return CUSTOM_LANGUAGE_INDEX;
		}
		///////////////////////////////////////////////////////////////////////////
		//////  set Translation  /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void setTranslation(String key, int nLangIndex, String sNewTranslation ) {
			// Index 0 would overwrite the key column, so it is redirected to English like the
			// other invalid values.
			if (nLangIndex < 1 || nLangIndex > CUSTOM_LANGUAGE_INDEX)
				nLangIndex = 1;
			// - English translation is saved in nLangIndex = 1, therefore the array size
				//on the translation is nLangIndex + 1 =2, for index = 1, array size =2
			if (!this._translatMap.ContainsKey(key)) {
				// if key is not in the translations map,
				//- Create an entry for the key, with the new Translation for every language
				this._translatMap[key] = createBlankEntry(key, sNewTranslation);
			}
			// if the passed in language does not have a translation i.e. empty
			//-- add empty translations until the new langauge translation position is filled with
			//-- empty translations  i.e. length = nLangIndex + 1
			int nTransCount = this._translatMap[key].Count;
			// Pads short rows with empty strings so the target index exists; for index 6 on a
			// six-column row one column is added.
			while(this._translatMap[key].Count < nLangIndex + 1) {
				this._translatMap[key].Add("");
				nTransCount += 1;
			}
			// An empty new value never erases an existing translation; it is written only where
			// the slot is already empty.
			if (ValueUtility.IsNotEmptyOrNullString(sNewTranslation) || ValueUtility.IsEmptyOrNullString(this._translatMap[key][nLangIndex]))
				this._translatMap[key][nLangIndex] = sNewTranslation;
		}

		public void setTranslation(String key, String sLanguage, String sNewTranslation ) {
			setTranslation(key, GetLanguageIndex(sLanguage), sNewTranslation);
		}

		#region Private Methods

		/// <summary>
		/// Splitting the formatted line on tabs yields six items, so every built-in language starts
		/// with the given text.
		/// </summary>
		private List<String> createBlankEntry(String sKey, String sNewTranslation) {
			char[] cArr = {TAB_CHAR};
			String strLine = String.Format(BLANK_TRANS_ENTRY, sKey, sNewTranslation);
			String[] argReplaceStr = strLine.Split(cArr);
			List<String> aList = new List<String>(argReplaceStr);
			return aList;
		}

		#endregion

		#endregion
	}


	#endregion // End of class LegacyTranslatTXTAdapter

}
