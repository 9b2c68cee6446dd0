// Stand-in for the Cost Standards backend: not the real server. It holds the seeded tables in memory
// (changes last until it stops), fills display names from the master tables, refuses duplicates and
// unknown ids, records an audit trail of every accepted change of a yearly table and rolls the year over.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CostStandards.Server;

public class DataStore
{
    /// <summary>A yearly table's audit id field and the fields that, with the year, make a row unique.</summary>
    private record Table(string AuditId, params string[] Key);

    private static readonly Dictionary<string, Table> Yearly = new()
    {
        ["BargeTypeCosts"] = new("bargeTypeCostId", "bargeTypeId"),
        ["CleaningCosts"] = new("cleaningCostId", "commodityId", "waterwayGuid"),
        ["CommodityCosts"] = new("commodityCostId", "commodityId"),
        ["EmptyProrationCosts"] = new("emptyProrationCostId", "districtId"),
        ["FuelCosts"] = new("fuelCostId"),
        ["InterchangePortCosts"] = new("interchangePortCostId", "interchangePortId"),
        ["LocationCosts"] = new("locationCostId", "locationId"),
        ["OverheadCosts"] = new("overheadCostId", "commodityGroupId"),
        ["PoolingDayCosts"] = new("poolingDayCostId", "bargeTypeId", "waterwayGuid", "startMilePt"),
        ["TowSizeCosts"] = new("towSizeCostId", "districtId"),
        ["UnitTowBoatCosts"] = new("unitTowBoatCostId", "boatClassDesc"),
        ["AwaitPickupDays"] = new("awaitPickUpId", "originLocationId", "destinationLocationId", "bargeTypeId"),
        ["TonsPerBarges"] = new("tonsPerBargeId", "originLocationId", "destinationLocationId", "bargeTypeId", "commodityId"),
    };

    /// <summary>Master tables that can be written, with their unique name field.</summary>
    private static readonly Dictionary<string, string> Masters = new() { ["BargeTypes"] = "bargeType", ["Locations"] = "locationName" };

    /// <summary>Display fields, filled in this order from the master row a reference field points at.</summary>
    private static readonly (string Ref, string Master, string Match, (string To, string From)[] Fields)[] Joins =
    {
        ("locationId", "Locations", "id", new[] { ("locationName", "locationName"), ("riverCode", "riverCode"), ("milePt", "milePt"), ("districtId", "districtId") }),
        ("commodityId", "Commodities", "id", new[] { ("commodityName", "commodityName"), ("commodityGroupId", "commodityGroupId") }),
        ("commodityGroupId", "CommodityGroups", "id", new[] { ("commodityGroupName", "commodityGroupName") }),
        ("districtId", "Districts", "id", new[] { ("districtNumber", "districtNumber") }),
        ("waterwayGuid", "Rivers", "waterwayGuid", new[] { ("riverCode", "riverCode") }),
        ("riverCode", "Rivers", "riverCode", new[] { ("waterwayName", "riverName") }),
        ("bargeTypeId", "BargeTypes", "id", new[] { ("bargeType", "bargeType") }),
        ("originLocationId", "Locations", "id", new[] { ("originLocation", "locationName") }),
        ("destinationLocationId", "Locations", "id", new[] { ("destinationLocation", "locationName") }),
        ("interchangePortId", "InterchangePorts", "id", new[] { ("portName", "portName") }),
    };

    private static readonly string[] NotStored = { "action", "userEmail", "showDetails", "showEdit", "showSavedSuccess", "showSavedFailure" };

    private readonly Dictionary<string, List<JsonObject>> tables = new();
    private readonly Dictionary<string, List<JsonObject>> audits = new();
    private readonly object gate = new();

    public DataStore(string seedFile)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedFile))!.AsObject();
        foreach (var (name, rows) in seed)
            tables[name] = rows!.AsArray().Select(row => row!.AsObject()).ToList();
    }

    /// <summary>A field's value as text; numbers compare by value (0.0 is 0).</summary>
    private static string Text(JsonNode? node)
        => node is JsonValue value && value.TryGetValue<decimal>(out var number) ? ((double)number).ToString(CultureInfo.InvariantCulture) : node?.ToString() ?? "";

    public List<JsonObject> Rows(string table)
    {
        lock (gate)
            return tables.TryGetValue(table, out var rows) ? rows.Select(Filled).ToList() : new List<JsonObject>();
    }

    private JsonObject Filled(JsonObject row)
    {
        var copy = row.DeepClone().AsObject();
        foreach (var join in Joins)
        {
            if (!copy.ContainsKey(join.Ref))
                continue;
            var master = tables[join.Master].FirstOrDefault(m => Text(m[join.Match]) == Text(copy[join.Ref]));
            if (master == null)
                continue;
            foreach (var (to, from) in join.Fields)
                copy[to] = master[from]?.DeepClone();
        }
        return copy;
    }

    /// <summary>INSERT adds the row, anything else replaces the row with its id; false for a duplicate or an unknown id.</summary>
    public bool Upsert(string table, JsonObject row)
    {
        var isYearly = Yearly.TryGetValue(table, out var yearly);
        if (!isYearly && !Masters.ContainsKey(table))
            return false;
        var key = isYearly ? yearly!.Key.Append("year").ToArray() : new[] { Masters[table] };
        if (!isYearly && string.IsNullOrWhiteSpace(Text(row[key[0]])))
            return false;

        lock (gate)
        {
            var rows = tables[table];
            var insert = Text(row["action"]) == "INSERT";
            if (insert && (row["id"] == null || Text(row["id"]) == Guid.Empty.ToString()))
                row["id"] = Guid.NewGuid().ToString();
            var existing = rows.FindIndex(r => Text(r["id"]) == Text(row["id"]));
            if (insert == (existing >= 0))
                return false;
            if (rows.Any(r => Text(r["id"]) != Text(row["id"]) && key.All(k => Text(r[k]) == Text(row[k]))))
                return false;

            var stored = row.DeepClone().AsObject();
            foreach (var field in NotStored)
                stored.Remove(field);
            if (insert)
                rows.Add(stored);
            else
                rows[existing] = stored;

            if (isYearly)
            {
                var audit = Filled(stored);
                audit[yearly!.AuditId] = audit["id"]!.DeepClone();
                audit["id"] = Guid.NewGuid().ToString();
                audit["auditDate"] = DateTime.UtcNow;
                audit["auditType"] = insert ? "INSERT" : "UPDATE";
                audit["userId"] = row["userEmail"]?.DeepClone();
                if (!audits.ContainsKey(table))
                    audits[table] = new List<JsonObject>();
                audits[table].Insert(0, audit);
            }
            return true;
        }
    }

    /// <summary>The table's audit records, newest first.</summary>
    public List<JsonObject> Audits(string table)
    {
        lock (gate)
            return audits.TryGetValue(table, out var rows) ? rows.Select(r => r.DeepClone().AsObject()).ToList() : new List<JsonObject>();
    }

    /// <summary>Copies the latest year's rows of every yearly table into the current year; nothing when that year exists.</summary>
    public bool AddMaxYear()
    {
        var year = DateTime.UtcNow.Year;
        lock (gate)
        {
            foreach (var table in Yearly.Keys)
            {
                var rows = tables[table];
                var latest = rows.Max(r => (int)r["year"]!);
                if (latest >= year)
                    continue;
                foreach (var row in rows.Where(r => (int)r["year"]! == latest).ToList())
                {
                    var copy = row.DeepClone().AsObject();
                    copy["id"] = Guid.NewGuid().ToString();
                    copy["year"] = year;
                    rows.Add(copy);
                }
            }
        }
        return true;
    }

    public List<JsonObject> Groups() => Rows("Groups");

    public JsonObject? User(Func<JsonObject, bool> match) => Rows("Users").FirstOrDefault(match);

    public List<JsonObject> UsersOfGroup(string groupId)
    {
        lock (gate)
        {
            var members = tables["Memberships"].Where(m => Text(m["groupId"]) == groupId).Select(m => Text(m["userId"])).ToHashSet();
            return tables["Users"].Where(u => members.Contains(Text(u["id"]))).Select(u => u.DeepClone().AsObject()).ToList();
        }
    }

    /// <summary>The names of the groups a user is in: the user's roles.</summary>
    public List<string> GroupNamesOf(string userId)
    {
        lock (gate)
        {
            var groups = tables["Memberships"].Where(m => Text(m["userId"]) == userId).Select(m => Text(m["groupId"])).ToHashSet();
            return tables["Groups"].Where(g => groups.Contains(Text(g["id"]))).Select(g => Text(g["groupName"])).ToList();
        }
    }

    public bool SetMembership(string groupId, string userId, bool member)
    {
        lock (gate)
        {
            var memberships = tables["Memberships"];
            var existing = memberships.FirstOrDefault(m => Text(m["groupId"]) == groupId && Text(m["userId"]) == userId);
            if (!tables["Groups"].Any(g => Text(g["id"]) == groupId) || !tables["Users"].Any(u => Text(u["id"]) == userId) || (existing != null) == member)
                return false;
            if (member)
                memberships.Add(new JsonObject { ["groupId"] = groupId, ["userId"] = userId });
            else
                memberships.Remove(existing!);
            return true;
        }
    }
}
