/*
 * Loads and stores XML files as UTF-8 text under path/folder/name.ext, optionally AES-CBC
 * encrypted with one fixed key derived when the class loads. An encrypted file is its 16-byte IV
 * followed by the cipher text, so loading splits the bytes at 16 before decrypting.
 * createXMLElement builds elements that callers append themselves.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Game {
	/// <summary>
	/// Reads and writes XML files under docPath/folder/name.ext. Mode "encrypt" keeps the file
	/// AES-encrypted (a new IV first, then the cipher text); "plaintext" keeps it as it is.
	/// </summary>
	public static class fileManager {
		public static string docPath;
		/// <summary>
		/// SHA-256 yields 32 bytes, so every file uses AES-256 with this same key.
		/// </summary>
		static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("Game.fileManager.save"));

		public static void initialize() {
			// docPath stays null until this runs, and Path.Combine throws on null.
			docPath = Application.persistentDataPath;
		}

		// An empty document when there is no file.
		public static XmlDocument loadXMLFile(string path, string folder, string name, string ext, string mode) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			string file = Path.Combine(path, folder, name + "." + ext);
			if (File.Exists(file)) {
				byte[] data = File.ReadAllBytes(file);
				if (mode == "encrypt") {
					using (Aes aes = Aes.Create()) {
						aes.Key = KEY;
						// A file shorter than 16 bytes, a wrong key or damaged bytes make this
						// throw rather than return a document.
						data = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
					}
				}
				doc.LoadXml(Encoding.UTF8.GetString(data));
			}
			return doc;
		}

		public static void createXMLFile(string path, string folder, string name, string ext, string content, string mode) {
			Directory.CreateDirectory(Path.Combine(path, folder));
			byte[] data = Encoding.UTF8.GetBytes(content);
			if (mode == "encrypt") {
				using (Aes aes = Aes.Create()) {
					aes.Key = KEY;
					aes.GenerateIV();
					data = [.. aes.IV, .. aes.EncryptCbc(data, aes.IV)];
				}
			}
			File.WriteAllBytes(Path.Combine(path, folder, name + "." + ext), data);
		}

		public static XmlElement createXMLElement(XmlDocument doc, string name, string value) {
			XmlElement el = doc.CreateElement(name);
			el.InnerText = value;
			return el;
		}

		public static XmlElement createXMLElement(XmlDocument doc, string name, string value, string[] attribs, string[] values) {
			XmlElement el = createXMLElement(doc, name, value);
			// Attributes pair with values by index; a shorter values array throws.
			for (int i = 0; i < attribs.Length; i++) {
				el.SetAttribute(attribs[i], values[i]);
			}
			return el;
		}
	}
}
