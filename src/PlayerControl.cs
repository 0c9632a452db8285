/*
 * Steers the player and handles collisions, while the tunnel moving past supplies forward motion.
 * Update samples steering input, and FixedUpdate rotates the parent root around the tunnel axis,
 * ramps acceleration toward 1 and sphere-casts ahead. Hits on the interactable layer are
 * collected. Other hits spend a life, are absorbed while invincible, or crash the player and end
 * the game. Speed, which LevelManager reads, drops to zero on a crash.
 */
using UnityEngine;
using VelnoLia.SimpleTween;



namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Defines player movement and collision
	/// </summary>
	public class PlayerControl : MonoBehaviour 
	{
		// how the player controls his direction on iOS/Android platforms
		public enum MobileInputMode { Touch, Accelerometer }    

		[Tooltip("Starting speed of the player")]
		public float baseSpeed=60f;
		public float baseSteerSpeed=80f;
		public float accelTime=5f;
		public bool isInvincible;

		[Header("Collision")]
		public float collisionRadius=0.5f;

		[Header("Mobile Options")]
		[Tooltip("What input method to use on mobile devices")]
		public MobileInputMode inputMode=MobileInputMode.Accelerometer;
		[Tooltip("How sensitive the turning is to changes in the device orientation")]
		[Range(1f, 15f)]
		public float accelerometerSensitivity=8f; 

		int interactLayer;
		
		Transform root;
		
		bool crashed;
		
		float acceleration=1f;
		
		float speedMultiplier=1f;
		
		float invincibleTimer;
		int numLives;
		
		bool insideTunnel=true;
		
		public bool InsideTunnel { get { return(insideTunnel); } set { insideTunnel=value; } }
		
		float currentSteer;
		
		void Start()
		{
			root=transform.parent;
			interactLayer=LayerMask.NameToLayer("Interactable");
		}
		
		public void Reset()
		{
			crashed=false;
			// Runs start at half speed and reach full after accelTime/2 seconds, e.g. 2.5 s with
			// the default 5.
			acceleration=0.5f;
			speedMultiplier=1f;
			insideTunnel=true;
			root.rotation=Quaternion.identity;
		}

		public void Revive()
		{
			crashed=false;
			acceleration=0.75f;
			invincibleTimer=2f;
		}
		
		public float Speed
		{
			get
			{
				if(crashed) { return(0f); }
				float speed=acceleration*speedMultiplier*baseSpeed;
				// Perlin noise mapped to about -1..1 adds roughly ±2 of wobble, so at full
				// acceleration a base of 60 varies around 58 to 62.
				float noise=2f*Mathf.PerlinNoise(Time.time,0)-1f;
				speed+=2f*noise;
				return(speed);
			}
		}
		
		public float SteerSpeed
		{
			get
			{
				if(crashed) { return 0f; }
				return acceleration*speedMultiplier*baseSteerSpeed;
			}
		}
		
		/// <summary>
		/// The cap of 2 stops stacked SectionBreak factors from going past double speed.
		/// </summary>
		public float SpeedMultiplier { get { return(speedMultiplier); } set { speedMultiplier=Mathf.Min(2f, value); } }

		float GetSteerInput()
		{
			if(Application.isMobilePlatform)
			{
				if(inputMode==MobileInputMode.Touch)
				{
					if(Input.touchCount>0)
					{
						// Touch steering is all or nothing: the left half of the screen gives -1,
						// the right half +1.
						return(Input.GetTouch(0).position.x<0.5f*Screen.width ? -1f : 1f);
					}
					else
					{
						return(0f);
					}
				}
				else
				{
					return(accelerometerSensitivity*Input.acceleration.x);
				}
			}
			else
			{
				return(Input.GetAxis("Horizontal"));
			}
		}

		void Update()
		{
			currentSteer=GetSteerInput();
		}
							
		void FixedUpdate()
		{
			if(crashed || GameManager.CurrentState==GameManager.GameState.InMenus) { return; }

			acceleration=Mathf.Min(1f,acceleration+Time.deltaTime/accelTime);

			if(invincibleTimer>0f) { invincibleTimer-=Time.deltaTime; }

			// CameraLookAhead flips its up vector outside the tunnel, so steering is reversed to
			// keep screen directions the same.
			float angleChange=currentSteer*Time.deltaTime;

			if(!insideTunnel) { angleChange=-angleChange; }
			root.Rotate(Vector3.forward,angleChange*SteerSpeed,Space.World);
			
			float moveZ=1.25f*Speed*Time.deltaTime;
			
			RaycastHit hitInfo;

			// The cast starts one radius behind the player and reaches 1.25 times this step's
			// travel plus both radii, so obstacles already touching the sphere still register.
			if(Physics.SphereCast(transform.position-collisionRadius*Vector3.forward,collisionRadius,Vector3.forward,out hitInfo,moveZ+2f*collisionRadius))
			{
				if(hitInfo.collider.gameObject.layer==interactLayer)
				{
					Interactable interactable=hitInfo.collider.gameObject.GetComponentInParent<Interactable>();
					if(interactable!=null)
					{
						interactable.OnCollected();
					}
				}
				// barrier collision
				else
				{
					// Spare lives go before the invincibility timer, and isInvincible only blocks
					// the final crash branch.
					if(numLives>0)
					{
						acceleration=0.3f;
						numLives--;
						invincibleTimer=2f;
						Camera.main.SendMessage("Shake",0.7f,SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen();
					}
					else if(invincibleTimer>0f)
					{
						Camera.main.SendMessage("Shake",0.2f,SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen();
					}
					else if(isInvincible==false)
					{
						SoundManager.PlaySfx("Explosion");
						crashed=true;
						Camera.main.SendMessage("Shake",0.5f,SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen(2f);
						GameManager.OnGameOver();
					}
				}	
			}
		}
	}
}
