/*
 * Records player and character events (joins, logins, purchases, ad views, quests, bonuses, stat
 * and ability changes, stage results, items and currency gained or spent, and equipping) by
 * forwarding each one to the static Tracker, with one public method per event kind. Every method
 * first checks Tracker.api_initialized and Tracker.api_enabled and returns -1 without calling
 * Tracker when either is false. Otherwise it returns the Tracker call's int result unchanged,
 * except Join, which combines three results into 1 or -1. Enum arguments pass through EnumToStr
 * before reaching Tracker, and the "sub" methods are shortcuts that fix one enum value of a
 * general method. These methods keep no state of their own, so Tracker must be initialized and
 * enabled before any event here is recorded.
 */
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace DalvoVex.Api
{
    public partial class TPStashEvent : DeferredEventSender
    {
        /// <summary>
        /// Makes three Tracker calls in order: UserJoined, then UserCreated with no app version,
        /// then CharacterCreated under a fixed character id. All three run before any result is
        /// examined, so a poor result from the first does not stop the others. By the argument
        /// positions GetCharacter uses for the same call, the first decrypted string fills the
        /// archetype slug, the second fills both the category and the from slug, and entity.Join is
        /// the source entity.
        /// </summary>
        public int Join(string player_uuid)
        {
            // Both flags must be true. Because && short-circuits, api_enabled is not read when
            // api_initialized is false. The same gate opens every method in this class, and each
            // one answers -1 when it is closed.
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                int user_joined_result = Tracker.UserJoined(player_uuid);
                // Passing null here matches LoginApp called without an app_version, so a join
                // records the user with no app version.
                int user_created_result = Tracker.UserCreated(player_uuid, null);
                // A character is recorded under DalvoVexKeyword._DUMMY_CHARACTER_ID_ so that a
                // joining player has a character-level record before any real character exists.
                int character_created_result = Tracker.CharacterCreated(player_uuid, DalvoVexKeyword._DUMMY_CHARACTER_ID_,
                    RsaStringDecryptor.DecryptString(new byte[]{ 12, 50, 218, 28, 100, 107, 181, 90, 109, 37, 191, 170, 209, 250, 60, 196, 112, 105, 116, 213, 108, 242, 74, 103, 110, 6, 176, 84, 178, 89, 86, 170, 138, 169, 43, 147, 233, 225, 64, 235, 123, 128, 177, 70, 11, 104, 199, 229, 188, 198, 166, 164, 202, 132, 61, 28, 170, 241, 20, 99, 2, 174, 217, 242, 205, 252, 54, 183, 12, 0, 219, 141, 230, 146, 214, 38, 240, 215, 104, 24, 194, 74, 15, 218, 3, 180, 213, 124, 101, 233, 9, 222, 72, 36, 119, 167, 95, 219, 219, 66, 255, 106, 168, 128, 242, 138, 185, 180, 237, 40, 219, 202, 142, 66, 24, 56, 86, 113, 211, 204, 200, 32, 7, 163, 190, 60, 226, 117 }, false),
                    RsaStringDecryptor.DecryptString(new byte[]{ 123, 160, 43, 200, 184, 111, 176, 187, 56, 134, 1, 114, 214, 238, 116, 137, 23, 245, 117, 53, 94, 193, 1, 175, 83, 5, 240, 229, 166, 112, 53, 13, 197, 11, 178, 126, 16, 196, 105, 160, 160, 200, 238, 88, 249, 198, 201, 56, 212, 51, 96, 79, 86, 54, 120, 60, 64, 172, 196, 159, 255, 1, 7, 91, 14, 246, 154, 52, 236, 186, 194, 54, 228, 46, 31, 120, 27, 23, 191, 24, 171, 122, 236, 180, 69, 17, 109, 107, 43, 208, 122, 36, 42, 129, 55, 253, 212, 225, 133, 112, 144, 58, 230, 194, 93, 216, 30, 105, 161, 222, 175, 245, 12, 79, 47, 81, 20, 8, 238, 43, 172, 76, 225, 109, 188, 65, 241, 225 }, false),
                    EnumToStr(entity.Join),
                    RsaStringDecryptor.DecryptString(new byte[]{ 123, 160, 43, 200, 184, 111, 176, 187, 56, 134, 1, 114, 214, 238, 116, 137, 23, 245, 117, 53, 94, 193, 1, 175, 83, 5, 240, 229, 166, 112, 53, 13, 197, 11, 178, 126, 16, 196, 105, 160, 160, 200, 238, 88, 249, 198, 201, 56, 212, 51, 96, 79, 86, 54, 120, 60, 64, 172, 196, 159, 255, 1, 7, 91, 14, 246, 154, 52, 236, 186, 194, 54, 228, 46, 31, 120, 27, 23, 191, 24, 171, 122, 236, 180, 69, 17, 109, 107, 43, 208, 122, 36, 42, 129, 55, 253, 212, 225, 133, 112, 144, 58, 230, 194, 93, 216, 30, 105, 161, 222, 175, 245, 12, 79, 47, 81, 20, 8, 238, 43, 172, 76, 225, 109, 188, 65, 241, 225 }, false));

                // Success means the three results sum to more than 2. Results of 1, 1 and 1 give 3
                // and return 1. Results of 1, 1 and 0 give 2 and return -1, and 1, 1 and -1 give 1
                // and also return -1. Only the sum is tested, so one large result could lift the
                // total past 2 by itself, for example 5, -1 and -1 giving 3.
                if (user_joined_result + user_created_result + character_created_result > 2)
                {
                    return 1;
                }
                else
                {
                    // Callers get the same -1 here as when the tracker is off, so the return value
                    // cannot tell a failed join from a disabled tracker.
                    return -1;
                }
            }
            else return -1;
        }

        /// <summary>
        /// Uses the same Tracker.UserCreated call as Join but passes the caller's app_version. When
        /// app_version is omitted it is null, which gives exactly the call Join makes.
        /// </summary>
        public int LoginApp(string player_uuid, string app_version = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.UserCreated(player_uuid, app_version);
            }
            else return -1;
        }

        /// <summary>
        /// Sends the player and character ids straight to Tracker.CharacterAlive and returns that
        /// result as is. No enum conversion takes place.
        /// </summary>
        public int LoginAsCharacter(string player_uuid, string character_uuid)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CharacterAlive(player_uuid, character_uuid);
            }
            else return -1;

        }

        /// <summary>
        /// Quantity, unit price and total price are forwarded as three separate floats, and nothing
        /// here checks that they agree. For 3 units at 0.99, the caller supplies 2.97 as the total
        /// if the figures are to match. is_ad_remove is nullable and defaults to null.
        /// </summary>
        public int InAppPurchase(string player_uuid, string character_uuid,
                                    string purchasable_slug, float purchase_quantity,
                                    float purchase_unit_price, float purchase_total_price, 
                                    currencyCode purchase_currency_code, bool? is_ad_remove = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                // Only the currency code goes through EnumToStr. The nullable is_ad_remove is
                // passed on as it is, so null stays distinct from false when it reaches Tracker.
                return Tracker.InAppPurchased(player_uuid, character_uuid,
                                             purchasable_slug, purchase_quantity,
                                             purchase_unit_price, purchase_total_price,
                                             EnumToStr(purchase_currency_code), is_ad_remove);
            }
            else return -1;
        }

        /// <summary>
        /// Converts three enums (ad type, placement and status) with EnumToStr. The optional
        /// placed_at_slug, null by default, goes last to Tracker.Adviewed.
        /// </summary>
        public int WatchAd(string player_uuid, string character_uuid,
                            string ad_slug, adType ad_type,
                            adPlacement placed_at, adStatus ad_status,
                            string placed_at_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.Adviewed(player_uuid, ad_slug,
                                      character_uuid, EnumToStr(ad_type),
                                      EnumToStr(placed_at), EnumToStr(ad_status),
                                      placed_at_slug);
            }
            else return -1;
        }

        /// <summary>
        /// The general quest event, which the five sub*Quest methods below repeat with the status
        /// fixed. In the signature the category slug is last and optional, but it is passed to
        /// QuestStatusUpdated before the status string.
        /// </summary>
        public int PlayQuest(string player_uuid, string character_uuid,
                            string quest_slug, questStatus quest_status,
                            string quest_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                       quest_slug, quest_category_slug,
                                       EnumToStr(quest_status));
            }
            else return -1;
        }

        /// <summary>
        /// Gives the same call as PlayQuest with questStatus.Accept, so the caller can skip
        /// choosing a status.
        /// </summary>
        public int subAcceptQuest(string player_uuid, string character_uuid, string quest_slug, string quest_category_slug = null) 
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                                    quest_slug, quest_category_slug,
                                                    EnumToStr(questStatus.Accept));
            }
            else return -1;          
        }
        /// <summary>
        /// Gives the same call as PlayQuest with questStatus.Clear. The category slug stays
        /// optional and is sent as null when omitted.
        /// </summary>
        public int subClearQuest(string player_uuid, string character_uuid, string quest_slug, string quest_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                                    quest_slug, quest_category_slug,
                                                    EnumToStr(questStatus.Clear));
            }
            else return -1;
        }
        /// <summary>
        /// Gives the same call as PlayQuest with questStatus.Fail.
        /// </summary>
        public int subFailQuest(string player_uuid, string character_uuid, string quest_slug, string quest_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                                    quest_slug, quest_category_slug,
                                                    EnumToStr(questStatus.Fail));
            }
            else return -1;
        }
        /// <summary>
        /// Gives the same call as PlayQuest with questStatus.Abandon.
        /// </summary>
        public int subAbandonQuest(string player_uuid, string character_uuid, string quest_slug, string quest_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                                    quest_slug, quest_category_slug,
                                                    EnumToStr(questStatus.Abandon));
            }
            else return -1;
        }
        /// <summary>
        /// Gives the same call as PlayQuest with questStatus.Timeover. Any status not covered by a
        /// sub method still needs PlayQuest.
        /// </summary>
        public int subTimeoverQuest(string player_uuid, string character_uuid, string quest_slug, string quest_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.QuestStatusUpdated(player_uuid, character_uuid,
                                                    quest_slug, quest_category_slug,
                                                    EnumToStr(questStatus.Timeover));
            }
            else return -1;
        }

        /// <summary>
        /// Forwards is_automated unchanged. bonus_category_slug is optional and null when omitted,
        /// and the arguments keep their signature order in the call to BonusAchieved.
        /// </summary>
        public int GetBonus(string player_uuid, string character_uuid,
                                string bonus_slug, bool is_automated,
                                string bonus_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.BonusAchieved(player_uuid, character_uuid,
                                            bonus_slug, is_automated, bonus_category_slug);
            }
            else return -1;
        }     

        /// <summary>
        /// The target archetype slug is required. The previous one is optional and sent as null
        /// when left out. Tracker receives them in to-then-from order, matching the signature.
        /// </summary>
        public int ChangeCharacterArchetype(string player_uuid, string character_uuid,
                                            string characterarchetype_to_slug,
                                            string characterarchetype_from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CharacterArchetypeChanged(player_uuid, character_uuid,
                                                characterarchetype_to_slug,
                                                characterarchetype_from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// stat_to is required and stat_from is nullable, so a change can be sent without a
        /// previous value. Raising a stat from 10 to 12 passes stat_to 12 and stat_from 10, while
        /// passing only 12 sends stat_from as null.
        /// </summary>
        public int ChangeStat(string player_uuid, string character_uuid,
                                        string stat_slug, int stat_to,
                                        string stat_category_slug = null, int? stat_from = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StatCurrentUpdated(player_uuid, character_uuid,
                                                stat_slug, stat_to, 
                                                stat_category_slug, stat_from);
            }
            else return -1;
        }

        /// <summary>
        /// Follows the same pattern as ChangeStat, with the new level required and the previous
        /// level nullable. A level rise from 2 to 3 sends custom_ability_to 3 and
        /// custom_ability_from 2.
        /// </summary>
        public int ChangeCustomAbility(string player_uuid, string character_uuid,
                                       string custom_ability_slug, int custom_ability_to,
                                       string custom_ability_category_slug = null, int? custom_ability_from = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CustomAbilityLevelUpdated(player_uuid, character_uuid, 
                                                       custom_ability_slug, custom_ability_to,
                                                       custom_ability_category_slug, custom_ability_from);
            }
            else return -1;
        }

        /// <summary>
        /// The general stage event, which the sub*PvPStage and sub*PvEStage methods repeat with
        /// type and status fixed. character_uuids is an array, so one event can name several
        /// characters, and it is forwarded without any null or length check. StageStatusUpdated
        /// receives type, slug, category, status, level, score and playtime in that order.
        /// </summary>
        public int PlayStage(string player_uuid, string[] character_uuids,
                                    stageType stage_type, string stage_slug, stageStatus stage_status,
                                    string stage_category_slug = null, string stage_level = null,
                                    int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stage_type),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stage_status),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
            
        }
        /// <summary>
        /// The seven PvP methods from here on differ only in the stageStatus they fix, and each
        /// sends stageType.PvP. This one records Start, and every optional level, score or playtime
        /// that is omitted is sent as null.
        /// </summary>
        public int subStartPvPStage(string player_uuid, string[] character_uuids, 
                                         string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Start),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Win for a PvP stage. A score passed here goes through unchanged, with
        /// no range check.
        /// </summary>
        public int subWinPvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Win),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Lose for a PvP stage.
        /// </summary>
        public int subLosePvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Lose),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Draw for a PvP stage.
        /// </summary>
        public int subDrawPvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Draw),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Quit for a PvP stage.
        /// </summary>
        public int subQuitPvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Quit),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Timeout for a PvP stage.
        /// </summary>
        public int subTimeoutPvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Timeout),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Error for a PvP stage. This is the last of the PvP shortcuts, and any
        /// other stage type needs PlayStage.
        /// </summary>
        public int subErrorPvPStage(string player_uuid, string[] character_uuids,
                                        string stage_slug, string stage_category_slug = null,
                                        string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvP),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Error),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }


        /// <summary>
        /// The seven PvE methods mirror the PvP ones but send stageType.PvE. This one records
        /// Start.
        /// </summary>
        public int subStartPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Start),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Win for a PvE stage.
        /// </summary>
        public int subWinPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Win),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Lose for a PvE stage.
        /// </summary>
        public int subLosePvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Lose),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Draw for a PvE stage.
        /// </summary>
        public int subDrawPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Draw),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Quit for a PvE stage.
        /// </summary>
        public int subQuitPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Quit),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Timeout for a PvE stage.
        /// </summary>
        public int subTimeoutPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Timeout),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes stageStatus.Error for a PvE stage.
        /// </summary>
        public int subErrorPvEStage(string player_uuid, string[] character_uuids,
                                    string stage_slug, string stage_category_slug = null,
                                    string stage_level = null, int? stage_score = null, int? stage_playtime = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.StageStatusUpdated(player_uuid, character_uuids,
                                                EnumToStr(stageType.PvE),
                                                stage_slug, stage_category_slug,
                                                EnumToStr(stageStatus.Error),
                                                stage_level, stage_score, stage_playtime);
            }
            else return -1;
        }


        /// <summary>
        /// Records an item used in a stage through InfrastructureTransacted, with entity.PlayStage
        /// given as the context. stage_type defaults to stageType.Unknown, so omitting it still
        /// sends a converted type string. This call takes the item slug before the category, which
        /// is the reverse of ItemTransacted.
        /// </summary>
        public int PlayStageWithInfrastructure(string player_uuid, string character_uuid,
                                string item_slug,
                                string stage_slug, stageType stage_type = stageType.Unknown, string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureTransacted(player_uuid, character_uuid,
                                                        item_slug, ItemCategory.Infrastructure,
                                                        stage_slug, EnumToStr(stage_type),
                                                        EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Uses the same InfrastructureTransacted path and entity.PlayStage context as the other
        /// PlayStageWith methods, with the same defaults for stage type and category.
        /// </summary>
        public int PlayStageWithPet(string player_uuid, string character_uuid,
                                     string item_slug,
                                    string stage_slug, stageType stage_type = stageType.Unknown, string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureTransacted(player_uuid, character_uuid,
                                                        item_slug, ItemCategory.Infrastructure,
                                                        stage_slug, EnumToStr(stage_type),
                                                        EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Same as PlayStageWithInfrastructure but with ItemCategory.Consumable.
        /// </summary>
        public int PlayStageWithConsumable(string player_uuid, string character_uuid,
                                               string item_slug,
                                               string stage_slug, stageType stage_type = stageType.Unknown, string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureTransacted(player_uuid, character_uuid,
                                                        item_slug, ItemCategory.Consumable,
                                                        stage_slug, EnumToStr(stage_type),
                                                        EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }


        /// <summary>
        /// Same path with ItemCategory.Equipment. The ItemCategory value is passed directly, while
        /// stage type and entity go through EnumToStr.
        /// </summary>
        public int PlayStageWithEquipment(string player_uuid, string character_uuid,
                                            string item_slug, 
                                            string stage_slug, stageType stage_type = stageType.Unknown , string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureTransacted(player_uuid, character_uuid,
                                                        item_slug, ItemCategory.Equipment,
                                                        stage_slug, EnumToStr(stage_type),
                                                        EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Same path with ItemCategory.Cosmetic.
        /// </summary>
        public int PlayStageWithCosmetic(string player_uuid, string character_uuid,
                                            string item_slug, 
                                            string stage_slug, stageType stage_type = stageType.Unknown, string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureTransacted(player_uuid, character_uuid,
                                                        item_slug, ItemCategory.Cosmetic,
                                                        stage_slug, EnumToStr(stage_type),
                                                        EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Calls SkillTransacted instead of the item path. skill_category_slug comes before
        /// stage_type in the signature, so a caller setting stage_type by position must also supply
        /// a category, or use a named argument.
        /// </summary>
        public int PlayStageWithSkill(string player_uuid, string character_uuid,
                                                            string skill_slug, string stage_slug,
                                                            string skill_category_slug = null, stageType stage_type = stageType.Unknown, string stage_category_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.SkillTransacted(player_uuid, character_uuid,
                                            skill_slug, skill_category_slug, 
                                            stage_slug, EnumToStr(stage_type),
                                            EnumToStr(entity.PlayStage), stage_category_slug);
            }
            else return -1;
        }


        /// <summary>
        /// Shares its Tracker call with Join, which uses it with a fixed character id. Here the
        /// caller gives the character id and archetype. from_entity defaults to entity.None, and
        /// Tracker receives from_category_slug before the entity string, unlike the signature
        /// order.
        /// </summary>
        public int GetCharacter(string player_uuid, string character_uuid,
                                string characterarchetype_slug,
                                entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CharacterCreated(player_uuid, character_uuid,
                                              characterarchetype_slug, from_category_slug,
                                              EnumToStr(from_entity), from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Sends the gained amount plus an optional total, which is null when omitted. The source
        /// entity string is passed before its category and slug here, the reverse of GetCharacter's
        /// order. A gain of 50 with a total of 150 sends 50 and 150.
        /// </summary>
        public int GetCurrency(string player_uuid, string character_uuid,
                                string currency_slug, float currency_quantity,
                                float? currency_total_quantity = null,
                                entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CurrencyTransacted(player_uuid, character_uuid,
                                                       currency_slug, currency_quantity, currency_total_quantity,
                                                       EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Every Get item method from here on calls ItemTransacted the same way and differs only in
        /// the ItemCategory it fixes. This one fixes Infrastructure. The quantity is a float, and
        /// the source defaults to entity.None with null slugs.
        /// </summary>
        public int GetInfrastructure(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Infrastructure, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Uses the same ItemTransacted call shape as GetInfrastructure, with the source entity and
        /// slugs optional.
        /// </summary>
        public int GetPet(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Infrastructure, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes ItemCategory.Token. A quantity of 3 tokens from a quest passes 3 with the quest
        /// entity and its slugs.
        /// </summary>
        public int GetToken(string player_uuid, string character_uuid,
                                string item_slug, float item_quantity,
                                entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)                                                       
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Token, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }


        /// <summary>
        /// Fixes ItemCategory.Consumable.
        /// </summary>
        public int GetConsumable(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
                                                                                       
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Consumable, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes ItemCategory.Material.
        /// </summary>
        public int GetMaterial(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Material, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes ItemCategory.Equipment.
        /// </summary>
        public int GetEquipment(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
                                       
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Equipment, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes ItemCategory.Cosmetic.
        /// </summary>
        public int GetCosmetic(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
                                                                                
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.Cosmetic, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// Fixes ItemCategory.RandomBox.
        /// </summary>
        public int GetRandomBox(string player_uuid, string character_uuid,
                                        string item_slug, float item_quantity,
                                        entity from_entity = entity.None, string from_category_slug = null, string from_slug = null)
                                                                               
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.ItemTransacted(player_uuid, character_uuid,
                                                ItemCategory.RandomBox, item_slug, item_quantity,
                                                EnumToStr(from_entity), from_category_slug, from_slug);
            }
            else return -1;
        }

        /// <summary>
        /// The spending counterpart of GetCurrency, sent to CurrencyConsumed with the same argument
        /// order. The where_to fields name the destination instead of a source and default to
        /// entity.None and null.
        /// </summary>
        public int UseCurrency(string player_uuid, string character_uuid,
                                string currency_slug, float currency_quantity,
                                float? currency_total_quantity = null,
                                entity where_to_entity = entity.None, string where_to_category_slug = null, string where_to_slug = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.CurrencyConsumed(player_uuid, character_uuid,
                                                currency_slug, currency_quantity, currency_total_quantity,
                                                EnumToStr(where_to_entity), where_to_category_slug, where_to_slug);
            }
            else return -1;
        }


        /// <summary>
        /// The general equip event, which the sub methods repeat with equipStatus fixed. The equip
        /// status goes through EnumToStr, and the character and item levels are nullable and
        /// forwarded as is.
        /// </summary>
        public int EquipInfrastructure(string player_uuid, string character_uuid,
                                        string item_slug, equipStatus equip_status,
                                        int? character_level = null, int? item_level = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equip_status), character_level, item_level);
            }
            else return -1;
        }

        /// <summary>
        /// Gives the same call as EquipInfrastructure with equipStatus.Equip.
        /// </summary>
        public int subEquipInfrastructure(string player_uuid, string character_uuid,
                                            string item_slug, int? character_level = null, int? item_level = null)
                                                                              
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equipStatus.Equip), character_level, item_level);
            }
            else return -1;
        }


        /// <summary>
        /// Gives the same call as EquipInfrastructure with equipStatus.Unequip.
        /// </summary>
        public int subUnequipInfrastructure(string player_uuid, string character_uuid,
                                            string item_slug, int? character_level = null, int? item_level = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equipStatus.Unequip), character_level, item_level);
            }
            else return -1;
        }

        /// <summary>
        /// Uses the same InfrastructureEquipped call shape as EquipInfrastructure, with the status
        /// supplied by the caller.
        /// </summary>
        public int EquipPet(string player_uuid, string character_uuid,
                                        string item_slug, equipStatus equip_status,
                                        int? character_level = null, int? item_level = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equip_status), character_level, item_level);
            }
            else return -1;
        }

        /// <summary>
        /// Gives the same call as EquipPet with equipStatus.Equip.
        /// </summary>
        public int subEquipPet(string player_uuid, string character_uuid,
                               string item_slug, int? character_level = null, int? item_level = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equipStatus.Equip), character_level, item_level);
            }
            else return -1;
        }


        /// <summary>
        /// Gives the same call as EquipPet with equipStatus.Unequip. Levels left out are sent as
        /// null.
        /// </summary>
        public int subUnequipPet(string player_uuid, string character_uuid,
                               string item_slug, int? character_level = null, int? item_level = null)
        {
            if (Tracker.api_initialized && Tracker.api_enabled)
            {
                return Tracker.InfrastructureEquipped(player_uuid, character_uuid,
                                                    item_slug, ItemCategory.Infrastructure,
                                                    EnumToStr(equipStatus.Unequip), character_level, item_level);
            }
            else return -1;
        }

    }
}
