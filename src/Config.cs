/*
 * Keeps application settings in a Hashtable cache backed by a key under the current user's
 * registry hive. Each property reads through Get, which returns a cached value if there is one, or
 * else reads the named string value from the registry, converts it with a TypeConverter and caches
 * the result. A missing value returns the property's default and is not cached. Setters and Set
 * change only the cache, and nothing reaches the registry until Save writes every cached entry
 * back as a string.
 */
using System.Collections;
using System.Drawing;
using Microsoft.Win32;
using System.ComponentModel;

namespace Bytescout.SpreadsheetTools
{
    public class Config
    {
        /// <summary>
        /// Holds both values loaded by Get and values assigned by setters or Set, and Save writes
        /// all of them; because it is public, any entry added here directly is persisted too.
        /// </summary>
        public Hashtable options = new Hashtable();
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER; Get reads values from it and Save writes to it.
        /// </summary>
        private string strKey;
        /// <summary>
        /// True only for instances built with the section constructor.
        /// </summary>
        public bool Subsection;

        public System.Drawing.Rectangle WindowPlacement
        {
            // Rectangle.Empty is returned when the registry has no value; a stored value is parsed
            // back from the string form that Save wrote through the Rectangle converter.
            get { return Get<Rectangle>("WindowPlacement", Rectangle.Empty); }
            set { options["WindowPlacement"] = value; }
        }

        public bool IsMaximized
        {
            get { return Get<bool>("IsMaximized", false); }
            set { options["IsMaximized"] = value; }
        }

        public string LastUsedFolder1
        {
            get { return Get<string>("LastUsedFolder1", ""); }
            set { options["LastUsedFolder1"] = value; }
        }

        public string LastUsedFolder2
        {
            get { return Get<string>("LastUsedFolder2", ""); }
            set { options["LastUsedFolder2"] = value; }
        }

        public string LastUsedFolder3
        {
            get { return Get<string>("LastUsedFolder3", ""); }
            set { options["LastUsedFolder3"] = value; }
        }

        public string LastUsedFolder4
        {
            get { return Get<string>("LastUsedFolder4", ""); }
            set { options["LastUsedFolder4"] = value; }
        }

        public bool DoNotAskRemove
        {
            get { return Get<bool>("DoNotAskRemove", false); }
            set { options["DoNotAskRemove"] = value; }
        }

        public bool DoNotAskClear
        {
            get { return Get<bool>("DoNotAskClear", false); }
            set { options["DoNotAskClear"] = value; }
        }

        public string OutputDirectory
        {
            get { return Get<string>("OutputDirectory", ""); }
            set { options["OutputDirectory"] = value; }
        }


        public OutputFormat OutputFormat
        {
            // The key matches the setting name that a profile loads into options.
            get { return Get<OutputFormat>("OutputFormat", OutputFormat.XLS); }
            set { options["OutputFormat"] = value; }
        }



        public System.Drawing.Rectangle ViewerPlacement
        {
            get { return Get<Rectangle>("ViewerPlacement", Rectangle.Empty); }
            set { options["ViewerPlacement"] = value; }
        }

        public bool IsViewerMaximized
        {
            get { return Get<bool>("IsViewerMaximized", false); }
            set { options["IsViewerMaximized"] = value; }
        }

        public int Column1Width
        {
            // A stored "250" converts to 250 through the Int32 converter; with no stored value the
            // getter returns 360, which is not cached and so is not written by Save unless it is
            // assigned.
            get { return Get<int>("Column1Width", 360); }
            set { options["Column1Width"] = value; }
        }

        public int Column2Width
        {
            get { return Get<int>("Column2Width", 80); }
            set { options["Column2Width"] = value; }
        }


        public bool ExploreOutputFolder
        {
            get { return Get<bool>("ExploreOutputFolder", true); }
            set { options["ExploreOutputFolder"] = value; }
        }

        public FinalActions FinalAction
        {
            // Enum values are stored by member name, so Save writes "Explore" for the default and
            // Get parses that name back.
            get { return Get<FinalActions>("FinalAction", FinalActions.Explore); }
            set { options["FinalAction"] = value; }
        }

        public PDFDocScout.PageSize PDFPageSize
        {
            get { return Get<PDFDocScout.PageSize>("PDFPageSize", PDFDocScout.PageSize.A3); }
            set { options["PDFPageSize"] = value; }
        }

        public PDFDocScout.PageOrientation PDFPageOrientation
        {
            get { return Get<PDFDocScout.PageOrientation>("PDFPageOrientation", PDFDocScout.PageOrientation.Portrait); }
            set { options["PDFPageOrientation"] = value; }
        }

        public bool HTMLCreateSubfolder
        {
            get { return Get<bool>("HTMLCreateSubfolder", true); }
            set { options["HTMLCreateSubfolder"] = value; }
        }

        public bool CSVCreateSubfolder
        {
            get { return Get<bool>("CSVCreateSubfolder", true); }
            set { options["CSVCreateSubfolder"] = value; }
        }

        public bool TXTCreateSubfolder
        {
            get { return Get<bool>("TXTCreateSubfolder", true); }
            set { options["TXTCreateSubfolder"] = value; }
        }

        public Config()
        {
            strKey = CustomTypes._REGISTRY_KEY_;
        }

        public Config(string section)
        {
            Subsection = true;
            // With section "Viewer", settings live under Software\SheetVendor\Spreadsheet
            // Tools\Viewer, apart from the root instance's values.
            strKey = CustomTypes._REGISTRY_KEY_ + @"\" + section;
        }

        /// <summary>
        /// defaultValue is cast straight to T, so its boxed type must be exactly T: passing 0L for
        /// an int setting throws InvalidCastException.
        /// </summary>
        public T Get<T>(string optionName, object defaultValue)
        {
            if (options.Contains(optionName))
            {
                // A value placed here by Set or a setter with a different type than T makes this
                // cast throw.
                return (T)options[optionName];
            }
            else
            {
                // Значение не загружено из реестра
                string regValue = (string)Registry.GetValue(@"HKEY_CURRENT_USER\" + strKey, optionName, null);
                if (regValue == null)
                    return (T)defaultValue;

                System.ComponentModel.TypeConverter conv;
                // int[] settings are converted by IntegerArrayConverter rather than the converter
                // TypeDescriptor would choose, matching the same special case in Save.
                if (typeof(T) == typeof(int[]))
                {
                    conv = new IntegerArrayConverter();
                }
                else
                {
                    conv = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                }
                object result = conv.ConvertFromString(regValue);
                // Caching the converted value means later reads skip the registry and Save writes
                // it back.
                options[optionName] = result;
                return (T)result;
            }
        }
        /// <summary>
        /// The value is stored unchecked and is persisted only by a later Save.
        /// </summary>
        public void Set(string optionName, object value)
        {
            options[optionName] = value;
        }



        public void Save()
        {
            // CreateSubKey opens the key for writing or creates it if absent; disposing closes it.
            using (RegistryKey root = Registry.CurrentUser.CreateSubKey(strKey))
            {
                //Save all entries to registry
                foreach (DictionaryEntry item in options)
                {
                    string strValue;
                    // Null entries are saved as an empty string.
                    if (item.Value == null)
                    {
                        strValue = "";
                    }
                    else if (item.Value is int[])
                    {
                        //Refelect don't think about arrays
                        strValue = new IntegerArrayConverter().ConvertToString(item.Value);
                    }
                    else
                    {
                        System.ComponentModel.TypeConverter conv;
                        // The converter is chosen from the value's runtime type, so an enum is
                        // written by name and an int as decimal text.
                        conv = System.ComponentModel.TypeDescriptor.GetConverter(item.Value);
                        strValue = conv.ConvertToString(item.Value);
                    }
                    // Every entry is written as a string value, which is what the string cast in
                    // Get expects; a key that is not a string makes this cast throw.
                    root.SetValue((string)item.Key, strValue);
                }
                // Flush writes pending changes to disk before the key is closed.
                root.Flush();
            }
        }
    }
}
