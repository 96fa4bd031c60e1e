using System;
using System.IO;
using System.Diagnostics;
using BrariVan.Framework.ErrorHandling;
using System.Collections.Generic;

namespace BrariVan.Utility.Common {
	#region LegacyBrarivanDDFAdapter

	/// <summary>
	/// Holds keyed definition entries; a key appears once, and the last line read or set for it
	/// wins.
	/// </summary>
	[DebuggerNonUserCode()]
	public class LegacyBrarivanDDFAdapter {

		#region Private Constants

		private const int CR = 13; // Carriage Return
		private const int LF = 10; // Line Feed

		#endregion

		#region Private Members

		private Dictionary<String, DDFEntry> _ddfEntries;

		#endregion

		#region Class Methods
		///////////////////////////////////////////////////////////////////////////
		//////  Constructor /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public LegacyBrarivanDDFAdapter(Stream strDDF){
			// The entry map exists only after this load, so every other member depends on the
			// constructor having run it.
			LoadStream(strDDF);
		}
		///////////////////////////////////////////////////////////////////////////
		//////  Load Streams /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void LoadStream(Stream strDDF) {
			// The reader is not disposed, so the caller keeps ownership of the stream and must
			// close it.
			StreamReader srDDF = new StreamReader(strDDF);
			// Loading replaces the whole map, so entries from an earlier load or set are dropped.
			_ddfEntries = new Dictionary<String, DDFEntry>();

			while (!srDDF.EndOfStream) {
				DDFEntry aDDFEntry = new DDFEntry(srDDF.ReadLine());
				//--This is keep to overwrite existing entries, if an existing entry
				//is found in the dictionary in the new file. THis is error
				//protection, just in case we get new entires through udpates.
				_ddfEntries[aDDFEntry.Key] = aDDFEntry;
			}
		}
		///////////////////////////////////////////////////////////////////////////
		//////  Save Streams /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void SaveStream(Stream strDDF) {
			// Only flushed, not disposed, so the caller's stream stays open; order follows
			// dictionary enumeration, not the order of the source file.
			StreamWriter srDDF = new StreamWriter(strDDF);

			foreach (DDFEntry aDDFEntry in _ddfEntries.Values) {
				srDDF.Write(aDDFEntry.ToString()
					+ Convert.ToChar(CR) + Convert.ToChar(LF));
			}

			srDDF.Flush();
		}

		///////////////////////////////////////////////////////////////////////////
		//////  get DDFEntry-returns the DDF entry based on the Key   /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public DDFEntry getDDFEntry(String sKey) {
			// A missing key yields null rather than throwing.
			if (!_ddfEntries.ContainsKey(sKey))
				return null;
			return _ddfEntries[sKey];
		}
		///////////////////////////////////////////////////////////////////////////
		//////  set DDFEntry-adds the entry, or replaces the existing entry
				/////// with the same key.  /////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////
		public void setDDFEntry(DDFEntry ddfEntry) {
			// Both branches end with the entry stored under its key; an existing entry is
			// replaced.
			if (!_ddfEntries.ContainsKey(ddfEntry.Key))
				_ddfEntries.Add(ddfEntry.Key, ddfEntry);
			else
				_ddfEntries[ddfEntry.Key] = ddfEntry;
		}

		#endregion
	}
	#endregion // End of class LegacyBrarivanDDFAdapter
}
