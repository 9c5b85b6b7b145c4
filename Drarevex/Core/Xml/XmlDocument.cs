/*
 * An XML document read from text, built on System.Xml. GetElementsByTagName gives the matching
 * elements as XmlNode wrappers.
 */
using System.Collections.Generic;

namespace Drarevex.Core.Xml {
	public class XmlDocument {
		private global::System.Xml.XmlDocument MyDocument = new global::System.Xml.XmlDocument();

		public void LoadXml(string Text) {
			MyDocument.LoadXml(Text);
		}

		/// <summary>
		/// Every element with the name, in document order.
		/// </summary>
		public List<XmlNode> GetElementsByTagName(string Name) {
			List<XmlNode> Result = new List<XmlNode>();
			foreach (global::System.Xml.XmlNode Node in MyDocument.GetElementsByTagName(Name))
				Result.Add(new XmlNode(Node));
			return Result;
		}
	}
}
