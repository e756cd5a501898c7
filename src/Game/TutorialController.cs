/*
 * Tracks shown tutorial names in a set. LoadData adds the text of every Tutorial element in a
 * document, and SaveData appends one Tutorial element per name under the document root.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Game {
	// Keeps which tutorials have been shown; they go into the game save.
	public class TutorialController : MonoBehaviour {
		public static TutorialController Instance = null;
		public HashSet<string> shown = new HashSet<string>();

		void Awake() {
			Instance = this;
		}

		public void Clear() {
			shown.Clear();
		}

		public void LoadData(XmlDocument doc) {
			// The set is not emptied first, so call Clear before loading another save; repeated
			// names count once.
			foreach (XmlNode node in doc.GetElementsByTagName("Tutorial")) {
				shown.Add(node.InnerText);
			}
		}

		public void SaveData(XmlDocument doc) {
			foreach (string name in shown) {
				doc.DocumentElement.AppendChild(fileManager.createXMLElement(doc, "Tutorial", name));
			}
		}
	}
}
