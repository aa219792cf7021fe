/*
 * Tests the CraftableChain plug-in on the stubbed engine. The static constructor loads the plug-in
 * while capturing console output. Each test builds an unwoken ObjectDB with Database, then wakes
 * it with SetActive(true) or copies it with CopyOtherDB, and picks out Recipe_Chain recipes. The
 * tests expect one chain from two Iron at station level 4, sharing the nail recipe's stations.
 * They expect none when Chain, Iron or Recipe_IronNails is missing, and no second chain when one
 * already exists.
 */
using HarmonyLib;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Harmony's patches and ObjectDB.instance are process-wide: one class, and the plug-in loads once.
public class CraftableChainTests
{
    /// <summary>
    /// Console text written while the plug-in loaded, read by the loading test.
    /// </summary>
    static readonly string log;

    static CraftableChainTests()
    {
        var console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        // As the loader does: add the plugin to a GameObject, which wakes it.
        new GameObject().AddComponent<CraftableChain.CraftableChain>();
        // Restored straight after loading, so later test output is not captured into the log.
        Console.SetOut(console);
        log = writer.ToString();
    }

    // A database on an inactive prefab, holding the named items and recipes, not yet awake.
    static ObjectDB Database(params string[] names)
    {
        var prefab = new GameObject();
        // The prefab is made inactive before AddComponent, so Awake, and any postfix on it, waits
        // until the test has filled the lists and activates the prefab.
        prefab.SetActive(false);
        var db = prefab.AddComponent<ObjectDB>();
        foreach (var name in names)
        {
            // Names starting with Recipe_ become recipes and all others become items, kept in the
            // given order, so "Chain", "Iron" land at m_items[0] and m_items[1].
            if (name.StartsWith("Recipe_"))
            {
                // Separate station instances let tests check by reference that the chain reuses
                // the nail recipe's stations.
                db.m_recipes.Add(new Recipe { name = name, m_craftingStation = new CraftingStation(), m_repairStation = new CraftingStation() });
                continue;
            }
            var item = new GameObject { name = name };
            item.AddComponent<ItemDrop>();
            db.m_items.Add(item);
        }
        return db;
    }

    static Recipe[] Chains(ObjectDB db)
    {
        return db.m_recipes.Where(r => r.name == "Recipe_Chain").ToArray();
    }

    [Fact]
    public void LoadingLogsAndPatchesBothMethods()
    {
        Assert.Contains("Craftable Chain plugin loaded.", log);
        Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(typeof(ObjectDB), "Awake")).Postfixes);
        Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(typeof(ObjectDB), "CopyOtherDB")).Postfixes);
    }

    [Fact]
    public void WakingDatabaseGetsTheRecipe()
    {
        var db = Database("Chain", "Iron", "Recipe_IronNails");
        db.gameObject.SetActive(true);
        var chain = Assert.Single(Chains(db));
        var nails = db.m_recipes[0];
        Assert.Same(db.m_items[0].GetComponent<ItemDrop>(), chain.m_item);
        Assert.Equal((1, 4, true), (chain.m_amount, chain.m_minStationLevel, chain.m_enabled));
        Assert.Same(nails.m_craftingStation, chain.m_craftingStation);
        Assert.Same(nails.m_repairStation, chain.m_repairStation);
        var iron = Assert.Single(chain.m_resources);
        Assert.Same(db.m_items[1].GetComponent<ItemDrop>(), iron.m_resItem);
        Assert.Equal((2, 1, true), (iron.m_amount, iron.m_amountPerLevel, iron.m_recover));
    }

    [Fact]
    public void CopyingDatabaseGetsTheRecipe()
    {
        var prefab = Database("Chain", "Iron", "Recipe_IronNails");
        // Its object is active, so this database wakes empty here and can only gain the chain
        // through the CopyOtherDB postfix.
        var menu = new GameObject().AddComponent<ObjectDB>();
        menu.CopyOtherDB(prefab);
        Assert.Single(Chains(menu));
    }

    [Fact]
    public void NeverAddsASecondRecipe()
    {
        var prefab = Database("Chain", "Iron", "Recipe_IronNails");
        prefab.gameObject.SetActive(true);
        var menu = new GameObject().AddComponent<ObjectDB>();
        menu.CopyOtherDB(prefab);
        // Already holds a chain at index 1; waking it must keep that very recipe and add no second
        // one.
        var saved = Database("Chain", "Iron", "Recipe_IronNails", "Recipe_Chain");
        saved.gameObject.SetActive(true);
        Assert.Single(Chains(menu));
        Assert.Same(saved.m_recipes[1], Assert.Single(Chains(saved)));
    }

    [Theory]
    [InlineData("Iron", "Recipe_IronNails")]
    [InlineData("Chain", "Recipe_IronNails")]
    [InlineData("Chain", "Iron")]
    public void LackingAnIngredientGetsNothing(params string[] names)
    {
        var prefab = Database(names);
        prefab.gameObject.SetActive(true);
        var menu = new GameObject().AddComponent<ObjectDB>();
        menu.CopyOtherDB(prefab);
        Assert.Empty(Chains(prefab).Concat(Chains(menu)));
    }
}
