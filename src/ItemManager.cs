using Gravity.DontDance;
using UnityEngine;

/// <summary>
/// The bag: a row of grid cells, each holding at most one draggable Item. An Item object is named
/// after its item plus the 4-character suffix "Item". Two items whose ItemData combine in the
/// current level are replaced by their composite as soon as both are in the bag.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public Transform[] grids;
    public Vector2 itemSize = new Vector2(1.2f, 1.2f);

    public const string Suffix = "Item";

    private static ItemManager instance;
    public static ItemManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<ItemManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// True when no cell is free; the player is then told that the bag is full.
    /// </summary>
    public bool IsGridsFull()
    {
        if (FreeGrid() != null)
        {
            return false;
        }
        MessageBoxManager.Instance.Open("FullMessagebox", new MessageBoxManager.MessageBoxArgs { resultCallback = (r) => { } });
        return true;
    }

    public bool Contains(string objName)
    {
        return Find(objName) != null;
    }

    public void AddItem(string itemName)
    {
        var grid = FreeGrid();
        if (grid == null)
        {
            return;
        }

        var go = new GameObject(itemName + Suffix);
        go.tag = "Item";
        go.transform.SetParent(grid, false);
        go.AddComponent<SpriteRenderer>();
        var collider = go.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = itemSize;
        go.AddComponent<Item>().Init();

        Combine(itemName);
    }

    void Combine(string itemName)
    {
        foreach (var grid in grids)
        {
            if (grid.childCount == 0)
            {
                continue;
            }
            var other = grid.GetChild(0).gameObject;
            var otherName = other.name.Substring(0, other.name.Length - Suffix.Length);
            if (otherName == itemName)
            {
                continue;
            }

            var condition = FindCondition(itemName, otherName) ?? FindCondition(otherName, itemName);
            if (condition != null)
            {
                Remove(other);
                Remove(Find(itemName + Suffix));
                LevelFrame.Instance.PopItemMessageBox(condition.compositeName);
                return;
            }
        }
    }

    static CombineCondition FindCondition(string itemName, string otherName)
    {
        var data = GameDataSet.Instance.GetItemDataById(GameDataSet.Instance.GetItemIdByName(itemName));
        if (data == null || !data.canCombine || data.combineConditions == null)
        {
            return null;
        }
        foreach (var condition in data.combineConditions)
        {
            if (condition.condition == otherName && condition.level == LevelFrame.Instance.currentLevel)
            {
                return condition;
            }
        }
        return null;
    }

    static void Remove(GameObject item)
    {
        item.transform.SetParent(null);
        Destroy(item);
    }

    GameObject Find(string objName)
    {
        foreach (var grid in grids)
        {
            if (grid.childCount > 0 && grid.GetChild(0).name == objName)
            {
                return grid.GetChild(0).gameObject;
            }
        }
        return null;
    }

    Transform FreeGrid()
    {
        foreach (var grid in grids)
        {
            if (grid.childCount == 0)
            {
                return grid;
            }
        }
        return null;
    }
}
