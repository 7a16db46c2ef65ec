/*
 * Base class for the SDK tests. Each test gets its own temporary folder for the store file and the
 * files the local HTTP server answers from, and TPSettings is reset before the test runs. Because
 * TPSettings and the coroutine list are static, parallel test runs are turned off for the whole
 * assembly. Tests run async work with Frames, shape server answers with Serve and ServeConfig, and
 * read results with Rows and Received.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DalvoVex;
using DalvoVexServer;
using Microsoft.Data.Sqlite;
using Proyecto26;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvoVex.Tests
{
    /// <summary>
    /// Each test gets the settings' defaults, a store in a temporary folder and the stand-in server
    /// answering from that folder.
    /// </summary>
    public abstract class SdkTest : IDisposable
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory("dalvovex-").FullName;

        private readonly StandInServer server;

        protected SdkTest()
        {
            // Back to the settings' initial values, which the remote settings and earlier tests change.
            TPSettings.staticTP = null;
            // Zero lets the first TPStashEvent of a test fetch the remote settings at once.
            TPSettings.lastRemoteConfigCheckTimestamp = 0;
            TPSettings.deferredSendIntervalSec = DalvoVexSettings.DeferredSendIntervalSec;
            // The default spread is half the default interval.
            TPSettings.uploadRandomDiff = DalvoVexSettings.DeferredSendIntervalSec / 2;
            TPSettings.getRemoteConfigInterval = 3600;
            TPSettings.offline_limit = 0;
            TPSettings.bot_limit = 0;
            TPSettings.uploadFailLimit = 3;
            TPSettings.pauseUploadForHour = 1;
            TPSettings.uploadRowsLimit = 0;
            int port = FreePort();
            server = new StandInServer(port, Folder);
            TPSettings.serverUrl = "http://localhost:" + port;
            TPSettings.dbPath = Path.Combine(Folder, "store.db");
        }

        public void Dispose()
        {
            // Frames run first, so routines still pending take their steps while the server and
            // the folder still exist.
            Frames();
            server.Dispose();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Points the SDK at a port where nothing listens.
        /// </summary>
        protected static void NoServer()
        {
            // FreePort releases the port it finds, so nothing listens there and requests fail to
            // connect.
            TPSettings.serverUrl = "http://localhost:" + FreePort();
        }

        protected static void Frames()
        {
            // Each frame steps every running routine once, so a routine needing more than twenty
            // steps is still pending afterwards.
            for (int i = 0; i < 20; i++)
            {
                StaticCoroutine.Update();
            }
        }

        protected void Serve(string file, string json)
        {
            File.WriteAllText(Path.Combine(Folder, file), json);
        }

        protected void ServeConfig(int status = 200, bool is_active = true, int upload_interval = 1, int upload_random_diff = 0, int upload_fail_limit = 3)
        {
            // The $$$ raw string takes its holes in triple braces, so the JSON's own braces stay
            // literal; the values that take no parameter are the fixed ones the remote-settings
            // tests expect.
            Serve("remote_config.json", $$$"""
                {"status":{{{status}}},"reason":"r","data":{"is_active":{{{(is_active ? "true" : "false")}}},"upload_interval":{{{upload_interval}}},
                "upload_fail_limit":{{{upload_fail_limit}}},"pause_upload_for_hour":2,"get_remote_config_interval":600,"upload_rows_limit":7,
                "upload_random_diff":{{{upload_random_diff}}},"offline_limit":8,"bot_limit":9}}
                """);
        }

        /// <summary>
        /// The bodies the server has received, one a POST.
        /// </summary>
        protected string[] Received()
        {
            string path = Path.Combine(Folder, "received.jsonl");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>
        /// The store's rows for sql, each column's value as text (null for NULL), joined by "|".
        /// </summary>
        protected static List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            // Pooling=False closes the file along with the connection, so the store is not held
            // open after reading.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + TPSettings.dbPath + ";Pooling=False"))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string[] values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                        {
                            values[i] = reader.IsDBNull(i) ? "null" : reader.GetValue(i).ToString();
                        }
                        rows.Add(string.Join("|", values));
                    }
                }
            }
            return rows;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port, which is read back before the
            // listener stops.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
