/*
 * Offer shape with a nullable expiry and an opened flag, unlike the raw string forms.
 */
using System;

namespace DalvoVex
{
    /* Offer Calculated */
    [Serializable]
    public class TPOfferCalculated
    {
        public int offer_id { get; set; }

        public string player_slug { get; set; }

        public string offer { get; set; }

        /// <summary>
        /// Null means no expiry time is set.
        /// </summary>
        public DateTime? offer_expires_in { get; set; }

        public bool has_opened { get; set; }

        public string offer_type { get; set; }
    }
}
