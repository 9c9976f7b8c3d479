/*
 * Holds one XML attribute's name, namespace URI and value.
 */
namespace RalsaTix.Net.XmlParsers {
    public struct SaxAttribute {
        public string Name;
        public string NamespaceURI;
        public string Value;
    }
}
