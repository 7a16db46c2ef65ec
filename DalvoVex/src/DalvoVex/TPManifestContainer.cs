/*
 * Serializable shapes for server replies. Each container pairs an integer status and a reason
 * string with a data payload, and the payload classes hold plain public fields. Shared value types
 * such as TPConfigItem are reused inside other payloads.
 */
using System;
using System.Linq;
using LitJson;

namespace DalvoVex
{
    [Serializable]
    public class TPClientKey
    {
        public string client_key;
    }

    /* Manifest container */
    [Serializable]
    public class TPManifestContainer
    {
        /// <summary>
        /// A status of 500 is handled as a server error by the upload path.
        /// </summary>
        public int status;

        public string reason;

        public TPManifestData data;
    }

    [Serializable]
    public class TPManifestData
    {
        /// <summary>
        /// This is a float here, while TPVer carries sdk_version as a string, so the two cannot be
        /// compared without a conversion.
        /// </summary>
        public float sdk_version;

        public string client_db;

        public string[] sql_create;

        /// <summary>
        /// Each entry is a keyname and value_str pair.
        /// </summary>
        public TPConfigItem[] default_config;
    }

    [Serializable]
    public class TPVerContainer
    {
        public int status;

        public string reason;

        public TPVer data;
    }

    [Serializable]
    public class TPVer
    {
        public string sdk_version;
    }

    [Serializable]
    public class RemoteConfigContainer
    {
        public int status;

        public string reason;

        public RemoteConfig data;
    }

    [Serializable]
    public class RemoteConfig
    {
        public bool is_active;

        public int upload_interval;

        public int upload_fail_limit;

        public int pause_upload_for_hour;

        public int get_remote_config_interval;

        public int upload_rows_limit;

        public int upload_random_diff;

        /// <summary>
        /// The limit fields below are long, unlike the int interval and count fields above.
        /// </summary>
        public long offline_limit;

        public long bot_limit;
    }

    /* Advices container */
    [Serializable]
    public class TPAdvicesContainer
    {
        public int status;

        public string reason;

        public TPAdviceRawData[] data;
    }

    /* Advice raw data what comes from server */
    [Serializable]
    public class TPAdviceRawData
    {
        public int advice_id;

        public string player_slug;

        public string create_datetime;

        public string valid_until;

        public string model_name;

        public string display_parameters;

        public string recommendations;
    }

    /* Offers container */
    [Serializable]
    public class TPOffersContainer
    {
        public int status;

        public string reason;

        /// <summary>
        /// FetchOffersRoutine iterates this array and CountCheckScope compares its Length to the
        /// stored count. A null array makes both throw, while an empty array completes with a count
        /// of zero.
        /// </summary>
        public TPOfferRawData[] data;
    }

    /* Offer raw data what comes from server */
    [Serializable]
    public class TPOfferRawData
    {
        public int offer_id;

        public string player_slug;

        public string offer;

        public string valid_until;

        public int valid_for;

        /// <summary>
        /// Together with valid_open_count, this field is passed straight into
        /// Transport.InsertOffer.
        /// </summary>
        public bool is_offer_active;

        public string first_opened_at;
        
        public int valid_open_count;
    }

    /* Key and Value items from server */
    [Serializable]
    public class TPConfigItem
    {
        public string keyname;

        public string value_str;
    }
}
