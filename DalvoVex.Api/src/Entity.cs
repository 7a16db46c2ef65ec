/*
 * Defines the entity enumeration of action kinds, such as joining, logging in, purchases, playing
 * quests or stages, and getting, using, equipping, dismissing or leveling up items.
 */
using Newtonsoft.Json;

namespace DalvoVex.Api
{
    public enum entity
    {
        /// <summary>
        /// None is zero, so it is the value of an unassigned or default entity.
        /// </summary>
        None,
        /// <summary>
        /// Values are implicit and run from zero in declaration order, so inserting or reordering
        /// members shifts every later member's integer value.
        /// </summary>
        Etc,
        Join,
        LoginApp,
        LoginAsCharacter,
        InAppPurchase,
        ShopPurchase,
        Trade,
        WatchAd,
        PlayQuest,
        GetBonus,
        ChangeCharacterArchetype,
        ChangeStat,
        ChangeCustomAbility,
        PlayStage,
        GetCharacter,
        GetCurrency,
        GetInfrastructure,
        GetPet,
        GetToken,
        GetConsumable,
        GetMaterial,
        GetEquipment,
        GetCosmetic,
        GetRandomBox,
        UseCurrency,
        EquipInfrastructure,
        UnequipInfrastructure,
        EquipPet,
        UnequipPet,
        UseToken,
        UseConsumable,
        UseMaterial,
        EquipEquipment,
        UnequipEquipment,
        EquipCosmetic,
        UnequipCosmetic,
        OpenRandomBox,
        EquipSkill,
        UnequipSkill,
        DismissCharacter,
        DismissInfrastructure,
        DismissPet,
        DismissToken,
        DismissConsumable,
        DismissMaterial,
        DismissEquipment,
        DismissCosmetic,
        DismissRandomBox,
        LevelUpCharacter,
        LevelUpInfrastructure,
        LevelUpPet,
        LevelUpConsumable,
        LevelUpMaterial,
        LevelUpEquipment,
        LevelUpCosmetic,
        LevelUpSkill,
        Deposit,
        Withdraw,
        FinishedTutorial,
    }
}
