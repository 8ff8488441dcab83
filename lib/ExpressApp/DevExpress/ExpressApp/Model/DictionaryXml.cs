/*
 * Converts node trees to and from XML. Each element becomes a node named like the element, its
 * attributes become node attributes in document order, and its child elements are read
 * recursively. Writing does the reverse, with tab indentation. Only elements and attributes carry
 * across; text, comments and processing instructions are dropped when reading.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DevExpress.ExpressApp {
	public class DictionaryXmlReader {
		public DictionaryXmlReader() { }
		private static DictionaryNode ReadNode(XmlElement element) {
			DictionaryNode node = new DictionaryNode(element.Name);
			foreach(XmlAttribute attribute in element.Attributes) {
				node.AddAttribute(attribute.Name, attribute.Value);
			}
			foreach(XmlNode child in element.ChildNodes) {
				XmlElement childElement = child as XmlElement;
				if(childElement != null) {
					// Non-element children such as text, comments and whitespace are skipped.
					node.AddChildNode(ReadNode(childElement));
				}
			}
			return node;
		}
		public DictionaryNode ReadFromString(string xml) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return ReadNode(document.DocumentElement);
		}
		public DictionaryNode ReadFromStream(Stream stream) {
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			return ReadNode(document.DocumentElement);
		}
		public DictionaryNode ReadFromFile(string fileName) {
			using(Stream stream = File.OpenRead(fileName)) {
				return ReadFromStream(stream);
			}
		}
		// The resource is named by its file name; the build prefixes it with the default namespace
		// and folders.
		public DictionaryNode ReadFromResource(Assembly assembly, string resourceName) {
			foreach(string name in assembly.GetManifestResourceNames()) {
				// Ordinal comparison with the dot in front, so "Model.xml" matches
				// "MyApp.Model.xml" but not "MyModel.xml". The first match in manifest order is
				// read.
				if(name == resourceName || name.EndsWith("." + resourceName, StringComparison.Ordinal)) {
					using(Stream stream = assembly.GetManifestResourceStream(name)) {
						return ReadFromStream(stream);
					}
				}
			}
			// Reached only when no resource name matches.
			throw new ArgumentException(string.Format("The '{0}' resource is not found in the '{1}' assembly", resourceName, assembly.FullName), "resourceName");
		}
	}
	public class DictionaryXmlWriter {
		public DictionaryXmlWriter() { }
		private static void WriteNode(XmlWriter writer, DictionaryNode node) {
			writer.WriteStartElement(node.Name);
			foreach(DictionaryAttribute attribute in node.Attributes) {
				writer.WriteAttributeString(attribute.Name, attribute.Value);
			}
			foreach(DictionaryNode child in node.ChildNodes) {
				WriteNode(writer, child);
			}
			writer.WriteEndElement();
		}
		private static void Write(TextWriter textWriter, DictionaryNode node, bool declaration) {
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "\t";
			// Strings leave out the XML declaration; files written by WriteToFile keep it.
			settings.OmitXmlDeclaration = !declaration;
			using(XmlWriter writer = XmlWriter.Create(textWriter, settings)) {
				WriteNode(writer, node);
			}
		}
		public string GetXml(DictionaryNode node) {
			StringWriter writer = new StringWriter();
			Write(writer, node, false);
			// A newline is appended because the writer does not end its output with one.
			return writer.ToString() + Environment.NewLine;
		}
		public string GetCurrentAspectXml(DictionaryNode node) {
			return GetXml(node);
		}
		public void WriteToFile(DictionaryNode node, string fileName) {
			// UTF8Encoding(false) writes no byte order mark.
			using(StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false))) {
				Write(writer, node, true);
			}
		}
	}
}
