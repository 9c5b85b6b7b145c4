/*
 * A node of an XmlDocument (element, text or attribute), built on System.Xml. The indexer gives an
 * attribute of an element by name, or null when it has none.
 */
namespace Drarevex.Core.Xml {
	public class XmlNode {
		private global::System.Xml.XmlNode MyNode;

		public XmlNode(global::System.Xml.XmlNode Node) {
			MyNode = Node;
		}

		public string Name {
			get { return MyNode.Name; }
		}
		public string InnerText {
			get { return MyNode.InnerText; }
		}
		/// <summary>
		/// The value of an attribute or text node.
		/// </summary>
		public string Value {
			get { return MyNode.Value; }
		}
		public XmlNode FirstChild {
			get { return Wrap(MyNode.FirstChild); }
		}
		public XmlNode NextSibling {
			get { return Wrap(MyNode.NextSibling); }
		}
		public XmlNode this[string AttributeName] {
			get { return MyNode.Attributes == null ? null : Wrap(MyNode.Attributes[AttributeName]); }
		}

		private static XmlNode Wrap(global::System.Xml.XmlNode Node) {
			return Node == null ? null : new XmlNode(Node);
		}
	}
}
