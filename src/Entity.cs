/*
 * Base for objects that gravity portals can act on; it tracks whether the object is alive.
 */
using UnityEngine;

public partial class Entity : MonoBehaviour
{
    public bool Alive;
    public Entity()
    {
        Alive = true;
    }
    void Start()
    {
    }
    void Update()
    {
    }
    public virtual void FlipGravity()
    {
        // Negating gravityScale, mirroring the y scale and boosting vertical speed by 2.5%
        // together invert the body.
        rigidbody2D.gravityScale *= -1;
        transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, rigidbody2D.velocity.y * 1.025f);
    }
}
