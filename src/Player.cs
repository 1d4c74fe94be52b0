/*
 * Player controller built on Entity. Update raycasts for ground, handles jump input, facing,
 * animation and landing sound, and counts down timers. FixedUpdate applies horizontal movement,
 * which reads the Grounded flag set in Update. Kill stops control and restarts the level after a
 * second.
 */
using UnityEngine;

public partial class Player : Entity 
{
    public float Acceleration, Retardation, MaxMoveSpeed, JumpForce, GroundingDistance, RayDistance;
    public LayerMask JumpLayers;
    public AudioClip LandSound, JumpSound, PortalSound;
    float xScale, drag, timeSinceLanded, timeSincePlayedRunSound, jumpAmount;
    bool Grounded, hasJumped, isJumping;
    Animator animator;
    public Player()
    {
        Acceleration = 10;
        Retardation = 3;
        MaxMoveSpeed = 5;
        JumpForce = 200;
        GroundingDistance = 1.2f;
        RayDistance = 0.3f;
        xScale = 1.0f;
    }

    void ResetDrag()
    {
        rigidbody2D.drag = drag;
    }

    void Start () {
        xScale = transform.localScale.x;
        animator = GetComponent<Animator>();
        drag = rigidbody2D.drag;
        // The huge drag holds the body still for half a second until ResetDrag restores the saved
        // value.
        rigidbody2D.drag = 99999;
        Invoke("ResetDrag", .5f);
    }
    
    void Update () {
        if(Input.GetButtonDown("Restart"))
        {
            Restart();
        }
        if(!Alive)
        {
            return;
        }
        // The flipped y scale from Entity.FlipGravity means the feet point up.
        var direction = -Vector2.up;
        if(transform.localScale.y < 0)
        {
            direction = Vector2.up;
        }
        var wasGrounded = Grounded;
        Grounded = false;
        // Three rays, at -RayDistance, centre and +RayDistance; any hit counts as grounded.
        for(int i = -1; i <= 1; ++i)
        {
            Ray2D ray = new Ray2D((Vector2)transform.position + Vector2.right * i * RayDistance, direction);
            var hit = Physics2D.Raycast(ray.origin, ray.direction, GroundingDistance, JumpLayers);

            Grounded |= hit.collider != null;
            Debug.DrawRay(ray.origin, ray.direction * GroundingDistance, hit.collider != null ? Color.green : Color.red);
        }

        // Jump must be released while grounded before another jump, so holding it does not bounce.
        if(Grounded && !Input.GetButton("Jump"))
        {
            hasJumped = false;
        }

        if (!hasJumped && Grounded && Input.GetButton("Jump"))
        {
            Jump();
        }
        var hDelta = Input.GetAxis("Horizontal");
        // Negative input restores the original x scale and positive input mirrors it.
        if (hDelta < 0)
        {
            transform.localScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);
        }
        else if (hDelta > 0)
        {
            transform.localScale = new Vector3(-xScale, transform.localScale.y, transform.localScale.z);
        }
        
        if(Grounded && !wasGrounded)
        {
            // Holds off the Run animation for 0.4 seconds after landing.
            timeSinceLanded = .4f;
            animator.Play("Land");
            audio.PlayOneShot(LandSound);
        }
        else if(!Grounded)
        {
            animator.Play("Jump");
        }
        else if(Mathf.Abs(hDelta) > 0 && timeSinceLanded < 0)
        {

            if(timeSincePlayedRunSound < 0)
            {
                timeSincePlayedRunSound = 0.3f;
            }
            animator.Play("Run");
        }

        if(!Grounded)
        {
            jumpAmount += Time.fixedDeltaTime * 5;
        }
        else
        {
            jumpAmount -= Time.fixedDeltaTime * 5;
        }
        // Clamped to the range 0 to 1 after rising or falling by five times the fixed step.
        jumpAmount = Mathf.Max(0, Mathf.Min(1, jumpAmount));


        timeSinceLanded -= Time.deltaTime;
        timeSincePlayedRunSound -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        var x = rigidbody2D.velocity.x;
        // With no input, grounded movement stops dead while airborne speed decays, e.g. x 5, step
        // 0.02, Retardation 3 gives 4.7.
        if(Input.GetAxis("Horizontal") == 0)
        {
            if(Grounded)
            {
                x = 0;
            }
            else
            {
                x -= Time.fixedDeltaTime * Retardation * x;
            }
            
        }
        rigidbody2D.velocity = new Vector2(
                Mathf.Min(MaxMoveSpeed, Mathf.Max(-MaxMoveSpeed, x)),
                rigidbody2D.velocity.y);
        
        rigidbody2D.AddForce(new Vector2(Input.GetAxis("Horizontal") * Acceleration, 0));
    }

    void Jump()
    {
        // The force follows the gravity sign so the jump always leaves the current floor.
        if(rigidbody2D.gravityScale > 0)
        {
            rigidbody2D.AddForce(new Vector2(0, JumpForce));
        }
        else
        {
            rigidbody2D.AddForce(new Vector2(0, -JumpForce));
        }
        Grounded = false;
        hasJumped = true;
        isJumping = true;
        audio.PlayOneShot(JumpSound);
    }

    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public override void FlipGravity()
    {
        base.FlipGravity();
        audio.PlayOneShot(PortalSound);
    }

    public void Kill()
    {
        // Alive false makes Update return before movement, though Restart input still works.
        Invoke("Restart", 1.0f);
        animator.Play("Die");
        Acceleration = 0;
        JumpForce = 0;
        Alive = false;
    }
}
