/*
 * Looks up prefabs by name in the assigned item and road arrays, also in edit mode. Each lookup
 * returns a new instance of the first prefab whose name matches, or null when none does.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabsCollection : MonoBehaviour
{

    public bool refreshRoadPrefabs = false;
    public bool refreshItemPrefabs = false;

    public Transform[] itemPrefabs;

    public Transform[] roadprefabs;

    public Transform getItemTransformByName(string name)
    {
        for (int i = 0; i < itemPrefabs.Length; i++)
        {
            // A null slot throws on .name; it is logged by its index and the search goes on.
            try
            {

                if (itemPrefabs[i].name == name)
                {
                    return Instantiate(itemPrefabs[i]);
                }
            }
            catch
            {
                Debug.LogError("error in  itemPrefabs[" + i + "]");
            }

        }

        return null;
    }

    /// <summary>
    /// Unlike the item lookup, a null slot here throws out of the method.
    /// </summary>
    public Transform getRoadTransformByName(string name)
    {
        for (int i = 0; i < roadprefabs.Length; i++)
        {
            if (roadprefabs[i].name == name)
            {
                return Instantiate(roadprefabs[i]);
            }

        }
        return null;
    }



}
