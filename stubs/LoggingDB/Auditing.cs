// Stand-in for the vendor's LoggingDB (not to be had here): builds one audit row per added,
// modified or deleted entity and writes the rows to the log database's AuditData table.
using System.Reflection;
using System.Text.Json;
using Dapper;
using LoggingDB.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using MySqlConnector;

namespace LoggingDB.Model
{
    public class LogDataModel
    {
        public string IPAddress { get; set; }
        public int UserCode { get; set; }
        public int MenuCode { get; set; }
        public string UserNameWin { get; set; }
        public string UserDescription { get; set; }
        public string UserDescriptionAr { get; set; }
        public string MenuDescription { get; set; }
        public string MenuDescriptionAr { get; set; }
        public string Remarks { get; set; }
        public string RemarksAr { get; set; }
        public bool IsAuditingDataEnabled { get; set; }
    }
}

namespace LoggingDB
{
    public class AuditDataModel
    {
        internal EntityEntry Entry;
        internal Dictionary<string, object> OldValues = new();
        public string TableName { get; set; }
        public string Action { get; set; }
        public LogDataModel LogData { get; set; }
    }

    public class AuditingDataRepository
    {
        private readonly string _connectionString;

        public AuditingDataRepository(string logConnectionString) => _connectionString = logConnectionString;

        /// <summary>Copies the source's public fields and properties onto the target's same-named properties.</summary>
        public void CopyObject<T>(object source, ref T target)
        {
            var type = source.GetType();
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                object value = type.GetField(property.Name)?.GetValue(source) ?? type.GetProperty(property.Name)?.GetValue(source);
                if (value != null) property.SetValue(target, value);
            }
        }

        /// <summary>Takes the entries before they are saved; keys and new values are read when logged, so generated keys are known.</summary>
        public List<AuditDataModel> GetLogEntries(List<EntityEntry> entries, LogDataModel logData)
            => entries.Select(e => new AuditDataModel
            {
                Entry = e,
                TableName = e.Metadata.GetTableName(),
                Action = e.State.ToString(),
                LogData = logData,
                OldValues = e.State == EntityState.Added ? new() : e.Properties.Where(p => e.State == EntityState.Deleted || p.IsModified)
                    .ToDictionary(p => p.Metadata.Name, p => p.OriginalValue),
            }).ToList();

        public void Log(List<AuditDataModel> entries)
        {
            if (entries == null || entries.Count == 0) return;
            using var connection = new MySqlConnection(_connectionString);
            foreach (var audit in entries)
            {
                var entry = audit.Entry;
                var keys = entry.Properties.Where(p => p.Metadata.IsPrimaryKey()).ToDictionary(p => p.Metadata.Name, p => p.CurrentValue);
                var newValues = audit.Action == nameof(EntityState.Deleted) ? null : entry.Properties
                    .Where(p => audit.Action == nameof(EntityState.Added) || audit.OldValues.ContainsKey(p.Metadata.Name))
                    .ToDictionary(p => p.Metadata.Name, p => p.CurrentValue);
                connection.Execute(@"INSERT INTO AuditData (TableName, Action, KeyValues, OldValues, NewValues, UserCode, UserDescription,
                    MenuCode, MenuDescription, IPAddress, UserNameWin, ActionDate)
                    VALUES (@TableName, @Action, @KeyValues, @OldValues, @NewValues, @UserCode, @UserDescription,
                    @MenuCode, @MenuDescription, @IPAddress, @UserNameWin, @ActionDate)", new
                {
                    audit.TableName,
                    audit.Action,
                    KeyValues = JsonSerializer.Serialize(keys),
                    OldValues = audit.OldValues.Count == 0 ? null : JsonSerializer.Serialize(audit.OldValues),
                    NewValues = newValues == null ? null : JsonSerializer.Serialize(newValues),
                    audit.LogData?.UserCode,
                    audit.LogData?.UserDescription,
                    audit.LogData?.MenuCode,
                    audit.LogData?.MenuDescription,
                    audit.LogData?.IPAddress,
                    audit.LogData?.UserNameWin,
                    ActionDate = DateTime.Now,
                });
            }
        }
    }
}
