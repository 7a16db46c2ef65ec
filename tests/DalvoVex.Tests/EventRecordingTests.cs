/*
 * Checks the exact events each TPStashEvent call writes to the store. Each test calls the SDK,
 * reads the events table back as name|data strings and compares the JSON text exactly, so key
 * order, null for optional arguments not passed and enum names all count. The base constructor has
 * already reset the settings and pointed the store at a fresh temporary file, so every test starts
 * with an empty events table. Two helpers pull single string fields out of that JSON to compare
 * fixed values across many calls. Reflection drives every public call at once to check the -1
 * failure path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalvoVex.Api;
using Xunit;

namespace DalvoVex.Tests
{
    public class EventRecordingTests : SdkTest
    {
        /// <summary>
        /// Built after SdkTest's constructor has set dbPath and serverUrl, so its tracker opens
        /// this test's own store.
        /// </summary>
        private readonly TPStashEvent stash;

        public EventRecordingTests()
        {
            stash = new TPStashEvent();
        }

        /// <summary>
        /// Rows in creation order as "name|json"; tests that compare several events expect this
        /// order to match the order of their calls.
        /// </summary>
        private static List<string> Events()
        {
            return Rows("SELECT name, data FROM events ORDER BY created_msec");
        }

        /// <summary>
        /// The call returned 1 and stored exactly one event, the one expected.
        /// </summary>
        private static void AssertStored(int result, string name, string data)
        {
            Assert.Equal(1, result);
            // Comparing against a one-element array also fails when the call stores extra events,
            // not only when the single event differs.
            Assert.Equal(new[] { name + "|" + data }, Events());
        }

        [Fact]
        public void JoinStoresJoinedCreatedAndADummyCharacter()
        {
            // One Join stores three events but still returns 1.
            Assert.Equal(1, stash.Join("p1"));
            List<string> events = Events();
            Assert.Equal(3, events.Count);
            Assert.Equal("user_joined|{\"player_uuid\":\"p1\"}", events[0]);
            Assert.Equal("user_created|{\"player_uuid\":\"p1\",\"app_version\":null}", events[1]);
            // Only the start of the character_created data is compared exactly; from_entity is
            // checked separately by the next line.
            Assert.StartsWith("character_created|{\"player_uuid\":\"p1\",\"character_uuid\":\"_DUMMY_CHARACTER_ID_\",", events[2]);
            Assert.Contains("\"from_entity\":\"Join\"", events[2]);
        }

        [Fact]
        public void LoginAsCharacterStoresCharacterAlive()
        {
            AssertStored(stash.LoginAsCharacter("p1", "c1"), "character_alive", "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\"}");
        }

        [Fact]
        public void InAppPurchaseStoresInAppPurchased()
        {
            // The total price is passed as 1 rather than computed here; 0.5f serializes as 0.5 and
            // the currency enum as its name.
            AssertStored(stash.InAppPurchase("p1", "c1", "gems", 2, 0.5f, 1, currencyCode.EUR, true), "in_app_purchased",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"purchasable_slug\":\"gems\",\"purchase_quantity\":2,\"purchase_unit_price\":0.5," +
                "\"purchase_total_price\":1,\"purchase_currency_code\":\"EUR\",\"is_ad_remove\":true}");
        }

        [Fact]
        public void WatchAdStoresAdviewed()
        {
            // Key order differs from most events here: ad_slug comes before character_uuid, and
            // the placement slug, not passed, is stored as null.
            AssertStored(stash.WatchAd("p1", "c1", "ad1", adType.Rewarded, adPlacement.Shop, adStatus.Complete), "adviewed",
                "{\"player_uuid\":\"p1\",\"ad_slug\":\"ad1\",\"character_uuid\":\"c1\",\"ad_type\":\"Rewarded\",\"placed_at\":\"Shop\"," +
                "\"ad_status\":\"Complete\",\"placed_at_slug\":null}");
        }

        [Fact]
        public void PlayQuestStoresQuestStatusUpdated()
        {
            // The category passed last appears before the status in the JSON, and the string
            // comparison makes that order part of the expectation.
            AssertStored(stash.PlayQuest("p1", "c1", "q1", questStatus.Clear, "main"), "quest_status_updated",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"quest_slug\":\"q1\",\"quest_category_slug\":\"main\",\"quest_status\":\"Clear\"}");
        }

        [Fact]
        public void GetBonusStoresBonusAchieved()
        {
            AssertStored(stash.GetBonus("p1", "c1", "daily", true), "bonus_achieved",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"bonus_slug\":\"daily\",\"is_automated\":true,\"bonus_category_slug\":null}");
        }

        [Fact]
        public void ChangeCharacterArchetypeStoresCharacterArchetypeChanged()
        {
            // The first slug is the archetype changed to and the second the one changed from.
            AssertStored(stash.ChangeCharacterArchetype("p1", "c1", "mage", "warrior"), "character_archetype_changed",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"characterarchetype_to_slug\":\"mage\",\"characterarchetype_from_slug\":\"warrior\"}");
        }

        [Fact]
        public void ChangeStatStoresStatCurrentUpdated()
        {
            // Naming stat_from skips the category, which is stored as null, while stat_from keeps
            // 5.
            AssertStored(stash.ChangeStat("p1", "c1", "str", 7, stat_from: 5), "stat_current_updated",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"stat_slug\":\"str\",\"stat_to\":7,\"stat_category_slug\":null,\"stat_from\":5}");
        }

        [Fact]
        public void ChangeCustomAbilityStoresCustomAbilityLevelUpdated()
        {
            AssertStored(stash.ChangeCustomAbility("p1", "c1", "dash", 2, "move"), "custom_ability_level_updated",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"custom_ability_slug\":\"dash\",\"custom_ability_to\":2," +
                "\"custom_ability_category_slug\":\"move\",\"custom_ability_from\":null}");
        }

        [Fact]
        public void PlayStageStoresStageStatusUpdated()
        {
            // The character array serializes as a JSON array, the level stays the string "3", and
            // playtime, not passed, is null.
            AssertStored(stash.PlayStage("p1", new[] { "c1", "c2" }, stageType.PvE, "s1", stageStatus.Win, "forest", "3", 1200), "stage_status_updated",
                "{\"player_uuid\":\"p1\",\"character_uuids\":[\"c1\",\"c2\"],\"stage_type\":\"PvE\",\"stage_slug\":\"s1\",\"stage_category_slug\":\"forest\"," +
                "\"stage_status\":\"Win\",\"stage_level\":\"3\",\"stage_score\":1200,\"stage_playtime\":null}");
        }

        [Fact]
        public void PlayStageWithConsumableStoresInfrastructureTransacted()
        {
            // The call fills in item_category Consumable and where_to_entity PlayStage itself.
            AssertStored(stash.PlayStageWithConsumable("p1", "c1", "potion", "s1", stageType.PvP), "infrastructure_transacted",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"item_slug\":\"potion\",\"item_category\":\"Consumable\",\"stage_slug\":\"s1\"," +
                "\"stage_type\":\"PvP\",\"where_to_entity\":\"PlayStage\",\"stage_category_slug\":null}");
        }

        [Fact]
        public void PlayStageWithSkillStoresSkillTransacted()
        {
            // With no stage type passed the call stores "Unknown", and the last argument lands in
            // skill_category_slug, not stage_category_slug.
            AssertStored(stash.PlayStageWithSkill("p1", "c1", "fireball", "s1", "magic"), "skill_transacted",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"skill_slug\":\"fireball\",\"skill_category_slug\":\"magic\",\"stage_slug\":\"s1\"," +
                "\"stage_type\":\"Unknown\",\"where_to_entity\":\"PlayStage\",\"stage_category_slug\":null}");
        }

        [Fact]
        public void GetCharacterStoresCharacterCreated()
        {
            AssertStored(stash.GetCharacter("p1", "c1", "mage", entity.ShopPurchase, "shop", "s9"), "character_created",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"characterarchetype_slug\":\"mage\",\"from_category_slug\":\"shop\"," +
                "\"from_entity\":\"ShopPurchase\",\"from_slug\":\"s9\"}");
        }

        [Fact]
        public void GetCurrencyStoresCurrencyTransacted()
        {
            // Both quantities are stored as given, 10 and 110; the source category and slug, not
            // passed, are null.
            AssertStored(stash.GetCurrency("p1", "c1", "gold", 10, 110, entity.GetBonus), "currency_transacted",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"currency_slug\":\"gold\",\"currency_quantity\":10,\"currency_total_quantity\":110," +
                "\"from_entity\":\"GetBonus\",\"from_category_slug\":null,\"from_slug\":null}");
        }

        [Fact]
        public void GetTokenStoresItemTransacted()
        {
            // The fractional quantity 1.5f is kept as 1.5, and the call sets the category Token.
            AssertStored(stash.GetToken("p1", "c1", "key", 1.5f, entity.Trade, "market", "m1"), "item_transacted",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"item_category\":\"Token\",\"item_slug\":\"key\",\"item_quantity\":1.5," +
                "\"from_entity\":\"Trade\",\"from_category_slug\":\"market\",\"from_slug\":\"m1\"}");
        }

        [Fact]
        public void UseCurrencyStoresCurrencyConsumed()
        {
            // A null total is stored as JSON null; the where_to fields take the entity and the two
            // trailing strings.
            AssertStored(stash.UseCurrency("p1", "c1", "gold", 5, null, entity.LevelUpPet, "pets", "cat"), "currency_consumed",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"currency_slug\":\"gold\",\"currency_quantity\":5,\"currency_total_quantity\":null," +
                "\"where_to_entity\":\"LevelUpPet\",\"where_to_category_slug\":\"pets\",\"where_to_slug\":\"cat\"}");
        }

        [Fact]
        public void EquipPetStoresInfrastructureEquipped()
        {
            // A pet is stored under item_category Infrastructure, and 12 becomes character_level,
            // which leaves item_level null.
            AssertStored(stash.EquipPet("p1", "c1", "cat", equipStatus.Unequip, 12), "infrastructure_equipped",
                "{\"player_uuid\":\"p1\",\"character_uuid\":\"c1\",\"item_slug\":\"cat\",\"item_category\":\"Infrastructure\",\"equip_status\":\"Unequip\"," +
                "\"character_level\":12,\"item_level\":null}");
        }

        [Fact]
        public void ShortcutsSendTheirFixedValues()
        {
            string[] c = { "c1" };
            // Every shortcut gets the same slug "x", so only the values it fixes differ; the list
            // order sets the order of the expected strings below.
            Func<string, int>[] calls =
            {
                s => stash.subAcceptQuest("p1", "c1", s), s => stash.subClearQuest("p1", "c1", s), s => stash.subFailQuest("p1", "c1", s),
                s => stash.subAbandonQuest("p1", "c1", s), s => stash.subTimeoverQuest("p1", "c1", s),
                s => stash.subStartPvPStage("p1", c, s), s => stash.subWinPvPStage("p1", c, s), s => stash.subLosePvPStage("p1", c, s),
                s => stash.subDrawPvPStage("p1", c, s), s => stash.subQuitPvPStage("p1", c, s), s => stash.subTimeoutPvPStage("p1", c, s),
                s => stash.subErrorPvPStage("p1", c, s),
                s => stash.subStartPvEStage("p1", c, s), s => stash.subWinPvEStage("p1", c, s), s => stash.subLosePvEStage("p1", c, s),
                s => stash.subDrawPvEStage("p1", c, s), s => stash.subQuitPvEStage("p1", c, s), s => stash.subTimeoutPvEStage("p1", c, s),
                s => stash.subErrorPvEStage("p1", c, s),
                s => stash.subEquipInfrastructure("p1", "c1", s), s => stash.subUnequipInfrastructure("p1", "c1", s),
                s => stash.subEquipPet("p1", "c1", s), s => stash.subUnequipPet("p1", "c1", s),
            };
            Assert.All(calls, call => Assert.Equal(1, call("x")));
            // Each entry is FixedValues of one stored event. For example, subWinPvPStage stores
            // stage_type PvP and stage_status Win, giving "PvP Win". subEquipPet stores
            // item_category Infrastructure with equip_status Equip, giving "Infrastructure Equip".
            string[] expected =
            {
                "Accept", "Clear", "Fail", "Abandon", "Timeover",
                "PvP Start", "PvP Win", "PvP Lose", "PvP Draw", "PvP Quit", "PvP Timeout", "PvP Error",
                "PvE Start", "PvE Win", "PvE Lose", "PvE Draw", "PvE Quit", "PvE Timeout", "PvE Error",
                "Infrastructure Equip", "Infrastructure Unequip", "Infrastructure Equip", "Infrastructure Unequip",
            };
            Assert.Equal(expected, Events().Select(FixedValues));
        }

        [Fact]
        public void ItemCallsSendTheirCategory()
        {
            // Each call stores one event whose item_category it chooses itself; the pet calls
            // share Infrastructure with the infrastructure calls.
            Func<int>[] calls =
            {
                () => stash.GetInfrastructure("p1", "c1", "x", 1), () => stash.GetPet("p1", "c1", "x", 1),
                () => stash.GetConsumable("p1", "c1", "x", 1), () => stash.GetMaterial("p1", "c1", "x", 1),
                () => stash.GetEquipment("p1", "c1", "x", 1), () => stash.GetCosmetic("p1", "c1", "x", 1),
                () => stash.GetRandomBox("p1", "c1", "x", 1), () => stash.PlayStageWithInfrastructure("p1", "c1", "x", "s"),
                () => stash.PlayStageWithPet("p1", "c1", "x", "s"), () => stash.PlayStageWithEquipment("p1", "c1", "x", "s"),
                () => stash.PlayStageWithCosmetic("p1", "c1", "x", "s"), () => stash.EquipInfrastructure("p1", "c1", "x", equipStatus.Equip),
            };
            Assert.All(calls, call => Assert.Equal(1, call()));
            string[] expected =
            {
                "Infrastructure", "Infrastructure", "Consumable", "Material", "Equipment", "Cosmetic", "RandomBox",
                "Infrastructure", "Infrastructure", "Equipment", "Cosmetic", "Infrastructure",
            };
            Assert.Equal(expected, Events().Select(e => Field(e, "item_category")));
        }

        [Fact]
        public void EveryCallReturnsMinusOneAndStoresNothingWhenDisabledOrWithoutAStore()
        {
            // With api_enabled off on the live tracker, every call must fail without writing
            // anything to the store.
            stash.Tracker.api_enabled = false;
            AssertEveryCallFails(stash);
            Assert.Empty(Events());

            // With staticTP cleared and the store path inside a folder that does not exist, the
            // new instance's tracker reports not initialized, and every call must again return -1.
            TPSettings.staticTP = null;
            TPSettings.dbPath = Path.Combine(Folder, "no-such-folder", "store.db");
            TPStashEvent withoutStore = new TPStashEvent();
            Assert.False(withoutStore.Tracker.api_initialized);
            AssertEveryCallFails(withoutStore);
        }

        private static void AssertEveryCallFails(TPStashEvent target)
        {
            // DeclaredOnly with Public and Instance keeps only TPStashEvent's own public calls and
            // leaves out inherited object members.
            MethodInfo[] calls = typeof(TPStashEvent).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // The count of 53 makes the test fail when a public call is added or removed, so the
            // loop keeps covering all of them.
            Assert.Equal(53, calls.Length);
            foreach (MethodInfo call in calls)
            {
                // Each parameter gets its type's zero value (0, false, the enum's zero member), or
                // null for reference types such as strings and arrays; the calls must return -1
                // even with these.
                object[] arguments = call.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                Assert.Equal(-1, call.Invoke(target, arguments));
            }
        }

        private static string FixedValues(string row)
        {
            // Fields are read in this fixed order and missing or null ones are dropped: a quest
            // event yields only its status, such as "Accept", while a stage event yields its type
            // then its status, such as "PvE Lose".
            string[] fields = { "quest_status", "stage_type", "stage_status", "item_category", "equip_status" };
            return string.Join(" ", fields.Select(f => Field(row, f)).Where(v => v != null));
        }

        private static string Field(string row, string name)
        {
            // The quotes around the name and the trailing :" make the marker match only that exact
            // key with a string value; a JSON null has no opening quote, so it yields null.
            string marker = "\"" + name + "\":\"";
            int start = row.IndexOf(marker);
            // The value runs from just past the marker to the next quote. For
            // "item_category":"Token", start plus the marker's length points at T, and the next
            // quote ends the substring, giving Token.
            return start < 0 ? null : row.Substring(start + marker.Length, row.IndexOf('"', start + marker.Length) - start - marker.Length);
        }
    }
}
