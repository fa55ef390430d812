/*
 * Walks one of the two characters along the finished path and picks its animation state. Once
 * GameManager.Data.TheyCanMove is set, Update copies TileManager.path, reversed for Nina, so the
 * two start from opposite ends. It tweens along the path over 7 s and checks each frame for the
 * partner, found by tag in Start, within 0.5 units. Meeting or reaching the end sets isFinish,
 * which switches to Win.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
	private bool isMoving = false;
	private bool isFinish = false;
	private PlayerAnimatorController controller;
	private GameObject couple;
	/// <summary>
	/// Seconds until the next Idle2 roll; starts at 5 and resets to 3 after each roll.
	/// </summary>
	private float lastIdle2 = 5;

	[HideInInspector]
	public PlayerStateToAnimation playerStateToAnimation;

	public PlayerStateToAnimation PlayerStateToAnimation{
		get{ return playerStateToAnimation;}
		set {playerStateToAnimation = value; }
	}

	void Start(){
		controller = GetComponent<PlayerAnimatorController> ();
		if (controller.type == PlayerType.Nina)
		{
			couple = GameObject.FindWithTag ("Nino");
		} 
		else 
		{
			couple = GameObject.FindWithTag("Nina");
		}
	}

	// Update is called once per frame
	void Update () 
	{
		lastIdle2 -= Time.deltaTime;

		if (GameManager.Data.TheyCanMove && !isMoving && !isFinish)
		{
			// A copy, so reversing it for Nina leaves the shared TileManager.path unchanged.
			var walkPath = new List<Vector3>(TileManager.path);
			if(controller.type == PlayerType.Nina)
				walkPath.Reverse();
				
			// 7 is the whole tween's duration in seconds, whatever the path length.
			transform.DOPath(walkPath.ToArray(),7).SetLookAt(0.01f,new Vector3(0,0,1)).OnComplete(()=>{Finish();});
			isMoving = true;
			AudioManager.PlayLoop2D("Walk");
		}

		if (isMoving)
		{
			
			CheckDistance();
			PlayerStateToAnimation = PlayerStateToAnimation.Run;

		}else if(isFinish)
		{
			PlayerStateToAnimation = PlayerStateToAnimation.Win;
		}
		else if(!isMoving)
		{
			// Each expiry gives a 25% chance (value >= 0.75) of Idle2. On a miss the state is left
			// as it was for that frame.
			if(lastIdle2 < 0){
				if(UnityEngine.Random.value >= 0.75f){
			  		PlayerStateToAnimation = PlayerStateToAnimation.Idle2;
			  	}
			 	lastIdle2 = 3;
			}else{
		 		PlayerStateToAnimation = PlayerStateToAnimation.Idle;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.F)){
			FaceToCamera();
		}
	
	}

	void CheckDistance(){
		// On meeting, DOTween.KillAll stops every tween, including the partner's walk, and the
		// partner is sent Finish so both end in Win.
		if(Vector3.Distance(transform.position,couple.transform.position) <= 0.5f){
			GameManager.Data.TheyMet = true;
			couple.SendMessage("Finish", SendMessageOptions.DontRequireReceiver);
			DOTween.KillAll();
			isMoving = false;
			isFinish = true;
			// rotate nina and nino, then play sound 
			Invoke("CheckViewAngle",0.5f);
			// play happy particle and sound
			PoolManager.Pools["FX"].Spawn("FX_Heart",Vector3.Lerp(transform.position,couple.transform.position, 0.5f) + new Vector3(0,1,0),Quaternion.identity);
			AudioManager.Play2D("Magic");
			AudioManager.StopLoop2D();
			if(controller.type == PlayerType.Nina)
				AudioManager.Play2D("NinaWin");
			else
				AudioManager.Play2D("NinoWin");
		}
	}


	void FaceToCamera(){
		var cameraDirection = Camera.main.transform.forward;
		transform.rotation =  Quaternion.LookRotation(-cameraDirection);
	}

	void CheckViewAngle(){
		Hashtable args = new Hashtable();
		args.Add("time",1f);
		args.Add("y",130);
		iTween.RotateTo(this.gameObject,args);
	}

	/// <summary>
	/// Called by the partner's message or when the path tween ends; it turns and plays the win
	/// sound without the meeting effects.
	/// </summary>
	void Finish(){
		Invoke("CheckViewAngle",0.5f);
		isMoving = false;
		isFinish = true;
		if(controller.type == PlayerType.Nina)
			AudioManager.Play2D("NinaWin");
		else
			AudioManager.Play2D("NinoWin");
	}


}
