using System.Text;
using System.Xml;

namespace DALTETEC.XML
{
	/// <summary>
	/// Parses XML text into XMLNodes.
	/// </summary>
	public class XMLReader
	{
		/// <summary>
		/// Returns the document node ("#document"); its children[0] is the root element.
		/// </summary>
		public XMLNode read(string content)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(content.TrimStart('\uFEFF'));
			return Convert(document);
		}

		private static XMLNode Convert(XmlNode source)
		{
			XMLNode node = new XMLNode();
			node.tagName = source.Name;
			if (source.Attributes != null)
			{
				foreach (XmlAttribute attribute in source.Attributes)
					node.attributes[attribute.Name] = attribute.Value;
			}

			StringBuilder text = new StringBuilder();
			foreach (XmlNode child in source.ChildNodes)
			{
				switch (child.NodeType)
				{
					case XmlNodeType.Element:
						node.children.Add(Convert(child));
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						text.Append(child.Value);
						break;
				}
			}
			node.cdata = text.ToString();
			return node;
		}
	}
}
