using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using CydeZo.Utils;

namespace CydeZo.Model
{
    /// <summary>
    /// Nastaveni pripojeni, JSON soubor Config.json
    /// </summary>
    public class Config
    {
        private string ConfigFile;
        private Dictionary<string, string> Data = new Dictionary<string, string>();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="FileLocal"></param>
        public Config(string FileLocal)
        {
            // Without the file, Data starts empty and the file is first created by Set or Delete.
            this.ConfigFile = FileLocal;
            if (File.Exists(this.ConfigFile))
            {
                // If the file holds JSON null, Data becomes null and later calls throw.
                this.Data = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(this.ConfigFile));
            }
        }

        /// <summary>
        /// Vraci hodnotu polozky
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Default"></param>
        /// <returns></returns>
        public string Get(string Key, string Default = null)
        {
            string Item;
            if (this.Data.TryGetValue(Key, out Item))
            {
                return Item;
            }
            return Default;
        }

        /// <summary>
        /// Nastavi hodnotu polozky
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Set(string Key, string Value)
        {
            // Set removes the key and adds it again, so an existing key is replaced rather than
            // throwing on Add.
            if (this.Data.ContainsKey(Key))
                this.Data.Remove(Key);
            this.Data.Add(Key, Value);

            // Each Set and Delete rewrites the whole file at once. No lock is taken, so concurrent
            // writers from several processes can overwrite each other's changes.
            this.WriteConfigToFile();
        }

        /// <summary>
        /// Smaze polozku
        /// </summary>
        /// <param name="Key"></param>
        public void Delete(string Key)
        {
            if (this.Data.ContainsKey(Key))
                this.Data.Remove(Key);

            this.WriteConfigToFile();
        }

        /// <summary>
        /// Vraci zda polozka existuje
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool Exists(string Key)
        {
            return this.Data.ContainsKey(Key);
        }

        /// <summary>
        /// Zapise konfiguraci do souboru
        /// </summary>
        private void WriteConfigToFile()
        {
            File.WriteAllText(this.ConfigFile, JsonConvert.SerializeObject(this.Data, Newtonsoft.Json.Formatting.Indented));
            Filesystem.SetFileAccessRules(ConfigFile);
        }
    }
}
