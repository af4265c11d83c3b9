using UnityEngine;
using PathologicalGames;

/// <summary>
/// Base of every item spawned from ItemsPool. The script sits on the item's root; its tagged
/// colliders are children.
/// </summary>
public class ItemBase : MonoBehaviour
{
    public int id;
    public SpawnPool pool;
    //正在被吸附，吸附中不可再被拾取
    public bool isUseAbsorbing;

    public virtual void Init()
    {
        if (pool == null)
        {
            pool = PoolManager.Pools["ItemsPool"];
        }
        isUseAbsorbing = false;
    }

    public virtual void GetItem()
    {
    }

    /// <summary>
    /// Replaces this item with the named prefab at the same parent and position; the new item is
    /// set up and this one goes back to the pool.
    /// </summary>
    public Transform ChangeTo(string prefabName)
    {
        Transform newItem = pool.Spawn(prefabName);
        newItem.parent = transform.parent;
        newItem.position = transform.position;
        newItem.rotation = transform.rotation;
        newItem.localScale = transform.localScale;
        newItem.gameObject.SetActive(true);
        newItem.GetComponent<ItemBase>().Init();
        DespawnSelf();
        return newItem;
    }

    /// <summary>
    /// Sends this item back to its pool if it is still out.
    /// </summary>
    protected void DespawnSelf()
    {
        // Some props' Init does not run the base one (GiftBagProp, MissionTipsProp).
        if (pool == null)
        {
            pool = PoolManager.Pools["ItemsPool"];
        }
        if (gameObject.activeInHierarchy)
        {
            pool.Despawn(transform);
        }
    }
}
