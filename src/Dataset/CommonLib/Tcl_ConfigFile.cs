/*
 * Loads flat key/value settings from the appSettings elements of an XML file, keeps them in memory
 * and writes them back in the same layout. The constructor can first create the file, either by
 * copying a template or by writing an empty skeleton, and then parses each attributed child
 * element into four collections that share the same keys: value, help text, hidden flag and
 * boolean flag. The SettingsString, SettingsInt and SettingsBool methods move one value between a
 * caller's variable and the in-memory value. Nothing reaches disk until SaveConfig rewrites the
 * whole file from these collections.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.Xml;
using System.Text;

namespace Dataset.CommonLib
{
    public class Tcl_Exception : Exception 
    {
        public Tcl_Exception(string message)
            : base(message)
        {
        }
        public Tcl_Exception(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class Tcl_ConfigFile
    {
        /// <summary>
        /// Chooses the direction for the Settings* methods: Load copies the stored value into the
        /// ref variable, and Save copies the variable into memory.
        /// </summary>
        public enum Operation
        {
            Load,
            Save
        }

        /// <summary>
        /// The other three collections are filled alongside this one by the constructor, but
        /// SetSettings changes only this one. A default NameValueCollection matches keys
        /// case-insensitively.
        /// </summary>
        NameValueCollection _Settings = null;
        NameValueCollection _SettingsHelp = null;
        NameValueCollection _SettingsHidden = null;
        NameValueCollection _SettingsBoolean = null;

        public Tcl_ConfigFile(string configFile)
            : this(configFile, false)
        {
        }
        public Tcl_ConfigFile(string configFile, bool CreateIfMissing)
            : this(configFile, CreateIfMissing, null)
        {
        }

        string ConfigFile = string.Empty;
        /// <summary>
        /// The file must exist once creation is done, or FileNotFoundException is thrown. The same
        /// exception is thrown when creation was requested and a named template is missing.
        /// </summary>
        public Tcl_ConfigFile(string configFile, bool CreateIfMissing, string TemplateFileName)
        {

            ConfigFile = configFile;

            if (CreateIfMissing == true)
            {
                // The template is copied only when the target is missing and a template name is
                // given, so an existing file is never overwritten.
                if (!File.Exists(configFile) && !(string.IsNullOrEmpty(TemplateFileName)))
                {
                    if (!File.Exists(TemplateFileName))
                        throw new FileNotFoundException(string.Format("Application configuration file '{0}' not found.", TemplateFileName));
                    File.Copy(TemplateFileName, ConfigFile);
                }

                if (!File.Exists(configFile))
                {
                    // _Settings is still null here, so SaveConfig writes a configuration element
                    // holding an empty appSettings element.
                    SaveConfig();
                }
            }

            if (!File.Exists(configFile))
            {
                throw new FileNotFoundException(string.Format("Application configuration file '{0}' not found.", configFile));
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(ConfigFile);

            

            // GetElementsByTagName matches at any depth, so several appSettings blocks merge into
            // one set of collections.
            XmlNodeList nodes = doc.GetElementsByTagName("appSettings");

            _Settings = new NameValueCollection();
            _SettingsHelp = new NameValueCollection();
            _SettingsHidden = new NameValueCollection();
            _SettingsBoolean = new NameValueCollection();

            foreach (XmlNode node in nodes)
            {

                foreach (XmlNode n in node.ChildNodes)
                {
                    // Whitespace and comment nodes have null Attributes and are skipped. Any
                    // element child must carry key and value attributes, or the indexer returns
                    // null and .Value throws out of the constructor.
                    if (n.Attributes != null)
                    {
                        // Add appends to an existing key, so two entries with key "a" and values
                        // "1" and "2" are read back as "1,2".
                        _Settings.Add(n.Attributes["key"].Value, n.Attributes["value"].Value);
                        string settingHelp = "";
                        try
                        {
                            // A missing attribute makes the indexer return null, and the
                            // NullReferenceException from .Value is swallowed, leaving the
                            // default.
                            settingHelp = n.Attributes["help"].Value;
                        }
                        catch
                        {
                        }
                        _SettingsHelp.Add(n.Attributes["key"].Value, settingHelp);

                        string settingHidden = "false";

                        try
                        {
                            settingHidden = n.Attributes["hidden"].Value;
                        }
                        catch
                        {
                        }
                        _SettingsHidden.Add(n.Attributes["key"].Value, settingHidden);

                        string settingBoolean = "false";

                        try
                        {
                            settingBoolean = n.Attributes["boolean"].Value;
                        }
                        catch
                        {
                        }
                        _SettingsBoolean.Add(n.Attributes["key"].Value, settingBoolean);
                    }
                }
            }
        }

        public string[] SettingNames
        {
            get
            {
                // Returns one name for each distinct key, even when the file repeated a key.
                return _Settings.AllKeys;
            }
        }

        public string SettingHelp(string settingName)
        {
            string retValue = "";
            

            try
            {
                retValue = _SettingsHelp[settingName];
            }
            catch (Exception)
            {
            }

            return retValue;
        }

        public bool IsSettingHidden(string settingName)
        {
            bool retValue = false;

            try
            {
                // The flag is parsed again on each call, and any exception from the conversion
                // yields false.
                retValue = cl_Utils.ToBoolean(_SettingsHidden[settingName]);
            }
            catch (Exception)
            {
            }

            return retValue;
        }

        public bool IsSettingBoolean(string settingName)
        {
            bool retValue = false;
            try
            {
                retValue = cl_Utils.ToBoolean(_SettingsBoolean[settingName]);
            }
            catch (Exception)
            {
            }
            return retValue;
        }


        public bool hasSetting(string settingName)
        {
            bool res = false;

            // This uses an exact, case-sensitive comparison, while the collection indexer is
            // case-insensitive. hasSetting("Port") is false for a stored "port", although
            // Settings("Port") finds it.
            foreach (string key in _Settings.AllKeys)
            {
                if (key == settingName) res = true;
            }

            return res;
        }


        public void SettingsString(string settingName, Operation operation, ref string value)
        {
            if (operation == Operation.Load)
                value =  Settings(settingName);
            else
                SetSettings(settingName, value);
        }
        /// <summary>
        /// Save stores value.ToString(), and Load converts the text back with cl_Utils.ToInt.
        /// </summary>
        public void SettingsInt(string settingName, Operation operation, ref int value)
        {
            if (operation == Operation.Load)
                value = cl_Utils.ToInt(Settings(settingName));
            else
                SetSettings(settingName, value.ToString());
        }
        public void SettingsBool(string settingName, Operation operation, ref bool value)
        {
            if (operation == Operation.Load)
                value = cl_Utils.ToBoolean(Settings(settingName));
            else
                SetSettings(settingName, value.ToString());
        }

        /// <summary>
        /// For an unknown key the indexer returns null rather than throwing, so callers receive
        /// null, not "".
        /// </summary>
        string Settings(string settingName)
        {
            string retValue = "";

            try
            {
                retValue = _Settings[settingName];
            }
            catch (Exception)
            { 
                
            }

            return retValue;
        }
        void SetSettings(string settingName, string value)
        {
            // The setter replaces all values of an existing key or appends a new key. A new key
            // has no help or flag entries, so SaveConfig writes only its key and value.
            _Settings[settingName] = value;
        }

        public void SaveConfig()
        {

            // This overwrites the file in UTF-8 with the in-memory state, dropping anything
            // outside appSettings.
            XmlTextWriter w = new XmlTextWriter(ConfigFile, System.Text.Encoding.UTF8);
            w.WriteStartDocument();
            // The writer does not indent, so line breaks are written raw to keep one element per
            // line.
            w.WriteRaw("\r\n");
            w.WriteStartElement("configuration");
            w.WriteRaw("\r\n");

            w.WriteStartElement("appSettings");
            w.WriteRaw("\r\n");

            
            if (_Settings != null)
            {
                for (int index = 0; index < _Settings.Count; index++)
                {
                    w.WriteStartElement("add");

                    w.WriteStartAttribute("key", string.Empty);
                    w.WriteString(_Settings.GetKey(index));
                    w.WriteEndAttribute();

                    w.WriteStartAttribute("value", string.Empty);
                    // Get(index) joins repeated values with commas, so a duplicated key is saved
                    // as a single entry.
                    w.WriteString(_Settings.Get(index));
                    w.WriteEndAttribute();

                    // Help, hidden and boolean are written back when the loaded entry had them.
                    string key = _Settings.GetKey(index);
                    if (!string.IsNullOrEmpty(_SettingsHelp[key])) w.WriteAttributeString("help", _SettingsHelp[key]);
                    // Only true flags are written. A false flag is omitted and reads back as the
                    // default "false".
                    if (IsSettingHidden(key)) w.WriteAttributeString("hidden", "true");
                    if (IsSettingBoolean(key)) w.WriteAttributeString("boolean", "true");

                    w.WriteEndElement();
                    w.WriteRaw("\r\n");
                }
                
            }
            
            w.WriteEndElement();
            w.WriteRaw("\r\n");

            w.WriteEndElement();
            w.WriteRaw("\r\n");

            w.Close();
        }

        public DialogResult ShowEditDialog()
        {
            DialogResult res = DialogResult.Cancel;

            
            return res;
        }


    }
}
