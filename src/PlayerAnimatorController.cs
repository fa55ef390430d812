/*
 * Each frame reads the animation state that the PlayerController on the same object requests and,
 * only when it differs from the last one applied, resets the Animator's speed values and then sets
 * that state's trigger, bool or speed.
 */
using UnityEngine;

public class PlayerAnimatorController : MonoBehaviour {
    
	public PlayerType type;
	public Animator animator;
	public PlayerStateToAnimation actualState;

	private PlayerController playerController;
	
	// Use this for initialization
    private void Start() {
		playerController = GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
    private void Update() {
		Animate(playerController.PlayerStateToAnimation);
	}
	
    private void Animate(PlayerStateToAnimation state) {
		if(actualState == state) {
			return;
		}
		switch(state) {
            case PlayerStateToAnimation.Idle:
			    ResetState();
			break;
            
            case PlayerStateToAnimation.Idle2:
			    ResetState();
			    animator.SetTrigger("Idle2");
			break;
            
            case PlayerStateToAnimation.Run:
			    ResetState();
			    animator.SetFloat("Speed", 1.1f);
			break;
            
            case PlayerStateToAnimation.Die:
			    ResetState();
			    animator.SetBool("Die", true);
			break;
            
            case PlayerStateToAnimation.Win:
			    ResetState();
			    animator.SetTrigger("Win");
			break;
		}
		
		// Recorded after the switch, so a state held over many frames fires its trigger only once;
		// Die's bool is never cleared here.
		actualState = state;
	}
	
    private void ResetState() {
		animator.speed = 1f;
		animator.SetFloat("Speed", 0f);
	}
}
