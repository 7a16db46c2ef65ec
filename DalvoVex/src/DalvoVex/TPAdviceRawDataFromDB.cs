using System;

namespace DalvoVex
{
    /* Advice raw data what comes from DB */
    /// <summary>
    /// Advice row as stored locally; unlike the server shape it has closed_count and no
    /// player_slug.
    /// </summary>
    [Serializable]
    public class TPAdviceRawDataFromDB
    {
        public int advice_id { get; set; }

        public string valid_until { get; set; }

        public string model_name { get; set; }

        public string display_parameters { get; set; }

        public string recommendations { get; set; }
        
        public int closed_count { get; set; }
    }
}
