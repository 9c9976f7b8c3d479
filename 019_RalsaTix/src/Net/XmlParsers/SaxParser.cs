/*
 * Turns the pull-style reads of an XmlTextReader into SAX-style push callbacks on a
 * ContentHandler, which setContentHandler must supply before parse runs. The stream and url
 * overloads only build a reader and pass it to the reader overload. Namespace declarations are
 * tracked on a stack: each element pushes a null marker and then each prefix it declares, and
 * closing the element pops back to that marker, ending each of those mappings. Any failure is
 * logged and rethrown as a SAXParseException carrying the reader's line number, and the reader is
 * closed whether parsing succeeds or fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using garsaTra.CF.Util;

namespace  RalsaTix.Net.XmlParsers
{   
	/// <summary>
	/// Sax Parser 
	/// </summary>
	public class SaxParser
	{
		/// <summary>
		/// parse calls this directly, so if it was never set the NullReferenceException surfaces as
		/// a SAXParseException.
		/// </summary>
		private ContentHandler Handler;

		/// <summary>
		/// Method : setContentHandler
		/// </summary>
		/// <param name="handler"></param>
		public void setContentHandler(ContentHandler handler)
		{
			Handler = handler;
		}

		/// <summary>
		/// Method : parse
		/// </summary>
		/// <param name="stream"></param>
		public void parse(Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			parse(reader);
		}

		/// <summary>
		/// Method : Parse
		/// </summary>
		/// <param name="url"></param>
		public void parse(string url)
		{
			XmlTextReader reader = new XmlTextReader(url);
			parse(reader);
		}

		/// <summary>
		/// Method : parse
		/// </summary>
		/// <param name="reader"></param>
		public void parse(XmlTextReader reader)
		{
			// Prefix stack for namespace prefixes        
			Stack prefixStack = new Stack();
			Locator locator = new Locator();
			SAXParseException parseException = new SAXParseException();
			try
			{
				// A null resolver keeps the reader from loading external resources.
				reader.XmlResolver = null;
				// Added to the reader's name table; an attribute whose NamespaceURI equals this is
				// a namespace declaration, not an ordinary attribute.
				object nsXmlNSQualifiedName = reader.NameTable.Add("http://www.w3.org/2000/xmlns/");
				Handler.StartDocument();
				while (reader.Read())
				{
					string prefix = null;
					locator.LineNumber = reader.LineNumber;
					locator.ColumnNumber = reader.LinePosition;
					// The same Locator is updated and passed again before every node, so handlers
					// always see the current position.
					Handler.SetDocumentLocator(locator);
					switch (reader.NodeType)
					{
							// Start elements; empty elements also get their end element reported.
						case XmlNodeType.Element:
							prefixStack.Push(null);
							Attributes currAttributes = new Attributes();
							while (reader.MoveToNextAttribute())
							{
								if (reader.NamespaceURI.Equals(nsXmlNSQualifiedName))
								{
									// A default declaration (xmlns=) maps the empty prefix;
									// xmlns:a= maps "a", which is pushed and later ended when the
									// element closes.
									prefix = "";
									if (reader.Prefix == "xmlns")
									{
										prefix = reader.LocalName;
									}
									prefixStack.Push(prefix);
									Handler.StartPrefixMapping(prefix, reader.Value);
								}
								else
								{
									SaxAttribute attributes = new SaxAttribute();
									attributes.Name = reader.Name;
									attributes.NamespaceURI = reader.NamespaceURI;
									attributes.Value = reader.Value;
									currAttributes.attArray.Add(attributes);
								}
							}
							// Moves back from the last attribute to the element, so the name and
							// namespace passed to StartElement are the element's own.
							reader.MoveToElement();
							Handler.StartElement(reader.NamespaceURI, reader.LocalName, reader.Name, currAttributes.TrimArray());
							// An empty element produces no EndElement node, so its end and its
							// prefix cleanup are reported here instead.
							if (reader.IsEmptyElement)
							{
								Handler.EndElement(reader.NamespaceURI, reader.LocalName, reader.Name);
								prefix = (string) prefixStack.Pop();
								while (prefix != null)
								{
									Handler.EndPrefixMapping(prefix);
									prefix = (string) prefixStack.Pop();
								}
							}
							break;
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:
						case XmlNodeType.SignificantWhitespace:
							Handler.Characters(reader.Value);
							break;
						case XmlNodeType.EndElement:
							Handler.EndElement(reader.NamespaceURI, reader.LocalName, reader.Name);
							// Pops this element's prefix mappings down to its null marker and
							// ends each one.
							prefix = (string) prefixStack.Pop();
							while (prefix != null)
							{
								Handler.EndPrefixMapping(prefix);
								prefix = (string) prefixStack.Pop();
							}
							break;
							//  This section outputs information about the document processing instructions.
						case XmlNodeType.ProcessingInstruction:
							Handler.ProcessingInstruction(reader.Name, reader.Value);
							break;
							//  This section outputs information about the document whitespace.
						case XmlNodeType.Whitespace:
						{
							char[] whiteChars = reader.Value.ToCharArray();
							Handler.IgnorableWhitespace(whiteChars, 0, 1);
							break;
						}
						case XmlNodeType.EntityReference:
							Handler.SkippedEntity(reader.Name);
							break;
						case XmlNodeType.Attribute:
						case XmlNodeType.XmlDeclaration:
						case XmlNodeType.Entity:
						case XmlNodeType.DocumentType:
						{
							break;
						}
					}
				}
				Handler.EndDocument();
			}
			catch (Exception exp)
			{
				LogFile.Instance.AddException(exp);
				// Only the line number and the base exception's text are carried over into the
				// rethrown exception.
				parseException.LineNumber = reader.LineNumber.ToString();
				parseException.SystemID = "";
				parseException.SaxMessage = exp.GetBaseException().ToString();
				throw parseException;
			}
			finally
			{
				if (reader.ReadState != ReadState.Closed)
				{
					reader.Close();
				}
			}
		}
	}
}
