/*
 * Loads every "string" element of an XML file from StreamingAssets as DBString entries and looks
 * texts up by id in the current language. Init picks de-DE on a German system and en-US otherwise,
 * copies the file into the persistent data path and parses the copy. GetString falls back to en-US
 * when the chosen language has no text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;


public class StringDatabase {
	private List<DBString> m_StringList = new List<DBString>();
	private static string m_DatabaseIdentifier = "string.xml";
	private string m_sLanguage = "en-US";

	public void Init (string pathToDB) {
		// Only German is mapped here; setLanguage can override the choice later.
		switch (Application.systemLanguage){
		case SystemLanguage.German:
			m_sLanguage = "de-DE";
			break;
		}

		string fileSource = Application.streamingAssetsPath + "/" + pathToDB;
		// The copy always has the same name and is overwritten on every Init, whatever pathToDB
		// is.
		string fileTarget = Application.persistentDataPath + "/" + m_DatabaseIdentifier;

		if(fileSource.Contains("://")){
			// The source file is inside an apk
			WWW www = new WWW(fileSource);
			// The loop blocks the calling thread until the read finishes, so the copy is written
			// before Init goes on.
			while (!www.isDone) { }
			System.IO.File.WriteAllText(fileTarget, www.text);
		}
		else{
			// The source file is on a disk
			System.IO.File.Copy(fileSource, fileTarget, true);
		}
		
		try {
			XDocument db = XDocument.Load(fileTarget);
			
			IEnumerable<XElement> strings = db
				.Descendants("string")
				.Select(element => element);
			  
			// Entries are appended, so a second Init adds duplicates; GetString takes the first
			// match, so earlier entries win.
			foreach (XElement element in strings) {
				DBString newString = new DBString ();
				newString.Init (element);
				m_StringList.Add (newString);
			}
		} catch (Exception exc) {
			throw new Exception("Could not open parts database file: " + fileTarget + ": " + exc.Message);	
		}
	}

	public void setLanguage(string lang){
		m_sLanguage = lang;
	}

	public string GetString(string id) {
		List<DBString> strings =  m_StringList
			.Select(str => str)
			.Where(str => str.id == id)
			.ToList();
		try{
			return strings
				.First()
				.getTranslation(m_sLanguage);
		} catch (Exception exc) {
			// e.g. an id with only an en-US text on a de-DE system logs this line and returns the
			// English text; an id with no entry at all logs it and returns null.
			Debug.Log("There is no entry for " + id + " in " + m_sLanguage + ". " + exc.Message);
			return strings
				.FirstOrDefault()
				?.getTranslation("en-US");
		}
	}
}
