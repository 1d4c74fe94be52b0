/*
 * Trigger that sends a living Entity through a gravity portal. It spawns the enter effect, flips
 * the entity's gravity, shifts it by TeleportOffset, scales its velocity, then spawns the exit
 * effect.
 */
using UnityEngine;

public partial class FlipGravity : MonoBehaviour
{
    public Vector2 TeleportOffset;
    public float VelocityMultiplier;
    public Transform EnterEffect, ExitEffect;
    public FlipGravity()
    {
        TeleportOffset = new Vector2(0, 20);
        VelocityMultiplier = 1;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        var entity = other.GetComponent<Entity>();
        if(entity != null && entity.Alive)
        {
            Instantiate(EnterEffect, entity.transform.position, EnterEffect.rotation);
            
            entity.FlipGravity();

            entity.transform.position += (Vector3)TeleportOffset;
            entity.rigidbody2D.velocity *= VelocityMultiplier;
            // Horizontal speed is cleared after the multiplier, so only vertical speed carries
            // through.
            entity.rigidbody2D.velocity = new Vector2(0f, entity.rigidbody2D.velocity.y);

            // Spawned after the offset, so it appears at the arrival point.
            Instantiate(ExitEffect, entity.transform.position, ExitEffect.rotation);
        }
    }
}
