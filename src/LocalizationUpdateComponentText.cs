/*
 * Loads UI strings from an XML resource into four static key-to-text dictionaries, taking each
 * entry's child element named after the current language code. Awake rebuilds the dictionaries for
 * the system language, then fills the assigned texts and upgrade items by looking up each object's
 * name. Setting Language to a new code rebuilds the dictionaries and refreshes this instance's
 * texts. The static helpers read whichever dictionaries were built last, so Initialize or Awake
 * must run before them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationUpdateComponentText : MonoBehaviour
{
    public Text[]       AllTexts;
    public Transform    UpgradesGrid;

    private static  IDictionary<string, string> Other = new Dictionary<string, string>();
    private static  IDictionary<string, string> ConstantWordsDictionary = new Dictionary<string, string>();
    private static  IDictionary<string, string> UpgradesProbabilityDictionary = new Dictionary<string, string>();
    private static  IDictionary<string, string> UpgradesIncreaseDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Shared by all instances. Initialize overwrites it from the system language, so a code chosen
    /// earlier is replaced on the next Awake.
    /// </summary>
    private static  string _language = "EN";
    private void Awake()
    {
        Initialize();
        SetAllText();
    }

    private void SetAllText()
    {
        for(int i = 0; i < AllTexts.Length; i++)
        {
            if (AllTexts[i] != null)
            {
                // Texts are matched by GameObject name. A missing key or an empty result leaves
                // the existing text unchanged.
                string appendText = GetText(AllTexts[i].gameObject.name, Other);
                if (!string.IsNullOrEmpty(appendText))
                    AllTexts[i].text = appendText;
    
            }
        }
        // Each upgrade child gets a probability string and an increase string, both keyed by its
        // name. A child without UpgradeScript throws, and the catch logs it so the remaining
        // children are still processed.
        for(int i = 0; i < UpgradesGrid.childCount; i++)
        {
            try
            {
                string appendText = GetText(UpgradesGrid.GetChild(i).name, UpgradesProbabilityDictionary);
                if (!string.IsNullOrEmpty(appendText))
                    UpgradesGrid.GetChild(i).GetComponent<UpgradeScript>().TextProbability = appendText;
                appendText = GetText(UpgradesGrid.GetChild(i).name, UpgradesIncreaseDictionary);
                if (!string.IsNullOrEmpty(appendText))
                    UpgradesGrid.GetChild(i).GetComponent<UpgradeScript>().TextIncrease = appendText;
            }
            catch(System.Exception)
            {
                Debug.Log("Component for translate not found");
            }
        }

    }

    public static string GetConstText(string key)
    {
        return GetText(key, ConstantWordsDictionary);
    }

    public static void SetTextTo(UnityEngine.UI.Text Text)
    {
        if (Text != null)
        {
            string appendText = GetText(Text.gameObject.name, Other);
            if (!string.IsNullOrEmpty(appendText))
                Text.text = appendText;
        }
    }

    /// <summary>
    /// Maps 0 to English and 1 to Russian through the Language setter. Any other id changes
    /// nothing.
    /// </summary>
    public void SetLanguage(int languageId)
    {
        Debug.Log("Set Language" + languageId);
        switch (languageId)
        {
            case 0:
                Language = "EN";
                break;
            case 1:
                Language = "RU";
                break;
            default:
                break;
        }
    }

    public static string GetLanguage()
    {
        return _language;
    }

    public static void Initialize()
    {
        _language = LongToShortLang(Application.systemLanguage);
        CreateContent();
    }

    public string Language
    {
        set
        {
            // Only a changed code rebuilds, because _addContent reads _language while parsing.
            // Only this instance's texts are refreshed afterwards.
            if (_language != value)
            {
                _language = value;
                CreateContent();
                SetAllText();
            }            
        }
        get
        {
            return _language;
        }
    }

    /// <summary>
    /// Returns null when the key is absent, since TryGetValue sets the out value to its default.
    /// </summary>
    public static string GetText (string key, IDictionary<string, string> Content)
    {       
        string appendText = string.Empty;
        Content.TryGetValue(key, out appendText);
        return appendText;
    }

    // funcs
    private static string LongToShortLang (SystemLanguage lang)
    {        
        // Belarusian, Russian and Ukrainian systems get the Russian texts. Every other language
        // falls back to English.
        switch (lang)
        {
            case SystemLanguage.Belarusian:
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
                return "RU";
            case SystemLanguage.English:
                return "EN";
            default:
                return "EN";
        }
    }

    /// <summary>
    /// Clears the target, then fills it from each TextKey child's name attribute. The value comes
    /// from the first child whose element name equals the current language code; keys without such
    /// a child are skipped.
    /// </summary>
    private static void _addContent(XmlNode xNode, ref IDictionary<string, string> _content)
    {
        _content.Clear();
        foreach (XmlNode xSectionNode in xNode.ChildNodes)
        {
            if (xSectionNode.LocalName == "TextKey")
            {
                string TextKey = xSectionNode.Attributes.GetNamedItem("name").Value;
                string TextContent = string.Empty;
                foreach (XmlNode xTextContentNode in xSectionNode)
                {
                    if (xTextContentNode.LocalName == _language)
                    {
                        TextContent = xTextContentNode.InnerText;
                       
                        // A key repeated within a section ends up holding an error message instead
                        // of either text.
                        if (_content.ContainsKey(TextKey))
                        {
                            _content.Remove(TextKey);
                            _content.Add(TextKey, TextKey + " has been found multiple times in the XML allowed only once!");
                        }
                        else
                            _content.Add(TextKey, !string.IsNullOrEmpty(TextContent) ? TextContent : "No Text for " + TextKey + " found");
                        break;
                    }
                }
            }
        }
    }

    private static bool CreateContent ()
    {
        XmlDocument _xDocument = new XmlDocument();
        _xDocument.LoadXml(Resources.Load("LocalizationText").ToString());
        if (_xDocument == null)
        {
            System.Console.WriteLine("Couldnt Load Xml");
            return false;
        }

        XmlNode _xNode;
        // The second top-level node's first four children are read in order as the general,
        // constant-word, upgrade-probability and upgrade-increase sections.
        _xNode = _xDocument.ChildNodes.Item(1).ChildNodes.Item(0);
        _addContent(_xNode, ref Other);
        _xNode = _xDocument.ChildNodes.Item(1).ChildNodes.Item(1);
        _addContent(_xNode, ref ConstantWordsDictionary);
        _xNode = _xDocument.ChildNodes.Item(1).ChildNodes.Item(2);
        _addContent(_xNode, ref UpgradesProbabilityDictionary);
        _xNode = _xDocument.ChildNodes.Item(1).ChildNodes.Item(3);
        _addContent(_xNode, ref UpgradesIncreaseDictionary);

        return true;
    }
}
