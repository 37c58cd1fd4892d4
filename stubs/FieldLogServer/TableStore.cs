// Stand-in for the field-log cloud database: tables of JSON rows keyed by ID, each row stamped with
// the server time it last changed, kept in one file in the server's data folder and started from
// the seed data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FieldLogServer
{
    public class TableStore
    {
        private class StoredRow
        {
            public JObject Row { get; set; }
            public DateTime Changed { get; set; }
        }

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly object _gate = new object();
        private readonly string _file;
        private Dictionary<string, Dictionary<string, StoredRow>> _tables = new Dictionary<string, Dictionary<string, StoredRow>>(StringComparer.OrdinalIgnoreCase);

        public string DataDirectory { get; }

        /// <summary>
        /// Opens the store kept in dataDirectory, or starts it from the seed file when the folder
        /// holds none yet.
        /// </summary>
        public TableStore(string dataDirectory, string seedFile)
        {
            DataDirectory = dataDirectory;
            Directory.CreateDirectory(dataDirectory);
            _file = Path.Combine(dataDirectory, "store.json");
            if (File.Exists(_file))
            {
                var saved = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, StoredRow>>>(File.ReadAllText(_file), JsonSettings);
                foreach (var table in saved)
                {
                    _tables[table.Key] = new Dictionary<string, StoredRow>(table.Value, StringComparer.OrdinalIgnoreCase);
                }
            }
            else
            {
                var seed = (JObject)Parse(File.ReadAllText(seedFile));
                var seeded = DateTime.UtcNow;
                foreach (var table in seed.Properties())
                {
                    foreach (JObject row in ((JArray)table.Value).Children<JObject>())
                    {
                        Table(table.Name)[Id(row)] = new StoredRow { Row = row, Changed = seeded };
                    }
                }
                Save();
            }
        }

        /// <summary>
        /// Reads JSON keeping dates as the text that was sent, so rows go back out as they came in.
        /// </summary>
        public static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.Load(reader);
            }
        }

        private static string Id(JObject row) => (string)row["ID"];

        private Dictionary<string, StoredRow> Table(string name)
        {
            if (!_tables.TryGetValue(name, out var table))
            {
                table = new Dictionary<string, StoredRow>(StringComparer.OrdinalIgnoreCase);
                _tables[name] = table;
            }
            return table;
        }

        /// <summary>
        /// Copies of every row of a table.
        /// </summary>
        public List<JObject> Rows(string table)
        {
            lock (_gate)
            {
                return Table(table).Values.Select(r => (JObject)r.Row.DeepClone()).ToList();
            }
        }

        /// <summary>
        /// Copies of the rows of a table changed after the given server time.
        /// </summary>
        public List<JObject> RowsChangedSince(string table, DateTime sinceUtc)
        {
            lock (_gate)
            {
                return Table(table).Values.Where(r => r.Changed > sinceUtc).Select(r => (JObject)r.Row.DeepClone()).ToList();
            }
        }

        public JObject Find(string table, string id)
        {
            lock (_gate)
            {
                return id != null && Table(table).TryGetValue(id, out var row) ? (JObject)row.Row.DeepClone() : null;
            }
        }

        /// <summary>
        /// Stores the rows (replacing rows with the same ID) and writes the store file once.
        /// </summary>
        public void Upsert(string table, IEnumerable<JObject> rows)
        {
            lock (_gate)
            {
                var now = DateTime.UtcNow;
                foreach (var row in rows)
                {
                    Table(table)[Id(row)] = new StoredRow { Row = (JObject)row.DeepClone(), Changed = now };
                }
                Save();
            }
        }

        public void Upsert(string table, JObject row) => Upsert(table, new[] { row });

        /// <summary>
        /// Next whole-number ID of a table whose server IDs are numbers.
        /// </summary>
        public int NextIntId(string table)
        {
            lock (_gate)
            {
                return Table(table).Keys.Select(k => int.TryParse(k, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
            }
        }

        private void Save()
        {
            var temp = _file + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(_tables, JsonSettings));
            File.Move(temp, _file, true);
        }
    }
}
