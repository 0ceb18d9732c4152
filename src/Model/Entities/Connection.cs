using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CydeZo.Model.Entities
{
    /// <summary>
    /// Serialized as a whole to connection.json. Only Guid and Name also appear in list.json.
    /// </summary>
    public class Connection
    {
        // Cas v sekundach
        public static Dictionary<int, string> ExportIntervals = new Dictionary<int, string>
        {
            { 3600,     "každou hodinu"     },
            { 10800,    "každé 3 hodiny"    },
            { 21600,    "každých 6 hodin"   },
            { 43200,    "každých 12 hodin"  },
            { 86400,    "každých 24 hodin"  }
        };

        // Cas v sekundach
        public static Dictionary<int, string> ImportIntervals = new Dictionary<int, string>
        {
            { 600,      "každých 10 minut"  },
            { 1800,     "každých 30 minut"  },
            { 3600,     "každou hodinu"     },
            { 7200,     "každé 2 hodiny"    },
            { 10800,    "každé 3 hodiny"    }
        };

        public string Guid { get; set; } = "";
        public string Name { get; set; } = "";
        public string ProjectName { get; set; } = "";
        public string ProjectApiKey { get; set; } = "";

        /// <summary>
        /// Storage.Get resets a value that is not a key of the matching intervals table to its
        /// default.
        /// </summary>
        public int AutomaticExportInterval { get; set; } = DefaultExportInterval;
        public int AutomaticImportInterval { get; set; } = DefaultImportInterval;

        // true = pripojeni je aktivni
        // false = pripojeni ceka na provedeni face 'namapovat'
        public bool Active { get; set; }

        // true = pripojeni probehlo uspesne, jednou za cas provedu export nebo import
        // false = pripojeni nespravne, cyklicke akce se neprovadi
        public bool Ready { get; set; }

        // True = Pripojeni provadi automaticky export faktur z ISDoklad do Pohody
        public bool AutomaticExportActive { get; set; }

        // True = Pripojeni provadi automaticky import pohledavek z Pohody do ISDoklad
        public bool AutomaticImportActive { get; set; }

        public string PohodaUsername { get; set; } = "Admin";
        public string PohodaPassword { get; set; } = "";
        public string PohodaVatNumber { get; set; } = "";
        public string PohodaDatabaseFile { get; set; } = "";
        public string PohodaStorageFilter { get; set; } = "";

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        // Full path to Pohoda data folder
        public string PohodaCompanyDataDirectory { get; set; } = "";

        /// <summary>
        /// Dodatecne custom parametry ktere se pouziji v Pohoda.exe
        /// </summary>
        public string PohodaParams { get; set; } = "";

        /// <summary>
        /// Default export PohodaService interval = 3h
        /// </summary>
        public static int DefaultExportInterval = 10800;

        /// <summary>
        /// Default import PohodaService interval = 30m
        /// </summary>
        public static int DefaultImportInterval = 1800;

        /// <summary>
        /// Vrati hodnotu custom Pohoda parametru
        /// </summary>
        /// <param name="RequestedParamName"></param>
        /// <returns></returns>
        public string GetPohodaParam(string RequestedParamName)
        {
            // PohodaParams format: "name=value;name2=value2". Entries without "=" are skipped, and
            // the first matching name wins. For example, "a=1;b=2" gives "2" for "b". Text after a
            // second "=" in an entry is dropped.
            if (this.PohodaParams.Length > 0)
            {
                string[] Params = this.PohodaParams.Split(';');
                foreach (string Param in Params)
                {
                    string[] ParamParts = Param.Split('=');
                    if (ParamParts.Length < 2)
                        continue;
                    string ParamName = ParamParts[0];
                    string ParamValue = ParamParts[1];
                    if (ParamName == RequestedParamName)
                        return ParamValue;
                }
            }

            // Null means the parameter is not present, as distinct from a present but empty value.
            return null;
        }
    }
}
