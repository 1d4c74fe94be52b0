/*
 * When a Player enters this trigger, it sends platforms flying out, freezes the player, fades the
 * camera at 0.5 seconds and loads the next level at 1 second.
 */
using UnityEngine;

public partial class Goal : MonoBehaviour {
	Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Restart ()
	{
		// The modulo wraps around, so with 5 levels, level 4 loads level 0.
		Application.LoadLevel((Application.loadedLevel + 1) % Application.levelCount);
	}

	void Flash ()
	{
		FindObjectOfType<CameraControl> ().FadeOut ();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		Player player = other.GetComponent<Player> ();
		if (player != null)
		{
			Invoke ("Restart", 1);
			Invoke ("Flash", 0.5F);

			foreach (Platform platform in FindObjectsOfType<Platform>())
			{
				platform.FlyOut();
			}
			// No gravity and very high drag hold the player nearly still.
			player.rigidbody2D.gravityScale = 0;
			player.rigidbody2D.drag = 1000;
			animator.Play ("PickUp");
			audio.Play ();
		}
	}
}
