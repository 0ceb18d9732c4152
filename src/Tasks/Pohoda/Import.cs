/*
 * Imports e-shop orders into Pohoda for one connection and, when the server asks for it, reports
 * those orders' states back to the server. Run takes a per-connection mutex and creates a fresh
 * working folder, a Logger and a Summary. It then calls ImportOrders, which posts to the server's
 * orders endpoint, rewrites email placeholders in the returned XML into address book ids, and runs
 * Pohoda on the result through an ini file. Emails are resolved by GetAddressBookIdByEmail against
 * a JSON cache, which one Pohoda address book export per instance can refresh. Failures are
 * recorded by setting State to "error". Run then stores that state and, only when a date-based run
 * had no error, the moved ImportFrom bound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Text.RegularExpressions;
using CydeZo.Model.Entities;
using CydeZo.Tasks.Pohoda;
using CydeZo.Utils;
using CydeZo.Utils.Http;
using Newtonsoft.Json;

namespace CydeZo.Tasks.Pohoda
{
	/// <summary>
	/// Summary, Logger, State and AddressBookCacheFilePath are set in Run, so every other method,
	/// the public GetAddressBookIdByEmail included, relies on Run having started.
	/// </summary>
	class Import
	{
		/// <summary>
		/// Connection property holding the lower bound of the lastChanges filter for the status
		/// send-back query; it moves forward only after a send-back that posted successfully or had
		/// nothing to post.
		/// </summary>
		const string CONNECTION_PROPERTY_NAME_STATUS_SEND_BACK_FROM = "ImportStatusSendBackFrom";

		private readonly Model.Entities.Connection Connection;
		private Utils.Logger Logger;
		public Utils.Summary Summary;
		/// <summary>
		/// Holds "ok" or "error". It is set to "ok" at the start of Run and is afterwards only ever
		/// switched to "error", so one failure anywhere marks the whole run.
		/// </summary>
		private string State;
		private readonly XNamespace AdbNamespace = "http://www.stormware.cz/schema/version_2/addressbook.xsd";
		/// <summary>
		/// Set after a successful address book export, so the export runs at most once per
		/// instance; Run does not reset it.
		/// </summary>
		private bool AddressBookListUpdated = false;
		private string AddressBookCacheFilePath;
		/// <summary>
		/// An empty array means a date-based run from ImportFrom; a non-empty one imports just
		/// those numbers and leaves ImportFrom untouched.
		/// </summary>
		private string[] OrdersNumbers = new string[] { };
		private Dictionary<string, string> AddressBookList = new Dictionary<string, string>();
		private readonly XNamespace OrdNamespace = "http://www.stormware.cz/schema/version_2/order.xsd";

		public Import(Model.Entities.Connection ConnectionLocal)
		{
			Connection = ConnectionLocal;
		}

		/// <summary>
		/// Takes effect only if called before Run, since Run and ImportOrders choose between the
		/// two modes by OrdersNumbers.Length.
		/// </summary>
		public void SetOrdersNumbers(string[] OrdersNumbersLocal)
		{
			OrdersNumbers = OrdersNumbersLocal;
		}

		public void Run()
		{
			// The mutex name contains the connection Guid, so only runs of the same connection
			// exclude each other; WaitOne(0, false) tries once without waiting.
			using (System.Threading.Mutex runMutex = Utils.MutexFactory.Create(false, String.Format("obrozo.connector.import.{0}", Connection.Guid)))
			{
				if (runMutex.WaitOne(0, false))
				{
					try
					{
						DateTime importStartDate = DateTime.Now;
						// The random name serves both as the working folder name and as part of
						// the log context, tying one run's log lines to its summary.txt.
						string importID = Path.GetRandomFileName();
						string workingDirectory = Utils.Filesystem.CreateTemporaryFolder(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Imports"), importID);
						ConnectionProperty ConnectionPropertyImportFrom = Program.ConnectionsStorage.GetConnectionProperty(Connection, "ImportFrom");

						State = "ok";
						AddressBookCacheFilePath = Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Cache", "addressBookList.json");

	                    Summary = new Utils.Summary();
						Logger = new Utils.Logger("import", Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Log"), 7, Program.RunGuid + "/" + importID);
						// ToDateTime().Value is read whenever no order numbers are set, so a
						// date-based run expects ImportFrom to hold a date.
						Logger.Log("Start: Import data (from: " + (OrdersNumbers.Length == 0 ? ConnectionPropertyImportFrom.ToDateTime().Value.ToString() : "selected") + ")");
						Summary.WriteLine("=======================================");
						Summary.WriteLine("ID běhu:       " + importID);
						Summary.WriteLine("Začátek:       " + importStartDate.ToString());
						if (OrdersNumbers.Length == 0)
						{
							Summary.WriteLine("Importovat:    od " + ConnectionPropertyImportFrom.ToDateTime().Value.ToString());
						} else
						{
							Summary.WriteLine("Importovat:    vybrané");
						}
						Summary.WriteLine("=======================================");

						// A missing server skips the import only; the timestamps, the error state
						// and the summary below are still stored.
						if (ProjectNameExists())
						{
							ImportOrders(workingDirectory, ConnectionPropertyImportFrom);
						}
					
						DateTime importEndDate = DateTime.Now;
						TimeSpan importDuration = importEndDate - importStartDate;
						Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastImportAt", new ConnectionProperty().SetValue(importEndDate));
						Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastImportId", new ConnectionProperty().SetValue(importID));
						Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastImportState", new ConnectionProperty().SetValue(State));
						// ConnectionPropertyImportFrom is the same object ImportOrders may have
						// given a new value. Saving it only when State is not "error" means any
						// error in the run, including one in the later status send-back, leaves
						// the next run starting from the same point.
						if (State != "error" && OrdersNumbers.Length == 0)
						{
							Program.ConnectionsStorage.SetConnectionProperty(Connection, "ImportFrom", ConnectionPropertyImportFrom);
						}
						Summary.WriteLine("");
						Summary.WriteLine("=======================================");
						Summary.WriteLine("Konec:         " + importEndDate.ToString());
						// Minutes are the truncated total and seconds the remainder, so 125
						// seconds prints as "2m 5s".
						Summary.WriteLine("Doba běhu:     " + (int)importDuration.TotalMinutes + "m " + importDuration.Seconds + "s");
	                    Summary.WriteLine("Konečný stav:  " + (State == "ok" ? "OK" : "Chyba"));
						Summary.WriteLine("=======================================");

						string summaryFile = Path.Combine(workingDirectory, "summary.txt");
						Summary.WriteToFile(summaryFile);
						Filesystem.SetFileAccessRules(summaryFile);

						Logger.Log("End: Import data");
					}
					finally
					{
						// The mutex is released however the run ends, also when a step throws, so the next
						// import of this connection is not refused as already running.
						runMutex.ReleaseMutex();
					}
				} else
				{
					// Reached only when another holder has the mutex; this call never entered the
					// try, so there is nothing to release.
					throw new ImportAlreadyRunningException();
				}
			}
		}

		/// <summary>
		/// Downloads the orders, swaps placeholders for address book ids, writes an ini, runs
		/// Pohoda, verifies its response and on success moves ImportFrom forward. Each failure sets
		/// State to "error" and returns before the send-back. The send-back otherwise runs whenever
		/// the server's header asks for it, even when no orders came.
		/// </summary>
		private void ImportOrders(string WorkingDirectory, ConnectionProperty ImportFrom)
		{
			Summary.WriteLine("");
			Summary.WriteLine("Import objednávek z eshopu do Pohody");
			Summary.WriteLine("------------------------------------");

			if (OrdersNumbers.Length > 0)
            {
				Summary.WriteLine("");
				Summary.WriteLine("Vybrané objednávky:");
				Summary.WriteLine(String.Join(", ", OrdersNumbers));
			}

			string configFile = Path.Combine(WorkingDirectory, "configOrders.ini");
			string downloadedInputFile = Path.Combine(WorkingDirectory, "inputOrders.orig.xml");
			string inputFile = Path.Combine(WorkingDirectory, "inputOrders.xml");
			string outputFile = Path.Combine(WorkingDirectory, "outputOrders.xml");

			HttpResponseMessage apiResponse;

			try
			{
				string apiUrl = Utils.Http.Client.GetUrl(Connection, "orders");

				// The API key goes in the form body as "secret", together with the program
				// version.
				Dictionary<string, string> postData = new Dictionary<string, string>
				{
					{ "version", Program.Version },
					{ "secret", Connection.ProjectApiKey }
				};

				if (OrdersNumbers.Length > 0)
                {
					Logger.Log("Loading orders from server (url: " + apiUrl + ", numbers: " + String.Join(";", OrdersNumbers) + ")");
					postData.Add("exportOrdersNumbers", String.Join(";", OrdersNumbers));
				} else
                {
					Logger.Log("Loading orders from server (url: " + apiUrl + ", from: " + ImportFrom.ToDateTime().Value.ToString() + ")");
					// The "s" pattern gives a sortable ISO 8601 form that does not depend on the
					// current culture, unlike the plain ToString() used for the log line.
					postData.Add("exportOrdersFrom", ImportFrom.ToDateTime().Value.ToString("s"));
				}

				string pohodaParamExportOrdersLanguage = Connection.GetPohodaParam("exportOrdersLanguage");
				if (pohodaParamExportOrdersLanguage != null)
				{
					Logger.Log("Additional parameter: exportOrdersLanguage=" + pohodaParamExportOrdersLanguage);
					Summary.WriteLine("");
					Summary.WriteLine("Dodatečný parametr: exportOrdersLanguage=" + pohodaParamExportOrdersLanguage);
					postData.Add("exportOrdersLanguage", pohodaParamExportOrdersLanguage);
				}

				apiResponse = Utils.Http.Client.Post(apiUrl, postData, Timeout: 1800);
			}
			catch (HttpException HttpExceptionLocal)
			{
				Logger.Log("Error occured during loading orders from server. Exception logged.");
				Logger.Log(HttpExceptionLocal);

				Summary.WriteLine("");
				Summary.WriteLine("CHYBA:");
				Summary.WriteLine("Během přenosu objednávek ze serveru došlo k chybě.");
				Summary.WriteLine("");
				Summary.WriteLine("ŘEŠENÍ:");
				Summary.WriteLine("Zkontrolujte zda je funkční připojení k internetu.");
				Summary.WriteLine("Zkontrolujte zda je konektor povolený v antivirovém programu nebo firewallu.");
				Summary.WriteLine("Chvíli vyčkejte a zkuste export znovu.");
				Summary.WriteLine("V případě že by problém přetrvával, kontaktujte technickou podporu");

				State = "error";
				return;
			}

			// With a count of zero no file is written and all Pohoda steps are skipped, but the
			// send-back header below is still read.
			if (Convert.ToInt32(apiResponse.Headers.GetValues("X-Orders-Count").FirstOrDefault()) == 0)
            {
				Summary.WriteLine("");
				Summary.WriteLine("Nebyla nalezena žádná objednávka k naimportování.");
            } else
            {
				using (var downloadedFile = apiResponse.Content.ReadAsStreamAsync().Result)
				using (var originalFileBuffer = File.Create(downloadedInputFile))
				{
					downloadedFile.CopyTo(originalFileBuffer);
					originalFileBuffer.Close();
					Filesystem.SetFileAccessRules(downloadedInputFile);
				}

				string inputFileContent = File.ReadAllText(downloadedInputFile);

				// The server marks places that need a customer id with XML comments holding an
				// email. For example <!--order.partnerIdentity.id:X--> becomes <typ:id>42</typ:id>
				// when the lookup gives 42 for X, and disappears when X is unknown.
				string AddressbookFilterRegex = "<!--addressbook\\.add\\.filter\\.id:(.*?)-->";
				string OrderPartnerIdentityIdRegex = "<!--order\\.partnerIdentity\\.id:(.*?)-->";
				string OrderPartnerIdentityExtIdRegex = "<!--order\\.partnerIdentity\\.extId\\.start:(.*?)-->(.*?)<!--order\\.partnerIdentity\\.extId\\.end-->";
				bool hasMatchAddressbookFilter = Regex.Match(inputFileContent, AddressbookFilterRegex).Success;
				bool hasMatchOrderPartnerIdentityId = Regex.Match(inputFileContent, OrderPartnerIdentityIdRegex).Success;

				// Only the first two markers start the replacement pass, so extId blocks are
				// processed only in files that also hold one of them.
				if (hasMatchAddressbookFilter || hasMatchOrderPartnerIdentityId)
				{
					Logger.Log("Addressbook placeholders found. Begining replacement.");
					try
					{
						// An unknown email drops the filter marker, leaving the add section
						// without a filter. An address book failure throws
						// AddressBookInvalidStateException out of Regex.Replace into the catch
						// below.
						inputFileContent = Regex.Replace(inputFileContent, AddressbookFilterRegex, AddressbookFilterMatch =>
						{
							string FilterUsername = AddressbookFilterMatch.Groups[1].Captures[0].Value;
							string Id;
							try
							{
								Id = GetAddressBookIdByEmail(FilterUsername, WorkingDirectory);
							}
							catch (AddressBookItemNotFoundException)
							{
								// Return no result.
								return "";
							}
							return "<ftr:filter><ftr:id>" + Id + "</ftr:id></ftr:filter>";
						});

						inputFileContent = Regex.Replace(inputFileContent, OrderPartnerIdentityIdRegex, AddressbookFilterMatch =>
						{
							string FilterUsername = AddressbookFilterMatch.Groups[1].Captures[0].Value;
							string Id;
							try
							{
								Id = GetAddressBookIdByEmail(FilterUsername, WorkingDirectory);
							}
							catch (AddressBookItemNotFoundException)
							{
								// Return no result.
								return "";
							}
							return "<typ:id>" + Id + "</typ:id>";
						});

						//remove ext id if address book item is found
						inputFileContent = Regex.Replace(inputFileContent, OrderPartnerIdentityExtIdRegex, AddressbookFilterMatch =>
						{
							string FilterUsername = AddressbookFilterMatch.Groups[1].Captures[0].Value;
							try
							{
								_ = GetAddressBookIdByEmail(FilterUsername, WorkingDirectory);
							}
							catch (AddressBookItemNotFoundException)
							{
								// Return extId nodes.
								return AddressbookFilterMatch.Groups[2].Captures[0].Value;
							}
							return "";
						}, RegexOptions.Singleline);
					}
					catch (AddressBookInvalidStateException)
					{
						State = "error";
						return;
					}

					// After an unknown email removes a filter marker, the add element may hold
					// only whitespace; this folds it into an empty element.
					inputFileContent = Regex.Replace(inputFileContent, "<adb:add>\\s+</adb:add>", "<adb:add></adb:add>");
				}

				File.WriteAllText(inputFile, inputFileContent);
				Filesystem.SetFileAccessRules(inputFile);

				// The ini is written in code page 1250 while the XML files are UTF-8; the input,
				// response file and response folder all point into this run's working folder.
				File.WriteAllLines(configFile,
					new string[] {
						"[XML]",
						"input_xml=" + inputFile,
						"response_xml=" + outputFile,
						"response_dir=" + WorkingDirectory,
						"database=" + Connection.PohodaDatabaseFile,
						"format_output=1",
						"check_duplicity=0"
					},
					System.Text.Encoding.GetEncoding(1250)
				);
				Filesystem.SetFileAccessRules(configFile);

				try
				{
					Helpers.ExecutePohoda(
						Program.Config.Get("PohodaExePath", null),
						new string[] {
							"/XML",
							Connection.PohodaUsername,
							Connection.PohodaPassword,
							configFile
						},
						Summary,
						Logger,
						Timeout: 1800
					);
					Logger.Log("Succesfully executed Pohoda (ini: " + configFile.Replace(Program.DataDirectory, "") + ")");
				}
				catch (Helpers.PohodaExecuteException PohodaExceptionLocal)
				{
					Logger.Log("Error executing Pohoda (message: " + PohodaExceptionLocal.Message + ")");
					State = "error";
					return;
				}

				try
				{
					// Reads the response file Pohoda wrote to outputFile; a verification failure,
					// like an execution failure, ends the import before ImportFrom is moved.
					Helpers.VerifyPohodaOutput(outputFile, Summary);
					Filesystem.SetFileAccessRules(outputFile);
				}
				catch (Helpers.PohodaVerificationException PohodaVerificationExceptionLocal)
				{
					Logger.Log("Error verifying Pohoda output (message: " + PohodaVerificationExceptionLocal.Message + ")");
					State = "error";
					return;
				}

				Summary.WriteLine("");
				Summary.WriteLine("Import objednávek proběhl úspěšně.");

				if (OrdersNumbers.Length == 0)
				{
					// Only date-based runs move the bound, to the newest creation time the server
					// reports for the orders it sent; Run stores it only if no error follows.
					ImportFrom.SetValue(Convert.ToDateTime(apiResponse.Headers.GetValues("X-Orders-Max-Creation-Time").FirstOrDefault()));
				}
            }

			// Read even when the count was zero. An empty value list gives false, while text other
			// than true or false makes Convert.ToBoolean throw FormatException.
			if (Convert.ToBoolean(apiResponse.Headers.GetValues("X-Order-Send-Status-Back").FirstOrDefault()))
			{
				Summary.WriteLine("");
				Summary.WriteLine("Export příznaků zpátky do eshopu");
				Summary.WriteLine("--------------------------------");
				SendOrdersStatusBack(WorkingDirectory);
			}
		}

		/// <summary>
		/// Looks an email up in the cached address book first. Only on a miss does it ask Pohoda
		/// for changes, at most once per run, then looks again. It throws
		/// AddressBookInvalidStateException if Pohoda's address book can't be read, and
		/// AddressBookItemNotFoundException if the email is still unknown. Keys compare exactly, so
		/// case and spacing must match Pohoda's email field.
		/// </summary>
		public string GetAddressBookIdByEmail(string Email, string WorkingDirectory)
		{
			// Loads the cache file only while the in-memory list is empty, so the file is not read
			// again once it has yielded entries.
			ReadAddressBookCache();

			string AddressBookId;
			if (AddressBookList.TryGetValue(Email, out AddressBookId)) return AddressBookId;

			// Only the first miss per instance starts an export; later misses find
			// AddressBookListUpdated set and fall through to the exception below.
			UpdateAddressBookList(WorkingDirectory);

			if (AddressBookList.TryGetValue(Email, out AddressBookId)) return AddressBookId;

			throw new AddressBookItemNotFoundException();
		}

		private void UpdateAddressBookList(string WorkingDirectory)
		{
			// Later misses in the same run do not start Pohoda again, so a run with many unknown
			// emails costs one address book export. A failed export throws
			// AddressBookInvalidStateException, which ends the import before the orders go to
			// Pohoda without their customers' ids.
			if (AddressBookListUpdated) return;

			Logger.Log("Updating addressbook list.");

			// Loading the cache first lets the export's entries merge into the cached ones instead
			// of leaving only recently changed records.
			ReadAddressBookCache();

			string configFile = Path.Combine(WorkingDirectory, "configAddressbook.ini");
			string inputFile = Path.Combine(WorkingDirectory, "inputAddressbook.xml");
			string outputFile = Path.Combine(WorkingDirectory, "outputAddressbook.xml");

			File.WriteAllLines(configFile,
				new string[] {
					"[XML]",
					"input_xml=" + inputFile,
					"response_xml=" + outputFile,
					"response_dir=" + WorkingDirectory,
					"database=" + Connection.PohodaDatabaseFile,
					"format_output=1"
				},
				System.Text.Encoding.GetEncoding(1250)
			);
			Filesystem.SetFileAccessRules(configFile);


			// Without a cache file the request has no filter and lists the whole address book;
			// otherwise the file's creation time limits it to records changed since then.
			DateTime? LastChanges = null;
			if (File.Exists(AddressBookCacheFilePath))
			{
				LastChanges = File.GetCreationTime(AddressBookCacheFilePath);
			}

			File.WriteAllLines(
				inputFile,
				new string[]
				{
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>",
					"<dat:dataPack id=\"ObroZo\" ico=\"" + Connection.PohodaVatNumber + "\" application=\"ObroZo\" version=\"2.0\" note=\"Products\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\""
						+ " xmlns:lAdb=\"http://www.stormware.cz/schema/version_2/list_addBook.xsd\" xmlns:ftr=\"http://www.stormware.cz/schema/version_2/filter.xsd\""
						+ " xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\">",
					"   <dat:dataPackItem id=\"addressbook\" version=\"2.0\">",
					"       <lAdb:listAddressBookRequest version=\"2.0\" addressBookVersion=\"2.0\">",
					"           <lAdb:requestAddressBook>" + (LastChanges == null ? "" : "<ftr:filter><ftr:lastChanges>" + LastChanges.Value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss") + "</ftr:lastChanges></ftr:filter>") + "</lAdb:requestAddressBook>",
					"       </lAdb:listAddressBookRequest>",
					"   </dat:dataPackItem>",
					"</dat:dataPack>"
				}
			);
			Filesystem.SetFileAccessRules(inputFile);

			try
			{
				// The default is 7200, replaced by the exportAddressBookTimeout parameter. A
				// non-numeric value throws FormatException from Convert.ToInt32, which the catch
				// below does not handle.
				int timeoutValue = 7200;
				string pohodaParamExportAddressBookTimeout = Connection.GetPohodaParam("exportAddressBookTimeout");
				if (pohodaParamExportAddressBookTimeout != null)
				{
					timeoutValue = Convert.ToInt32(pohodaParamExportAddressBookTimeout);
					Logger.Log("ExecutePohoda: Timeout config for addressbook export set to " + timeoutValue.ToString() + "s.");
				}

				Helpers.ExecutePohoda(
					Program.Config.Get("PohodaExePath", null),
					new string[] {
						"/XML",
						Connection.PohodaUsername,
						Connection.PohodaPassword,
						configFile
					},
					Summary,
					Logger,
					Timeout: timeoutValue
				);

				Logger.Log("Succesfully executed Pohoda (ini: " + configFile.Replace(Program.DataDirectory, "") + ")");
			}
			catch (Helpers.PohodaExecuteException PohodaException)
			{
				Logger.Log("Error executing Pohoda (message: " + PohodaException.Message + ")");
				State = "error";
				throw new AddressBookInvalidStateException(PohodaException.Message, PohodaException);
			}

			try
			{
				Helpers.VerifyPohodaOutput(outputFile, Summary);
				Filesystem.SetFileAccessRules(outputFile);
			}
			catch (Helpers.PohodaVerificationException PohodaVerificationException)
			{
				Logger.Log("Error verifying Pohoda output (message: " + PohodaVerificationException.Message + ")");
				State = "error";
				throw new AddressBookInvalidStateException(PohodaVerificationException.Message, PohodaVerificationException);
			}

			// Each addressbook element with both an id and an email updates the list. A cached X→5
			// plus an exported X→9 gives X→9, while emails absent from the export keep their
			// cached ids; elements lacking either field are skipped.
			using (XmlReader OutputXml = XmlReader.Create(outputFile))
			{
				foreach (XElement ElAdbAddressbook in Utils.Xml.ElementsNamed(OutputXml, "lAdb:addressbook", false))
				{
					XElement ElAddressBookHeader = ElAdbAddressbook.Element(AdbNamespace + "addressbookHeader");
					if (ElAddressBookHeader != null)
					{
						string Id = null;
						XElement ElId = ElAddressBookHeader.Element(AdbNamespace + "id");
						if (ElId != null) Id = ElId.Value;

						string Email = null;
						XElement ElEmail = ElAddressBookHeader.Element(AdbNamespace + "email");
						if (ElEmail != null) Email = ElEmail.Value;

						if (Id != null && Email != null)
						{
							if (AddressBookList.ContainsKey(Email))
							{
								AddressBookList.Remove(Email);
							}
							AddressBookList.Add(Email, Id);
						}
					}
				}
			}

			// A failed delete is ignored, since the ids have already been read.
			try { File.Delete(outputFile); } catch (Exception) { }

			// The flag is set only after the cache is saved, so an exception before this point
			// lets a later miss try the export again.
			SaveAddressBookCache();
			AddressBookListUpdated = true;
		}

		private void ReadAddressBookCache()
		{
			// Once the list has entries the file is not reread, so in-memory updates from an
			// export are not replaced by the older file contents.
			if (AddressBookList.Count == 0 && File.Exists(AddressBookCacheFilePath))
			{
				AddressBookList = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(AddressBookCacheFilePath));
			}
		}

		private void SaveAddressBookCache()
        {
			// Deleting first means a new file is created each time rather than an existing one
			// being overwritten; the file's creation time is what the next export sends as
			// lastChanges.
			File.Delete(AddressBookCacheFilePath);
			File.WriteAllText(AddressBookCacheFilePath, JsonConvert.SerializeObject(AddressBookList, Newtonsoft.Json.Formatting.Indented));
			Filesystem.SetFileAccessRules(AddressBookCacheFilePath);
		}

		/// <summary>
		/// Lists received orders changed since the stored bound, collects their executed and
		/// cancelled flags by order number, and posts them as JSON to the orders-status endpoint.
		/// </summary>
		private void SendOrdersStatusBack(string WorkingDirectory)
		{
			// On the first send-back the bound starts at the current time, so changes made before
			// that are never sent.
			if (!Program.ConnectionsStorage.HasConnectionProperty(Connection, CONNECTION_PROPERTY_NAME_STATUS_SEND_BACK_FROM))
			{
				Program.ConnectionsStorage.SetConnectionProperty(Connection, CONNECTION_PROPERTY_NAME_STATUS_SEND_BACK_FROM, new ConnectionProperty().SetValue(DateTime.Now));
			}
			ConnectionProperty CoonnectionPropertySendBackFrom = Program.ConnectionsStorage.GetConnectionProperty(Connection, CONNECTION_PROPERTY_NAME_STATUS_SEND_BACK_FROM);
			// Taken before the query, so changes made while Pohoda runs fall after the next bound
			// and are picked up next time.
			DateTime CoonnectionPropertySendBackFromPreSend = DateTime.Now;

			string configFile = Path.Combine(WorkingDirectory, "configOrdersSendBack.ini");
			string inputFile = Path.Combine(WorkingDirectory, "inputOrdersSendBack.xml");
			string outputFile = Path.Combine(WorkingDirectory, "outputOrdersSendBack.xml");

			File.WriteAllLines(configFile,
				new string[] {
					"[XML]",
					"input_xml=" + inputFile,
					"response_xml=" + outputFile,
					"response_dir=" + WorkingDirectory,
					"database=" + Connection.PohodaDatabaseFile,
					"format_output=1"
				},
				System.Text.Encoding.GetEncoding(1250)
			);
			Filesystem.SetFileAccessRules(configFile);

			File.WriteAllLines(
				inputFile,
				new string[]
				{
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>",
					"<dat:dataPack id=\"ObroZo\" ico=\"" + Connection.PohodaVatNumber + "\" application=\"ObroZo\" version=\"2.0\" note=\"Products\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\""
						+ " xmlns:ftr=\"http://www.stormware.cz/schema/version_2/filter.xsd\" xmlns:lst=\"http://www.stormware.cz/schema/version_2/list.xsd\""
						+ " xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\">",
					"   <dat:dataPackItem id=\"ordersSendBack\" version=\"2.0\">",
					"       <lst:listOrderRequest version=\"2.0\" orderType=\"receivedOrder\" orderVersion=\"2.0\">",
					"           <lst:requestOrder>" + (CoonnectionPropertySendBackFrom.ToDateTime() == null ? "" : "<ftr:filter><ftr:lastChanges>" + CoonnectionPropertySendBackFrom.ToDateTime().Value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss") + "</ftr:lastChanges></ftr:filter>") + "</lst:requestOrder>",
					"       </lst:listOrderRequest>",
					"   </dat:dataPackItem>",
					"</dat:dataPack>"
				}
			);
			Filesystem.SetFileAccessRules(inputFile);

			try
			{
				Helpers.ExecutePohoda(
					Program.Config.Get("PohodaExePath", null),
					new string[] {
						"/XML",
						Connection.PohodaUsername,
						Connection.PohodaPassword,
						configFile
					},
					Summary,
					Logger,
					Timeout: 7200
				);

				Logger.Log("Succesfully executed Pohoda (ini: " + configFile.Replace(Program.DataDirectory, "") + ")");
			}
			catch (Helpers.PohodaExecuteException PohodaException)
			{
				Logger.Log("Error executing Pohoda (message: " + PohodaException.Message + ")");
				State = "error";
				return;
			}

			try
			{
				Helpers.VerifyPohodaOutput(outputFile, Summary);
				Filesystem.SetFileAccessRules(outputFile);
			}
			catch (Helpers.PohodaVerificationException PohodaVerificationException)
			{
				Logger.Log("Error verifying Pohoda output (message: " + PohodaVerificationException.Message + ")");
				State = "error";
				return;
			}

			Dictionary<string, Dictionary<string, string>> ordersData = new Dictionary<string, Dictionary<string, string>>();

			using (XmlReader OutputXml = XmlReader.Create(outputFile))
			{
				foreach (XElement EOrder in Utils.Xml.ElementsNamed(OutputXml, "lst:order", false))
				{
					XElement EOrderheader = EOrder.Element(OrdNamespace + "orderHeader");
					if (EOrderheader != null)
					{
						string OrderNumberOrder = null;
						XElement ENumberOrder = EOrderheader.Element(OrdNamespace + "numberOrder");
						if (ENumberOrder != null) OrderNumberOrder = ENumberOrder.Value;

						bool OrderIsExecuted = false;
						XElement EIsExecuted = EOrderheader.Element(OrdNamespace + "isExecuted");
						// Convert.ToBoolean accepts true or false in any letter case; any other
						// text throws FormatException.
						if (EIsExecuted != null) OrderIsExecuted = Convert.ToBoolean(EIsExecuted.Value);

						bool OrderIsCanceled = false;
						string OrderCancellationDate = null;
						XElement EDateCancellation = EOrderheader.Element(OrdNamespace + "dateCancellation");
						// Cancellation is inferred from the presence of dateCancellation alone,
						// and its text is passed on unchanged.
						if (EDateCancellation != null)
						{
							OrderIsCanceled = true;
							OrderCancellationDate = EDateCancellation.Value;
						}

						if (OrderNumberOrder != null)
						{
							// The values come from bool.ToString(), so an executed, not cancelled
							// order N is sent as {"N": {"isExecuted": "True", "isCanceled":
							// "False"}}.
							Dictionary<string, string> OrderData = new Dictionary<string, string>
							{
								{ "isExecuted", OrderIsExecuted.ToString() },
								{ "isCanceled", OrderIsCanceled.ToString() }
							};
							if (OrderIsCanceled) OrderData.Add("cancellationDate", OrderCancellationDate);

							// An order number listed twice keeps the later entry.
							if (ordersData.ContainsKey(OrderNumberOrder))
							{
								ordersData.Remove(OrderNumberOrder);
							}
							ordersData.Add(OrderNumberOrder, OrderData);
						}
					}
				}
			}

			// With no orders nothing is posted, yet the bound below still moves forward.
			if (ordersData.Count > 0)
			{
				try
				{
					string apiUrl = Utils.Http.Client.GetUrl(Connection, "orders-status");
					Logger.Log("Posting orders status to server. (url: " + apiUrl + ")");
					Utils.Http.Client.Post(apiUrl, new Dictionary<string, string>
					{
						{ "version", Program.Version },
						{ "secret", Connection.ProjectApiKey },
						{ "json", JsonConvert.SerializeObject(ordersData, Newtonsoft.Json.Formatting.Indented) }
					}, Timeout: 1800);
				}
				catch (HttpException HttpExceptionLocal)
				{
					// The bound is left where it was, so the same changes are sent again on the
					// next run.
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
					Logger.Log(HttpExceptionLocal);
					Logger.Log("End: Export products");
					State = "error";
					return;
				}
			}

			Program.ConnectionsStorage.SetConnectionProperty(Connection, CONNECTION_PROPERTY_NAME_STATUS_SEND_BACK_FROM, new ConnectionProperty().SetValue(CoonnectionPropertySendBackFromPreSend));

			Summary.WriteLine("");
			Summary.WriteLine("Export příznaků proběhl úspěšně.");
		}

		/// <summary>
		/// An empty or whitespace server for the connection is treated as the project not being
		/// found. This sets State to "error", and Run then skips the import but still stores the
		/// run's result.
		/// </summary>
		private bool ProjectNameExists()
		{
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
