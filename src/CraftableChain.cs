/*
 * Adds a recipe that turns Iron into one Chain to the game's ObjectDB, after both its Awake and
 * its CopyOtherDB have run. Each of the two postfixes calls GetReferences on ObjectDB.instance and
 * gives up if it returns false. It returns false when a recipe named "Recipe_Chain" already
 * exists, or when the Chain item, the Iron item or the iron-nails recipe is missing. Otherwise
 * CreateRecipe builds the recipe, copying its station settings from the nails recipe, and the
 * postfix appends it to m_recipes.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace CraftableChain
{
    [BepInPlugin("dx86plugins.craftablechain", "Craftable Chain", "1.0.0.0")]
    [BepInProcess("valheim.exe")]
    public class CraftableChain : BaseUnityPlugin
    {
        public static ManualLogSource logger = BepInEx.Logging.Logger.CreateLogSource("CraftableChain");
        /// <summary>
        /// PatchAll in Awake applies every HarmonyPatch class in this assembly through this
        /// instance, including both ObjectDB postfixes below.
        /// </summary>
        readonly Harmony _harmony = new Harmony("talvitra.fasterboats");
        private void Awake()
        {
            UnityEngine.Debug.Log("Craftable Chain plugin loaded.");
            _harmony.PatchAll();
        }
    }

    [HarmonyPatch(typeof(ObjectDB))]
    [HarmonyPatch("Awake")]
    public static class ObjDBPatch
    {
        //Add the recipe during awake.
        public static void Postfix()
        {
            CraftableChain.logger.LogInfo("called ObjectDB::Awake()");

            // A false result also covers the case where Recipe_Chain is already present, so a
            // repeated call adds nothing even though the log says the database is uninitialized.
            if (!RecipeEx.GetReferences(ObjectDB.instance, out GameObject chain, out GameObject iron, out Recipe nail))
            {
                CraftableChain.logger.LogInfo("ObjectDB not intitialized, skipping.");
                return;
            }

            var recipeChain = RecipeEx.CreateRecipe(nail, chain.GetComponent<ItemDrop>(), iron.GetComponent<ItemDrop>());
            // Once appended, the name check in GetReferences finds this recipe on later calls
            // against the same database.
            ObjectDB.instance.m_recipes.Add(recipeChain);

            CraftableChain.logger.LogInfo("added recipe.");
        }
    }

    [HarmonyPatch(typeof(ObjectDB))]
    [HarmonyPatch("CopyOtherDB")]
    public static class EnsureObjectsOnCopy
    {
        //Add the recipe when the database is copied.
        public static void Postfix(ref Dictionary<int, GameObject> ___m_itemByHash)
        {
            CraftableChain.logger.LogInfo("called ObjectDB::CopyOtherDB()");

            if (!RecipeEx.GetReferences(ObjectDB.instance, out GameObject chain, out GameObject iron, out Recipe nail))
            {
                CraftableChain.logger.LogInfo("ObjectDB not intitialized, skipping.");
                return;
            }

            var recipeChain = RecipeEx.CreateRecipe(nail, chain.GetComponent<ItemDrop>(), iron.GetComponent<ItemDrop>());
            ObjectDB.instance.m_recipes.Add(recipeChain);

            CraftableChain.logger.LogInfo("added recipe.");
        }
    }

    public static class RecipeEx
    {
        /// <summary>
        /// refRecipe serves only as a template for hideFlags and the crafting and repair stations;
        /// chain becomes the output and iron the only ingredient.
        /// </summary>
        public static Recipe CreateRecipe(Recipe refRecipe, ItemDrop chain, ItemDrop iron) 
        {
            // Create a copy.
            Recipe copy = ScriptableObject.CreateInstance<Recipe>();
            copy.m_item = chain;

            // Output amount.
            copy.m_amount = 1;

            // The level applies to the crafting station copied from refRecipe further down.
            copy.m_minStationLevel = 4;

            // Resource requirements. This will be the one and only.
            copy.m_resources = new Piece.Requirement[1];
            copy.m_resources[0] = new Piece.Requirement();
            // Each craft takes 2 Iron and yields the single Chain set in m_amount.
            copy.m_resources[0].m_amount = 2;
            copy.m_resources[0].m_amountPerLevel = 1;
            copy.m_resources[0].m_recover = true;
            copy.m_resources[0].m_resItem = iron;


            // Copy common properties.
            copy.hideFlags = refRecipe.hideFlags;
            copy.m_craftingStation = refRecipe.m_craftingStation;
            copy.m_repairStation = refRecipe.m_repairStation;
            // This name must match the lookup in GetReferences, which is how a duplicate recipe is
            // avoided.
            copy.name = "Recipe_Chain";
            copy.m_enabled = true;


            return copy;
        }

        /// <summary>
        /// Checks run in a fixed order: existing recipe, Chain, Iron, then nails recipe. The first
        /// failure sets all three out values to null and returns false, so callers may use them
        /// only after a true result.
        /// </summary>
        public static bool GetReferences(ObjectDB odb, out GameObject chain, out GameObject iron, out Recipe nail)
        {
            // List.Find returns null when nothing matches, which here means the recipe still has
            // to be added.
            var recipeChain = odb.m_recipes.Find(x => x.name == "Recipe_Chain");
            if (recipeChain != null)
            {
                //already added.
                CraftableChain.logger.LogInfo("found recipe, skipping.");
                chain = null;
                iron = null;
                nail = null;
                return false;
            }
            CraftableChain.logger.LogInfo("recipe not found, creating...");


            chain = odb.m_items.Find(x => x.name == "Chain");
            if (chain != null)
            {
                CraftableChain.logger.LogInfo("found chain!");
            }
            else
            {
                CraftableChain.logger.LogInfo("chain not found, skipping.");
                chain = null;
                iron = null;
                nail = null;
                return false;
            }

            iron = odb.m_items.Find(x => x.name == "Iron");
            if(iron != null)
            {
                CraftableChain.logger.LogInfo("found iron!");
            }
            else
            {
                CraftableChain.logger.LogInfo("iron not found, skipping.");
                chain = null;
                iron = null;
                nail = null;
                return false;
            }

            // The nails recipe is only borrowed as a template; its own cost and output are not
            // used.
            nail = odb.m_recipes.Find(x => x.name == "Recipe_IronNails");
            if (nail != null)
            {
                CraftableChain.logger.LogInfo("found nail recipe!");
            }
            else
            {
                CraftableChain.logger.LogInfo("nail recipe not found, skipping.");
                chain = null;
                iron = null;
                nail = null;
                return false;
            }
            return true;
        }
    }
}
