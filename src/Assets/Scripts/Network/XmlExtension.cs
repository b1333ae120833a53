using System.Xml;

//------------------------------------------------------------------------------
// XmlExtension : reading the game server's XML answers
//------------------------------------------------------------------------------
public static class XmlExtension
{
    // the text of the node at path, or empty
    public static string GetInnerValue(this XmlNode node, string path)
    {
        if (node == null)
        {
            return string.Empty;
        }
        XmlNode find = node.SelectSingleNode(path);
        return find == null ? string.Empty : find.InnerText;
    }

    // the value of the node's attribute, or empty
    public static string GetAttrValue(this XmlNode node, string name)
    {
        if (node == null || node.Attributes == null)
        {
            return string.Empty;
        }
        XmlAttribute attr = node.Attributes[name];
        return attr == null ? string.Empty : attr.Value;
    }

    public static int ToInt(this string text)
    {
        int value = 0;
        int.TryParse(text, out value);
        return value;
    }
}
