/*
 * An ArrayList of XMLNode used as a stack: Push appends and Pop takes the last entry.
 */
using System.Collections;

public class XMLNodeList : ArrayList {
	public XMLNodeList() : base() {}
	
	public XMLNode Pop() {
		// On an empty list the index is -1 and the indexer throws; an entry that is not an XMLNode
		// comes back as null.
		XMLNode node = this[Count - 1] as XMLNode;
		RemoveAt(Count - 1);
		return node;
	}
	
	public void Push(XMLNode node) {
		Add(node);
	}
}
