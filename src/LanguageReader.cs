using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Holds name-to-text pairs for one language, read from the child elements of that language's node.
/// </summary>
public class LanguageReader
{
    public bool update;
    private Hashtable XML_Strings;

    // Initialize the values from a given Xml file.
    public LanguageReader(string xml, string language, bool isLocal)
    {
        
        // isLocal decides what xml holds: a file path, or the XML text itself.
        if (isLocal)
        {
            SetLocalLanguage(xml,language);
        }
        else
        {            
        SetLanguageOnWeb(xml,language);
        }
        
    }


    // Method to get the complete language data from a web service.
    public void SetLanguageOnWeb(string xmlText, string language)
    {
        // Create a new XmlDocument and load it with the data.
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(new StringReader(xmlText));

        // Create the hashtable.
        XML_Strings = new Hashtable();

        // Get the specific language.
        XmlElement root = xmlDoc.DocumentElement[language];
        // With an unknown language the table stays empty and update is not set, so every lookup
        // logs an error.
        if(root != null)        {


            // Every child must be an element; a comment or text node fails the cast in foreach.
            foreach (XmlElement childNode in root)
            {
                // Names must be unique, because Hashtable.Add throws on a duplicate key.
                XML_Strings.Add(childNode.GetAttribute("name"), childNode.InnerText);
            }

            //Update translated Elements
            update = true;
        }
        else
        {
            Debug.LogError("Language does not exists: " + language);
        }

    }

    // Method to get the complete language data from a static xml file.
    public void SetLocalLanguage(string path, string language)
    {

        // Create a new XmlDocument and load it with the data.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(path);

        // Create the hashtable.
        XML_Strings = new Hashtable();

        // Get the specific language.
        XmlElement root = xmlDoc.DocumentElement[language];
        if (root != null)
        {

            foreach (XmlElement childNode in root)
            {
                XML_Strings.Add(childNode.GetAttribute("name"), childNode.InnerText);
            }

            //Update translated Elements
            update = true;
        }
        else
        {
            Debug.LogError("The specified language does not exist: " + language);
        }
    }

    // Get a string from the hashtable.
    public string getString(string _name)
    {
        // Checks if the event exists.
        if (!XML_Strings.ContainsKey(_name))
        {
            Debug.LogError("This string is not present in the XML file where you're reading: " + _name);
            // An unknown name returns an empty string, so callers never receive null.
            return "";
        }
        return (string)XML_Strings[_name];
    }


}
