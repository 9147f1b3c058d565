using System;
using System.Collections.Generic;
using System.Globalization;

namespace DALTETEC.XML
{
	/// <summary>
	/// An XML element (or the document): tag, attributes, text content and child elements.
	/// </summary>
	public class XMLNode
	{
		public string tagName;
		/// <summary>
		/// The text and CDATA directly inside the element, joined; "" when none.
		/// </summary>
		public string cdata = string.Empty;
		public Dictionary<string, string> attributes = new Dictionary<string, string>();
		public List<XMLNode> children = new List<XMLNode>();

		public string GetAttributeAsString(string name)
		{
			return GetAttributeAsString(name, string.Empty);
		}

		public string GetAttributeAsString(string name, string defaultValue)
		{
			string value;
			return attributes.TryGetValue(name, out value) ? value : defaultValue;
		}

		public int GetAttributeAsInt(string name)
		{
			return GetAttributeAsInt(name, 0);
		}

		/// <summary>
		/// A missing or unparsable attribute gives the default.
		/// </summary>
		public int GetAttributeAsInt(string name, int defaultValue)
		{
			int result;
			return int.TryParse(GetAttributeAsString(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public bool GetAttributeAsBool(string name)
		{
			return GetAttributeAsBool(name, false);
		}

		/// <summary>
		/// Accepts true/false/1/0 in any case; anything else gives the default.
		/// </summary>
		public bool GetAttributeAsBool(string name, bool defaultValue)
		{
			string value = GetAttributeAsString(name).Trim();
			if (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase))
				return true;
			if (value == "0" || value.Equals("false", StringComparison.OrdinalIgnoreCase))
				return false;
			return defaultValue;
		}

		public float GetAttributeAsFloat(string name, float defaultValue)
		{
			float result;
			return float.TryParse(GetAttributeAsString(name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}
	}
}
