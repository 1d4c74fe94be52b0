/*
 * Keeps the camera trailing the Player found at Start and drives the alpha of a child sprite used
 * as a full-screen fade. Update lerps toward the target each frame, so FadeIn and FadeOut only set
 * a goal that the alpha then approaches.
 */
using UnityEngine;

public partial class CameraControl : MonoBehaviour
{
    public float FollowSpeed;
    Transform Follow;
    SpriteRenderer flash;
    float yLevel, fadeTarget;
    public CameraControl()
    {
        FollowSpeed = 2;
    }
    void Start()
    {
        Follow = FindObjectOfType<Player>().transform;
        yLevel = transform.position.y;
        flash = transform.GetComponentInChildren<SpriteRenderer>();
        flash.color = Color.white;
        FadeIn();
    }
    void Update()
    {
        var target = transform.position;
        target.x = Follow.position.x;
        // The target follows only a fifth of the player's height away from the starting height,
        // e.g. yLevel 0 with the player at 10 gives 2.
        target.y = yLevel - (yLevel - Follow.position.y) * .2f;
        transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * FollowSpeed);
        // Start sets the alpha to opaque white, so each level opens by fading toward zero.
        flash.color = new Color(1, 1, 1, Mathf.Lerp(flash.color.a, fadeTarget, Time.deltaTime * 2));
    }
    public void FadeIn()
    {
        fadeTarget = 0f;
    }
    public void FadeOut()
    {
        fadeTarget = 1;
    }
}
