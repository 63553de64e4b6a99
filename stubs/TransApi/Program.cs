// Stand-in for the TransApi backend, which can't be had here: each user's invoices kept in memory,
// seeded at start from invoices.json.
using System.Globalization;
using System.Text.Json;

var invoices = JsonSerializer.Deserialize<Dictionary<string, List<Invoice>>>(File.ReadAllText("invoices.json"))!;
var app = WebApplication.Create(args);

List<Invoice> Of(string userid) => invoices.TryGetValue(userid, out var list) ? list : new List<Invoice>();

// hist empty: the current invoices (no unloading date yet); otherwise the past ones.
app.MapGet("/TransApi/api/Transport/Get/", (string userid, string? hist) =>
    Of(userid).Where(i => (i.unldt == null) == string.IsNullOrEmpty(hist)));

app.MapPut("/TransApi/api/Transport/Put/", (string userid, int id, string repdt, string unldt) =>
{
    var invoice = Of(userid).FirstOrDefault(i => i.id == id);
    if (invoice == null) return Results.NotFound();
    if (!DateTime.TryParse(repdt, CultureInfo.InvariantCulture, out var rep) ||
        !DateTime.TryParse(unldt, CultureInfo.InvariantCulture, out var unl)) return Results.BadRequest();
    invoice.repdt = rep;
    invoice.unldt = unl;
    return Results.Ok(invoice);
});

app.Run();

class Invoice
{
    public int id { get; set; }
    public DateTime? repdt { get; set; }
    public DateTime? unldt { get; set; }
}
