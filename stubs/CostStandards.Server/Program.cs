// Stand-in server: hosts the Cost Standards app and answers its API from DataStore (seeded, in memory),
// and stands in for the company's sign-in service (SignIn.cs). Not the real backend.
using System.Text.Json.Nodes;
using CostStandards.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(new DataStore(Path.Combine(AppContext.BaseDirectory, "seed.json")));
builder.Services.AddSingleton<SignIn>();

var app = builder.Build();
app.MapStaticAssets();

var api = app.MapGroup("/api");
api.MapGet("/audit/{table}", (string table, DataStore data) => data.Audits(table));
api.MapGet("/directory/groups", (DataStore data) => data.Groups());
api.MapGet("/directory/groups/{groupId}/users", (string groupId, DataStore data) => data.UsersOfGroup(groupId));
api.MapPost("/directory/groups/{groupId}/users/{userId}", (string groupId, string userId, DataStore data) => data.SetMembership(groupId, userId, true));
api.MapDelete("/directory/groups/{groupId}/users/{userId}", (string groupId, string userId, DataStore data)
    => data.SetMembership(groupId, userId, false) ? Results.Ok(true) : Results.NotFound());
api.MapGet("/directory/users", (string email, DataStore data)
    => data.User(u => string.Equals(u["mail"]?.ToString(), email, StringComparison.OrdinalIgnoreCase)) is { } user ? Results.Ok(user) : Results.NotFound());
api.MapGet("/directory/employees", (DataStore data) => data.Rows("Users").Select(u => new { displayName = u["displayName"]?.ToString(), email = u["mail"]?.ToString(), status = u["status"]?.ToString() }));
api.MapPost("/years/AddMaxYear", (DataStore data) => data.AddMaxYear());
api.MapGet("/{table}", (string table, DataStore data) => data.Rows(table));
api.MapPost("/{table}", (string table, JsonObject row, DataStore data) => data.Upsert(table, row));

app.Services.GetRequiredService<SignIn>().Map(app);
app.MapFallbackToFile("index.html");

app.Run();

public partial class Program { }
