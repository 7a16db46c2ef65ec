/*
 * Every event method passes its own MethodBase and its arguments to Record, which builds the row
 * name and the JSON body by reflection and writes them through the Transport made in the
 * constructor. That same Transport is handed to the RequestSender, so the events stored here, the
 * upload window and the pause state are all read and written in one SQLite file. The state
 * properties only mirror the Transport and the sender; none of them is stored here.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using DalvoVex;
using LitJson;

/// <summary>
/// Records the game's play events in the local store and hands the remote settings and the upload
/// on to its RequestSender. Each event method stores one events row named after the method in
/// snake_case, with its arguments as a JSON object under their parameter names, and returns 1 when
/// it is stored, -1 when not.
/// </summary>
public class EventTracker
{
    /// <summary>
    /// Shares this tracker's Transport, so its uploads send exactly the rows Record inserts; the
    /// game also reaches offers and advices through it.
    /// </summary>
    public RequestSender Sender;

    /// <summary>
    /// Set once from the store's state at construction and not refreshed after.
    /// </summary>
    public bool api_initialized;

    public bool api_enabled;

    private readonly Transport transport;

    /// <summary>
    /// Opens the store at TPSettings.dbPath. When it cannot open, api_initialized stays false.
    /// </summary>
    public EventTracker()
    {
        // A store that fails to open does not throw here: every later InsertEvent fails inside
        // Transport.Execute and each event method returns -1.
        transport = new Transport(TPSettings.dbPath);
        Sender = new RequestSender(transport);
        api_initialized = transport.IsOpen;
        api_enabled = true;
    }

    public bool IsCoreStateValid
    {
        // Both must hold: an open store at construction and a sender that is enabled.
        get { return api_initialized && Sender.isEnabled; }
    }

    public bool IsDataThreadRunning
    {
        // Unlike api_initialized, this reads the connection's live state on each call.
        get { return transport.IsOpen; }
    }

    public bool IsRemoteConfigEnabled
    {
        get { return Sender.isEnabled; }
    }

    public bool IsRemoteConfigRequestPending
    {
        get { return Sender.isFetchingConfig; }
    }

    /// <summary>
    /// Unix seconds of the last SendDeferredEvents, 0 before.
    /// </summary>
    public int LastSentTimestamp { get; private set; }

    public void RequestRemoteConfig()
    {
        // The check time is written before the fetch starts, in Unix seconds narrowed to int, so
        // it is set however the fetch ends.
        TPSettings.lastRemoteConfigCheckTimestamp = (int)SyncTimeHelper.GetUniqueTimestamp();
        Sender.FetchRemoteConfig();
    }

    public void SendDeferredEvents(long nowMsec, long now)
    {
        // The caller supplies both clocks: nowMsec goes to the sender as the upper end of the
        // upload window, now only to LastSentTimestamp.
        Sender.SendData(nowMsec);
        // Set once SendData returns, whatever it sent.
        LastSentTimestamp = (int)now;
    }

    public int UserJoined(string player_uuid)
    {
        // GetCurrentMethod gives Record this method, so the row name and the JSON keys always
        // follow the signature; renaming a method or parameter renames the stored data.
        return Record(MethodBase.GetCurrentMethod(), player_uuid);
    }

    public int UserCreated(string player_uuid, string app_version)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, app_version);
    }

    public int CharacterCreated(string player_uuid, string character_uuid, string characterarchetype_slug,
                                string from_category_slug, string from_entity, string from_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, characterarchetype_slug,
                      from_category_slug, from_entity, from_slug);
    }

    public int CharacterAlive(string player_uuid, string character_uuid)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid);
    }

    public int InAppPurchased(string player_uuid, string character_uuid, string purchasable_slug, float purchase_quantity,
                              float purchase_unit_price, float purchase_total_price, string purchase_currency_code, bool? is_ad_remove)
    {
        // is_ad_remove may be null; the key is still written, with a null value.
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, purchasable_slug, purchase_quantity,
                      purchase_unit_price, purchase_total_price, purchase_currency_code, is_ad_remove);
    }

    public int Adviewed(string player_uuid, string ad_slug, string character_uuid, string ad_type,
                        string placed_at, string ad_status, string placed_at_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, ad_slug, character_uuid, ad_type,
                      placed_at, ad_status, placed_at_slug);
    }

    public int QuestStatusUpdated(string player_uuid, string character_uuid, string quest_slug,
                                  string quest_category_slug, string quest_status)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, quest_slug,
                      quest_category_slug, quest_status);
    }

    public int BonusAchieved(string player_uuid, string character_uuid, string bonus_slug, bool is_automated,
                             string bonus_category_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, bonus_slug, is_automated,
                      bonus_category_slug);
    }

    public int CharacterArchetypeChanged(string player_uuid, string character_uuid, string characterarchetype_to_slug,
                                         string characterarchetype_from_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, characterarchetype_to_slug,
                      characterarchetype_from_slug);
    }

    public int StatCurrentUpdated(string player_uuid, string character_uuid, string stat_slug, int stat_to,
                                  string stat_category_slug, int? stat_from)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, stat_slug, stat_to,
                      stat_category_slug, stat_from);
    }

    public int CustomAbilityLevelUpdated(string player_uuid, string character_uuid, string custom_ability_slug,
                                         int custom_ability_to, string custom_ability_category_slug, int? custom_ability_from)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, custom_ability_slug,
                      custom_ability_to, custom_ability_category_slug, custom_ability_from);
    }

    public int StageStatusUpdated(string player_uuid, string[] character_uuids, string stage_type, string stage_slug,
                                  string stage_category_slug, string stage_status, string stage_level,
                                  int? stage_score, int? stage_playtime)
    {
        // character_uuids goes into the JSON as an array.
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuids, stage_type, stage_slug,
                      stage_category_slug, stage_status, stage_level, stage_score, stage_playtime);
    }

    public int InfrastructureTransacted(string player_uuid, string character_uuid, string item_slug, ItemCategory item_category,
                                        string stage_slug, string stage_type, string where_to_entity, string stage_category_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, item_slug, item_category,
                      stage_slug, stage_type, where_to_entity, stage_category_slug);
    }

    public int SkillTransacted(string player_uuid, string character_uuid, string skill_slug, string skill_category_slug,
                               string stage_slug, string stage_type, string where_to_entity, string stage_category_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, skill_slug, skill_category_slug,
                      stage_slug, stage_type, where_to_entity, stage_category_slug);
    }

    public int CurrencyTransacted(string player_uuid, string character_uuid, string currency_slug, float currency_quantity,
                                  float? currency_total_quantity, string from_entity, string from_category_slug, string from_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, currency_slug, currency_quantity,
                      currency_total_quantity, from_entity, from_category_slug, from_slug);
    }

    public int ItemTransacted(string player_uuid, string character_uuid, ItemCategory item_category, string item_slug,
                              float item_quantity, string from_entity, string from_category_slug, string from_slug)
    {
        // The argument order here differs from InfrastructureTransacted's; each call must follow
        // its own signature, since Record pairs values with names by position.
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, item_category, item_slug,
                      item_quantity, from_entity, from_category_slug, from_slug);
    }

    public int CurrencyConsumed(string player_uuid, string character_uuid, string currency_slug, float currency_quantity,
                                float? currency_total_quantity, string where_to_entity, string where_to_category_slug,
                                string where_to_slug)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, currency_slug, currency_quantity,
                      currency_total_quantity, where_to_entity, where_to_category_slug, where_to_slug);
    }

    public int InfrastructureEquipped(string player_uuid, string character_uuid, string item_slug, ItemCategory item_category,
                                      string equip_status, int? character_level, int? item_level)
    {
        return Record(MethodBase.GetCurrentMethod(), player_uuid, character_uuid, item_slug, item_category,
                      equip_status, character_level, item_level);
    }

    /// <summary>
    /// Stores one event for the event method: its name in snake_case, and its arguments, given in
    /// the method's parameter order, under the parameter names (an ItemCategory by its name).
    /// </summary>
    private int Record(MethodBase method, params object[] arguments)
    {
        // Keys are the parameter names, so two events never mix fields even when they share
        // values.
        Dictionary<string, object> data = new Dictionary<string, object>();
        ParameterInfo[] parameters = method.GetParameters();
        // Counts from the parameters, not the arguments: passing fewer arguments than parameters
        // throws, extra ones are dropped.
        for (int i = 0; i < parameters.Length; i++)
        {
            data[parameters[i].Name] = arguments[i] is ItemCategory ? arguments[i].ToString() : arguments[i];
        }
        // An underscore goes before each capital except the first character, then all is
        // lowercased: "InAppPurchased" becomes "in_app_purchased", "Adviewed" stays "adviewed".
        string name = Regex.Replace(method.Name, "(?<!^)([A-Z])", "_$1").ToLowerInvariant();
        // The unique millisecond stamp keeps created_msec distinct, so the upload windows
        // (exclusive lower end, inclusive upper end, ordered by created_msec) return events in
        // recording order; one changed row maps to 1, zero or -1 to -1.
        return transport.InsertEvent(name, JsonMapper.ToJson(data), SyncTimeHelper.GetUniqueTimestampMs()) > 0 ? 1 : -1;
    }
}
