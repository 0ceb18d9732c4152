/*
 * Keeps connection records on disk under one data directory. Each connection gets a folder named
 * by its Guid, holding connection.json, connectionProperties.json and Imports, Exports, Log and
 * Cache subfolders, while list.json maps every Guid to its Name. Create, Update and Delete write
 * the record (PohodaPassword protected with DPAPI at machine scope), then rewrite list.json under
 * a mutex, then raise the matching event. Get reads a record back and decrypts the password.
 * Properties live in a separate key/value file that is read and rewritten under a per-connection
 * mutex, and Cleanup removes folders that list.json no longer names and prunes old Imports and
 * Exports subfolders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using CydeZo.Utils;
using CydeZo.Utils.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CydeZo.Model.Entities;
using System.Security.Cryptography;
using System.Text;

namespace CydeZo.Model
{
    class ConnectionsStorage
    {
        /// <summary>
        /// Root folder that holds list.json and one subfolder per connection Guid; it is set once
        /// in the constructor.
        /// </summary>
        readonly string DataDirectory;
        readonly string ListFileLocation;

        /// <summary>
        /// Create, Update and Delete each end by raising one of these events with the affected
        /// Connection; each Fire method does nothing when no handler is attached.
        /// </summary>
        public delegate void OnCreateEventHandler(object sender, EventArgs e, Connection Connection);
        public event OnCreateEventHandler OnCreate;
        public void FireCreateEvent(Connection Connection)
        {
            if (OnCreate != null)
                OnCreate(this, new EventArgs(), Connection);
        }

        public delegate void OnUpdateEventHandler(object sender, EventArgs e, Connection Connection);
        public event OnUpdateEventHandler OnUpdate;
        public void FireUpdateEvent(Connection Connection)
        {
            if (OnUpdate != null)
                OnUpdate(this, new EventArgs(), Connection);
        }

        public delegate void OnDeleteEventHandler(object sender, EventArgs e, Connection Connection);
        public event OnDeleteEventHandler OnDelete;
        public void FireDeleteEvent(Connection Connection)
        {
            if (OnDelete != null)
                OnDelete(this, new EventArgs(), Connection);
        }

        /// <summary>
        /// Per-instance cache of the server name for each ProjectName, filled by
        /// GetConnectionServer; an empty string marks a lookup that failed with HttpException, and
        /// this instance does not retry it.
        /// </summary>
        private Dictionary<string, string> ConnectionServer = new Dictionary<string, string>();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="DirectoryLocal"></param>
        public ConnectionsStorage(string DirectoryLocal)
        {
            this.DataDirectory = DirectoryLocal;
            // list.json is a file directly in DataDirectory next to the Guid folders, so Cleanup's
            // scan, which lists only directories, never treats it as a connection.
            this.ListFileLocation = Path.Combine(this.DataDirectory, "list.json");
        }

        #region File functions

        /// <summary>
        /// Cesta k .json souboru pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        private string GetConnectionFilePath(Connection Connection)
        {
            // Both overloads build DataDirectory/<Guid>/connection.json; Get uses the string
            // overload because it has only the Guid.
            return Path.Combine(this.DataDirectory, Connection.Guid, "connection.json");
        }

        /// <summary>
        /// Cesta k .json souboru pripojeni
        /// </summary>
        /// <param name="Guid"></param>
        /// <returns></returns>
        private string GetConnectionFilePath(string Guid)
        {
            return Path.Combine(this.DataDirectory, Guid, "connection.json");
        }

        /// <summary>
        /// Cesta k .json souboru vlastnosti pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        private string GetConnectionPropertiesFilePath(Connection Connection)
        {
            return Path.Combine(this.DataDirectory, Connection.Guid, "connectionProperties.json");
        }

        #endregion File functions

        /// <summary>
        /// Aktualizuje souhrny seznam pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Type"></param>
        private void UpdateList(Connection Connection, string Type)
        {
            // The list is read, changed and written back while the mutex is held, so writers
            // sharing this mutex name cannot overwrite each other's change with a stale copy.
            using (Mutex mutex = MutexFactory.Create(false, "obrozo.connector.connections.list"))
            {
                if (mutex.WaitOne())
                {
                    Dictionary<string, string> connections = this.GetList();
                    // Create uses Add, which throws ArgumentException if the Guid is already
                    // listed; Update assigns by index, which also inserts a missing Guid; Delete's
                    // Remove does nothing for an unknown Guid. Any other Type value writes the
                    // list back unchanged.
                    if (Type == "Create")
                        connections.Add(Connection.Guid, Connection.Name);
                    if (Type == "Update")
                        connections[Connection.Guid] = Connection.Name;
                    if (Type == "Delete")
                        connections.Remove(Connection.Guid);
                    File.WriteAllText(this.ListFileLocation, JsonConvert.SerializeObject(connections, Newtonsoft.Json.Formatting.Indented));
                    Filesystem.SetFileAccessRules(ListFileLocation);
                }
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Vraci seznam pripojeni connection_guid => connection_name
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetList()
        {
            // A missing list.json yields an empty dictionary, so the first Create starts a fresh
            // list.
            Dictionary<string, string> List = new Dictionary<string, string>();
            if (File.Exists(ListFileLocation))
                List = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(this.ListFileLocation));
            return List;
        }

        /// <summary>
        /// Vytvori nove pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        public bool Create(Connection Connection)
        {
            // A new Guid is assigned here, replacing any Guid the caller set; it becomes both the
            // folder name and the list.json key.
            Connection.Guid = Guid.NewGuid().ToString();
            Connection.CreatedAt = DateTime.Now;
            Connection.UpdatedAt = DateTime.Now;

            // Creates the connection folder and its four subfolders; Cleanup later lists the
            // Exports and Imports subfolders of every listed connection.
            string ConnectionDirectory = Path.Combine(this.DataDirectory, Connection.Guid);
            if (!Directory.Exists(ConnectionDirectory))
            {
                Filesystem.CreateDirectory(ConnectionDirectory);
            }

            string ImportDirectory = Path.Combine(ConnectionDirectory, "Imports");
            if (!Directory.Exists(ImportDirectory))
            {
                Filesystem.CreateDirectory(ImportDirectory);
            }

            string ExportDirectory = Path.Combine(ConnectionDirectory, "Exports");
            if (!Directory.Exists(ExportDirectory))
            {
                Filesystem.CreateDirectory(ExportDirectory);
            }

            string LogDirectory = Path.Combine(ConnectionDirectory, "Log");
            if (!Directory.Exists(LogDirectory))
            {
                Filesystem.CreateDirectory(LogDirectory);
            }

            string CacheDirectory = Path.Combine(ConnectionDirectory, "Cache");
            if (!Directory.Exists(CacheDirectory))
            {
                Filesystem.CreateDirectory(CacheDirectory);
            }

            // The connection file must exist before UpdateList, because Cleanup deletes listed
            // directories only when they are missing from list.json. The password is encrypted for
            // the write as in Update, so Get can read it back.
            string PlainTextPassword = Connection.PohodaPassword;
            // An empty password is stored as an empty string; otherwise its UTF-8 bytes are
            // protected with DPAPI at LocalMachine scope and Base64-encoded, so only this machine
            // can decrypt the stored value.
            if (Connection.PohodaPassword.Length > 0)
                Connection.PohodaPassword = Convert.ToBase64String(ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(PlainTextPassword), null, DataProtectionScope.LocalMachine));
            File.WriteAllText(this.GetConnectionFilePath(Connection), JsonConvert.SerializeObject(Connection, Newtonsoft.Json.Formatting.Indented));
            Filesystem.SetFileAccessRules(GetConnectionFilePath(Connection));
            // Restores the plain text on the caller's object after the write, so the in-memory
            // Connection keeps a usable password while the file holds the protected form.
            Connection.PohodaPassword = PlainTextPassword;
            this.UpdateList(Connection, "Create");

            // Vlastnosti (nejsou definovany v pohledu)
            SetConnectionProperty(Connection, "LastExportAt", new ConnectionProperty().SetValue((string)null));
            // Each SetConnectionProperty call takes the per-connection mutex and rewrites
            // connectionProperties.json, which can only happen now that the connection folder
            // exists.
            SetConnectionProperty(Connection, "LastImportAt", new ConnectionProperty().SetValue((string)null));
            SetConnectionProperty(Connection, "LastExportState", new ConnectionProperty().SetValue((string)null));
            SetConnectionProperty(Connection, "LastImportState", new ConnectionProperty().SetValue((string)null));
            SetConnectionProperty(Connection, "LastExportId", new ConnectionProperty().SetValue((string)null));
            SetConnectionProperty(Connection, "LastImportId", new ConnectionProperty().SetValue((string)null));
            SetConnectionProperty(Connection, "ExportFrom", new ConnectionProperty().SetValue((string)null));
            // Every seeded property starts null except ImportFrom, stored as the creation time in
            // sortable "s" format (yyyy-MM-ddTHH:mm:ss) and read back with
            // ConnectionProperty.ToDateTime.
            SetConnectionProperty(Connection, "ImportFrom", new ConnectionProperty().SetValue(DateTime.Now));
            SetConnectionProperty(Connection, "LastExportAt", new ConnectionProperty().SetValue((string)null));

            // The event fires only after the record, the list entry and the seed properties are on
            // disk, so handlers can already call Get and GetConnectionProperty.
            this.FireCreateEvent(Connection);
            return true;
        }

        /// <summary>
        /// Aktualizuje pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        public bool Update(Connection Connection, bool FireEvents = true)
        {
            // Only UpdatedAt is refreshed; CreatedAt is written as it stands on the object passed
            // in.
            Connection.UpdatedAt = DateTime.Now;

            // Same protect, write, restore sequence as in Create, so the caller's object still
            // holds the plain password afterwards.
            string PlainTextPassword = Connection.PohodaPassword;
            if (Connection.PohodaPassword.Length > 0)
                Connection.PohodaPassword = Convert.ToBase64String(ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(PlainTextPassword), null, DataProtectionScope.LocalMachine));

            File.WriteAllText(GetConnectionFilePath(Connection), JsonConvert.SerializeObject(Connection, Newtonsoft.Json.Formatting.Indented));
            Filesystem.SetFileAccessRules(GetConnectionFilePath(Connection));

            Connection.PohodaPassword = PlainTextPassword;

            // The list entry is set by index, so a renamed connection shows its new Name in
            // GetList.
            this.UpdateList(Connection, "Update");
            // Passing false saves to disk and list.json without notifying OnUpdate subscribers.
            if (FireEvents)
                this.FireUpdateEvent(Connection);
            return true;
        }

        /// <summary>
        /// Smaze pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        public bool Delete(Connection Connection)
        {
            // Only the list entry is removed; the folder and its files remain, so Get still works
            // for the Guid until Cleanup finds it missing from list.json and deletes the whole
            // folder.
            this.UpdateList(Connection, "Delete");
            FireDeleteEvent(Connection);
            return true;
        }
        
        /// <summary>
        /// Vraci konkretni pripojeni
        /// </summary>
        /// <param name="Guid"></param>
        /// <returns></returns>
        public Connection Get(string Guid)
        {
            // Reads connection.json directly; a Guid without a folder makes File.ReadAllText throw
            // instead of returning null.
            Connection Connection = JsonConvert.DeserializeObject<Connection>(File.ReadAllText(GetConnectionFilePath(Guid)));
            
            // Reverses the DPAPI protection applied by Create and Update; an empty stored password
            // stays empty.
            if (Connection.PohodaPassword.Length > 0)
                Connection.PohodaPassword = System.Text.Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(Connection.PohodaPassword), null, DataProtectionScope.LocalMachine));

            // fix na chybu v nastaveni intervalu exportu a importu pohledavek
            if (!Entities.Connection.ExportIntervals.ContainsKey(Connection.AutomaticExportInterval))
                Connection.AutomaticExportInterval = Entities.Connection.DefaultExportInterval;

            // Example: a stored import interval of 900 is not among the keys 600, 1800, 3600, 7200
            // and 10800, so it becomes DefaultImportInterval, 1800. The export rule above turns
            // 7200 into 10800. Both corrections apply only to the returned object until an Update
            // writes it back.
            if (!Entities.Connection.ImportIntervals.ContainsKey(Connection.AutomaticImportInterval))
                Connection.AutomaticImportInterval = Entities.Connection.DefaultImportInterval;

            return Connection;
        }

        /// <summary>
        /// Odstrani pripojeni ktera nemaji platny connection_guid, zajimave pokud user rucne smaze nebo upravi connection_guid v Config.json
        /// </summary>
        public void Cleanup(int CleanupInterval)
        {
            // Each subfolder of DataDirectory is checked against the Guid keys of list.json.
            Dictionary<string, string> List = this.GetList();
            string[] dirs = Directory.GetDirectories(this.DataDirectory);
            foreach (string dir in dirs)
            {
                DirectoryInfo Dir = new DirectoryInfo(dir);
                // vymaz celeho adresare + load nemusi nastat
                if (!List.ContainsKey(Dir.Name))
                {
                    // Delete(true) removes the folder with all its contents; an IOException leaves
                    // the folder for a later Cleanup call.
                    try
                    {
                        Dir.Delete(true);
                    }
                    catch (IOException) { } // File used by another process
                }
                else
                {
                    // stary export a stary import 
                    DateTime MarkDateForDelete = DateTime.Now.Subtract(TimeSpan.FromDays(CleanupInterval));
                    // Example: with CleanupInterval 30, an Exports subfolder created 31 days ago
                    // is deleted and one created 29 days ago stays. Only subfolders are pruned;
                    // loose files in Exports and Imports are kept.
                    foreach (string subdirname in new string[] { "Exports", "Imports" })
                    {
                        string[] subdirs = Directory.GetDirectories(Path.Combine(dir, subdirname));
                        foreach (string subdir in subdirs)
                        {
                            // Stare exporty delete
                            DirectoryInfo SubDir = new DirectoryInfo(subdir);
                            // Age is judged by CreationTime, not by the last write time.
                            if (SubDir.CreationTime < MarkDateForDelete)
                            {
                                try
                                {
                                    SubDir.Delete(true);
                                }
                                catch (IOException) { } // File used by another process
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vraci vlastnost pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public ConnectionProperty GetConnectionProperty(Connection Connection, string Key)
        {
            // Default (empty == attribute does not exists)
            Dictionary<string, ConnectionProperty> ConnectionProperties = new Dictionary<string, ConnectionProperty>();
            
            // Read access wrapped by access operation
            using (Mutex AccessMutex = MutexFactory.Create(false, string.Format("ObroZoConnector.Connection.{0}.AccessProperties", Connection.Guid)))
            {
                // Takes the same per-connection mutex as SetConnectionProperty, so a read does not
                // overlap a write that uses that mutex.
                AccessMutex.WaitOne();
                ConnectionProperties = ReadConnectionProperties(Connection);
                AccessMutex.ReleaseMutex();
            }

            // A missing file or key ends in ArgumentException; a key stored with a null value
            // still counts as present and returns a ConnectionProperty whose Value is null.
            if (ConnectionProperties.ContainsKey(Key))
                return ConnectionProperties[Key];

            throw new ArgumentException(String.Format("GetConnnectionProperty: connection property {0} does not exists in connection with guid {1}.", Key, Connection.Guid));
        }

        /// <summary>
        /// Vraci zda pripojeni obsahuje konkretni vlastnost
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool HasConnectionProperty(Connection Connection, string Key)
        {
            // Existence is tested by calling GetConnectionProperty and catching its
            // ArgumentException, so each check reads the whole file under the mutex.
            try
            {
                GetConnectionProperty(Connection, Key);
                return true;
            }
            catch (ArgumentException)
            { }

            return false;
        }

        /// <summary>
        /// Upravi vlastnost pripojeni, pokud vlastnost nenajde, vytvori novou
        /// Je to vicevlaknova funkce!
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Key"></param>
        /// <param name="Property"></param>
        public void SetConnectionProperty(Connection Connection, string Key, ConnectionProperty Property)
        {
            using (Mutex AccessMutex = MutexFactory.Create(false, string.Format("ObroZoConnector.Connection.{0}.AccessProperties", Connection.Guid)))
            {
                AccessMutex.WaitOne();
                // The whole file is read, changed and written back under the mutex: other keys are
                // kept, and an existing Key is replaced by Remove followed by Add.
                Dictionary<string, ConnectionProperty> ConnectionProperties = ReadConnectionProperties(Connection);
                if (ConnectionProperties.ContainsKey(Key))
                    ConnectionProperties.Remove(Key);
                ConnectionProperties.Add(Key, Property);
                SaveConnectionProperties(Connection, ConnectionProperties);
                AccessMutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Vraci vlastnosti pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        private Dictionary<string, ConnectionProperty> ReadConnectionProperties(Connection Connection)
        {
            string ConnectionPropertiesFilePath = this.GetConnectionPropertiesFilePath(Connection);
            Dictionary<string, ConnectionProperty> ConnectionProperties = new Dictionary<string, ConnectionProperty>();
            // A missing file yields an empty dictionary, so the first SetConnectionProperty
            // creates the file.
            if (File.Exists(ConnectionPropertiesFilePath))
                ConnectionProperties = JsonConvert.DeserializeObject<Dictionary<string, ConnectionProperty>>(File.ReadAllText(ConnectionPropertiesFilePath));
            return ConnectionProperties;
        }

        /// <summary>
        /// Ulozi vlastnosti pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Properties"></param>
        private void SaveConnectionProperties(Connection Connection, Dictionary<string, ConnectionProperty> Properties)
        {
            string ConnectionPropertiesFilePath = this.GetConnectionPropertiesFilePath(Connection);
            // Rewrites the whole file as indented JSON, then applies Filesystem.SetFileAccessRules
            // as for every other file this class writes.
            File.WriteAllText(ConnectionPropertiesFilePath, JsonConvert.SerializeObject(Properties, Newtonsoft.Json.Formatting.Indented));
            Filesystem.SetFileAccessRules(ConnectionPropertiesFilePath);
        }
        
        /// <summary>
        /// Vraci adresar pripojeni
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        public string GetConnectionDirectory(Connection Connection)
        {
            return Path.Combine(this.DataDirectory, Connection.Guid);
        }

        /// <summary>
        /// Vraci servername podle ProjectName
        /// </summary>
        /// <param name="Connection"></param>
        /// <returns></returns>
        public string GetConnectionServer(Connection Connection)
        {
            // Each ProjectName is looked up at most once per instance; later calls return the
            // cached value.
            if (!this.ConnectionServer.ContainsKey(Connection.ProjectName))
            {
                try
                {
                    Dictionary<string, string> Data = new Dictionary<string, string>
                    {
                        { "version", Program.Version }
                    };
                    // ProjectName is placed into the host name. The timeout is 1800. ApiUrlPrefix in
                    // config.json can point the address at another machine.
                    HttpResponseMessage Response = Client.Post(Program.Config.Get("ApiUrlPrefix", "https://") + Connection.ProjectName + ".admin.shopplatform.example/api/v2/pohoda/server", Data, null, 1800);
                    // The response body is read synchronously through .Result and its "server"
                    // field is cached; a missing field caches null.
                    JObject ServerJson = JObject.Parse(Response.Content.ReadAsStringAsync().Result);
                    this.ConnectionServer[Connection.ProjectName] = (string)ServerJson["server"];
                }
                catch (HttpException)
                {
                    // An HttpException caches an empty string so the lookup is not retried by this
                    // instance; other exceptions propagate and leave nothing cached.
                    this.ConnectionServer[Connection.ProjectName] = "";
                }
            }

            return this.ConnectionServer[Connection.ProjectName];
        }
    }
}
