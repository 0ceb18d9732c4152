// Malá náhrada (replacement) webového API eshopu pro vývoj a testy konektoru; není to eshop.
// Spuštění: dotnet EshopApi.dll --urls http://127.0.0.1:5080 --data SLOŽKA
// Konektor posílá adresy ve tvaru {ApiUrlPrefix}{projekt}.admin.{server}/api/v2/pohoda/{cesta}, takže
// první část cesty nese název projektu a server. Data jsou prosté soubory ve složce dat (popis v README):
// projects.txt (projekt;API klíč;server;IČ;vracet stavy true/false) a {projekt}/orders.txt
// (číslo;vytvořeno;email;jméno;položka;množství;cena). Nahrané soubory a stavy objednávek se ukládají
// do složky projektu.
using System.Globalization;
using System.Security;
using System.Text;
using System.Text.Json.Nodes;
using System.IO.Compression;

var Builder = WebApplication.CreateBuilder(args);
var App = Builder.Build();
string DataDirectory = Path.Combine(Builder.Environment.ContentRootPath, Builder.Configuration["data"] ?? "data");
const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

// řádky datového souboru rozdělené středníkem; prázdné řádky a řádky s # se přeskočí
List<string[]> Rows(string FilePath) => (File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
    .Where(Line => Line.Trim().Length > 0 && !Line.StartsWith("#"))
    .Select(Line => Line.Split(';').Select(Field => Field.Trim()).ToArray())
    .ToList();

string[] FindProject(string Name) => Rows(Path.Combine(DataDirectory, "projects.txt")).FirstOrDefault(Project => Project[0] == Name);

App.MapPost("/{address}/api/v2/pohoda/{route}", async (string address, string route, HttpRequest Request) =>
{
    // adresa: {projekt}.admin.{server}
    int AdminIndex = address.IndexOf(".admin.");
    string[] Project = AdminIndex > 0 ? FindProject(address.Substring(0, AdminIndex)) : null;
    if (Project == null)
    {
        return Results.NotFound();
    }
    var Form = await Request.ReadFormAsync();
    if (route == "server")
    {
        return Results.Json(new { server = Project[2] });
    }
    if (address.Substring(AdminIndex + ".admin.".Length) != Project[2])
    {
        return Results.NotFound();
    }
    if (Form["secret"] != Project[1])
    {
        return Results.StatusCode(403);
    }

    string ProjectDirectory = Path.Combine(DataDirectory, Project[0]);
    switch (route)
    {
        case "orders":
            return Orders(Project, ProjectDirectory, Form, Request.HttpContext.Response);
        case "orders-status":
            // stavy se ukládají podle čísla objednávky, novější přepíše starší
            string StatusFile = Path.Combine(ProjectDirectory, "orders-status.json");
            JsonObject Statuses = File.Exists(StatusFile) ? JsonNode.Parse(File.ReadAllText(StatusFile)).AsObject() : new JsonObject();
            foreach (var Status in JsonNode.Parse(Form["json"].ToString()).AsObject())
            {
                Statuses[Status.Key] = Status.Value?.DeepClone();
            }
            Directory.CreateDirectory(ProjectDirectory);
            File.WriteAllText(StatusFile, Statuses.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
            return Results.Ok();
        case "products":
        case "categories":
            // z nahraného zipu se uloží data.xml jako {route}/data_N.xml
            string ZipDirectory = Directory.CreateDirectory(Path.Combine(ProjectDirectory, route)).FullName;
            using (var Zip = new ZipArchive(Form.Files["file"].OpenReadStream()))
            {
                Zip.GetEntry("data.xml").ExtractToFile(Path.Combine(ZipDirectory, "data_" + (Directory.GetFiles(ZipDirectory).Length + 1) + ".xml"));
            }
            return Results.Ok();
        case "product-image":
        case "product-file":
        case "category-image":
            string FileDirectory = Directory.CreateDirectory(Path.Combine(ProjectDirectory, route)).FullName;
            using (var Target = File.Create(Path.Combine(FileDirectory, Path.GetFileName(Form.Files["file"].FileName))))
            {
                await Form.Files["file"].CopyToAsync(Target);
            }
            return Results.Ok();
    }
    return Results.NotFound();
});

App.Run();

// Sestaví importní dataPack z objednávek vytvořených po exportOrdersFrom, nebo s čísly z exportOrdersNumbers.
IResult Orders(string[] Project, string ProjectDirectory, IFormCollection Form, HttpResponse Response)
{
    var Orders = Rows(Path.Combine(ProjectDirectory, "orders.txt"));
    if (Form.ContainsKey("exportOrdersNumbers"))
    {
        string[] Numbers = Form["exportOrdersNumbers"].ToString().Split(';');
        Orders = Orders.Where(Order => Numbers.Contains(Order[0])).ToList();
    }
    else
    {
        DateTime From = DateTime.Parse(Form["exportOrdersFrom"], CultureInfo.InvariantCulture);
        Orders = Orders.Where(Order => DateTime.Parse(Order[1], CultureInfo.InvariantCulture) > From).ToList();
    }

    StringBuilder Pack = new StringBuilder();
    Pack.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
    Pack.AppendLine("<dat:dataPack id=\"Eshop\" ico=\"" + Project[3] + "\" application=\"Eshop\" version=\"2.0\" note=\"Orders\""
        + " xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\" xmlns:adb=\"http://www.stormware.cz/schema/version_2/addressbook.xsd\""
        + " xmlns:ord=\"http://www.stormware.cz/schema/version_2/order.xsd\" xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\""
        + " xmlns:ftr=\"http://www.stormware.cz/schema/version_2/filter.xsd\">");
    foreach (string[] Order in Orders)
    {
        string Number = SecurityElement.Escape(Order[0]), Email = SecurityElement.Escape(Order[2]), Name = SecurityElement.Escape(Order[3]);
        Pack.AppendLine("  <dat:dataPackItem id=\"AB" + Number + "\" version=\"2.0\">");
        Pack.AppendLine("    <adb:addressbook version=\"2.0\">");
        Pack.AppendLine("      <adb:actionType><adb:add><!--addressbook.add.filter.id:" + Email + "--></adb:add></adb:actionType>");
        Pack.AppendLine("      <adb:addressbookHeader><adb:identity><typ:address><typ:name>" + Name + "</typ:name></typ:address></adb:identity><adb:email>" + Email + "</adb:email></adb:addressbookHeader>");
        Pack.AppendLine("    </adb:addressbook>");
        Pack.AppendLine("  </dat:dataPackItem>");
        Pack.AppendLine("  <dat:dataPackItem id=\"OBJ" + Number + "\" version=\"2.0\">");
        Pack.AppendLine("    <ord:order version=\"2.0\">");
        Pack.AppendLine("      <ord:orderHeader>");
        Pack.AppendLine("        <ord:orderType>receivedOrder</ord:orderType>");
        Pack.AppendLine("        <ord:numberOrder>" + Number + "</ord:numberOrder>");
        Pack.AppendLine("        <ord:date>" + Order[1].Substring(0, 10) + "</ord:date>");
        Pack.AppendLine("        <ord:partnerIdentity><!--order.partnerIdentity.id:" + Email + "--><!--order.partnerIdentity.extId.start:" + Email + "-->"
            + "<typ:extId><typ:ids>" + Email + "</typ:ids><typ:exSystemName>Eshop</typ:exSystemName></typ:extId>"
            + "<typ:address><typ:name>" + Name + "</typ:name><typ:email>" + Email + "</typ:email></typ:address><!--order.partnerIdentity.extId.end--></ord:partnerIdentity>");
        Pack.AppendLine("      </ord:orderHeader>");
        Pack.AppendLine("      <ord:orderDetail><ord:orderItem><ord:text>" + SecurityElement.Escape(Order[4]) + "</ord:text><ord:quantity>" + Order[5] + "</ord:quantity>"
            + "<ord:homeCurrency><typ:unitPrice>" + Order[6] + "</typ:unitPrice></ord:homeCurrency></ord:orderItem></ord:orderDetail>");
        Pack.AppendLine("    </ord:order>");
        Pack.AppendLine("  </dat:dataPackItem>");
    }
    Pack.AppendLine("</dat:dataPack>");

    Response.Headers["X-Orders-Count"] = Orders.Count.ToString();
    Response.Headers["X-Orders-Max-Creation-Time"] = Orders.Count == 0 ? "" : Orders.Max(Order => DateTime.Parse(Order[1], CultureInfo.InvariantCulture)).ToString(DateFormat);
    Response.Headers["X-Order-Send-Status-Back"] = Project.Length > 4 && Project[4] == "true" ? "true" : "false";
    return Results.Text(Pack.ToString(), "application/xml", Encoding.UTF8);
}
