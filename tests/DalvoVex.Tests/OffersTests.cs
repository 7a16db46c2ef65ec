/*
 * Exercises the offer and advice fetches and the offer-opened report against the local test
 * server, which answers from JSON files the tests write into the temporary folder. Every callback
 * code is appended to results, so tests check the sequence of codes as well as the rows in the
 * offers, advices and statistics tables. Fetched rows are stored across frames, so tests run
 * Frames before reading the store.
 */
using System.Collections.Generic;
using DalvoVex.Api;
using Xunit;

namespace DalvoVex.Tests
{
    public class OffersTests : SdkTest
    {
        private const string TwoOffers = """
            {"status":200,"reason":"","data":[
            {"offer_id":1,"player_slug":"p1","offer":"{}","valid_until":"2030-01-01","valid_for":60,"is_offer_active":true,"first_opened_at":null,"valid_open_count":3},
            {"offer_id":2,"player_slug":"p1","offer":"o2","valid_until":"2031-01-01","valid_for":30,"is_offer_active":false,"first_opened_at":"then","valid_open_count":1}]}
            """;

        private const string TwoAdvices = """
            {"status":200,"reason":"","data":[
            {"advice_id":7,"player_slug":"p1","create_datetime":"2026-12-01","valid_until":"2030-01-01","model_name":"m","display_parameters":"{}","recommendations":"[]"},
            {"advice_id":8,"player_slug":"p1","create_datetime":"2026-12-02","valid_until":"2031-01-01","model_name":"n","display_parameters":"d","recommendations":"r"}]}
            """;

        /// <summary>
        /// A successful answer with no rows, and an error status with a reason, for the empty and
        /// failing paths.
        /// </summary>
        private const string NoData = "{\"status\":200,\"reason\":\"\",\"data\":[]}";

        private const string ServerError = "{\"status\":500,\"reason\":\"down\",\"data\":[]}";

        private readonly RequestSender sender;

        private readonly List<int> results = new List<int>();

        public OffersTests()
        {
            sender = new TPStashEvent().Tracker.Sender;
        }

        [Fact]
        public void FetchOffersStoresEachOfferWithAStatistic()
        {
            Serve("offers.json", TwoOffers);
            // The first code, 0, arrives during the call itself; the 1 comes only once the frames
            // below have stored the rows.
            sender.FetchOffers("p1", results.Add);
            Assert.Equal(new[] { 0 }, results);
            Frames();
            Assert.Equal(new[] { 0, 1 }, results);
            // Booleans read back as 1 and 0, and the missing first_opened_at as null.
            Assert.Equal(new[] { "1|p1|{}|2030-01-01|60|1|null|3", "2|p1|o2|2031-01-01|30|0|then|1" },
                Rows("SELECT offer_id, player_slug, offer, valid_until, valid_for, is_offer_active, first_opened_at, valid_open_count FROM offers ORDER BY offer_id"));
            // Each stored offer gets one statistics row keyed by its offer_id, with sent at 0.
            Assert.Equal(new[] { "p1|1|0", "p1|2|0" }, Rows("SELECT player_slug, target_id, sent FROM statistics ORDER BY target_id"));
            Assert.NotEqual(-1, sender.LastOffersFetchTime);
        }

        [Fact]
        public void EmptyOrFailedOfferFetchStoresNothing()
        {
            Serve("offers.json", NoData);
            sender.FetchOffers("p1", results.Add);
            Frames();
            // An empty answer reports 0 but never the 1 that follows a stored fetch.
            Assert.Equal(new[] { 0 }, results);

            Serve("offers.json", ServerError);
            sender.FetchOffers("p1", results.Add);
            // An error status or an unreachable server reports -1 at once, without frames, and
            // leaves LastOffersFetchTime at -1.
            Assert.Equal(-1L, sender.LastOffersFetchTime);

            NoServer();
            sender.FetchOffers("p1", results.Add);
            Assert.Equal(-1L, sender.LastOffersFetchTime);
            Assert.Equal(new[] { 0, -1, -1 }, results);
            Assert.Empty(Rows("SELECT * FROM offers"));
        }

        [Fact]
        public void FetchAdvicesStoresEachAdviceWithAStatistic()
        {
            Serve("advices.json", TwoAdvices);
            sender.FetchAdvices("p1", results.Add);
            Frames();
            // Unlike offers, a successful advice fetch reports a single 1 with no leading 0.
            Assert.Equal(new[] { 1 }, results);
            Assert.Equal(new[] { "7|p1|2026-12-01|2030-01-01|m|{}|[]|0", "8|p1|2026-12-02|2031-01-01|n|d|r|0" },
                Rows("SELECT advice_id, player_slug, create_datetime, valid_until, model_name, display_parameters, recommendations, closed_count FROM advices ORDER BY advice_id"));
            Assert.Equal(new[] { "p1|7", "p1|8" }, Rows("SELECT player_slug, target_id FROM statistics ORDER BY target_id"));
        }

        [Fact]
        public void EmptyAdviceFetchReportsOneAndFailedMinusOne()
        {
            Serve("advices.json", NoData);
            sender.FetchAdvices("p1", results.Add);
            Frames();

            Serve("advices.json", ServerError);
            sender.FetchAdvices("p1", results.Add);
            Assert.Equal(-1L, sender.LastAdvicesFetchTime);

            NoServer();
            sender.FetchAdvices("p1", results.Add);
            Assert.Equal(-1L, sender.LastAdvicesFetchTime);
            // An empty advice fetch reports 1, where an empty offer fetch reports 0.
            Assert.Equal(new[] { 1, -1, -1 }, results);
        }

        [Fact]
        public void MarkOfferOpenedReportsToTheServerThenUpdatesTheStoredOffer()
        {
            Serve("offers.json", TwoOffers);
            sender.FetchOffers("p1", results.Add);
            Frames();
            // Clears the fetch's codes so only the three reports below are compared.
            results.Clear();

            sender.MarkOfferOpened(1, "2026-12-13T10:00:00Z", results.Add);
            // An offer id that is not stored reports 0.
            sender.MarkOfferOpened(99, "2026-12-13T10:00:00Z", results.Add);
            // Written only after the first two reports, so the error answer affects only the
            // third; offer 2 then keeps its earlier first_opened_at.
            Serve("offers_opened.json", ServerError);
            sender.MarkOfferOpened(2, "2026-12-13T11:00:00Z", results.Add);

            Assert.Equal(new[] { 1, 0, -1 }, results);
            Assert.Equal("{\"offer_id\":1,\"first_opened_at\":\"2026-12-13T10:00:00Z\"}", Received()[0]);
            Assert.Equal(new[] { "1|2026-12-13T10:00:00Z", "2|then" }, Rows("SELECT offer_id, first_opened_at FROM offers ORDER BY offer_id"));
        }
    }
}
