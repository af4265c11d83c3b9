/*
 * A trigger sphere, reached through a static instance set in Awake, that starts the absorb
 * animation on items entering it. Magnet resizes the sphere to widen or narrow the pull range.
 */
using UnityEngine;

public class MagnetCheck : MonoBehaviour
{
    public static MagnetCheck Instance;
    SphereCollider magnetCollider;

    public enum MagnetColliderType{
        Large,
        Middle,
        Small,
        None
    }

    void Awake()
    {
        Instance = this;
        magnetCollider = GetComponent<SphereCollider>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Item"))
        {
            PropsBase temp;
            // Tagged colliders are children of the prop, so the props component is read from the
            // parent.
            if ((temp = col.transform.parent.GetComponent<PropsBase>()) != null)
            {
                temp.UseAbsorbAnim(transform,0);
            }
        }
    }

    public void Magnet(MagnetColliderType type)
    {
        switch (type)
        {
            case MagnetColliderType.Large:
                magnetCollider.radius = 25;
                break;
            case MagnetColliderType.Middle:
                magnetCollider.radius = 12;
                break;
            case MagnetColliderType.Small:
                magnetCollider.radius = 3;
                break;
            case MagnetColliderType.None:
                // None shrinks the radius to 0.01 rather than disabling the collider.
                magnetCollider.radius = 0.01f;
                break;
        }
    }
}
