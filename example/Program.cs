// The host's part, as the mod loader and the game do it, so the plug-in runs here.
using System;
using System.Linq;
using UnityEngine;

// The loader adds the plugin to a GameObject, which wakes it.
new GameObject().AddComponent<CraftableChain.CraftableChain>();

// The game's item database lies on an inactive prefab, holding its items and the nail recipe.
var prefab = new GameObject { name = "prefab" };
prefab.SetActive(false);
var game = prefab.AddComponent<ObjectDB>();
ItemDrop Item(string name)
{
    var item = new GameObject { name = name };
    game.m_items.Add(item);
    return item.AddComponent<ItemDrop>();
}
var nails = ScriptableObject.CreateInstance<Recipe>();
nails.name = "Recipe_IronNails";
nails.m_item = Item("IronNails");
nails.m_amount = 10;
nails.m_craftingStation = nails.m_repairStation = new GameObject { name = "forge" }.AddComponent<CraftingStation>();
nails.m_minStationLevel = 1;
nails.m_enabled = true;
nails.m_resources = new[] { new Piece.Requirement { m_resItem = Item("Iron"), m_amount = 1, m_recover = true } };
game.m_recipes.Add(nails);
Item("Chain");

// The main menu's database wakes empty, then copies the prefab's.
var menu = new GameObject { name = "main menu" }.AddComponent<ObjectDB>();
menu.CopyOtherDB(game);

// A world loads: the prefab is activated and its database wakes.
prefab.SetActive(true);

foreach (var db in new[] { menu, game })
{
    Console.WriteLine($"{db.name}'s recipes:");
    foreach (var r in db.m_recipes)
    {
        var resources = r.m_resources.Select(q => $"{q.m_amount} {q.m_resItem.name} ({q.m_amountPerLevel} per level, recovered: {q.m_recover})");
        Console.WriteLine($"  {r.name}: {r.m_amount} {r.m_item.name} at {r.m_craftingStation.name} level {r.m_minStationLevel} from {string.Join(", ", resources)}");
    }
}
