/*
 * Remembers one interactable object overlapping this item's 2D trigger and, when ItemTrigger is
 * called, hands the item and that object to the current level's ItemInteract.
 */
using Gravity.DontDance;
using UnityEngine;

public class Item : MonoBehaviour
{
    GameObject targetObj;

    int itemID;
    public int ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    bool isDeath;
    public bool IsDeath
	{
        get { return isDeath; }
        set { isDeath = value; }
    }

    public void Init()
    {
        IsDeath = false;
        string itemName = gameObject.name;
        // Cuts ItemManager.Suffix off by length, e.g. a 10-character name with a 3-character
        // suffix keeps 7; a name shorter than the suffix makes Substring throw.
        itemName = itemName.Substring(0, itemName.Length - ItemManager.Suffix.Length);
        ItemID = GameDataSet.Instance.GetItemIdByName(itemName);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (LevelFrame.Instance.CheckObjInteract(collision.gameObject.name))
        {
            if (targetObj == null)
                targetObj = collision.gameObject;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Once an object is held, later overlaps are ignored until an exit clears it; Stay then
        // adopts an object that is still overlapping.
        if (targetObj != null)
            return;

        if (LevelFrame.Instance.CheckObjInteract(collision.gameObject.name))
        {
            targetObj = collision.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (LevelFrame.Instance.CheckObjInteract(collision.gameObject.name))
        {
            targetObj = null;
        }
    }

    public void ItemTrigger()
    {
        if(targetObj != null)
        {
            LevelFrame.Instance.ItemInteract(gameObject, targetObj);
        }
    }

    public void Death()
    {
        Destroy(gameObject);
    }
}
