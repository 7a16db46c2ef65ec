// The game's part: records a few play events, fetches offers and advices, marks an offer opened,
// then runs frames for a few seconds so the remote settings apply and the events upload.
// dotnet run -- SERVER_URL DB_PATH
using System;
using System.Diagnostics;
using System.Threading;
using DalvoVex;
using DalvoVex.Api;
using Proyecto26;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TPSettings.serverUrl = args[0];
            TPSettings.dbPath = args[1];

            TPStashEvent stash = new TPStashEvent();
            Console.WriteLine("Join: " + stash.Join("p1"));
            Console.WriteLine("LoginApp: " + stash.LoginApp("p1", "1.0.0"));
            Console.WriteLine("GetCurrency: " + stash.GetCurrency("p1", "c1", "gold", 100, 250, entity.GetBonus));
            Console.WriteLine("PlayStage: " + stash.PlayStage("p1", new[] { "c1" }, stageType.PvE, "forest-1", stageStatus.Win, stage_score: 1200));

            RequestSender sender = stash.Tracker.Sender;
            sender.FetchOffers("p1", result => Console.WriteLine("FetchOffers callback: " + result));
            sender.FetchAdvices("p1", result => Console.WriteLine("FetchAdvices callback: " + result));
            RunFrames(TimeSpan.FromMilliseconds(200));
            // 101 is the first offer in stubs/server-data/offers.json.
            sender.MarkOfferOpened(101, DateTime.UtcNow.ToString("o"), result => Console.WriteLine("MarkOfferOpened callback: " + result));

            // A game makes a TPStashEvent now and then; each one sends the stored events when due.
            for (int second = 0; second < 4; second++)
            {
                RunFrames(TimeSpan.FromSeconds(1));
                new TPStashEvent();
            }
        }

        private static void RunFrames(TimeSpan span)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed < span)
            {
                StaticCoroutine.Update();
                Thread.Sleep(16);
            }
        }
    }
}
