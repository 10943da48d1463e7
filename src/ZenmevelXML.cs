using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Small readers over System.Xml for the game's XML files (lobby setup scripts and the like). A
/// missing attribute gives the default the caller passes, or an empty string, 0 or the enum's
/// zero value. Between StartRememberingRequestedAttributeNames and
/// GetRememberedRequestedAttributeNames every attribute name asked for is remembered, so a
/// caller can reject attributes it never asked for (usually misspellings).
/// </summary>
public static class ZenmevelXML
{
    [ThreadStatic]
    private static List<string> rememberedRequestedAttributeNames;

    #region Loading
    /// <summary>
    /// The root element of the XML file at Filename, or null (with the reason logged) when the
    /// file is missing or not well-formed.
    /// </summary>
    public static XmlElement ZenmevelLoadRootElement( string Filename )
    {
        try
        {
            XmlDocument document = new XmlDocument();
            document.Load( Filename );
            return document.DocumentElement;
        }
        catch ( Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelXML.ZenmevelLoadRootElement could not load " + Filename + ": " + e.Message, Verbosity.Displayed );
            return null;
        }
    }
    #endregion

    #region Remembering requested attribute names
    /// <summary>
    /// Starts a fresh list of the attribute names requested from here on (on this thread).
    /// </summary>
    public static void StartRememberingRequestedAttributeNames()
    {
        rememberedRequestedAttributeNames = new List<string>();
    }

    /// <summary>
    /// The attribute names requested since StartRememberingRequestedAttributeNames; remembering
    /// stops here. Empty if remembering was never started.
    /// </summary>
    public static List<string> GetRememberedRequestedAttributeNames()
    {
        List<string> toReturn = rememberedRequestedAttributeNames ?? new List<string>();
        rememberedRequestedAttributeNames = null;
        return toReturn;
    }

    private static void RememberRequestedAttributeName( string Name )
    {
        if ( rememberedRequestedAttributeNames != null && !rememberedRequestedAttributeNames.Contains( Name ) )
            rememberedRequestedAttributeNames.Add( Name );
    }

    /// <summary>
    /// Names of all attributes present on the element, in document order.
    /// </summary>
    public static List<string> ZenmevelGetAllAttributeNames( XmlElement Element )
    {
        List<string> toReturn = new List<string>();
        foreach ( XmlAttribute attribute in Element.Attributes )
            toReturn.Add( attribute.Name );
        return toReturn;
    }
    #endregion

    #region Attributes
    public static string ZenmevelGetAttributeAsString( XmlElement Element, string Name )
    {
        return ZenmevelGetAttributeAsString( Element, Name, string.Empty );
    }

    /// <summary>
    /// The attribute's text, or DefaultValue when the element has no such attribute.
    /// </summary>
    public static string ZenmevelGetAttributeAsString( XmlElement Element, string Name, string DefaultValue )
    {
        RememberRequestedAttributeName( Name );
        XmlAttribute attribute = Element.Attributes[Name];
        if ( attribute == null )
            return DefaultValue;
        return attribute.Value;
    }

    public static int ZenmevelGetAttributeAsInt( XmlElement Element, string Name )
    {
        return ZenmevelGetAttributeAsInt( Element, Name, 0 );
    }

    /// <summary>
    /// The attribute as a whole number (invariant culture), or DefaultValue when missing. Text
    /// that is not a number throws, naming the attribute.
    /// </summary>
    public static int ZenmevelGetAttributeAsInt( XmlElement Element, string Name, int DefaultValue )
    {
        RememberRequestedAttributeName( Name );
        XmlAttribute attribute = Element.Attributes[Name];
        if ( attribute == null )
            return DefaultValue;
        int toReturn;
        if ( !int.TryParse( attribute.Value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out toReturn ) )
            throw new Exception( "ZenmevelXML: attribute '" + Name + "' on node '" + Element.Name + "' should be a whole number but is '" + attribute.Value + "'." );
        return toReturn;
    }

    public static T ZenmevelGetAttributeAsEnum<T>( XmlElement Element, string Name ) where T : struct
    {
        return ZenmevelGetAttributeAsEnum<T>( Element, Name, default( T ) );
    }

    /// <summary>
    /// The attribute as a value of enum T, by name (case ignored) or number, or DefaultValue when
    /// missing. A name that is not in T throws, naming the attribute.
    /// </summary>
    public static T ZenmevelGetAttributeAsEnum<T>( XmlElement Element, string Name, T DefaultValue ) where T : struct
    {
        RememberRequestedAttributeName( Name );
        XmlAttribute attribute = Element.Attributes[Name];
        if ( attribute == null )
            return DefaultValue;
        T toReturn;
        if ( !Enum.TryParse<T>( attribute.Value.Trim(), true, out toReturn ) )
            throw new Exception( "ZenmevelXML: attribute '" + Name + "' on node '" + Element.Name + "' has value '" + attribute.Value + "', which is not a " + typeof( T ).Name + "." );
        return toReturn;
    }
    #endregion

    #region Children
    /// <summary>
    /// The element's child elements in document order (text and comments are left out).
    /// </summary>
    public static List<XmlElement> ZenmevelGetChildren( XmlElement Element )
    {
        List<XmlElement> toReturn = new List<XmlElement>();
        foreach ( XmlNode node in Element.ChildNodes )
        {
            XmlElement child = node as XmlElement;
            if ( child != null )
                toReturn.Add( child );
        }
        return toReturn;
    }

    /// <summary>
    /// The element's child elements named NodeName, in document order.
    /// </summary>
    public static List<XmlElement> ZenmevelGetChildrenOfType( XmlElement Element, string NodeName )
    {
        List<XmlElement> toReturn = new List<XmlElement>();
        foreach ( XmlNode node in Element.ChildNodes )
        {
            XmlElement child = node as XmlElement;
            if ( child != null && child.Name == NodeName )
                toReturn.Add( child );
        }
        return toReturn;
    }
    #endregion
}
