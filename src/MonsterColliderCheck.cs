using UnityEngine;

public class MonsterColliderCheck : MonoBehaviour 
{
    public KillType killTypeCheck;
    public MonsterCheck monsterCheck;

	/// <summary>
	/// Records the monster with this collider's kill type, so the last collider entered sets it.
	/// </summary>
	void OnTriggerEnter(Collider col)
    {
        MonsterObs monster = null;
        if (col.CompareTag("Item"))
        {
            // The tagged collider is a child. MonsterObs sits on its parent.
            if ((monster = col.transform.parent.GetComponent<MonsterObs>()) != null)
            {
                monster.killType = killTypeCheck;
                monsterCheck.AddMonsterToKill(monster);
                monster.PlayFightEffect();
            }
        }
    }

    /// <summary>
    /// On leaving, the kill type resets to None and the monster leaves the kill list, unless it is
    /// still inside another range of the same check, whose kill type it then takes.
    /// </summary>
    void OnTriggerExit(Collider col)
    {
        MonsterObs monster = null;
        if (col.CompareTag("Item"))
        {
            if ((monster = col.transform.parent.GetComponent<MonsterObs>()) != null)
            {
                foreach (MonsterColliderCheck other in monsterCheck.GetComponentsInChildren<MonsterColliderCheck>())
                {
                    if (other != this && other.GetComponent<Collider>().bounds.Intersects(col.bounds))
                    {
                        monster.killType = other.killTypeCheck;
                        return;
                    }
                }
                monster.killType = KillType.None;
                monsterCheck.RemoveMonsterFromList(monster);
            }
        }
    }
}
