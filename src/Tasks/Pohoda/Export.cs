/*
 * Exports stock items and categories for one connection from the database file it names to a
 * remote server. Run guards the work with a named mutex built from the connection's Guid and makes
 * a fresh working folder. It then calls ExportProducts and ExportCategories. Each of them writes
 * an INI and a request XML, runs the external program through ExecutePohoda, verifies the
 * response, zips it and posts the zip, while picture and file uploads go through ExportFile. The
 * State field is shared by all steps: it starts at "ok", a failing step sets it to "error" and
 * returns, and Run stores it and only moves ExportFrom when it is not "error".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using CydeZo.Model.Entities;
using CydeZo.Utils;
using CydeZo.Utils.Http;
using static CydeZo.Tasks.Pohoda.Helpers;

namespace CydeZo.Tasks.Pohoda
{
    /// <summary>
    /// Holds one connection plus the per-run state; Logger, Summary and State are set at the start
    /// of Run, so the private export methods only work when called from inside Run.
    /// </summary>
    class Export
    {
        private readonly Connection Connection;
        private Logger Logger;
        /// <summary>
        /// Public so the caller can read the collected text after Run; it is replaced with a new
        /// instance at the start of each run.
        /// </summary>
        public Summary Summary;
        /// <summary>
        /// Run status shared by every step: set to "ok" when a run starts, set to "error" by any
        /// failing step, and never set back within the run, so one failure anywhere marks the whole
        /// run.
        /// </summary>
        private string State;

        /// <summary>
        /// Children under stockHeader are looked up by this namespace URI, so they match whatever
        /// prefix the response declares for it.
        /// </summary>
        private readonly XNamespace StkNamespace = "http://www.stormware.cz/schema/version_2/stock.xsd";

        public Export(Connection ConnectionLocal)
        {
            Connection = ConnectionLocal;
        }

        /// <summary>
        /// Spustí export
        /// </summary>
        /// 
        /// <exception cref="ExportAlreadyRunningException">
        /// Pokud export již běží
        /// </exception>
        public void Run()
        {
            // The mutex name includes the connection's Guid, so different connections can export
            // at the same time, but a second run of the same connection is refused; the using
            // block disposes the handle after it is released.
            using (Mutex Lock = MutexFactory.Create(false, string.Format("obrozo.connector.export.{0}", Connection.Guid)))
            {
                // A zero timeout makes this check immediate: if another run holds the mutex,
                // nothing waits and the else branch throws.
                if (Lock.WaitOne(0, false))
                {
                    // If a step throws an exception that it does not catch itself, the connection
                    // properties below are not written, so LastExport* and ExportFrom keep the
                    // values from the last finished run.
                    try
                    {
                        /*
                         * Real time export
                         */
                        DateTime RealTimeNow = DateTime.Now;
                    
                        /*
                         * Id
                         */
                        string Id = Path.GetRandomFileName();

                        /*
                         * Pracovní adresář
                         */
                        string WorkingDirectory = Filesystem.CreateTemporaryFolder(
                            Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Exports"),
                            Id
                        );

                        // ExportFrom holds the start time of the last run that ended without
                        // error; when it has no date, the product filter gets no lastChanges
                        // element.
                        ConnectionProperty ExportFrom = Program.ConnectionsStorage.GetConnectionProperty(Connection, "ExportFrom");

                        // Set at each run start so an "error" from an earlier run on this instance
                        // does not carry over.
                        State = "ok";

                        Summary = new Summary();
                        // Log lines are tagged with the program's run guid and this run's Id, so
                        // lines from one export can be told apart.
                        Logger = new Logger("export", Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Log"), 7, Program.RunGuid + "/" + Id);

                        Logger.Log("Start: Export data (from: " + (ExportFrom.ToDateTime().HasValue ? ExportFrom.ToDateTime().Value.ToString() : "null -> all") + ")");

                        /*
                         * Summary
                         */
                        Summary.WriteLine("=======================================");
                        Summary.WriteLine("ID běhu:       " + Id);
                        Summary.WriteLine("Začátek:       " + RealTimeNow.ToString());
                        Summary.WriteLine("Exportovat:    " + (ExportFrom.ToDateTime().HasValue ? "od " + ExportFrom.ToDateTime().Value.ToString() : "všechno"));
                        Summary.WriteLine("=======================================");

                        /*
                         * Export
                         */
                        if (ProjectNameExists())
                        {
                            // Products go first, but a product failure only sets State and
                            // returns, so categories are still exported in the same run.
                            ExportProducts(WorkingDirectory, ExportFrom.ToDateTime());
                            ExportCategories(WorkingDirectory);
                        }

                        DateTime RealTimeNowNew = DateTime.Now;
                        // The elapsed time is measured from the start stamp and is only used for
                        // the summary line below.
                        TimeSpan TimeDiff = RealTimeNowNew - RealTimeNow;

                        /*
                         * Poslední export do session
                         */
                        Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportAt", new ConnectionProperty().SetValue(RealTimeNowNew));
                        // LastExportAt, LastExportId and LastExportState are written on every run
                        // that reaches this point, also when State is "error" or the project check
                        // failed.
                        Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportId", new ConnectionProperty().SetValue(Id));
                        Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportState", new ConnectionProperty().SetValue(State));

                        /*
                         * Posun začátku exportu
                         */
                        if (State != "error")
                        {
                            // ExportFrom moves to the time the run started, not the time it ended,
                            // so records changed during the export fall inside the next run's
                            // lastChanges window; after an error it stays, and the same changes
                            // are requested again.
                            Program.ConnectionsStorage.SetConnectionProperty(Connection, "ExportFrom", ExportFrom.SetValue(RealTimeNow));
                        }

                        Summary.WriteLine("");
                        Summary.WriteLine("=======================================");
                        Summary.WriteLine("Konec:         " + RealTimeNowNew.ToString());
                        // Minutes are the whole part of TotalMinutes and seconds the remainder: a
                        // run of 75.4 seconds prints "1m 15s", and one of 3725 seconds prints "62m
                        // 5s" because hours are folded into minutes.
                        Summary.WriteLine("Doba běhu:     " + (int)TimeDiff.TotalMinutes + "m " + TimeDiff.Seconds + "s");
                        // Any State other than "ok" prints as an error; the code only ever assigns
                        // "ok" or "error".
                        Summary.WriteLine("Konečný stav:  " + (State == "ok" ? "OK" : "Chyba"));
                        Summary.WriteLine("=======================================");

                        string SummaryFile = Path.Combine(WorkingDirectory, "summary.txt");

                        // Written last so the file holds every step's text; it stays in the
                        // working folder next to the other files of this run.
                        Summary.WriteToFile(SummaryFile);

                        Filesystem.SetFileAccessRules(SummaryFile);

                        Logger.Log("End: Export data");
                    }
                    finally
                    {
                        // The mutex is released however the run ends, also when a step throws,
                        // so the next run of this connection is not refused as already running.
                        Lock.ReleaseMutex();
                    }
                }
                else
                {
                    // Thrown before the working folder or the log for this run is created, so a
                    // refused run leaves no files behind.
                    throw new ExportAlreadyRunningException();
                }
            }
        }

        /// <summary>
        /// Exportuje produkty na ObroZo
        /// </summary>
        /// 
        /// <param name="WorkingDirectory">Pracovní adresář</param>
        /// <param name="ExportFrom">Od kdy se exportuje</param>
        private void ExportProducts(string WorkingDirectory, DateTime? ExportFrom)
        {
            Logger.Log("Start: Export products");

            Summary.WriteLine("");
            Summary.WriteLine("Export produktů");
            Summary.WriteLine("---------------");

            /* Vygenerování konfiguračního soubor pro spuštění Pohody */
            string ConfigProductsInI = Path.Combine(WorkingDirectory, "configProducts.ini");
            string InputProductsXml = Path.Combine(WorkingDirectory, "inputProducts.xml");
            // The INI points the external program at these files; the response name is also the
            // base for split responses, which add _1, _2 and so on before the extension.
            string OutputProductsXml = Path.Combine(WorkingDirectory, "outputProducts.xml");

            // The INI is written in code page 1250, while the request XML below uses the UTF-8
            // default of File.WriteAllLines, which matches its encoding declaration.
            File.WriteAllLines(ConfigProductsInI, new string[]
            {
                "[XML]",
                "input_xml=" + InputProductsXml,
                "response_xml=" + OutputProductsXml,
                "response_dir=" + WorkingDirectory,
                "database=" + Connection.PohodaDatabaseFile,
                "format_output=1"
            }, System.Text.Encoding.GetEncoding(1250));

            Filesystem.SetFileAccessRules(ConfigProductsInI);

            /* Filtr produktů */
            string Filter = GenerateExportFilter(Connection.PohodaStorageFilter, ExportFrom);

            /* Vygenerování XML souboru pro export produktů. */
            File.WriteAllLines(InputProductsXml, new string[]
            {
                 "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                 "<dat:dataPack id=\"ObroZo\" ico=\"" + Connection.PohodaVatNumber + "\" application=\"ObroZo\" version=\"2.0\" note=\"Products\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\" xmlns:stk=\"http://www.stormware.cz/schema/version_2/stock.xsd\" xmlns:ftr=\"http://www.stormware.cz/schema/version_2/filter.xsd\" xmlns:lStk=\"http://www.stormware.cz/schema/version_2/list_stock.xsd\" xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\">",
                 "   <dat:dataPackItem id=\"products\" version=\"2.0\">",
                 "       <lStk:listStockRequest version=\"2.0\" stockVersion=\"2.0\">",
                 Filter,
                 "       </lStk:listStockRequest>",
                 "   </dat:dataPackItem>",
                 "</dat:dataPack>"
            });

            Filesystem.SetFileAccessRules(InputProductsXml);

            /* Spuštění Pohody pro export produktů */
            try
            {
                // The arguments are the /XML switch, the connection's user name and password, and
                // the INI path; the last value, 30 * 60 = 1800, is the same limit used for every
                // long call in this file.
                ExecutePohoda(Program.Config.Get("PohodaExePath"), new string[]
                {
                    "/XML",
                    Connection.PohodaUsername,
                    Connection.PohodaPassword,
                    ConfigProductsInI,
                }, Summary, Logger, 30 * 60);

                // The data directory prefix is removed from the INI path, so the log shows only
                // the part below it.
                Logger.Log("Succesfully executed Pohoda (ini: " + ConfigProductsInI.Replace(Program.DataDirectory, "") + ")");
            }
            catch (PohodaExecuteException e)
            {
                // When the external program fails, no response file is processed; the run is
                // marked failed and Run still goes on to categories.
                Logger.Log("Error executing Pohoda (message: " + e.Message + ")");
                Logger.Log("End: Export products");
                State = "error";
                return;
            }

            /*
             * Pokud existuje outputProducts_1.xml, pak  se očekává, že se opdověď produktů rozdělila na několik souborů.
             * Soubory se procházejí od _1 až do té doby, dokud narazí na první neexistující podle schématu outputProducts_INDEX.xml.
             * Pokud outputProducts_1.xml neexistuje, zpracuje se jeden soubor outputProducts.xml.
             */
            if (File.Exists(OutputProductsXml.Replace(".xml", "_1.xml")))
            {
                // When outputProducts_1.xml exists, the parts are read in order from 1 upward and
                // the loop stops at the first missing index: with _1, _2 and _3 present and _4
                // missing, three files are processed, and a _5 would be ignored.
                int i = 1;
                while (true)
                {
                    string InputOutputProductsXml = OutputProductsXml.Replace(".xml", "_" + i + ".xml");

                    if (!File.Exists(InputOutputProductsXml))
                    {
                        break;
                    }

                    // A failure in one part sets State but does not stop the loop, so later parts
                    // are still zipped and posted.
                    ProcessOutputProductsFile(InputOutputProductsXml);

                    i++;
                }
            }
            else
            {
                // Without a _1 part, the single response file is processed as it is.
                ProcessOutputProductsFile(OutputProductsXml);
            }

            Logger.Log("End: Export products");
        }

        /// <summary>
        /// Zpracuje soubor s odpovědí vyexportovaných produktů z Pohody
        /// </summary>
        /// 
        /// <param name="OutputProductsFile">Output soubor produktů</param>
        private void ProcessOutputProductsFile(string OutputProductsFile)
        {
            /* Zip paht */
            string OutputProductsZip = OutputProductsFile.Replace(".xml", ".zip");

            /* Verifikace odpovědi */
            try
            {
                // VerifyPohodaOutput reports a bad response by throwing
                // PohodaVerificationException, which is caught below; access rules are only set on
                // a response that passed.
                Helpers.VerifyPohodaOutput(OutputProductsFile, Summary);
                Filesystem.SetFileAccessRules(OutputProductsFile);
            }
            catch (PohodaVerificationException e)
            {
                // A response that fails verification is neither zipped nor posted, and the run is
                // marked failed.
                Logger.Log("Error verifying Pohoda output (message: " + e.Message + ")");
                Logger.Log("End: Export products");
                State = "error";
                return;
            }

            /* Pokud odpověď neobsahuje žádný element typu lStk:stock nejedná se o validní odpověď prodyktů */
            bool Empty = true;
            // The response is streamed only until the first lStk:stock element, because the loop
            // breaks on the first one it yields.
            using (XmlReader XmlReader = XmlReader.Create(OutputProductsFile))
            {
                foreach (XElement XElement in Utils.Xml.ElementsNamed(XmlReader, "lStk:stock"))
                {
                    Empty = false;
                    break;
                }
            }
            
            /* Pokud je v outputu data, je zipnut a odeslan na server. */
            if (!Empty)
            {
                /* Zipnuti */
                using (ZipArchive Zip = ZipFile.Open(OutputProductsZip, ZipArchiveMode.Create, System.Text.Encoding.UTF8))
                {
                    // Each response is stored under the fixed entry name data.xml. The zip name
                    // comes from the XML name, so each split part gets its own zip in this run's
                    // folder, such as outputProducts_2.zip.
                    Zip.CreateEntryFromFile(OutputProductsFile, "data.xml", CompressionLevel.Optimal);
                    Filesystem.SetFileAccessRules(OutputProductsZip);
                }

                // Pictures and related files are read from the response XML, so this call must
                // come before the XML is deleted below; their uploads also happen before the zip
                // itself is posted.
                ExportProductsImagesAndFiles(OutputProductsFile);

                /* Smazání outputu */
                try
                {
                    // Only the XML is removed, and a failed delete is ignored; the zip stays in
                    // the working folder and is the file that gets posted.
                    File.Delete(OutputProductsFile);
                }
                catch (Exception)
                {
                }

                try
                {
                    /* URL */
                    string Url = Client.GetUrl(Connection, "products");

                    Logger.Log("Posting products to server. (url: " + Url + ")");

                    // The form sends the program version and the connection's API key, with the
                    // zip as the file field; only HttpException is caught here, so other
                    // exceptions leave this method and Run.
                    Client.Post(Url, new Dictionary<string, string>
                    {
                        { "version", Program.Version },
                        { "secret", Connection.ProjectApiKey },
                    }, new Dictionary<string, HttpUploadFile>
                    {
                        { "file", new HttpUploadFile("products.zip", OutputProductsZip) },
                    }, 30 * 60);
                }
                catch (HttpException E)
                {
                    // The summary gets an error for the user with checks to try; the exception
                    // detail goes only to the log.
                    Summary.WriteLine("");
                    Summary.WriteLine("CHYBA:");
                    Summary.WriteLine("Během přenosu dat na server došlo k chybě.");
                    Summary.WriteLine("");
                    Summary.WriteLine("ŘEŠENÍ:");
                    Summary.WriteLine("Zkontrolujte zda je funkční připojení k internetu.");
                    Summary.WriteLine("Zkontrolujte zda je konektor povolený v antivirovém programu nebo firewallu.");
                    Summary.WriteLine("Chvíli vyčkejte a zkuste export znovu.");
                    Summary.WriteLine("V případě že by problém přetrvával, kontaktujte technickou podporu");

                    Logger.Log("Error occured during in posting products to server. Exception logged.");
                    Logger.Log(E);
                    Logger.Log("End: Export products");

                    State = "error";
                    return;
                }

                Summary.WriteLine("");
                Summary.WriteLine("Produkty v pořádku vyexportovány.");
            }
            else
            {
                // No stock element means the filter matched no stock items, so nothing is uploaded
                // and State is left unchanged.
                Logger.Log("Output XML is ok but empty. Skipping.");
                Summary.WriteLine("");
                Summary.WriteLine("Od posledního exportu nebyla provedena změna. Export produktů byl přeskočen.");
            }
        }

        /// <summary>
        /// Exportuje obrázky a příslušenství u produktů
        /// </summary>
        /// 
        /// <param name="OutputProductsFile">Soubor s exportovanými produkty</param>
        private void ExportProductsImagesAndFiles(string OutputProductsFile)
        {
            Logger.Log("Start: Reading images and files for product");

            // Uploads only happen when the company data folder is set and exists; otherwise the
            // summary says so and State is not touched.
            if (
                Connection.PohodaCompanyDataDirectory.Length > 0 &&
                Directory.Exists(Connection.PohodaCompanyDataDirectory)
            )
            {
                /* URL */
                string UrlProductImage = Client.GetUrl(Connection, "product-image");
                // Both endpoint URLs are built once, before the response is read, and reused for
                // every item.
                string UrlProductFile = Client.GetUrl(Connection, "product-file");

                // Only files that ExportFile reports as sent are counted; missing, already cached
                // and failed files are not.
                int ImageCount = 0;
                int FileCount = 0;

                // The response is read a second time, element by element, with child names looked
                // up in StkNamespace.
                using (XmlReader XmlReader = XmlReader.Create(OutputProductsFile))
                {
                    foreach (XElement XElement in Utils.Xml.ElementsNamed(XmlReader, "lStk:stock"))
                    {
                        // Stock items without a stockHeader are skipped entirely.
                        XElement StockHeader = XElement.Element(StkNamespace + "stockHeader");

                        if (StockHeader != null)
                        {
                            /* stockHeader/pictures/picture/filepath */
                            XElement StockHeaderPictures = StockHeader.Element(StkNamespace + "pictures");

                            if (StockHeaderPictures != null)
                            {
                                foreach(XElement Picture in StockHeaderPictures.Elements(StkNamespace + "picture"))
                                {
                                    // Each picture entry is read for a filepath child whose value
                                    // is a path relative to the Obrázky subfolder of the company
                                    // data folder.
                                    string PictureName = Picture.Element(StkNamespace + "filepath").Value;
                                   
                                    /* Posílat se budou pouze soubory s neprázdným názvem. */
                                    if (!string.IsNullOrWhiteSpace(PictureName))
                                    {
                                        try
                                        {
                                            // An ArgumentException from building or using this
                                            // path is caught below, so a bad name is only logged
                                            // and the loop goes on with the next picture.
                                            string ImagePath = Path.Combine(Connection.PohodaCompanyDataDirectory, "Obrázky", PictureName);

                                            /* Vyexportování obrázku (pokud existuje) */
                                            if (ExportFile(ImagePath, UrlProductImage, "ProductsPictures"))
                                            {
                                                ImageCount++;
                                            }
                                        }
                                        catch (ArgumentException)
                                        {
                                            Logger.Log("Invalid characters found in product image filename. [" + PictureName + "]");
                                        }
                                    }
                                }
                            }

                            /* stockHeader/relatedFiles/relatedFile/filepath */
                            XElement StockHeaderRelatedFiles = StockHeader.Element(StkNamespace + "relatedFiles");

                            if (StockHeaderRelatedFiles != null)
                            {
                                /* Related files and Documents are in one root directory, so get it instead of repeatedly run Directory.Exists. */
                                string RelatedFolder = Path.Combine(Connection.PohodaCompanyDataDirectory, "Súvisiace súbory");
                                bool IsRelatedFolderExist = Directory.Exists(RelatedFolder);

                                foreach (XElement RelatedFile in StockHeaderRelatedFiles.Elements(StkNamespace + "relatedFile"))
                                {
                                    string FilePath = RelatedFile.Element(StkNamespace + "filepath").Value;

                                    if (!string.IsNullOrWhiteSpace(FilePath))
                                    {
                                        try
                                        {
                                            // The first folder name is tried first. If the file is
                                            // not there and the other folder exists, the same
                                            // relative path is used under that folder. If the file
                                            // is missing there too, ExportFile logs that path as
                                            // missing.
                                            string FullPath = Path.Combine(Connection.PohodaCompanyDataDirectory, "Související soubory", FilePath);

                                            /* Check if the alternative folder name is used. */
                                            if (!File.Exists(FullPath) && IsRelatedFolderExist)
                                            {
                                                FullPath = Path.Combine(RelatedFolder, FilePath);
                                            }

                                            // Related files use their own endpoint and cache
                                            // folder, so a picture and a related file with the
                                            // same name keep separate markers.
                                            if (ExportFile(FullPath, UrlProductFile, "ProductsRelatedFiles"))
                                            {
                                                FileCount++;
                                            }
                                        }
                                        catch (ArgumentException)
                                        {
                                            Logger.Log("Invalid characters found in product related file filename. [" + FilePath + "]");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                Summary.WriteLine("");
                // The counts cover one response file, so split responses add one pair of lines for
                // each part.
                Summary.WriteLine("Vyexportováno obrázků: " + ImageCount);
                Summary.WriteLine("Vyexportováno souborů: " + FileCount);
            }
            else
            {
                Summary.WriteLine("");
                Summary.WriteLine("Složka dokumentů firmy není nastavená nebo neexistuje.");
                Summary.WriteLine("Obrázky a soubory nebyly exportovány.");

                Logger.Log("PohodaCompanyDataDirectory is empty or not exists. (directory:" + Connection.PohodaCompanyDataDirectory + ")");
            }

            Logger.Log("Finish: Reading images and files for products");
        }


        /// <summary>
        /// Vygeneruje filtr pro pohodu.
        /// </summary>
        /// 
        /// <param name="FilterString">Výchozí filtr</param>
        /// <param name="ExportFrom">Datum od kterého se exportuje</param>
        /// 
        /// <returns>Vygenerovaný filtr pro pohodu</returns>
        private string GenerateExportFilter(string FilterString, DateTime? ExportFrom)
        {
            // Without a semicolon, the whole setting is one storage id list and yields one
            // requestStock block. With semicolons, this value is replaced by one block per part:
            // "1;3" gives a block for ids 1 and another for 3, each with the same lastChanges
            // date.
            string Filter = GenerateExportFilterPart(FilterString, ExportFrom);

            if (FilterString.Contains(";"))
            {
                Filter = "";
                foreach (string FilterInner in FilterString.Split(';'))
                {
                    // Blocks are joined with no separator between them; inside each block, lines
                    // are joined with Environment.NewLine.
                    Filter += GenerateExportFilterPart(FilterInner, ExportFrom);
                }
            }

            return Filter;
        }

        /// <summary>
        /// Vygeneruje filtr pro pohodu.
        /// </summary>
        /// 
        /// <param name="FilterPart">Část filtru</param>
        /// <param name="ExportFrom">Datum od kterého se exportuje</param>
        /// 
        /// <returns>Vygenerovaný filtr pro pohodu</returns>
        private string GenerateExportFilterPart(string FilterPart, DateTime? ExportFrom)
        {
            // An empty part leaves out the storage element and a null date leaves out lastChanges,
            // so with both empty the filter has no conditions. The quoted separators in the format
            // keep dashes and colons whatever the current culture, giving year-month-day, a
            // literal T and 24-hour time with no zone.
            return string.Join(Environment.NewLine, new string[]
            {
                "<lStk:requestStock>",
                "<ftr:filter>",
                (FilterPart.Length > 0 ? "<ftr:storage><typ:ids>" + FilterPart + "</typ:ids></ftr:storage>" : ""),
                (ExportFrom.HasValue ? "<ftr:lastChanges>" + ExportFrom.Value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss") + "</ftr:lastChanges>" : ""),
                "</ftr:filter>",
                "</lStk:requestStock>",
            });
        }

        /// <summary>
        /// Exportuje kategorie na ObroZo
        /// </summary>
        /// 
        /// <param name="WorkingDirectory">Pracovní adresář</param>
        private void ExportCategories(string WorkingDirectory)
        {
            Logger.Log("Start: Export categories");

            Summary.WriteLine("");
            Summary.WriteLine("Export kategorii");
            Summary.WriteLine("----------------");

            /* Vygenerování konfiguračního soubor pro spuštění Pohody */
            string ConfigCategoriesInI = Path.Combine(WorkingDirectory, "configCategories.ini");
            string InputCategoriesXml = Path.Combine(WorkingDirectory, "inputCategories.xml");
            string OutputCategoriesXml = Path.Combine(WorkingDirectory, "outputCategories.xml");
            // Unlike products, categories come as one response file and one zip with fixed names
            // in the working folder.
            string OutputCategoriesZip = Path.Combine(WorkingDirectory, "outputCategories.zip");
            
            // Same INI layout as for products; only the input and response file names differ.
            File.WriteAllLines(ConfigCategoriesInI, new string[]
            {
                "[XML]",
                "input_xml=" + InputCategoriesXml,
                "response_xml=" + OutputCategoriesXml,
                "response_dir=" + WorkingDirectory,
                "database=" + Connection.PohodaDatabaseFile,
                "format_output=1"
            }, System.Text.Encoding.GetEncoding(1250));

            Filesystem.SetFileAccessRules(ConfigCategoriesInI);

            /* Vygenerování XML souboru pro export kategorií. */
            File.WriteAllLines(InputCategoriesXml, new string[]
            {
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<dat:dataPack id=\"ObroZo\" ico=\"" + Connection.PohodaVatNumber + "\" application=\"ObroZo\" version=\"2.0\" note=\"Categories\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\" xmlns:lst=\"http://www.stormware.cz/schema/version_2/list.xsd\">",
                "<dat:dataPackItem id=\"products\" version=\"2.0\">",
                "<lst:listCategoryRequest version=\"2.0\">",
                "<lst:requestCategory/>",
                "</lst:listCategoryRequest>",
                "</dat:dataPackItem>",
                "</dat:dataPack>",
            });

            Filesystem.SetFileAccessRules(InputCategoriesXml);

            /* Spuštění Pohody pro export kategorií */
            try
            {
                // The same call and arguments as for products, with the category INI in place of
                // the product one.
                ExecutePohoda(Program.Config.Get("PohodaExePath"), new string[]
                {
                    "/XML",
                    Connection.PohodaUsername,
                    Connection.PohodaPassword,
                    ConfigCategoriesInI,
                }, Summary, Logger, 30 * 60);

                Logger.Log("Succesfully executed Pohoda (ini: " + ConfigCategoriesInI.Replace(Program.DataDirectory, "") + ")");
            }
            catch (PohodaExecuteException e)
            {
                // Returns without verifying or posting, and the "error" state keeps ExportFrom
                // where it was.
                Logger.Log("Error executing Pohoda (message: " + e.Message + ")");
                Logger.Log("End: Export categories");
                State = "error";
                return;
            }
            
            /* Verifikace odpovědi */
            try
            {
                // No empty-response check follows, unlike products: a verified category response
                // is always zipped and posted.
                Helpers.VerifyPohodaOutput(OutputCategoriesXml, Summary);
                Filesystem.SetFileAccessRules(OutputCategoriesXml);
            }
            catch (PohodaVerificationException e)
            {
                Logger.Log("Error verifying Pohoda output (message: " + e.Message + ")");
                Logger.Log("End: Export categories");
                State = "error";
                return;
            }

            /* Zipnuti */
            using (ZipArchive Zip = ZipFile.Open(OutputCategoriesZip, ZipArchiveMode.Create, System.Text.Encoding.UTF8))
            {
                Zip.CreateEntryFromFile(OutputCategoriesXml, "data.xml", CompressionLevel.Optimal);
                Filesystem.SetFileAccessRules(OutputCategoriesZip);
            }
            
            // Category pictures are read from the response XML, so this call must run before the
            // XML is deleted below.
            ExportCategoriesImagesAndFiles(WorkingDirectory, OutputCategoriesXml);
            
            /* Smazání outputu */
            try
            {
                File.Delete(OutputCategoriesXml);
            }
            catch (Exception)
            {
                /**
                 * Nic, nebude se jednat o fatální chybu a nebude se vytvářet zbytečně další log soubor.
                 */ 
            }

            try
            {
                /* URL */
                string Url = Client.GetUrl(Connection, "categories");

                Logger.Log("Posting categores to server. (url: " + Url + ")");

                // Categories go to their own endpoint with the same version and key fields; the
                // zip is uploaded as categories.zip.
                Client.Post(Url, new Dictionary<string, string>
                {
                    { "version", Program.Version },
                    { "secret", Connection.ProjectApiKey },
                }, new Dictionary<string, HttpUploadFile>
                {
                    { "file", new HttpUploadFile("categories.zip", OutputCategoriesZip) },
                }, 30 * 60);
            }
            catch (HttpException E)
            {
                Summary.WriteLine("");
                Summary.WriteLine("CHYBA:");
                Summary.WriteLine("Během přenosu dat na server došlo k chybě.");
                Summary.WriteLine("");
                Summary.WriteLine("ŘEŠENÍ:");
                Summary.WriteLine("Zkontrolujte zda je funkční připojení k internetu.");
                Summary.WriteLine("Zkontrolujte zda je konektor povolený v antivirovém programu nebo firewallu.");
                Summary.WriteLine("Chvíli vyčkejte a zkuste export znovu.");
                Summary.WriteLine("V případě že by problém přetrvával, kontaktujte technickou podporu");

                Logger.Log("Error occured during in posting categories to server. Exception logged.");
                Logger.Log(E);
                Logger.Log("End: Export categories");

                State = "error";
                return;
            }

            Summary.WriteLine("");
            Summary.WriteLine("Kategorie v pořádku vyexportovány.");

            Logger.Log("End: Export categories");
        }

        /// <summary>
        /// Map outputCategories ID with files stored in Pohoda company folders.
        /// </summary>
        /// <param name="WorkingDirectory">Pracovní adresář</param>
        /// <param name="OutputCategoriesFile">Output soubor kategorií</param>
        private void ExportCategoriesImagesAndFiles(string WorkingDirectory, string OutputCategoriesFile)
        {
            Logger.Log("Start: Reading images and files for categories");

            // Same folder precondition as for products; for categories, only pictures are
            // uploaded.
            if (
                Connection.PohodaCompanyDataDirectory.Length > 0 &&
                Directory.Exists(Connection.PohodaCompanyDataDirectory)
            )
            {
                /* URL */
                string UrlCategoryImage = Client.GetUrl(Connection, "category-image");

                int ImageCount = 0; //Counter of exported category images.

                //Process XML as a stream of nodes.
                using (XmlTextReader textReader = new XmlTextReader(OutputCategoriesFile))
                {
                    // A null resolver keeps the reader from fetching external resources, such as a
                    // DTD, while it reads the response.
                    textReader.XmlResolver = null;

                    //Holders for detected and assigned values. This variables are critically important for XML logic.
                    string categoryId = null;            //ID of category scoped by ctg:category element (reset when ctg:category is ended)
                    string categoryImageFilename = null; //Picture file name of the category scoped by ctg:category element.

                    //This dual stack holds scoped hierarchy stored in this specific XML file.
                    Stack<string> categoriesIdStack = new Stack<string>();
                    // Both stacks are pushed and popped together, so at any depth they hold one id
                    // and one picture name for each enclosing category.
                    Stack<string> categoriesPictureElementValueStack = new Stack<string>();

                    // Element names are compared as qualified names with the literal ctg prefix,
                    // so these checks match only when the response uses that prefix.
                    while (textReader.Read())
                    {
                        if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "ctg:id")
                        {
                            // Reading once more moves to the element's text node, whose value is
                            // the id; after this move the node is no longer an Element, so no
                            // other check matches in the same pass.
                            textReader.Read();
                            categoryId = textReader.Value.Trim();

                        }

                        if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "ctg:picture")
                        {
                            // Same step for the picture name: the text node after the start tag
                            // holds it.
                            textReader.Read();
                            categoryImageFilename = textReader.Value.Trim();
                        }

                        if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "ctg:subCategories")
                        {
                            // A parent's id and picture are saved when its subCategories list
                            // opens, because each child category overwrites the two variables.
                            categoriesIdStack.Push(categoryId);
                            categoriesPictureElementValueStack.Push(categoryImageFilename);

                            //must reset variables to prevent override.
                            categoryId = null;
                            categoryImageFilename = null;

                        }

                        if (textReader.NodeType == XmlNodeType.EndElement && textReader.Name == "ctg:subCategories")
                        {
                            // When the list closes, the parent's values come back, so its own end
                            // tag uploads the parent's picture. Example: for category 5 with
                            // picture p.jpg holding child 7 with q.jpg, 5 and p.jpg are pushed,
                            // the child's end uploads q.jpg as 7.jpg, the pop restores 5 and
                            // p.jpg, and the parent's end uploads it as 5.jpg.
                            categoryId = categoriesIdStack.Pop();
                            categoryImageFilename = categoriesPictureElementValueStack.Pop();
                        }



                        // Uploads happen at the category end tag, so children are sent before
                        // their parent; a category with no id or no picture is skipped.
                        if (textReader.NodeType == XmlNodeType.EndElement && textReader.Name == "ctg:category")
                        {
                            //Assign working image name and ObroZo ID.
                            if (!string.IsNullOrWhiteSpace(categoryId) &&
                                !string.IsNullOrWhiteSpace(categoryImageFilename))
                            {
                                try
                                {
                                    // The upload name is the category id plus the picture's
                                    // extension, so the server gets the file under the id, and the
                                    // cache marker is keyed by that name too.
                                    string ImagePath = Path.Combine(Connection.PohodaCompanyDataDirectory, "Obrázky", categoryImageFilename);

                                    /* Export image if exist. */
                                    if (ExportFile(ImagePath, UrlCategoryImage, "CategoriesPictures", categoryId + Path.GetExtension(ImagePath)))
                                    {
                                        ImageCount++;
                                    }
                                }
                                catch (ArgumentException)
                                {
                                }
                            }

                            //Reset variables on new category.
                            categoryId = null;
                            categoryImageFilename = null;
                        }
                    }
                }

                Summary.WriteLine("");
                Summary.WriteLine("Vyexportováno obrázků: " + ImageCount);
            }
            else
            {
                Summary.WriteLine("");
                Summary.WriteLine("Složka dokumentů firmy není nastavená nebo neexistuje.");
                Summary.WriteLine("Obrázky a soubory nebyly exportovány.");

                Logger.Log("PohodaCompanyDataDirectory is empty or not exists. (directory:" + Connection.PohodaCompanyDataDirectory + ")");
            }

            Logger.Log("Finish: Reading images and files for categories");
        }
        /// <summary>
        /// Exportuje soubor
        /// </summary>
        /// 
        /// <param name="SourceFilePath">Umístění souboru</param>
        /// <param name="Url">URL serveru</param>
        /// <param name="CacheKey">Název složky cache</param>
        /// <param name="UploadName">Jméno souboru</param>
        /// 
        private bool ExportFile(string SourceFilePath, string Url, string CacheKey, string UploadName = null)
        {
            // Caching is on only when the connection's enableFilesCache parameter is exactly
            // "true"; any other value, including a different case, or a missing parameter turns it
            // off.
            bool Cache = false;

            string PohodaParamEnableFilesCache = Connection.GetPohodaParam("enableFilesCache");
            if (
                PohodaParamEnableFilesCache != null &&
                PohodaParamEnableFilesCache == "true"
            )
            {
                Cache = true;
            }

            // Returns true only after a successful upload; a missing source, an upload skipped by
            // the cache and a failed upload all return false.
            if (File.Exists(SourceFilePath))
            {
                /* Cache path */
                string CachePath = Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Cache", CacheKey);

                /* Pokud neexistuje zkus ji založit */
                if (!Directory.Exists(CachePath))
                {
                    // Cache folders are per connection and per CacheKey, so product pictures,
                    // related files and category pictures keep separate markers.
                    Filesystem.CreateDirectory(CachePath);
                }

                // Without an UploadName, the source's own file name is used both for the upload
                // and for the marker name.
                string UploadNameLocal = UploadName != null ? UploadName : Path.GetFileName(SourceFilePath);

                /* Cache */
                string CacheFilePath = Path.Combine(CachePath, UploadNameLocal + ".cache");
                // The marker is an empty file named after the upload name plus .cache; only its
                // existence and creation time are used.
                bool CacheFilePathExists = File.Exists(CacheFilePath);

                // The file is sent when caching is off, when no marker exists, or when the marker
                // was created before the source file; only creation times are compared.
                if (
                    !Cache ||
                    (Cache && !CacheFilePathExists) ||
                    (Cache && CacheFilePathExists && File.GetCreationTime(CacheFilePath) < File.GetCreationTime(SourceFilePath))
                )
                {
                    /* Pokud neexistuje smaž z cache */
                    if (CacheFilePathExists)
                    {
                        // An old marker is removed before the upload, so if the upload fails no
                        // marker remains and the next run sends the file again.
                        File.Delete(CacheFilePath);
                    }

                    /* Nahrání souboru */
                    try
                    {
                        Client.Post(Url, new Dictionary<string, string>
                        {
                            { "version", Program.Version},
                            { "secret", Connection.ProjectApiKey },
                        }, new Dictionary<string, HttpUploadFile>
                        {
                            { "file", new HttpUploadFile(UploadNameLocal, SourceFilePath) },
                        }, 30 * 60);

                        if (Cache)
                        {
                            // The marker is only written when caching is on and the post returned
                            // without an HttpException; its creation time is what the next run
                            // compares against the source.
                            File.Create(CacheFilePath).Close();
                            Filesystem.SetFileAccessRules(CacheFilePath);
                        }

                        Logger.Log("Uploading file [" + UploadNameLocal + "] in [" + CacheKey + "].");

                        return true;
                    }
                    catch (HttpException E)
                    {
                        // A failed file upload is logged and not counted. It marks the run as
                        // failed, so ExportFrom is not moved and the file is sent again next time.
                        Logger.Log("Error occured during uploading file [" + UploadNameLocal + "] in [" + CacheKey + "]. Exception logged.");
                        Logger.Log(E);
                        State = "error";
                        return false;
                    }
                }
                else
                {
                    // Skipped because the marker is newer than the source; this returns false, so
                    // the file is not counted in the summary.
                    Logger.Log("File [" + UploadNameLocal + "] in [" + CacheKey + "] already uploaded.");
                }
            }
            else
            {
                // A missing source is only logged; it does not change State.
                Logger.Log("Picture does not exists. (path: " + SourceFilePath + ")");
            }

            return false;
        }

        /// <summary>
        /// Vrátí informaci, jestli projekt (přes název) existuje
        /// </summary>
        /// 
        private bool ProjectNameExists()
        {
            // The check passes when the stored server for the connection is not blank after
            // trimming. A blank value writes a hint naming the project, sets State to "error" and
            // makes Run skip both exports, so ExportFrom is not moved.
            if (Program.ConnectionsStorage.GetConnectionServer(Connection).Trim().Length == 0)
            {
                Summary.WriteLine("");
                Summary.WriteLine("Nepodařilo se najít projekt s názvem " + Connection.ProjectName + ".");
                Summary.WriteLine("Zkontrolujte zda je název projektu správně nastavený.");

                State = "error";
                return false;
            }

            return true;
        }
    }
}
