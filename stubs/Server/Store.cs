// The server stand-in's data: the tables by their names in the sync (tenants, users, tasks, ...),
// loaded from seed.json (or the data file, which each change rewrites in the same shape), each row
// stamped with UpdateDate when it last changed; and the answers' files by file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIns.Server
{
    public class Store
    {
        private static readonly string[] TaskColumns =
        {
            "Id", "Name", "Description", "Status", "ScheduleDate", "StartDate", "EndDate", "FriendlyId", "LocationId", "UserId",
            "FormId", "TenantId", "TaskTypeId", "IsDeleted", "InsertDate", "InsertUser", "UpdateUser"
        };

        private readonly object _lock = new object();

        public Dictionary<string, JsonArray> Tables { get; } = new Dictionary<string, JsonArray>();

        /// <summary>The files' contents (base64) and formats, by file name.</summary>
        public Dictionary<string, (string Stream, string Format)> FileContents { get; } = new Dictionary<string, (string, string)>();

        private readonly string _dataPath;

        /// <summary>Loads dataPath when that file is there, else seedPath; with a dataPath, each change is written to it.</summary>
        public Store(string seedPath, string dataPath = null)
        {
            _dataPath = dataPath;
            var seed = JsonNode.Parse(File.ReadAllText(dataPath != null && File.Exists(dataPath) ? dataPath : seedPath)).AsObject();
            var now = DateTimeOffset.UtcNow;
            foreach (var (name, value) in seed)
            {
                if (name == "files")
                    foreach (var (file, content) in value.AsObject())
                        FileContents[file] = ((string)content, Path.GetExtension(file));
                else
                    Tables[name] = value.DeepClone().AsArray();
            }
            foreach (var row in Tables.Values.SelectMany(rows => rows))
                row["UpdateDate"] ??= now;
        }

        /// <summary>The user (by user name or e-mail) and the id of the tenant (by canonical name), or null.</summary>
        public (JsonObject User, string TenantId)? SignIn(string login, string password, string tenant)
        {
            lock (_lock)
            {
                var found = Tables["tenants"].FirstOrDefault(t => string.Equals((string)t["CanonicalName"], tenant, StringComparison.OrdinalIgnoreCase));
                var user = Tables["users"].FirstOrDefault(u => found != null && ((string)u["UserName"] == login || (string)u["Email"] == login)
                    && (string)u["Password"] == password && Same(u["TenantId"], found["Id"]) && !IsDeleted(u));
                return user == null ? null : (user.AsObject(), (string)found["Id"]);
            }
        }

        /// <summary>
        /// The rows of the tenant changed after ticks (0: all). A list tree the device does not
        /// have yet comes whole with its items; the user's list tree permissions always come whole.
        /// Passwords are not sent.
        /// </summary>
        public JsonObject Changes(string userId, string tenantId, long ticks, List<string> trees)
        {
            lock (_lock)
            {
                var changes = new JsonObject();
                foreach (var (name, rows) in Tables)
                {
                    var selected = rows.Where(r => r["TenantId"] == null || Same(r["TenantId"], tenantId));
                    if (name == "listsTreeItemUser")
                        selected = selected.Where(r => (string)r["UserId"] == userId);
                    else
                        selected = selected.Where(r => r["UpdateDate"].GetValue<DateTimeOffset>().UtcTicks > ticks
                            || (name == "listsTree" && !trees.Contains((string)r["Id"]))
                            || (name == "listsTreeItens" && !trees.Contains((string)r["ListTreeId"])));
                    changes[name] = new JsonArray(selected.Select(r =>
                    {
                        var row = r.DeepClone().AsObject();
                        row.Remove("Password");
                        return (JsonNode)row;
                    }).ToArray());
                }
                return changes;
            }
        }

        /// <summary>
        /// Stores the posted tasks (a task posted again replaces the stored one, keeping what the
        /// app does not send) and their answers, which replace the task's stored answers; returns
        /// the stored tasks and answers.
        /// </summary>
        public JsonObject SaveTasks(JsonArray posted)
        {
            lock (_lock)
            {
                var now = DateTimeOffset.UtcNow;
                var tasks = new JsonArray();
                var answers = new JsonArray();
                foreach (var task in posted)
                {
                    var id = (string)task["Id"];
                    var stored = Find("tasks", id) ?? Add("tasks", new JsonObject());
                    foreach (var column in TaskColumns.Where(c => task[c] != null))
                        stored[column] = task[column].DeepClone();
                    stored["Synced"] = true;
                    stored["UpdateDate"] = now;
                    tasks.Add(stored.DeepClone());

                    var postedAnswers = task["FormTaskAnswers"]?.AsArray() ?? new JsonArray();
                    foreach (var old in Tables["formTaskAnswers"].Where(a => Same(a["FormTaskId"], id) && !postedAnswers.Any(p => Same(p["Id"], a["Id"]))))
                    {
                        old["IsDeleted"] = true;
                        old["UpdateDate"] = now;
                    }
                    foreach (var answer in postedAnswers)
                    {
                        var row = answer.DeepClone().AsObject();
                        foreach (var navigation in new[] { "Stream", "Task", "FormQuestion", "Tenant" })
                            row.Remove(navigation);
                        row["FormTaskId"] = id;
                        row["Synced"] = true;
                        row["UpdateDate"] = now;
                        var rows = Tables["formTaskAnswers"];
                        var existing = Find("formTaskAnswers", (string)row["Id"]);
                        if (existing != null)
                            rows[rows.IndexOf(existing)] = row;
                        else
                            rows.Add(row);
                        answers.Add(row.DeepClone());
                    }
                }
                Save();
                return new JsonObject { ["tasks"] = tasks, ["formTaskAnswers"] = answers };
            }
        }

        /// <summary>
        /// Stores the posted files by name; Value and Stream are a name and its content, or JSON
        /// lists of names and contents in the same order.
        /// </summary>
        public void SaveFiles(JsonArray files)
        {
            lock (_lock)
            {
                foreach (var file in files)
                {
                    var names = List((string)file["Value"]);
                    var streams = List((string)file["Stream"]);
                    for (int i = 0; i < Math.Min(names.Count, streams.Count); i++)
                        FileContents[names[i]] = (streams[i], (string)file["Format"] ?? Path.GetExtension(names[i]));
                }
                Save();
            }
        }

        /// <summary>The asked files ({Id, Value: name}) that the server has, with their contents.</summary>
        public JsonArray Files(JsonArray asked)
        {
            lock (_lock)
                return new JsonArray(asked.Where(a => FileContents.ContainsKey((string)a["Value"])).Select(a => (JsonNode)new JsonObject
                {
                    ["Id"] = a["Id"]?.DeepClone(),
                    ["Value"] = a["Value"].DeepClone(),
                    ["Stream"] = FileContents[(string)a["Value"]].Stream,
                    ["Format"] = FileContents[(string)a["Value"]].Format
                }).ToArray());
        }

        /// <summary>Writes the tables and the files' contents to the data file, in seed.json's shape.</summary>
        private void Save()
        {
            if (_dataPath == null)
                return;
            var data = new JsonObject();
            foreach (var (name, rows) in Tables)
                data[name] = rows.DeepClone();
            data["files"] = new JsonObject(FileContents.Select(f => KeyValuePair.Create(f.Key, (JsonNode)f.Value.Stream)));
            File.WriteAllText(_dataPath, data.ToJsonString());
        }

        private JsonObject Find(string table, string id) => Tables[table].FirstOrDefault(r => Same(r["Id"], id))?.AsObject();

        private JsonObject Add(string table, JsonObject row)
        {
            Tables[table].Add(row);
            return row;
        }

        private static List<string> List(string value)
            => value == null ? new List<string>() : value.TrimStart().StartsWith("[") ? JsonSerializer.Deserialize<List<string>>(value) : new List<string> { value };

        private static bool IsDeleted(JsonNode row) => row["IsDeleted"] != null && (bool)row["IsDeleted"];

        private static bool Same(JsonNode a, JsonNode b) => Same(a, b?.ToString());

        private static bool Same(JsonNode a, string b) => a != null && string.Equals(a.ToString(), b, StringComparison.OrdinalIgnoreCase);
    }
}
