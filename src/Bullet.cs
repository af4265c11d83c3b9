using UnityEngine;

/// <summary>
/// Flies right from where it is launched and goes back to BulletManager after lifeTime seconds.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float lifeTime = 3f;

    float moveSpeed;
    float flyTime;
    bool isFlying;

    public void Launch(Vector3 startPos, float speed)
    {
        transform.position = startPos;
        moveSpeed = speed;
        flyTime = 0;
        isFlying = true;
    }

    void Update()
    {
        if (!isFlying)
        {
            return;
        }
        transform.position += Vector3.right * moveSpeed * Time.deltaTime;
        flyTime += Time.deltaTime;
        if (flyTime >= lifeTime)
        {
            isFlying = false;
            BulletManager.Instance.Recycle(transform);
        }
    }
}
