// Stand-in for the game's own classes, which are not served: only the members that the plug-in
// and its host call.
using System.Collections.Generic;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();
    // Bound by name by the plug-in's CopyOtherDB postfix.
    Dictionary<int, GameObject> m_itemByHash = new Dictionary<int, GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
    }
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount;
    public bool m_enabled;
    public CraftingStation m_craftingStation;
    public CraftingStation m_repairStation;
    public int m_minStationLevel;
    public Piece.Requirement[] m_resources;
}

public class ItemDrop : MonoBehaviour
{
}

public class CraftingStation : MonoBehaviour
{
}

public class Piece
{
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
        public int m_amountPerLevel;
        public bool m_recover;
    }
}
