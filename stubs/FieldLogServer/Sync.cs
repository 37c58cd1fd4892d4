// Stand-in for the field-log API's sync service: for each table named in a sync request it stores
// the rows the device pushed, echoes them back, and adds the rows of that table changed since the
// request's LastSyncDate within the user's client and company.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FieldLogServer
{
    /// <summary>
    /// The signed-in user as the app's tables describe them.
    /// </summary>
    public class UserContext
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string ClientID { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int CompanyNo { get; set; }
        public string EmployeeNo { get; set; }
        public int RoleID { get; set; }

        public static UserContext Load(TableStore store, int userId)
        {
            var companyUser = store.Rows("CompanyUsers").FirstOrDefault(r => (int?)r["UserID"] == userId && !IsDeleted(r));
            if (companyUser == null)
            {
                return null;
            }
            var user = store.Rows("Users").FirstOrDefault(r => (int?)r["UserID"] == userId);
            var clientRowId = (int)companyUser["ClientRowID"];
            var companyRowId = (int)companyUser["CompanyRowID"];
            var client = store.Rows("Clients").FirstOrDefault(r => (int?)r["ClientRowID"] == clientRowId);
            var company = store.Rows("Companies").FirstOrDefault(r => (int?)r["CompanyRowID"] == companyRowId);
            var role = store.Rows("UserRoles").FirstOrDefault(r => (int?)r["UserID"] == userId);
            int.TryParse((string)company?["DatabaseCompanyNo"], out var companyNo);
            return new UserContext
            {
                UserID = userId,
                UserName = (string)user?["UserName"],
                EmployeeNo = (string)user?["EmployeeNo"],
                ClientID = (string)client?["ClientID"],
                ClientRowID = clientRowId,
                CompanyRowID = companyRowId,
                CompanyNo = companyNo,
                RoleID = (int?)role?["RoleID"] ?? 0
            };
        }

        /// <summary>
        /// A row belongs to the user's client and company unless one of its client or company
        /// fields names another.
        /// </summary>
        public bool InScope(JObject row)
        {
            return Matches(row, "ClientRowID", ClientRowID) &&
                   Matches(row, "CompanyRowID", CompanyRowID) &&
                   Matches(row, "company_no", CompanyNo) &&
                   Matches(row, "ClientNo", ClientID);
        }

        private static bool Matches(JObject row, string field, object value)
        {
            var token = row[field];
            return token == null || token.Type == JTokenType.Null || string.Equals(token.ToString().Trim(), value?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsDeleted(JObject row) => (bool?)row["IsDeleted"] ?? false;

        /// <summary>A submitted row, which the device sends as deleted from its own list.</summary>
        public static bool IsSubmitted(JObject row) => (bool?)row["IsSubmitted"] ?? false;

        /// <summary>A row the user has not deleted: a submitted one counts, though the device sends it as deleted.</summary>
        public static bool IsKept(JObject row) => !IsDeleted(row) || IsSubmitted(row);
    }

    public class Sync
    {
        /// <summary>
        /// Tables whose rows get whole-number IDs from the server; a device row sent with its own
        /// GUID is stored under a new server ID and answered with a GuidLookup.
        /// </summary>
        private static readonly HashSet<string> ServerIdTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "EmployeeGroup", "EmployeeGroupMember", "EquipmentGroup", "EquipmentGroupMember", "UserDefault", "RecentlyUsedItems"
        };

        /// <summary>
        /// Tables the app replaces whole with each answer (its refresh sync types), so they are
        /// answered with every row rather than the rows changed since the last sync.
        /// </summary>
        private static readonly HashSet<string> WholeTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ExpensePaymentType", "ApprovalGroupMember", "ApprovalGroupApprover", "ClientModule", "CompanySetting", "CompanyFilter",
            "SignatureEmployee", "Disclaimer", "Statement", "JobCostCodeFilter", "RfcEmail", "RoleFilter", "RoleSetting", "RoleGridEarnCodes",
            "Version", "TimecardLocation", "EmployeeGroup", "EmployeeGroupMember", "EquipmentGroup", "EquipmentGroupMember", "UserDefault",
            "PendingPurchaseOrderHeaders", "PendingPurchaseOrderItems"
        };

        private readonly TableStore _store;

        public Sync(TableStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Answers a request object whose properties are sync collections (Data, LastSyncDate),
        /// one per table. GuidLookups is added when the request had a GuidLookups list.
        /// </summary>
        public JObject SyncCollections(JObject request, UserContext user, Func<string, JObject, bool> filter = null)
        {
            var response = new JObject();
            var guidLookups = new JArray();
            foreach (var property in request.Properties())
            {
                if (property.Value is JObject collection && (collection.ContainsKey("Data") || collection.ContainsKey("LastSyncDate")))
                {
                    response[property.Name] = SyncTable(property.Name, collection, user, guidLookups, filter);
                }
            }
            if (request.ContainsKey("GuidLookups"))
            {
                response["GuidLookups"] = guidLookups;
            }
            return response;
        }

        /// <summary>
        /// Stores and echoes the pushed rows of one table and adds its rows changed since the
        /// collection's LastSyncDate.
        /// </summary>
        public JObject SyncTable(string table, JObject collection, UserContext user, JArray guidLookups, Func<string, JObject, bool> filter = null)
        {
            var syncTime = FormatUtc(DateTime.UtcNow);
            var since = WholeTables.Contains(table) ? DateTime.MinValue : ParseUtc((string)collection["LastSyncDate"]) ?? DateTime.MinValue;
            var pushed = (collection["Data"] as JArray)?.Children<JObject>().ToList() ?? new List<JObject>();

            foreach (var row in pushed)
            {
                var id = (string)row["ID"];
                // A group the device named by its GUID is stored and answered under its server ID.
                foreach (var field in row.Properties().Where(p => p.Name.EndsWith("GroupID") && p.Value.Type == JTokenType.String).ToList())
                {
                    field.Value = _store.Find("GuidLookup", (string)field.Value)?["ServerID"] ?? field.Value;
                }
                if (ServerIdTables.Contains(table) && !int.TryParse(id, out _))
                {
                    var serverId = _store.NextIntId(table).ToString();
                    guidLookups?.Add(new JObject { ["ID"] = id, ["ServerID"] = serverId, ["IsDeleted"] = false });
                    _store.Upsert("GuidLookup", new JObject { ["ID"] = id, ["ServerID"] = serverId });
                    row["ID"] = serverId;
                }
                // A record the device sent without its record ID gets the ID it is stored under.
                if (row["RecordID"] != null && Guid.TryParse((string)row["RecordID"], out var recordId) && recordId == Guid.Empty && Guid.TryParse((string)row["ID"], out _))
                {
                    row["RecordID"] = row["ID"];
                }
                // A resubmission is a time card the server holds as rejected that comes back fixed.
                var resubmitted = ((bool?)row["IsResubmit"] ?? false) && !((bool?)row["IsRejection"] ?? false) &&
                                  ((bool?)_store.Find(table, (string)row["ID"])?["IsRejection"] ?? false);
                row["IsSynced"] = true;
                row["ModifiedOn"] = syncTime;
                _store.Upsert(table, row);
                OnStored(table, row, user, resubmitted);
            }

            var pushedIds = new HashSet<string>(pushed.Select(r => (string)r["ID"]));
            var data = new JArray(pushed);
            foreach (var row in _store.RowsChangedSince(table, since))
            {
                if (!pushedIds.Contains((string)row["ID"]) && user.InScope(row) && (filter == null || filter(table, row)))
                {
                    data.Add(row);
                }
            }

            return new JObject
            {
                ["Data"] = data,
                ["LastSyncDate"] = syncTime,
                ["SyncError"] = false,
                ["ApiParameters"] = collection["ApiParameters"]
            };
        }

        /// <summary>
        /// A time card sent for approval opens one vote for each approver of its approval group; a
        /// resubmitted one opens its approvers' votes afresh with its new values.
        /// </summary>
        private void OnStored(string table, JObject row, UserContext user, bool resubmitted)
        {
            if (string.Equals(table, "ApprovalGroupApprovalVote", StringComparison.OrdinalIgnoreCase))
            {
                OnVoteStored(row);
                return;
            }
            if (!string.Equals(table, "Timecard", StringComparison.OrdinalIgnoreCase) ||
                !((bool?)row["IsApproval"] ?? false) || UserContext.IsDeleted(row) || (int?)row["ApprovalGroupID"] == null)
            {
                return;
            }

            var groupId = (int)row["ApprovalGroupID"];
            var group = _store.Find("ApprovalGroup", groupId.ToString());
            var approvers = _store.Rows("ApprovalGroupApprover").Where(a => (int?)a["ApprovalGroupID"] == groupId && !UserContext.IsDeleted(a)).ToList();
            var votes = _store.Rows("ApprovalGroupApprovalVote");
            var newVotes = new List<JObject>();
            var nextVoteId = votes.Select(v => (int?)v["ApprovalGroupApprovalVoteID"] ?? 0).DefaultIfEmpty(0).Max() + 1;
            foreach (var approver in approvers)
            {
                var approverId = int.Parse((string)approver["ID"]);
                var openVote = votes.FirstOrDefault(v => (string)v["TimecardRecordID"] == (string)row["RecordID"] &&
                                                         (int?)v["ApprovalGroupApproverID"] == approverId &&
                                                         (string)v["TimecardVersionGUID"] == (string)row["TimecardVersionGUID"]);
                if (openVote != null && !resubmitted)
                {
                    continue;
                }

                var vote = new JObject();
                foreach (var field in new[] { "TimecardVersionGUID", "EmployeeNo", "EarnTypeNo", "Amount", "JCQuantity", "Hours", "JobNo", "PhaseNo",
                                              "CostCodeNo", "TradeNo", "ShiftNo", "EquipmentNo", "StartTime", "StopTime", "TimecardDate", "TimecardTime",
                                              "Format", "TCDescription", "GroupID", "TimecardType", "ExpenseCategoryID", "ExpensePaymentTypeID",
                                              "StartOdometer", "EndOdometer", "RateQuantity", "ClientNo" })
                {
                    if (row[field] != null && row[field].Type != JTokenType.Null)
                    {
                        vote[field] = row[field];
                    }
                }
                var now = FormatUtc(DateTime.UtcNow);
                vote["ID"] = openVote?["ID"] ?? Guid.NewGuid().ToString();
                vote["ApprovalGroupApprovalVoteID"] = openVote?["ApprovalGroupApprovalVoteID"] ?? nextVoteId++;
                vote["ClientRowID"] = user.ClientRowID;
                vote["CompanyRowID"] = user.CompanyRowID;
                vote["TimecardRecordID"] = row["RecordID"];
                vote["ApprovalGroupID"] = groupId;
                vote["ApprovalGroupApproverID"] = approverId;
                vote["RecordID"] = openVote?["RecordID"] ?? Guid.NewGuid().ToString();
                vote["Status"] = 0;
                vote["UserId"] = approver["UserID"];
                vote["ApproverUsername"] = _store.Rows("Users").FirstOrDefault(u => (int?)u["UserID"] == (int?)approver["UserID"])?["UserName"];
                vote["TotalRequiredApprovers"] = approvers.Count;
                vote["TotalApprovals"] = 0;
                vote["ApprovalVoteMethod"] = group?["ApprovalVoteMethod"] ?? 0;
                vote["CreatedBy"] = user.UserName;
                vote["CreateDate"] = now;
                vote["UpdateDate"] = now;
                vote["ModifiedOn"] = now;
                vote["IsSubmitted"] = false;
                vote["IsSynced"] = true;
                vote["IsValid"] = true;
                vote["IsDeleted"] = false;
                newVotes.Add(vote);
            }
            if (newVotes.Any())
            {
                _store.Upsert("ApprovalGroupApprovalVote", newVotes);
            }
        }

        /// <summary>
        /// A rejected vote sends its time card back to the field user as a rejection, with the
        /// approver's note.
        /// </summary>
        private void OnVoteStored(JObject vote)
        {
            const int rejected = 4;
            var timecard = _store.Rows("Timecard").FirstOrDefault(t => string.Equals((string)t["RecordID"], (string)vote["TimecardRecordID"], StringComparison.OrdinalIgnoreCase));
            if ((int?)vote["Status"] != rejected || UserContext.IsDeleted(vote) || timecard == null || ((bool?)timecard["IsRejection"] ?? false))
            {
                return;
            }
            timecard["IsRejection"] = true;
            timecard["EditNote"] = vote["EditNote"];
            timecard["RejectedByUser"] = vote["RejectedByUser"] ?? vote["UpdatedBy"];
            timecard["UpdateDate"] = FormatUtc(DateTime.UtcNow);
            _store.Upsert("Timecard", timecard);
        }

        /// <summary>
        /// Time cards and votes that belong to approval groups where the user is an approver, the
        /// user's own rejected time cards, and the locations and images of those time cards and of
        /// the user's own.
        /// </summary>
        public Func<string, JObject, bool> ApprovalFilter(UserContext user)
        {
            var groupIds = new HashSet<int>(_store.Rows("ApprovalGroupApprover")
                .Where(a => (int?)a["UserID"] == user.UserID && !UserContext.IsDeleted(a))
                .Select(a => (int)a["ApprovalGroupID"]));
            var recordIds = new HashSet<string>(_store.Rows("Timecard")
                .Where(t => (((bool?)t["IsApproval"] ?? false) && groupIds.Contains((int?)t["ApprovalGroupID"] ?? 0)) || (string)t["UserNo"] == user.UserName)
                .Select(t => (string)t["RecordID"]), StringComparer.OrdinalIgnoreCase);

            return (table, row) =>
            {
                switch (table.ToLowerInvariant())
                {
                    case "timecard":
                        return (((bool?)row["IsApproval"] ?? false) && groupIds.Contains((int?)row["ApprovalGroupID"] ?? 0)) ||
                               (((bool?)row["IsRejection"] ?? false) && (string)row["UserNo"] == user.UserName);
                    case "approvalgroupapprovalvote":
                        return groupIds.Contains((int?)row["ApprovalGroupID"] ?? 0);
                    default:
                        return recordIds.Contains((string)row["TimecardRecordID"] ?? "");
                }
            };
        }

        /// <summary>A UTC time as the server writes it in rows and sync dates.</summary>
        public static string FormatUtc(DateTime time) => time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);

        public static DateTime? ParseUtc(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var value)
                ? value
                : (DateTime?)null;
        }
    }
}
