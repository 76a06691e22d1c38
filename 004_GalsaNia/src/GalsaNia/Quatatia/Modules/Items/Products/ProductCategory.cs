/*
 * Product categories are serialised by StringEnumConverter as their exact names, so these
 * lowercase and snake_case spellings are the data format, and renaming a member changes what is
 * written. The forty-eight members take int values in declaration order, from material = 0 to
 * strawberries_product = 47.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    [JsonConverter(typeof (StringEnumConverter))]
    public enum ProductCategory
    {
        material,
        tool,
        seed,
        potion,
        clothing,
        dye,
        ignoreWarehouseSpace,
        convertible,
        subInventory,
        consumable,
        construction,
        plan,
        key,
        pattern,
        catchable,
        food,
        fish,
        candy,
        soup,
        lunch,
        animal,
        combatEquipment,
        head,
        leftHand,
        rightHand,
        legs,
        feet,
        accessory,
        deco,
        drink,
        rarity,
        fruit,
        combatItem,
        skill,
        fruits_product,
        juice,
        apple_product,
        cake,
        berry_product,
        potatoes_product,
        egg_product,
        stone,
        fish_product,
        animal_food,
        veggies,
        veggies_product,
        choco_product,
        strawberries_product
    }
}
