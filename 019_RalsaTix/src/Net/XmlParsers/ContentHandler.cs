/*
 * SAX-style callbacks a parser fires while walking an XML document: document bounds, element
 * starts and ends with attributes, text, and prefix mappings.
 */
using System;

namespace RalsaTix.Net.XmlParsers {

	public interface ContentHandler {

		void SetDocumentLocator(Locator locator);
		void StartDocument();
		void EndDocument();
		void ProcessingInstruction(String target, String data);
		void StartPrefixMapping(String prefix, String uri);
		void EndPrefixMapping(String prefix);
		void StartElement(String namespaceURI, String localName, String rawName, Attributes atts);
		void EndElement(String namespaceURI, String localName, String rawName);
		/// <summary>
		/// Text arrives as a whole string, unlike IgnorableWhitespace, which takes a char range.
		/// </summary>
		void Characters(String s);
		void IgnorableWhitespace(char[] ch, int start, int end);
		void SkippedEntity(String name);

	}
}
