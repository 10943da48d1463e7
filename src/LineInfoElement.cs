/*
 * Extends XmlElement so that each element can carry the line and column set through SetLineInfo.
 * Both default to -1, and HasLineInfo returns true even if no position was ever set.
 */
using System.Xml;

public class LineInfoElement : XmlElement, IXmlLineInfo
{
	private int lineNumber = -1;
	private int linePosition = -1;

	internal LineInfoElement( string prefix, string localname, string nsURI, XmlDocument doc )
		: base( prefix, localname, nsURI, doc )
	{
	}

	public void SetLineInfo( int linenum, int linepos )
	{
		lineNumber = linenum;
		linePosition = linepos;
	}

	public int LineNumber
	{
		get { return lineNumber; }
	}

	public int LinePosition
	{
		get { return linePosition; }
	}

	public bool HasLineInfo()
	{
		return true;
	}
}
