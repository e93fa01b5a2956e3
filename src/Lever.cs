/*
 * One-shot switch: when the player enters the trigger, it sets the animator's "On" flag, removes
 * the child particles, plays a sound and broadcasts OnLeverChange(true) to each target.
 */
using UnityEngine;

public class Lever : MonoBehaviour {
	private Animator animator;
	public AudioClip leverSound;
	public GameObject[] targets;

	private void Awake() {
		animator = GetComponent<Animator>();
	}

	private void OnTriggerEnter2D(Collider2D other) {
		// Unity still sends trigger callbacks to disabled scripts, so this flag, not disabling the
		// component, is what stops the lever firing twice.
		if (animator.GetBool ("On")) {
			return;
		}
		if (other.CompareTag ("Player")) {
			animator.SetBool ("On", true);
			Destroy(GetComponentInChildren<ParticleSystem> ());
			GetComponent<AudioSource> ().PlayOneShot (leverSound);
			foreach (GameObject target in targets) {
				target.BroadcastMessage ("OnLeverChange", true);
			}
			this.enabled = false;
		}
	}
}
