/*
 * A trigger that acts only while in monster space: it kills and credits any monster whose tagged
 * collider enters it, or knocks away an obstacle. The monster check is tried first when a parent
 * has both components.
 */
using UnityEngine;

public class MonsterSpaceShieldCheck : MonoBehaviour 
{
    ObstacleBase obstacle;
    MonsterObs monster;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Item"))
        {
            if ((monster = col.transform.parent.GetComponent<MonsterObs>()) != null)
            {
                if (GameData.Instance.isMonsterSpace)
                {
                    monster.killType = KillType.None;
                    monster.BeKill();
                    monster.SuccessKillAddValue();
                }
            }
            else if ((obstacle = col.transform.parent.GetComponent<ObstacleBase>()) != null)
            {
                if (GameData.Instance.isMonsterSpace)
                {
                    obstacle.AttackAway();
                }
            }                       
        }
    }
}
