/*
 * Parses one fixed XML string with XMLReader and checks the resulting XMLNode tree and its typed
 * attribute getters, each test building its own reader.
 */
using DALTETEC.XML;
using Xunit;

public class XMLReaderTests
{
	/// <summary>
	/// Root attributes cover each getter case, including two booleans differing in case and the
	/// unparsable "x".
	/// </summary>
	const string Document = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
		"<config version=\"3\" ratio=\"0.5\" enabled=\"true\" off=\"FALSE\" name=\"berry\" bad=\"x\">\n" +
		"\t<item id=\"a\">some <![CDATA[text]]></item>\n" +
		"\t<!-- a comment is no child -->\n" +
		"\t<item id=\"b\"><part/></item>\n" +
		"</config>";

	[Fact]
	public void ReadGivesTheRootElementWithItsChildrenTextAndAttributes()
	{
		// The config element is the first child of what read returns.
		XMLNode root = new XMLReader().read(Document).children[0];
		Assert.Equal("config", root.tagName);
		// The XML comment between the items is not counted as a child.
		Assert.Equal(2, root.children.Count);
		// Plain text and the CDATA section join into one cdata string.
		Assert.Equal("some text", root.children[0].cdata);
		Assert.Equal("b", root.children[1].attributes["id"]);
		Assert.Equal("part", root.children[1].children[0].tagName);
		Assert.Equal("", root.children[1].cdata);
	}

	[Fact]
	public void AttributesParseOrFallBackToTheirDefaults()
	{
		XMLNode root = new XMLReader().read(Document).children[0];
		Assert.Equal("berry", root.GetAttributeAsString("name"));
		Assert.Equal("d", root.GetAttributeAsString("missing", "d"));
		Assert.Equal(3, root.GetAttributeAsInt("version"));
		// "x" does not parse, so the default 7 comes back.
		Assert.Equal(7, root.GetAttributeAsInt("bad", 7));
		Assert.True(root.GetAttributeAsBool("enabled"));
		// Upper-case "FALSE" still reads as false, overriding the true default.
		Assert.False(root.GetAttributeAsBool("off", true));
		Assert.False(root.GetAttributeAsBool("missing"));
		Assert.True(root.GetAttributeAsBool("bad", true));
		Assert.Equal(0.5f, root.GetAttributeAsFloat("ratio", 0f));
		Assert.Equal(2.5f, root.GetAttributeAsFloat("missing", 2.5f));
	}
}
