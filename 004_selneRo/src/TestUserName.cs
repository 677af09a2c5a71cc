/*
 * Reads a user name from StreamingAssets/TestUserName.xml on the first access to either property.
 * The root's children are scanned for one whose Attr attribute is UserName, and its Value
 * attribute becomes the name; UseDefault stays true unless that name differs from "default".
 */
using System;
using System.IO;
using System.Xml;

public class TestUserName
{
    const string DefaultUserName = "default";

    static bool init = false;
    static bool mUseDefault = true;
    static string mUserName = "";

    static string FileName = "TestUserName";

    public static bool UseDefault
    {
        get
        {
            if (!init) _Init(); 
            return mUseDefault;
        }
    }

    public static string UserName
    {
        get
        {
            if (!init) _Init(); 
            return mUserName;
        }
    }

    static void _Init()
    {
        // Set before loading, so a failed load is never retried and the defaults stay: an empty
        // name and UseDefault true.
        init = true;
        XmlDocument doc = new XmlDocument();
        StreamReader sr;
        XmlReader reader;
        try
        {
            sr = new StreamReader(String.Format(UnityEngine.Application.dataPath + "/StreamingAssets/{0}.xml", FileName));
            reader = XmlReader.Create(sr);
            doc.Load(reader);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Can not load xml. " + e);
            return;
        }

        XmlElement root = doc.DocumentElement;
        if (root == null) return;
        XmlNodeList nodes = root.ChildNodes;
        if (nodes == null) return;
        
        // The scan does not stop at a match, so when several nodes carry UserName the last one
        // wins.
        for (int i = 0; i < nodes.Count; ++i)
        {
            XmlAttribute attr = nodes[i].Attributes["Attr"];
            if (attr == null) continue;
            if (!attr.Value.Equals("UserName")) continue;

            attr = nodes[i].Attributes["Value"];
            // A match without a Value attribute ends the scan and keeps any name found before it.
            if (attr == null) break;
            mUserName = attr.Value;
            mUseDefault = mUserName.Equals(DefaultUserName);
        }
    }
} 
