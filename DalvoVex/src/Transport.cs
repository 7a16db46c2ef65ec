using System;
using System.Data;
using LitJson;
using Microsoft.Data.Sqlite;

/// <summary>
/// The SDK's local store, a SQLite file: the recorded events, the fetched offers and advices, the
/// statistics still to upload, and the upload state (config: last_sync_msec and
/// last_upload_timestamp, the upload pause). Failures are logged and returned, never thrown.
/// </summary>
public class Transport
{
    private const string LastSyncKey = "last_sync_msec";

    private const string UploadPauseKey = "last_upload_timestamp";

    private const string Schema =
        "CREATE TABLE IF NOT EXISTS events (created_msec INTEGER NOT NULL, name TEXT NOT NULL, data TEXT NOT NULL);" +
        "CREATE TABLE IF NOT EXISTS offers (offer_id INTEGER PRIMARY KEY, player_slug TEXT, offer TEXT, valid_until TEXT, valid_for INTEGER," +
        " is_offer_active INTEGER, first_opened_at TEXT, valid_open_count INTEGER, retrieved_unix_timestamp INTEGER);" +
        "CREATE TABLE IF NOT EXISTS advices (advice_id INTEGER PRIMARY KEY, player_slug TEXT, create_datetime TEXT, valid_until TEXT," +
        " model_name TEXT, display_parameters TEXT, recommendations TEXT, closed_count INTEGER NOT NULL DEFAULT 0);" +
        "CREATE TABLE IF NOT EXISTS statistics (player_slug TEXT, target_id INTEGER, type TEXT, value TEXT, created INTEGER," +
        " sent INTEGER NOT NULL DEFAULT 0);" +
        "CREATE TABLE IF NOT EXISTS config (keyname TEXT PRIMARY KEY, value_str TEXT);";

    private readonly SqliteConnection connection;

    /// <summary>
    /// Opens the store at path and creates the tables that are missing. When it cannot, the
    /// failure is logged and the store stays closed: IsOpen is false and every call fails.
    /// </summary>
    public Transport(string path)
    {
        try
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            using (SqliteCommand command = Command(Schema))
            {
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            SyncTimeHelper.LogError("DalvoVex: the local store at " + path + " cannot open: " + ex.Message);
            connection?.Dispose();
            connection = null;
        }
    }

    public bool IsOpen
    {
        get { return connection != null && connection.State == ConnectionState.Open; }
    }

    public int InsertEvent(string name, string data, long created_msec)
    {
        return Execute("INSERT INTO events (created_msec, name, data) VALUES ($0, $1, $2)", created_msec, name, data);
    }

    /// <summary>
    /// The events with from &lt; created_msec &lt;= to as a JSON array, "" when there are none,
    /// null on error.
    /// </summary>
    public string GetEventsJson(long from, long to)
    {
        return ReadJson("SELECT created_msec, name, data FROM events WHERE created_msec > $0 AND created_msec <= $1 ORDER BY created_msec", from, to);
    }

    /// <summary>
    /// Stores the offer, replacing a stored one with the same id. 1 when stored, -1 when not.
    /// </summary>
    public int InsertOffer(int offer_id, string player_slug, string offer, string valid_until, int valid_for, bool is_offer_active, string first_opened_at, int valid_open_count)
    {
        return Execute("INSERT OR REPLACE INTO offers (offer_id, player_slug, offer, valid_until, valid_for, is_offer_active, first_opened_at, valid_open_count, retrieved_unix_timestamp)" +
            " VALUES ($0, $1, $2, $3, $4, $5, $6, $7, $8)",
            offer_id, player_slug, offer, valid_until, valid_for, is_offer_active, first_opened_at, valid_open_count, SyncTimeHelper.GetUniqueTimestamp());
    }

    /// <summary>
    /// Stores the advice with closed_count 0, replacing a stored one with the same id.
    /// </summary>
    public int InsertAdvice(int advice_id, string player_slug, string create_datetime, string valid_until, string model_name, string display_parameters, string recommendations)
    {
        return Execute("INSERT OR REPLACE INTO advices (advice_id, player_slug, create_datetime, valid_until, model_name, display_parameters, recommendations)" +
            " VALUES ($0, $1, $2, $3, $4, $5, $6)",
            advice_id, player_slug, create_datetime, valid_until, model_name, display_parameters, recommendations);
    }

    /// <summary>
    /// The rows changed: 0 for an offer that is not stored.
    /// </summary>
    public int UpdateOfferOpened(int offer_id, string first_opened_at)
    {
        return Execute("UPDATE offers SET first_opened_at = $1 WHERE offer_id = $0", offer_id, first_opened_at);
    }

    public int InsertStatistic(string player_slug, int target_id, string type, string value)
    {
        return Execute("INSERT INTO statistics (player_slug, target_id, type, value, created) VALUES ($0, $1, $2, $3, $4)",
            player_slug, target_id, type, value, SyncTimeHelper.GetUniqueTimestamp());
    }

    /// <summary>
    /// The statistics not yet sent as a JSON array, "" when there are none, null on error.
    /// </summary>
    public string GetPendingStatisticsJson()
    {
        return ReadJson("SELECT player_slug, target_id, type, value, created FROM statistics WHERE sent = 0");
    }

    public int MarkStatisticsSent()
    {
        return Execute("UPDATE statistics SET sent = 1 WHERE sent = 0");
    }

    /// <summary>
    /// The upper end, in Unix milliseconds, of the last uploaded window: 0 before the first
    /// upload, -1 on error.
    /// </summary>
    public long GetLastSyncTimestamp()
    {
        string value = ReadConfig(LastSyncKey);
        return value == null ? -1 : value == "" ? 0 : Convert.ToInt64(value);
    }

    public int SetLastSyncTimestamp(long msec)
    {
        return WriteConfig(LastSyncKey, msec.ToString());
    }

    /// <summary>
    /// "" with no upload pause on record, else the Unix seconds it began at, null on error.
    /// </summary>
    public string GetLastUploadTimestamp()
    {
        return ReadConfig(UploadPauseKey);
    }

    public int PauseUpload(long seconds)
    {
        return WriteConfig(UploadPauseKey, seconds.ToString());
    }

    /// <summary>
    /// Clears the upload pause: the rows removed (0 or more), -1 on error.
    /// </summary>
    public int ResetUploadPause()
    {
        return Execute("DELETE FROM config WHERE keyname = $0", UploadPauseKey);
    }

    private string ReadConfig(string keyname)
    {
        try
        {
            using (SqliteCommand command = Command("SELECT value_str FROM config WHERE keyname = $0", keyname))
            {
                return command.ExecuteScalar() as string ?? "";
            }
        }
        catch (Exception ex)
        {
            return Fail<string>(ex, null);
        }
    }

    private int WriteConfig(string keyname, string value_str)
    {
        return Execute("INSERT OR REPLACE INTO config (keyname, value_str) VALUES ($0, $1)", keyname, value_str);
    }

    /// <summary>
    /// The rows changed, -1 on error.
    /// </summary>
    private int Execute(string sql, params object[] values)
    {
        try
        {
            using (SqliteCommand command = Command(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            return Fail(ex, -1);
        }
    }

    /// <summary>
    /// The rows as a JSON array of objects named by column, "" when there are none, null on
    /// error. A data column holds JSON text and goes in as it is.
    /// </summary>
    private string ReadJson(string sql, params object[] values)
    {
        try
        {
            JsonData rows = new JsonData();
            rows.SetJsonType(JsonType.Array);
            using (SqliteCommand command = Command(sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    JsonData row = new JsonData();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        row[reader.GetName(i)] = reader.GetName(i) == "data" ? JsonMapper.ToObject((string)value)
                            : value is long number ? new JsonData(number) : value is string text ? new JsonData(text) : null;
                    }
                    rows.Add(row);
                }
            }
            return rows.Count == 0 ? "" : rows.ToJson();
        }
        catch (Exception ex)
        {
            return Fail<string>(ex, null);
        }
    }

    private SqliteCommand Command(string sql, params object[] values)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("$" + i, values[i] ?? DBNull.Value);
        }
        return command;
    }

    private static T Fail<T>(Exception ex, T result)
    {
        SyncTimeHelper.LogError("DalvoVex: the local store failed: " + ex.Message);
        return result;
    }
}
