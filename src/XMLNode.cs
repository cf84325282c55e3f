/*
 * Walks a tree of hashtables and lists by a path such as "a>0>b". A name selects an entry of the
 * current node, and after a name that maps to an XMLNodeList the next part is read as a list
 * index. The typed getters return null when the found object is of another type.
 */
using UnityEngine;
using System.Collections;

public class XMLNode : Hashtable { 
	public XMLNode() : base() { }
	
	public XMLNodeList GetNodeList(string path) {
		return GetObject(path) as XMLNodeList;
	}
	
	public XMLNode GetNode(string path) {
		return GetObject(path) as XMLNode;
	}
	
	public string GetValue(string path) {
		return GetObject(path) as string;
	}
	
	private object GetObject(string path) {
		XMLNode node = this;
		object obj = null;
		XMLNodeList list = null;

		bool isList = false;
		string[] paths = path.Split('>');
		for (int i = 0; i < paths.Length; i++) {
			if (isList) {
				// The part must be a whole number within the list, or int.Parse or the indexer
				// throws.
				obj = node = list[int.Parse(paths[i])] as XMLNode;
				isList = false;
			} else {
				obj = node[paths[i]];
				if (obj is XMLNodeList) {
					list = obj as XMLNodeList;
					isList = true;
				} else {
					// Anything but a list ends the walk here, a nested node included; if parts
					// remain, the path reached so far is logged and this object is returned.
					if (i != paths.Length - 1) {
						string wholePath = string.Empty;
						for (int j = 0; j <= i; j++) {
							wholePath += ">" + paths[j];
						}
						Debug.Log("xml path search truncated. Wanted: " + path + " got: " + wholePath);
					}
					return obj;
				}
			}
		}
	
		// A path ending on a list name returns the list, and one ending on an index returns that
		// node.
		if (isList) return list;
		return node;
	}
}
