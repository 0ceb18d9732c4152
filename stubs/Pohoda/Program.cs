// Zástupce (stand-in) účetního programu Pohoda pro vývoj a testy konektoru; není to účetní program.
// Spouští se stejně jako skutečný program: Pohoda.exe /XML uživatel heslo soubor.ini. Z ini (kódová
// stránka 1250) čte input_xml, response_xml a database a do response_xml zapíše rsp:responsePack.
// Data každé účetní jednotky jsou prosté textové soubory ve složce data/<database>/ vedle Pohoda.exe
// (popis v README): ico.txt, stock.txt, categories.txt, addressbook.txt, orders.txt a volitelně
// split.txt. Uživatel a heslo se nekontrolují.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PohodaStub
{
    static class Program
    {
        const string Schema = "http://www.stormware.cz/schema/version_2/";
        static readonly XNamespace Rsp = Schema + "response.xsd", LStk = Schema + "list_stock.xsd", Stk = Schema + "stock.xsd",
            Lst = Schema + "list.xsd", Ctg = Schema + "category.xsd", LAdb = Schema + "list_addBook.xsd", Adb = Schema + "addressbook.xsd",
            Ord = Schema + "order.xsd", Typ = Schema + "type.xsd", Ftr = Schema + "filter.xsd";
        const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        static string CompanyDirectory;

        static int Main(string[] Args)
        {
            if (Args.Length != 4 || Args[0] != "/XML")
            {
                Console.Error.WriteLine("Použití: Pohoda.exe /XML uživatel heslo soubor.ini");
                return 1;
            }

            Dictionary<string, string> Ini = File.ReadAllLines(Args[3], Encoding.GetEncoding(1250))
                .Where(Line => Line.Contains("="))
                .ToDictionary(Line => Line.Substring(0, Line.IndexOf('=')).Trim(), Line => Line.Substring(Line.IndexOf('=') + 1).Trim());

            CompanyDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Ini["database"]);
            if (!Directory.Exists(CompanyDirectory))
            {
                Console.Error.WriteLine("Databáze " + Ini["database"] + " neexistuje.");
                return 2;
            }

            XElement DataPack = XDocument.Load(Ini["input_xml"]).Root;
            string Ico = File.ReadAllText(Path.Combine(CompanyDirectory, "ico.txt")).Trim();
            if ((string)DataPack.Attribute("ico") != Ico)
            {
                ResponsePack(DataPack, "error", "Zadané IČ " + (string)DataPack.Attribute("ico") + " neodpovídá IČ účetní jednotky.")
                    .Save(Ini["response_xml"]);
                return 0;
            }

            XElement Response = ResponsePack(DataPack, "ok", null);
            List<XElement> StockItems = null;
            foreach (XElement DataPackItem in DataPack.Elements())
            {
                XElement Request = DataPackItem.Elements().First();
                XElement Answer;
                switch (Request.Name.LocalName)
                {
                    case "listStockRequest":
                        StockItems = ListStock(Request);
                        Answer = new XElement(LStk + "listStock", new XAttribute("version", "2.0"), new XAttribute("state", "ok"));
                        break;
                    case "listCategoryRequest":
                        Answer = new XElement(Lst + "listCategory", new XAttribute("version", "2.0"), new XAttribute("state", "ok"),
                            new XElement(Lst + "categoryDetail", new XAttribute("version", "2.0"), CategoryTree(Read("categories.txt"), "")));
                        break;
                    case "listAddressBookRequest":
                        Answer = new XElement(LAdb + "listAddressBook", new XAttribute("version", "2.0"), new XAttribute("state", "ok"),
                            Changed(Read("addressbook.txt"), 2, LastChanges(Request)).Select(Entry =>
                                new XElement(LAdb + "addressbook", new XAttribute("version", "2.0"),
                                    new XElement(Adb + "addressbookHeader",
                                        new XElement(Adb + "id", Entry[0]),
                                        new XElement(Adb + "identity", new XElement(Typ + "address", new XElement(Typ + "name", Entry[3]))),
                                        new XElement(Adb + "email", Entry[1])))));
                        break;
                    case "listOrderRequest":
                        Answer = new XElement(Lst + "listOrder", new XAttribute("version", "2.0"), new XAttribute("state", "ok"),
                            Changed(Read("orders.txt"), 3, LastChanges(Request)).Select(Order =>
                                new XElement(Lst + "order", new XAttribute("version", "2.0"),
                                    new XElement(Ord + "orderHeader",
                                        new XElement(Ord + "orderType", "receivedOrder"),
                                        new XElement(Ord + "numberOrder", Order[0]),
                                        new XElement(Ord + "isExecuted", Order[1]),
                                        Order[2].Length > 0 ? new XElement(Ord + "dateCancellation", Order[2]) : null))));
                        break;
                    case "addressbook":
                        Answer = AddAddressBookEntry(Request);
                        break;
                    case "order":
                        Answer = AddOrder(Request);
                        break;
                    default:
                        Console.Error.WriteLine("Neznámý požadavek " + Request.Name.LocalName + ".");
                        return 3;
                }
                Response.Add(new XElement(Rsp + "responsePackItem", new XAttribute("version", "2.0"),
                    new XAttribute("id", (string)DataPackItem.Attribute("id") ?? ""), new XAttribute("state", "ok"), Answer));
            }

            // Velký seznam zásob se podle split.txt rozdělí do souborů response_1.xml, response_2.xml…
            string SplitFile = Path.Combine(CompanyDirectory, "split.txt");
            int Split = File.Exists(SplitFile) ? int.Parse(File.ReadAllText(SplitFile).Trim()) : 0;
            if (StockItems != null && Split > 0 && StockItems.Count > Split)
            {
                for (int Part = 0; Part * Split < StockItems.Count; Part++)
                {
                    XElement PartResponse = new XElement(Response);
                    PartResponse.Descendants(LStk + "listStock").First().Add(StockItems.Skip(Part * Split).Take(Split));
                    PartResponse.Save(Ini["response_xml"].Replace(".xml", "_" + (Part + 1) + ".xml"));
                }
                return 0;
            }
            if (StockItems != null)
            {
                Response.Descendants(LStk + "listStock").First().Add(StockItems);
            }
            Response.Save(Ini["response_xml"]);
            return 0;
        }

        static XElement ResponsePack(XElement DataPack, string State, string Note)
        {
            return new XElement(Rsp + "responsePack",
                new XAttribute(XNamespace.Xmlns + "rsp", Rsp), new XAttribute(XNamespace.Xmlns + "lStk", LStk), new XAttribute(XNamespace.Xmlns + "stk", Stk),
                new XAttribute(XNamespace.Xmlns + "lst", Lst), new XAttribute(XNamespace.Xmlns + "ctg", Ctg), new XAttribute(XNamespace.Xmlns + "lAdb", LAdb),
                new XAttribute(XNamespace.Xmlns + "adb", Adb), new XAttribute(XNamespace.Xmlns + "ord", Ord), new XAttribute(XNamespace.Xmlns + "typ", Typ),
                new XAttribute("version", "2.0"), new XAttribute("id", (string)DataPack.Attribute("id") ?? ""), new XAttribute("state", State),
                new XAttribute("application", "Pohoda"), Note != null ? new XAttribute("note", Note) : null);
        }

        /// <summary>
        /// Řádky datového souboru rozdělené středníkem; prázdné řádky a řádky s # se přeskočí.
        /// </summary>
        static List<string[]> Read(string FileName)
        {
            string FilePath = Path.Combine(CompanyDirectory, FileName);
            if (!File.Exists(FilePath))
            {
                return new List<string[]>();
            }
            return File.ReadAllLines(FilePath, Encoding.UTF8)
                .Where(Line => Line.Trim().Length > 0 && !Line.StartsWith("#"))
                .Select(Line => Line.Split(';').Select(Field => Field.Trim()).ToArray())
                .ToList();
        }

        static void Append(string FileName, params string[] Fields)
        {
            File.AppendAllText(Path.Combine(CompanyDirectory, FileName), string.Join(";", Fields) + Environment.NewLine, Encoding.UTF8);
        }

        static DateTime? LastChanges(XElement Request)
        {
            XElement LastChangesElement = Request.Descendants(Ftr + "lastChanges").FirstOrDefault();
            return LastChangesElement == null ? (DateTime?)null : DateTime.Parse(LastChangesElement.Value, CultureInfo.InvariantCulture);
        }

        static IEnumerable<string[]> Changed(List<string[]> Rows, int ChangedColumn, DateTime? From)
        {
            return Rows.Where(Row => From == null || DateTime.Parse(Row[ChangedColumn], CultureInfo.InvariantCulture) >= From);
        }

        /// <summary>
        /// stock.txt: id;sklad;změněno;název;obrázky;související soubory (obrázky a soubory oddělené |)
        /// </summary>
        static List<XElement> ListStock(XElement Request)
        {
            List<string[]> Stock = Read("stock.txt");
            HashSet<string> Found = new HashSet<string>();
            foreach (XElement RequestStock in Request.Elements(LStk + "requestStock"))
            {
                XElement Storage = RequestStock.Descendants(Ftr + "storage").FirstOrDefault();
                foreach (string[] Item in Changed(Stock, 2, LastChanges(RequestStock)))
                {
                    if (Storage == null || Storage.Value.Trim() == Item[1])
                    {
                        Found.Add(Item[0]);
                    }
                }
            }
            return Stock.Where(Item => Found.Contains(Item[0])).Select(Item =>
                new XElement(LStk + "stock", new XAttribute("version", "2.0"),
                    new XElement(Stk + "stockHeader",
                        new XElement(Stk + "id", Item[0]),
                        new XElement(Stk + "storage", new XElement(Typ + "ids", Item[1])),
                        new XElement(Stk + "name", Item[3]),
                        new XElement(Stk + "pictures", Item[4].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(Picture =>
                            new XElement(Stk + "picture", new XElement(Stk + "filepath", Picture)))),
                        new XElement(Stk + "relatedFiles", Item[5].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(RelatedFile =>
                            new XElement(Stk + "relatedFile", new XElement(Stk + "filepath", RelatedFile))))))).ToList();
        }

        /// <summary>
        /// categories.txt: id;nadřazené id (prázdné u kořene);název;obrázek
        /// </summary>
        static IEnumerable<XElement> CategoryTree(List<string[]> Categories, string Parent)
        {
            return Categories.Where(Category => Category[1] == Parent).Select(Category =>
            {
                List<XElement> Children = CategoryTree(Categories, Category[0]).ToList();
                return new XElement(Ctg + "category",
                    new XElement(Ctg + "id", Category[0]),
                    new XElement(Ctg + "name", Category[2]),
                    new XElement(Ctg + "picture", Category[3]),
                    Children.Count > 0 ? new XElement(Ctg + "subCategories", Children) : null);
            });
        }

        /// <summary>
        /// addressbook.txt: id;email;změněno;název. Položka se přidá, pokud ji nenajde filtr podle id.
        /// </summary>
        static XElement AddAddressBookEntry(XElement Request)
        {
            List<string[]> AddressBook = Read("addressbook.txt");
            XElement FilterId = Request.Descendants(Ftr + "id").FirstOrDefault();
            if (FilterId != null && AddressBook.Any(Entry => Entry[0] == FilterId.Value.Trim()))
            {
                return new XElement(Rsp + "note", "Položka adresáře " + FilterId.Value.Trim() + " již existuje.");
            }
            string Id = (AddressBook.Select(Entry => int.Parse(Entry[0])).DefaultIfEmpty(0).Max() + 1).ToString();
            XElement Header = Request.Element(Adb + "addressbookHeader");
            string Name = Header.Descendants(Typ + "company").Concat(Header.Descendants(Typ + "name")).Select(Element => Element.Value).FirstOrDefault() ?? "";
            Append("addressbook.txt", Id, (string)Header.Element(Adb + "email") ?? "", DateTime.Now.ToString(DateFormat), Name);
            return new XElement(Rsp + "producedDetails", new XElement(Rsp + "id", Id));
        }

        /// <summary>
        /// orders.txt: číslo;vyřízeno (true/false);datum storna;změněno;partner (id adresáře nebo email)
        /// </summary>
        static XElement AddOrder(XElement Request)
        {
            XElement Header = Request.Element(Ord + "orderHeader");
            XElement Partner = Header.Element(Ord + "partnerIdentity");
            string PartnerId = (string)Partner?.Element(Typ + "id");
            if (PartnerId == null)
            {
                string Email = (string)Partner?.Descendants(Typ + "email").FirstOrDefault() ?? "";
                PartnerId = Read("addressbook.txt").Where(Entry => Entry[1] == Email).Select(Entry => Entry[0]).FirstOrDefault() ?? Email;
            }
            Append("orders.txt", (string)Header.Element(Ord + "numberOrder"), "false", "", DateTime.Now.ToString(DateFormat), PartnerId);
            return new XElement(Rsp + "producedDetails", new XElement(Rsp + "number", (string)Header.Element(Ord + "numberOrder")));
        }
    }
}
