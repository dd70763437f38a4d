/*
 * Drives the player-controlled actor: it moves it from stick or touch input relative to the
 * camera, picks aim targets, fires its weapons, and runs knockdown, death and game-over timing.
 * init must run first; it registers the single instance, creates helper transforms and components,
 * loads stats from the player data facade and lays out ally slots. Update then runs each frame
 * until game over: fall check, aiming, knockback, death animation, movement, facing, then firing.
 * takeDamage leads through onDeath and onFinalDeath to a grace countdown in Update that ends the
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only one instance is registered as Instance at a time; a second one that calls init logs a
/// warning and stays unregistered.
/// </summary>
public class PlayerController : Actor {
	
	// DEFAULT MOVEMENT VARIABLES //	
	private static PlayerController _instance;
	/// <summary>
	/// Null until some instance runs init, and cleared in OnDestroy only by the instance that holds
	/// it.
	/// </summary>
	public static PlayerController Instance { get { return _instance; } }	
	private CharacterController controller;
	private CameraFollowScript cameraScript;
	/// <summary>
	/// Angular velocity kept between frames by Mathf.SmoothDampAngle, which turns the player toward
	/// desiredFacingDirection.
	/// </summary>
	private float angVel;
	
	public float firingTargetUpdateTime = 0;
	/// <summary>
	/// Randomised retarget interval, between 0.66 and 1.34 times the field. With 1.5 it gives 0.99
	/// to 2.01 seconds; with the default 0 it is always 0, so autoUpdateAttackTarget reselects
	/// every frame.
	/// </summary>
	protected float FiringTargetUpdateTime
	{
		get { return firingTargetUpdateTime * 0.66f + firingTargetUpdateTime * (Random.value * .68f); }
	}
		
	public const int NUM_ALLY_POSITIONS=5;
	[System.NonSerialized]
	public AllyPosition[] allyPositions;
	/// <summary>
	/// Stays at its last value when the stick is released, so the player keeps facing the way it
	/// last moved.
	/// </summary>
	public Vector3 desiredFacingDirection;	

	/// <summary>
	/// Vertical fall velocity, built up from gravity while airborne and reset to zero when
	/// grounded.
	/// </summary>
	private Vector3 velocity;	
	
	protected bool hasIndirectAttack;
	
	protected bool isBeingKnockedDown = false;
	
	/// <summary>
	/// Counts down from INITIAL_ANIM_DELAY; updateTargetPosition picks no targets until it reaches
	/// zero.
	/// </summary>
	private float initialAnimationTimer = INITIAL_ANIM_DELAY;
	 
	public const float INITIAL_ANIM_DELAY=2f;
	public const float GRACE_PERIOD=2f;
	public const float ALLY_DISTANCE_FROM_PLAYER=2.5f;
	protected bool isGameOver=false;
	protected bool hadAimTarget=false;
	
	
	protected bool isDying = false;
	[HideInInspector]
	public string knockDownAnimName = "death_06";
	[HideInInspector]
	public string dyingAnimName = "death_06";
	
	/// <summary>
	/// Fixed when the object is created: true on the web player and the Windows player, where the
	/// left mouse button aims by raycast.
	/// </summary>
	protected bool isMouseBasedAiming = (Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer);
	
	protected bool doAutoFire = false;
	protected bool isFiringEnabled = true;
	protected bool isMeleeEnabled = true;
	protected bool isMovingEnabled = true;
	protected AnimationState knockDownAnim;
	protected AnimationState dyingAnim;
	
	/// <summary>
	/// Counts down only after game over; onGracePeriodOver runs when it reaches zero.
	/// </summary>
	private float gracePeriodTimer = 0;
	/// <summary>
	/// applyForce multiplies this by 1.5, so a knockdown lasts 1.5 seconds at the default.
	/// </summary>
	private float knockBackTime = 1.0f;
	private float currentKnockBackTime = 0;
	
	private AnimationControls animationControls;
	
	/// <summary>
	/// Fallback target that aimAssist moves to a point in empty space when no actor is selected; it
	/// is never an Actor.
	/// </summary>
	private Transform playerAimTarget;
	
	private Vector3 moveDirection;
	
	/// <summary>
	/// Reused by aimAssist on each call and cleared first, so no list is allocated per search.
	/// </summary>
	private List<GameObject> targets = new List<GameObject>();
	
	/// <summary>
	/// The longest next ranged attack range times 1.3, set by refreshMaxWeaponRange.
	/// </summary>
	private float maxWeaponRange = 0;
		
	// Timed firing variables
	private float currentFiringTargetUpdateTime = 0;
	
	/// <summary>
	/// Point 4 units ahead and 1 unit up, moved every frame in Update.
	/// </summary>
	private Transform proxyAimTransform;
	public int currWeaponIndex = 0;
	
	// default movement direction offset
	float movementDirectionOffsetFadeRatio = 3.0f;
	private Vector3 movementDirectionOffset;
	
	public GameObject destroyedPrefab;
	
	[System.NonSerialized]
	public GameObject heroIndicator;
	
	/// <summary>
	/// Point that enemies aim at, given out by getAimTarget; Update moves it ahead of the player in
	/// the movement direction.
	/// </summary>
	private Transform specialTargetableTransform;
	
	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;	
		}
	}
	
	private ControlStickManager independantControls;
	
	/// <summary>
	/// The helper transforms, collider, AnimationControls and CharacterController are each created
	/// only when missing, so calling init again on the same object reuses them. The singleton check
	/// logs and goes on instead of returning, so a second player still gets fully set up.
	/// </summary>
	public override void init ()
	{
		// Setting the player value singleton.
		if(_instance != null)
		{
			if(_instance == this)
			{
				Debug.Log("PlayerController: Player instance already set to [" + this.name + "]. No action taken.");
			}
			else
			{
				Debug.LogWarning("PlayerController: Player instance [" + _instance.name + "] aleady exists! Unable to add [" + this.name + "] as player.");
			}
		}
		else
		{
			_instance = this;	
		}
		
		if( proxyAimTransform == null )
		{
			proxyAimTransform = new GameObject().transform;
			proxyAimTransform.gameObject.name = "ProxyAimTransform";
			proxyAimTransform.parent = transform;
		}
		
		if( specialTargetableTransform == null )
		{
			specialTargetableTransform = new GameObject().transform;
			specialTargetableTransform.gameObject.name = "SpecialTargetableTransform";
			specialTargetableTransform.parent = transform;
		}
		
		if( aimTargetTransform == null )
		{
			aimTargetTransform = new GameObject().transform;
			aimTargetTransform.gameObject.name = "AimTransform";
			aimTargetTransform.parent = transform;
		}
		
		if( coreTransform == null )
		{
			
			// Returns null if the model has no root/waist child; later code reads
			// coreTransform.position without a check.
			coreTransform = transform.Find("root/waist");
		}
		
		
		gameObject.layer = LayerMask.NameToLayer( "Player" );
		// GetComponentsInChildren includes this object's own transform, so the root is set again
		// here along with every child.
		foreach( Transform child in transform.GetComponentsInChildren<Transform>() )
		{
			child.gameObject.layer = LayerMask.NameToLayer( "Player" );	
		}
		
		tag="Player";
		
		CapsuleCollider c = gameObject.GetComponent<CapsuleCollider>();
		
		if( c == null )
		{
			c = gameObject.AddComponent<CapsuleCollider>();
			c.center = new Vector3(0, 1, 0);
			c.radius = 0.5f;
			c.height = 2;
			c.direction = 1;
		}
		
		c.enabled = true;
		
		setUpDefaultAnims(isBigBoy, ref dyingAnimName, ref knockDownAnimName);
				
		animationControls = gameObject.GetComponent<AnimationControls>();
		
		if( animationControls == null )
		{
			animationControls = gameObject.AddComponent<AnimationControls>();
			
			if(!isBigBoy)
			{
				animationControls.lowerIdleAnimName="idle_lower";
				animationControls.lowerRunAnimName="run_lower";
				animationControls.upperIdleAnimName="idle_upper";
				animationControls.upperRunAnimName="run_upper";
			} else {
				animationControls.lowerIdleAnimName="idle_lower_big";
				animationControls.lowerRunAnimName="run_lower_big";
				animationControls.upperIdleAnimName="idle_upper_big";
				animationControls.upperRunAnimName="run_upper_big";
			}
		}
		
		animationControls.enabled = true;
		
		// Setting up the movement
		this.friction = 8f;
		
		controller = gameObject.GetComponent<CharacterController>();
		
		if( controller == null )
		{
			controller = gameObject.AddComponent<CharacterController>();
			controller.center = new Vector3(0, 1, 0);
		}
		
		controller.enabled = true;
		
		if(aimingParts == null || aimingParts.Length == 0)
		{
			aimingParts = new AimingPart[3];
			// GameObject.Find searches the whole scene by name, not only this model's hierarchy.
			aimingParts[0] = new AimingPart(GameObject.Find("waist"), new Vector3(), 0.5f);
			aimingParts[1] = new AimingPart(GameObject.Find("rightElbow"), new Vector3 (-60, -90,0), 0.15f);
			aimingParts[2] = new AimingPart(GameObject.Find("rightArm"), new Vector3 (-60, -90,0), 0.15f);										
		}
		
		// Get stat values from the player data.
		baseHealth = (Facades<PlayerDataFacade>.Instance == null)? 0 : Facades<PlayerDataFacade>.Instance.coreArmour;
		baseSpeed = (Facades<PlayerDataFacade>.Instance == null)? 0 : Facades<PlayerDataFacade>.Instance.coreSpeed;
		
		// With no player data facade, an on-screen control stick is made in the bottom-left
		// corner, 30 percent of the screen height on each side.
		if(Facades<PlayerDataFacade>.Instance == null)
		{
			independantControls = new ControlStickManager();
			float controlEdge = Screen.height * .3f;
			independantControls.setAlternativeControlArea(new Rect(0,Screen.height - controlEdge,controlEdge,controlEdge));
			independantControls.enableDisable(true);
		}
		else
		{
			independantControls = null;
		}
		
		
		
		base.init();
		
		// Resets the warm-up, so aim selection waits 2 seconds again after each init.
		initialAnimationTimer = INITIAL_ANIM_DELAY;
		startAnimatingUpper();
		
		// Slots are built once. The gyro starts at the player's rotation and turns 72 degrees (360
		// / 5) before each slot, giving slots at 72, 144, 216, 288 and 360 degrees, each 2.5 units
		// out and parented so they move with the player.
		if( allyPositions == null )
		{
			allyPositions = new AllyPosition[NUM_ALLY_POSITIONS];
			aimingGyro.position = transform.position;
			aimingGyro.rotation = transform.rotation;
			Vector3 currAngle = aimingGyro.localEulerAngles;
			float aimingAmount = 360 / NUM_ALLY_POSITIONS;
			for(int i = 0; i < NUM_ALLY_POSITIONS; i++)
			{
				currAngle.y += aimingAmount;
				aimingGyro.localEulerAngles = currAngle;
				
				allyPositions[i] = new AllyPosition();
				allyPositions[i].allyPositionTransform = new GameObject().transform;
				allyPositions[i].allyPositionTransform.gameObject.name = "AllyPosition_" + (i + 1).ToString("D2");
				allyPositions[i].allyPositionTransform.position = transform.position + aimingGyro.forward * ALLY_DISTANCE_FROM_PLAYER;
				allyPositions[i].allyPositionTransform.parent = transform;
			}
		}
		
		float multiplyBy = (Facades<PlayerDataFacade>.Instance == null)? 1 : Facades<PlayerDataFacade>.Instance.getDamageMultiplier();
		float damage = (Facades<PlayerDataFacade>.Instance == null)? 0 : Facades<PlayerDataFacade>.Instance.corePower;
		// Example: corePower 50 and multiplier 1.2 give 50 * 0.01 * 1.2 + 0.2 = 0.8; without the
		// facade it is 0 * 0.01 * 1 + 0 = 0.
		attackEffects.rangedAttackDamage = damage * .01f * multiplyBy + (multiplyBy - 1);
		// Subtracts from the current value, so each extra init shortens the range by another 0.55.
		this.attackEffects.rangedAttackRange -= .55f;
		resetSpeed();
		resetHealth();
		
		this.RefreshWeaponScripts();
		this.aimingAccuracy = 1000000;
		isDying = false;
		isGameOver = false;
		this.refreshMaxWeaponRange();
		
		if (CameraFollowScript.Instance != null)
		{
			cameraScript = CameraFollowScript.Instance.GetComponent<CameraFollowScript>();
		}

		if( playerAimTarget == null )
		{
			playerAimTarget = (new GameObject("Player Target")).transform;
		}
		
		currentAimTarget = null;
		animationControls.enabled = true;
		
		if(animation != null)
		{
			// Both animations are held on their last frame by ClampForever, and updateDeath relies
			// on normalizedTime reaching 1 to detect the end of dying. Layer 3 places them above
			// lower layers.
			if(dyingAnimName != null && dyingAnimName.Length > 0 && animation[dyingAnimName] != null)
			{
				animation.Stop(dyingAnimName);
				dyingAnim = animation[dyingAnimName];
				dyingAnim.wrapMode = WrapMode.ClampForever;
				dyingAnim.layer = 3;
			}
			
			if(knockDownAnimName != null && knockDownAnimName.Length > 0 && animation[knockDownAnimName] != null)
			{
				animation.Stop(knockDownAnimName);
				knockDownAnim = animation[knockDownAnimName];
				knockDownAnim.wrapMode = WrapMode.ClampForever;
				knockDownAnim.layer = 3;
			}
		}
		
		if(isBeingKnockedDown)
		{
			isBeingKnockedDown = false;
			currentKnockBackTime = 0;
		}
		
		setCanMove(true);
		setCanFire(true);
		setCanMelee(true);
	}

	/// <summary>
	/// Example: two weapons with ranges 10 and 15 give max(10, 15) * 1.3 = 19.5. hasIndirectAttack
	/// turns true if any weapon's next attack travels in an arc. With no weapons the range is 0.
	/// </summary>
	public void refreshMaxWeaponRange()
	{
		maxWeaponRange = 0;
		hasIndirectAttack = false;
		foreach( WeaponAutoFire currWeapon in weaponAutoFireScripts )
		{
			if( currWeapon.nextRangedAttack.locomotion == ERangedAttackLocomotion.ARC )
			{
				hasIndirectAttack = true;
			}
			maxWeaponRange = Mathf.Max(currWeapon.nextRangedAttack.range, maxWeaponRange);
		}
		
		maxWeaponRange *= 1.3f;
	}
	
	/// <summary>
	/// Exists only for PlayerController, which does not have have this value set through data.
	/// </summary>
	protected override void setDeathSounds()
	{
		this.deathSounds = ResourceLoader.Instance.heroDeathSounds;	
		this.explodeSounds = ResourceLoader.Instance.heroExplodeSounds;
	}
	
	/// <summary>
	/// Ignores the aimer and its accuracy, so every enemy aims at the same leading point.
	/// </summary>
	public override Transform getAimTarget (Transform aimerTransform, float accuracyRating, float projectileSpeed)
	{
		return specialTargetableTransform;
	}
	
	void Update ()
	{
		// After game over only the grace countdown runs. onFinalDeath leaves the root object
		// active so this keeps being called.
		if( isGameOver )
		{
			if(gracePeriodTimer > 0)
			{
				gracePeriodTimer -= Time.deltaTime;
				if(gracePeriodTimer <= 0)
				{
					onGracePeriodOver();	
				}
			}
			
			return;
		}
		
		if(!isDead && EnemyWaveManager.Instance != null)
		{
			// Falling below the kill height deals int.MaxValue, which takes takeDamage's explode
			// branch whenever it is more than twice startingHealth.
			if(transform.position.y < EnemyWaveManager.Instance.killHeight)
			{
				takeDamage(int.MaxValue);
				return;
			}	
		}		
		
		if(aimingParts.Length > 0)
		{
			updateAiming();
		}
		
		updateSpecialConditions();

		
		if( isBeingKnockedDown )
		{
			updateKnockMovement();
		}
		
		if( isDying )
		{
			updateDeath();
		}
		
		// onDeath disables the controller, so movement, facing and firing stop once the player
		// dies.
		if( controller != null && controller.enabled )
		{
			updateTargetPosition();
			
			
			Vector3 stickControlInput = new Vector3();
			
			if(Facades<UserInputFacade>.Instance != null)
			{			
				stickControlInput = Facades<UserInputFacade>.Instance.movementVector;
			}
			else
			{
				// Made here on demand when init left it null while no input facade exists; this
				// one sits in the top-left corner instead.
				if(independantControls == null)
				{
					independantControls =  new ControlStickManager();
					float controlEdge = Screen.height * .3f;
					independantControls.setAlternativeControlArea(new Rect(0,0,controlEdge,controlEdge));
					independantControls.enableDisable(true);
				}
				
				Vector2 scm = independantControls.update();
				
				stickControlInput.x = scm.x;
				// Screen y is negated so that stick-up maps onto the camera's forward axis.
				stickControlInput.z = -scm.y;
			}
			
			// While movement is disabled, moveDirection keeps its last value but the movement step
			// below uses zero in its place.
			if( isMovingEnabled && cameraScript != null )
			{ 
				moveDirection = cameraScript.getRightVector() * stickControlInput.x + cameraScript.getForwardVector() * stickControlInput.z;
			}
			
			// Moves 20 percent of the way each frame toward a point 1 unit up and 1.5 units along
			// the movement direction, so enemies aiming at it lead a moving player.
			specialTargetableTransform.position = Vector3.Lerp(specialTargetableTransform.position, transform.position + transform.up + moveDirection * 1.5f, .2f);
			
			if( this.isGrounded )
			{
				velocity = new Vector3();
			}
			else {					
				velocity += Physics.gravity * Time.deltaTime * .6f;
			}
			
			updateMovementOffset();
			
			// The knockback offset is added after scaling, so it is not multiplied by speed or
			// frame time.
			Vector3 moveAmount = ( (isMovingEnabled? moveDirection : Vector3.zero) + velocity) * currentSpeed * Time.deltaTime * .12f + lastUsedMovementDirectionOffest;
			
			// Caps each axis separately at 10 units per second; at a 0.02 s frame each axis is
			// clamped to plus or minus 0.2.
			float MAX_SPEED = 10 * Time.deltaTime;
			moveAmount.x = Mathf.Clamp(moveAmount.x, -MAX_SPEED, MAX_SPEED);
			moveAmount.y = Mathf.Clamp(moveAmount.y, -MAX_SPEED, MAX_SPEED);
			moveAmount.z = Mathf.Clamp(moveAmount.z, -MAX_SPEED, MAX_SPEED);
			
			controller.Move( moveAmount );
			
			
			if( isMovingEnabled && stickControlInput.magnitude > 0 ) {
				desiredFacingDirection = moveDirection;
			}
			
			// Converts the facing vector to a yaw in degrees. For (0,0,1), atan2(1, -0) is 90 and
			// 90 - 90 gives 0; for (1,0,0), atan2(0, -1) is 180, giving 90. SmoothDampAngle
			// reaches it over about 0.1 s.
			transform.eulerAngles = (Vector3.up * Mathf.SmoothDampAngle( transform.eulerAngles.y,
				(Mathf.Atan2( desiredFacingDirection.z, -desiredFacingDirection.x) * 180/Mathf.PI) - 90,
				ref angVel, .1f, 999f, Time.deltaTime));
				
			
			proxyAimTransform.position = transform.position + transform.forward * 4 + new Vector3(0,1,0);
			
			if( heroIndicator != null )
			{
				RaycastHit heroIndicatorHit = new RaycastHit();				
				// Casts 5 units straight down from the waist against the default-only layer mask.
				// A zero hit point below is taken to mean nothing was hit.
				Physics.Raycast( coreTransform.position, new Vector3(0,-1,-0), out heroIndicatorHit, 5, Weapon.GetLayerMaskForDefaultOnly() );
				
				if(heroIndicatorHit.point != Vector3.zero)
				{
					heroIndicator.transform.position = heroIndicatorHit.point + new Vector3(0,.2f,0);
					// LookAt points the indicator's forward along the ground normal; adding 90
					// degrees on x then lays it flat on the surface.
					heroIndicator.transform.LookAt(heroIndicator.transform.position + heroIndicatorHit.normal);
					Vector3 curr = heroIndicator.transform.eulerAngles;
					curr.x += 90;
					heroIndicator.transform.eulerAngles = curr;
				}
				else
				{				
					heroIndicator.transform.position = transform.position + new Vector3(0,.2f,0);
					heroIndicator.transform.rotation = this.transform.rotation;
				}				
			}
						
			// Both branches call updateFiring for every weapon; they differ only in the canFire
			// flag given to each weapon script, which is true while fire input or auto-fire with a
			// target is active.
			if(
				(
					(doAutoFire && currentAimTarget != null) ||
					((Facades<UserInputFacade>.Instance == null) && (Input.touchCount > 0 || Input.GetKey(KeyCode.Mouse0))) ||
					((Facades<UserInputFacade>.Instance != null) && (Facades<UserInputFacade>.Instance.fire)) ||
					(Input.GetKeyDown(KeyCode.Space))
				)
			)
			{
				for(int i = weaponAutoFireScripts.Length - 1; i >= 0; i--)
				{
					weaponAutoFireScripts[i].canFire = true;

					if(isFiringEnabled)
					{
						if( currentAimTarget != null)
						{
							if(weaponAutoFireScripts[i].updateFiring( currentAimTarget ))
							{
								Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "shotsFired").modifyStat(1f);
							}						
						} else if( weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint != null )
						{
							// With no target, the gyro is placed one unit in front of the muzzle
							// and passed as the target, so the weapon fires straight ahead.
							aimingGyro.position = weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.position;
							aimingGyro.rotation = weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.rotation;
							aimingGyro.position += aimingGyro.forward;
							
							if(weaponAutoFireScripts[i].updateFiring(aimingGyro.gameObject))
							{
								Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "shotsFired").modifyStat(1f);
							}
						}
					}
					else
					{
						weaponAutoFireScripts[i].ceaseFire();
					}
				}
			} else {
				for(int i = weaponAutoFireScripts.Length - 1; i >= 0; i--)
				{
					weaponAutoFireScripts[i].canFire = false;
					
					if(isFiringEnabled)
					{
						if( currentAimTarget != null)
						{
							if(weaponAutoFireScripts[i].updateFiring( currentAimTarget ))
							{
								Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "shotsFired").modifyStat(1f);
							}						
						} else if( weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint != null )
						{
							aimingGyro.position = weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.position;
							aimingGyro.rotation = weaponAutoFireScripts[i].weaponScript.projectileSpawnpoint.rotation;
							aimingGyro.position += aimingGyro.forward;
							if(weaponAutoFireScripts[i].updateFiring(aimingGyro.gameObject))
							{
								Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "shotsFired").modifyStat(1f);
							}
						}
					}
					else
					{
						weaponAutoFireScripts[i].ceaseFire();
					}
				}
			}
		}
	}
	
	public void useItem(string itemName)
	{
		Facades<ExpendableItemFacade>.Instance.UseItem(itemName, this, currentAimTarget == null? null : currentAimTarget.transform);
	}
	
	public void cycleWeapon()
	{
		string weaponName = string.Empty;
		currWeaponIndex++;
		
		// Alternates between slot 0 and slot 1. If the named weapon is not found, the index still
		// keeps its new value and the current weapon stays equipped.
		if(currWeaponIndex >= 2)
		{
			currWeaponIndex = 0;
		}
		
		switch(currWeaponIndex)
		{
			case 0:
				string fetchedWeapon = Facades<PlayerDataFacade>.Instance.getWeaponOverride();
				// The string "NoOverride" means no override, so slot one falls back to
				// currentWeaponOne.
				weaponName = (fetchedWeapon == "NoOverride")? Facades<PlayerDataFacade>.Instance.currentWeaponOne : fetchedWeapon;
			break;
			case 1:
				weaponName = Facades<PlayerDataFacade>.Instance.currentWeaponTwo;
			break;
		}

		if( Facades<WeaponFacade>.Instance.GetWeapon(weaponName) != null )
		{
			this.SetPrimaryProjectile( Facades<WeaponFacade>.Instance.GetWeapon(weaponName).getInstance() );
			this.RefreshWeaponScripts();
			this.refreshMaxWeaponRange();
		} else {
			if(Debug.isDebugBuild)
				Debug.LogWarning("PlayerController: Unable to find weapon [" + (currWeaponIndex + 1) + "]: [" + weaponName + "]. Cannot re-equip.");
			return;
		}
	}
	
	/// <summary>
	/// The knockdown animation is cross-faded every frame until the timer runs out. Then movement,
	/// firing and melee come back and AnimationControls is turned on again if the player is still
	/// alive.
	/// </summary>
	private void updateKnockMovement()
	{
		if(isBeingKnockedDown)
		{
			animation.CrossFade(knockDownAnimName);
		}
		
 		currentKnockBackTime -= Time.deltaTime;
		if( currentKnockBackTime <= 0 )
		{
			if(!isDead && animationControls != null && !animationControls.enabled)
			{
				animationControls.enabled = true;
			}
			
			if(isBeingKnockedDown)
			{
				if(knockDownAnim != null) 
				{
					animation.Stop(knockDownAnimName);
					this.startAnimatingUpper();
				}
				
				isBeingKnockedDown = false;
				setCanFire(true);
				setCanMelee(true);
				setCanMove(true);
			}
		}
	}
	
	/// <summary>
	/// No target is chosen during the initial delay. Afterwards, having no weapons or firing
	/// disabled clears the target; mouse-aiming platforms with fire held use the mouse raycast, and
	/// everything else uses automatic selection.
	/// </summary>
	private void updateTargetPosition()
	{
		if(initialAnimationTimer > 0)
		{
			initialAnimationTimer -= Time.deltaTime;
		}
		else {			
			
			if(weaponScripts == null || weaponScripts.Length == 0 || !isFiringEnabled)
			{
				currentAimTarget = null;
				startAnimatingTorso();
				
				return;
			}
			
			bool fireFromMouse = false;
			if((CameraFollowScript.Instance != null && isMouseBasedAiming) && ((Facades<UserInputFacade>.Instance == null)? Input.GetKey(KeyCode.Mouse0) : Facades<UserInputFacade>.Instance.fire))
			{		
				fireFromMouse = true;
			}
			
			if(fireFromMouse)
			{		
				if(isMouseBasedAiming)
				{
					if((Facades<UserInputFacade>.Instance == null)? Input.GetKey(KeyCode.Mouse0) : Facades<UserInputFacade>.Instance.fire)
					{
						fireFromMouseRaycast();
					}
				}
			}
			else
			{
				autoUpdateAttackTarget();
			}
		}
	}
	
	protected virtual void fireFromMouseRaycast()
	{
		//perform mouse behaviours			
		RaycastHit hit = new RaycastHit();
		// Reaches 100 units and hits only colliders on the Enemy and Default layers.
		Physics.Raycast( CameraFollowScript.CurrentCamera.ScreenPointToRay(Input.mousePosition), out hit, 100, (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Default")) );
		
		if( hit.point == Vector3.zero )
		{
			currentAimTarget = null;
			playerAimTarget.gameObject.active = false;
			
			startAnimatingTorso();
			return;
		}
		
		Actor hitTarget = null;
		
		// Layer 0 is Default, so scenery is never taken as an actor; only colliders on other
		// layers (here Enemy) are checked for an Actor.
		if(hit.collider != null && hit.collider.gameObject.layer != 0)
		{
			hitTarget = hit.collider.gameObject.GetComponent<Actor>();
		}
		
		if(hitTarget != null)
		{
			currentAimTarget = hitTarget.gameObject;					
		}
		else
		{
			Vector3 target = hit.point;
			// Raises the clicked ground point to waist height above the player's feet, so the
			// assist cone is level with the gun.
			target.y += coreTransform.position.y - transform.position.y;
			aimAssist(target, 60);
		}
		
		stopAnimatingTorso();
	}
	
	/// <summary>
	/// Picks an actor near the line from the waist to targetPosition, within maxWeaponRange and
	/// maxDegreesVariance, passing the current target to Weapon.SelectTarget. If none is found,
	/// playerAimTarget is placed maxWeaponRange along that line and used as the target.
	/// </summary>
	private void aimAssist(Vector3 targetPosition, float maxDegreesVariance = 60)
	{
				
		targets.Clear();
		PrefabSpawner.FindGameObjectsWithTags(firingTargetTags, ref targets);
		
		aimingGyro.position = coreTransform.position;		
		aimingGyro.LookAt( targetPosition );
				
		Transform target = Weapon.SelectTarget(targets.ToArray(), maxWeaponRange, aimingGyro, maxDegreesVariance, currentAimTarget);
		
		Actor aimAtTarget = null;
				
		// did the target get found successfully?
		if(target != null)
		{
			aimAtTarget = target.gameObject.GetComponent<Actor>();
		}
		
		if( aimAtTarget != null )
		{
			currentAimTarget = aimAtTarget.gameObject;
		}
		else {
			Vector3 outTarget = aimingGyro.position + (targetPosition - coreTransform.position).normalized * maxWeaponRange;
			
			if(
				weaponAutoFireScripts.Length > 0
				&& weaponAutoFireScripts[0].nextRangedAttack.locomotion == ERangedAttackLocomotion.ARC
			)
			{
				// An arcing first weapon aims at ground level beside the player's feet plus 0.2
				// instead of at the raised point.
				outTarget.y = (transform.position.y + .2f);
			}
			
			playerAimTarget.gameObject.active = true;
			playerAimTarget.position = outTarget;
			currentAimTarget = playerAimTarget.gameObject;
		}
	}
	
	/// <summary>
	/// The countdown blocks reselection while it is positive and either hadAimTarget is false or a
	/// target other than the proxy is held. When it runs out, the interval is rerolled, a dead or
	/// inactive target or the fallback point is dropped, and aimAssist runs with a zero-degree cone
	/// straight ahead.
	/// </summary>
	protected virtual void autoUpdateAttackTarget ()
	{
		// don't constantly swap.
		if( currentFiringTargetUpdateTime > 0 && (!hadAimTarget || (currentAimTarget != null && currentAimTarget != proxyAimTransform.gameObject)) )
		{
			currentFiringTargetUpdateTime -= Time.deltaTime;
			return;
		}
		
		currentFiringTargetUpdateTime = FiringTargetUpdateTime;
		
		bool hasCurrentTarget =
		( currentAimTarget != null && currentAimTarget.activeInHierarchy && currentAimTarget != playerAimTarget.gameObject );
		bool isCurrentActorAlive = true;
		bool canSeeCurrentActor = true;
		
		if(hasCurrentTarget)
		{
			Actor actor = currentAimTarget.GetComponent<Actor>();
			isCurrentActorAlive = actor == null || !actor.IsDead;
			
			// The squared distance is compared with the squared range, so no square root is
			// needed.
			GameObjectAndDistance currentTargetGameObject = new GameObjectAndDistance(currentAimTarget, this.gameObject);
			
			canSeeCurrentActor = currentTargetGameObject.squareDistanceToObject <= (maxWeaponRange * maxWeaponRange);
		}
		
		if( !hasCurrentTarget || !isCurrentActorAlive ) {
			currentAimTarget = null;
		}
		
		aimAssist(transform.position + transform.forward * 4 + new Vector3(0,1,0), 0);

		if(currentAimTarget != null)
		{
			stopAnimatingTorso();
		}
	}
	
	/// <summary>
	/// Dead actors are removed in place, and i is stepped back after each removal so the element
	/// that shifts into that slot is still checked. The survivors are then ordered by distance from
	/// this object.
	/// </summary>
	private List<GameObjectAndDistance> getSortedListFromTags(string[] tags)
	{
		List<GameObject> activeGameObjects = new List<GameObject>();
		activeGameObjects.AddRange( PrefabSpawner.FindGameObjectsWithTag(tags) );
		
		for(int i = 0; i < activeGameObjects.Count; i++)
		{
			Actor actor = activeGameObjects[i].GetComponent<Actor>();
			if( actor != null && actor.IsDead )
			{
				activeGameObjects.RemoveAt(i);
				i--;
			}
		}
		
		return SortList.SortListByDistance(activeGameObjects, gameObject, true);
	}
	
	/// <summary>
	/// Unlike startAnimatingUpper, this leaves the upper body alone while the actor is aiming.
	/// </summary>
	private void startAnimatingTorso()
	{
		if( !this.isAiming && animationControls != null )
			animationControls.startAnimatingUpper();
	}
	
	private void stopAnimatingTorso()
	{
		if( animationControls != null )
			animationControls.stopAnimatingUpper();
	}
	
	/// <summary>
	/// Only reached when onDeath set isDying, which requires dyingAnim to be non-null. Once the
	/// clamped animation reaches its end, onFinalDeath runs.
	/// </summary>
	protected virtual void updateDeath()
	{
		AnimationState animState = dyingAnim;
		
		if( animState.normalizedTime >= 1f )
		{
			onFinalDeath();
			return;
		}
		
		animation.CrossFade(dyingAnimName);
	}
	
	public override void takeDamage (int damage)
	{
		if(isDead || isInvincible)
			return;
	
		// Health is kept between 0 and startingHealth. Example with startingHealth 100: damage 250
		// is more than 200 and makes the player explode with a 2 second grace; damage 150 gives a
		// normal death with a 0.01 second grace.
		currentHealth = Mathf.Clamp( currentHealth - damage, 0, startingHealth );
		
		if( currentHealth <= 0 )
		{
			if(damage > startingHealth * 2)
			{
				for(int i = specialConditions.Count - 1; i >= 0; i--)
				{
					specialConditions[i].endEffect(gameObject);
					specialConditions.RemoveAt(i);
				}
	
				foreach( WeaponAutoFire weap in weaponAutoFireScripts )
				{
					weap.ceaseFire();
				}
				
				// explode nulls dyingAnim when a destroyed prefab exists, so onDeath then skips
				// the death animation and goes straight to onFinalDeath.
				explode(transform);
				gracePeriodTimer = GRACE_PERIOD;
				Facades<AudioFacade>.Instance.playSFX(explodeSounds);
			}
			else {
				gracePeriodTimer = 0.01f;
				Facades<AudioFacade>.Instance.playSFX(deathSounds);
			}
			
			onDeath();
		}
	}
	
	private void explode(Transform transformToExplode)
	{
		if(destroyedPrefab == null)
		{
			return;
		}
		
		GameObject destroyed = (GameObject)Instantiate( destroyedPrefab, this.transform.position, this.transform.rotation );
		// The spawned wreck is destroyed automatically after 2 seconds.
		Destroy(destroyed, 2);
		
		dyingAnim = null;
	}
	
	/// <summary>
	/// Turns off movement and animation, ends all special conditions, stops all weapons, fires any
	/// death attacks and tells the HUD the wave failed. Then it either starts the death animation
	/// or finishes at once.
	/// </summary>
	protected override void onDeath ()
	{
		if(Debug.isDebugBuild)
			Debug.Log("Player died.");
		
		if( this.controller != null )
		{
			this.controller.enabled = false;
		}
		
		if(this.animationControls != null)
		{
			animationControls.enabled = false;
		}
		
		currentAimTarget = null;
		for(int i = specialConditions.Count - 1; i >= 0; i--)
		{
			specialConditions[i].endEffect(gameObject);
			specialConditions.RemoveAt(i);
		}

		foreach( WeaponAutoFire weap in weaponAutoFireScripts )
		{
			weap.ceaseFire();
		}
		
		if( heroIndicator != null )
		{
			PrefabSpawner.Destroy(heroIndicator);
		}
		
		if( this.meleeDeathAttack.primaryDamage > 0 )
		{
			MeleeAttack meleeClone = applyMeleeAttackBoosts(this.meleeDeathAttack.GetClone());
			Weapon.FireMeleeAttack(coreTransform.gameObject, meleeClone, firingTargetTags);
		}
		
		if( this.rangedDeathAttack.primaryDamage > 0 )
		{
			Weapon.FireRangedAttack(deathAttackSpawnPoint, rangedDeathAttack, null, transform.position + transform.forward );
		}
		
		
		ScreenManagerHUD hud = ScreenManagerHUD.Instance;
		
		if( hud != null )
		{
			hud.waveFailed();
		}
		
		// Set after the death attacks and the HUD call, so those run while isDead is still false.
		this.isDead = true;
				
		if(dyingAnim != null)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("Player playing death anim.");
			}
			
			isDying = true;
			
			dyingAnim.speed = 1f;
			dyingAnim.time = 0;
		}
		else
		{
			onFinalDeath();
		}
	}
	
	/// <summary>
	/// Deactivating the whole hierarchy and then reactivating only the root hides the model and its
	/// children while keeping this object active, so Update can still count down the grace period.
	/// </summary>
	private void onFinalDeath()
	{
		if(rigidbody != null)
			Destroy(rigidbody);
		
		collider.enabled = false;
		animationControls.enabled = false;
		for(int i = specialConditions.Count - 1; i >= 0; i--)
		{
			specialConditions[i].endEffect(gameObject);
			specialConditions.RemoveAt(i);
		}

		if(Debug.isDebugBuild)
			Debug.Log("Game Over Dude, Game Over!");
		isGameOver = true;
		
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
	}
	
	private void onGracePeriodOver()
	{
		Facades<GameFacade>.Instance.endLevel(true);
	}
	
	/// <summary>
	/// Only horizontal force is kept, scaled by 4, and added to movementOffset. A dying player is
	/// still pushed but not knocked down; a dead player that is no longer dying is ignored.
	/// </summary>
	public override void applyForce(Vector3 direction, float force, bool doKnockDown, bool doGoUp = true)
	{
		if(isDead && !isDying)
		{
			return;
		}
		
		direction.y = 0.0f;
		direction.Normalize();
		
		float trueForce = force * 4;
		Vector3 moveForce = direction * trueForce;
		moveForce.y = 0;
		movementOffset += moveForce;	
				
		if(isDying)
		{
			return;
		}
		
		// The OR keeps an ongoing knockdown from being cancelled by a later push that has no
		// knockdown.
		isBeingKnockedDown |= doKnockDown;
		
		if( doKnockDown )
		{
			// Each knockdown restarts the timer at 1.5 seconds rather than adding to what is left.
			currentKnockBackTime = knockBackTime;
			
			if(animationControls != null)
				animationControls.enabled = false;

			currentKnockBackTime *= 1.5f;
			
			if(knockDownAnim != null) 
			{
				this.stopAnimatingUpper();
			}
			
			// disable the player ->
			setCanMove(false);
			setCanFire(false);
			setCanMelee(false);
			
		}
	}
	public bool AutoFire
	{
		set
		{
			doAutoFire = value;
		}
		
		get
		{
			return doAutoFire;
		}
	}
	
	public override void setCanMove(bool canMove)
	{
		isMovingEnabled = canMove;
	}
	
	public override void setCanFire(bool canFire)
	{
		isFiringEnabled = canFire;
	}
	
	public override void setCanMelee(bool canMelee)
	{
		isMeleeEnabled = canMelee;
	}
	
	private void startAnimatingUpper()
	{
		if( animationControls != null )
			animationControls.startAnimatingUpper();
	}
	
	private void stopAnimatingUpper()
	{
		if( animationControls != null )
			animationControls.stopAnimatingUpper();
	}
	
	public void ceaseFire()
	{
		foreach( WeaponAutoFire weapon in weaponAutoFireScripts )
		{
			weapon.ceaseFire();
		}
	}
		
	/// <summary>
	/// Draws the enemy aim point, this actor's own aim transform and a line to the current target,
	/// using the target's aim transform when it is an Actor.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		if( specialTargetableTransform != null )
		{
			Gizmos.color = Color.Lerp(Color.red, Color.white, .5f);
			Gizmos.DrawLine(transform.position, specialTargetableTransform.position);
			Gizmos.DrawSphere( specialTargetableTransform.position, .125f );
		}
		
		if( aimTargetTransform != null )
		{
			Gizmos.color = Color.Lerp(Color.blue, Color.green, .5f);
			Gizmos.DrawLine(transform.position, aimTargetTransform.position);
			Gizmos.DrawSphere( aimTargetTransform.position, .125f );
		}
		
		if(currentAimTarget != null)
		{
			Actor target = currentAimTarget.GetComponent<Actor>();
			
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, target == null ? this.currentAimTarget.transform.position: target.aimTargetTransform.position);
			Gizmos.DrawSphere( (target == null ? this.currentAimTarget.transform.position: target.aimTargetTransform.position), .125f );
		}
	}
}
