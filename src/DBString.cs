/*
 * Holds one translatable text: its id and one text per language, read from an element whose child
 * elements each carry a lang attribute and the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class DBString {

	public string id { get; set; }
	public Dictionary<string, string> Translator { get; set; }

	public void Init (XElement data) {
		id = data.Attribute ("id").Value;
		IEnumerable<XElement> entries = data
			.Elements()
			.Select(element => element);
		Translator = new Dictionary<string, string>();
		foreach(XElement element in entries){
			try {
				// When a language appears twice, the first text stays and the later one is only
				// logged.
				Translator.Add(element.Attribute("lang").Value, element.Value);
			} catch (Exception exc){
				Debug.Log ("There's already an entry for " + element.Attribute("lang").Value +". Please remove duplicate entries." + exc.Message);
			}
		}
	}

	public string getTranslation(string language){
		// An unknown language throws KeyNotFoundException, which StringDatabase.GetString catches.
		return Translator[language];
	}
}
