using System;

namespace DalvoVex
{
    /* Offer raw data what comes from DB */
    /// <summary>
    /// Offer row as stored locally, with retrieved_unix_timestamp in place of the server's
    /// active flag.
    /// </summary>
    [Serializable]
    public class TPOfferRawDataFromDB
    {
        public int offer_id { get; set; }

        public string player_slug { get; set; }

        public string offer { get; set; }

        public string valid_until { get; set; }

        public int valid_for { get; set; }

        public int retrieved_unix_timestamp { get; set; }
        
        public string first_opened_at { get; set; }
    }
}
