using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every character: health, speed, weapons and aiming, timed special conditions and the
/// attacks and sounds of its death. PlayerController builds the hero on it; an Actor on its own is
/// an enemy: it takes damage, and its death destroys it.
/// </summary>
public class Actor : MonoBehaviour {

	// HEALTH //
	public int baseHealth = 100;
	[HideInInspector]
	public int startingHealth = 0;
	[HideInInspector]
	public int currentHealth = 0;
	public bool isInvincible = false;
	protected bool isDead = false;
	public bool IsDead { get { return isDead; } }

	// MOVEMENT //
	public float baseSpeed = 50;
	[HideInInspector]
	public float currentSpeed = 0;
	// How fast a push (movementOffset) dies away: the share lost each second.
	public float friction = 8f;
	protected Vector3 movementOffset;
	// The part of the push used this frame (AnimationControls adds it to the frame's motion).
	[HideInInspector]
	public Vector3 lastUsedMovementDirectionOffest;
	public bool isBigBoy = false;
	protected bool canMove = true;
	protected bool canFire = true;
	protected bool canMelee = true;

	// ATTACKS AND ARMOUR //
	[System.NonSerialized]
	public AttackEffects attackEffects = new AttackEffects();
	[System.NonSerialized]
	public ArmourEffects armourEffects = new ArmourEffects();
	public string[] firingTargetTags = new string[0];
	public MeleeAttack meleeDeathAttack = new MeleeAttack();
	public RangedAttack rangedDeathAttack = new RangedAttack();
	public Transform deathAttackSpawnPoint;
	// The attack given to the first weapon (SetPrimaryProjectile); null keeps the weapon's own.
	protected RangedAttack primaryProjectile;
	[System.NonSerialized]
	public Weapon[] weaponScripts = new Weapon[0];
	[System.NonSerialized]
	public WeaponAutoFire[] weaponAutoFireScripts = new WeaponAutoFire[0];

	// AIMING //
	[System.NonSerialized]
	public AimingPart[] aimingParts;
	// The body's centre: where it aims from.
	public Transform coreTransform;
	// The point others aim at on this actor.
	public Transform aimTargetTransform;
	// A scratch transform for aiming sums.
	protected Transform aimingGyro;
	[System.NonSerialized]
	public GameObject currentAimTarget;
	public float aimingAccuracy = 1;
	protected bool isAiming = false;

	// SPECIAL CONDITIONS //
	protected List<SpecialCondition> specialConditions = new List<SpecialCondition>();
	private float speedBoost = 0;

	// SOUNDS //
	public AudioClip[] deathSounds;
	public AudioClip[] explodeSounds;

	protected virtual void Start()
	{
		init();
	}

	public virtual void init()
	{
		// Fresh per-life state: a copy made from a prefab must not share these with the template.
		specialConditions = new List<SpecialCondition>();
		attackEffects = new AttackEffects();
		armourEffects = new ArmourEffects();
		speedBoost = 0;
		movementOffset = Vector3.zero;
		lastUsedMovementDirectionOffest = Vector3.zero;
		isDead = false;

		if( coreTransform == null )
		{
			coreTransform = transform;
		}

		if( aimTargetTransform == null )
		{
			aimTargetTransform = new GameObject("AimTransform").transform;
			aimTargetTransform.parent = transform;
		}
		// Others aim at the core, or a unit up when the core is the feet.
		aimTargetTransform.position = (coreTransform == transform)? transform.position + Vector3.up : coreTransform.position;

		if( aimingGyro == null )
		{
			aimingGyro = new GameObject("AimingGyro").transform;
			aimingGyro.parent = transform;
		}

		if( deathAttackSpawnPoint == null )
		{
			deathAttackSpawnPoint = coreTransform;
		}

		if( aimingParts == null )
		{
			aimingParts = new AimingPart[0];
		}

		meleeDeathAttack = (meleeDeathAttack == null)? new MeleeAttack() : meleeDeathAttack.GetClone();
		rangedDeathAttack = (rangedDeathAttack == null)? new RangedAttack() : rangedDeathAttack.GetClone();
		rangedDeathAttack.targetTags = firingTargetTags;

		setDeathSounds();
		resetHealth();
		resetSpeed();
		RefreshWeaponScripts();

		setCanMove(true);
		setCanFire(true);
		setCanMelee(true);
	}

	/// <summary>
	/// Per frame for an actor that is not the hero (PlayerController has its own Update): timed
	/// conditions, aiming and any push it was given.
	/// </summary>
	protected virtual void Update()
	{
		if( isDead )
			return;

		if( aimingParts != null && aimingParts.Length > 0 )
		{
			updateAiming();
		}

		updateSpecialConditions();
		updateMovementOffset();

		CharacterController controller = GetComponent<CharacterController>();
		if( controller != null && controller.enabled )
		{
			controller.Move(lastUsedMovementDirectionOffest);
		}
		else
		{
			transform.position += lastUsedMovementDirectionOffest;
		}
	}

	// HEALTH //

	public void resetHealth()
	{
		// Never below 1, so an actor does not begin its life dead.
		startingHealth = Mathf.Max(1, baseHealth + armourEffects.health);
		currentHealth = startingHealth;
	}

	public virtual void takeDamage(int damage)
	{
		if(isDead || isInvincible)
			return;

		currentHealth = Mathf.Clamp(currentHealth - damage, 0, startingHealth);

		if( currentHealth <= 0 )
		{
			// A blow of over twice the starting health blows the actor apart.
			playSounds(damage > startingHealth * 2 ? explodeSounds : deathSounds);
			onDeath();
		}
	}

	protected virtual void onDeath()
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

		if( meleeDeathAttack.primaryDamage > 0 )
		{
			Weapon.FireMeleeAttack(coreTransform.gameObject, applyMeleeAttackBoosts(meleeDeathAttack.GetClone()), firingTargetTags);
		}

		if( rangedDeathAttack.primaryDamage > 0 )
		{
			Weapon.FireRangedAttack(deathAttackSpawnPoint, rangedDeathAttack, null, transform.position + transform.forward);
		}

		isDead = true;
		currentAimTarget = null;

		Destroy(gameObject);
	}

	/// <summary>
	/// Fills deathSounds and explodeSounds. An actor's own come from its data (the prefab); the
	/// hero's are set by PlayerController.
	/// </summary>
	protected virtual void setDeathSounds()
	{
		if( deathSounds == null )
			deathSounds = new AudioClip[0];
		if( explodeSounds == null )
			explodeSounds = deathSounds;
	}

	private void playSounds(AudioClip[] clips)
	{
		if( clips != null && clips.Length > 0 && Facades<AudioFacade>.Instance != null )
		{
			Facades<AudioFacade>.Instance.playSFX(clips);
		}
	}

	// MOVEMENT //

	public void resetSpeed()
	{
		currentSpeed = baseSpeed * (1 + armourEffects.speedDecimal + speedBoost);
	}

	public void addSpeedBoost(float amount)
	{
		speedBoost += amount;
		resetSpeed();
	}

	/// <summary>
	/// Pushes the actor along the flattened direction: force × 4 units, dying away with friction.
	/// </summary>
	public virtual void applyForce(Vector3 direction, float force, bool doKnockDown, bool doGoUp = true)
	{
		if(isDead)
			return;

		direction.y = 0;
		direction.Normalize();
		movementOffset += direction * force * 4;
	}

	protected void updateMovementOffset()
	{
		// The push moves the actor by offset × time and fades by friction each second, so a push of
		// 8 units with friction 8 carries it about 1 unit in all.
		lastUsedMovementDirectionOffest = movementOffset * Time.deltaTime;
		movementOffset = Vector3.Lerp(movementOffset, Vector3.zero, Mathf.Clamp01(friction * Time.deltaTime));

		if( movementOffset.magnitude < 0.01f )
		{
			movementOffset = Vector3.zero;
		}
	}

	protected bool isGrounded
	{
		get
		{
			CharacterController controller = GetComponent<CharacterController>();
			if( controller != null && controller.enabled )
			{
				return controller.isGrounded;
			}

			return transform.position.y <= 0.01f;
		}
	}

	public virtual void setCanMove(bool canMove)
	{
		this.canMove = canMove;
	}

	public virtual void setCanFire(bool canFire)
	{
		this.canFire = canFire;

		if( !canFire )
		{
			foreach( WeaponAutoFire weap in weaponAutoFireScripts )
			{
				weap.ceaseFire();
			}
		}
	}

	public virtual void setCanMelee(bool canMelee)
	{
		this.canMelee = canMelee;
	}

	/// <summary>
	/// Picks the death and knock-down clip names for the body size: a big body's clips end in "_big".
	/// </summary>
	protected void setUpDefaultAnims(bool isBigBoy, ref string dyingAnimName, ref string knockDownAnimName)
	{
		if( !isBigBoy )
			return;

		if( !string.IsNullOrEmpty(dyingAnimName) && !dyingAnimName.EndsWith("_big") )
			dyingAnimName += "_big";

		if( !string.IsNullOrEmpty(knockDownAnimName) && !knockDownAnimName.EndsWith("_big") )
			knockDownAnimName += "_big";
	}

	// WEAPONS //

	public void SetPrimaryProjectile(RangedAttack attack)
	{
		primaryProjectile = attack;
	}

	/// <summary>
	/// Finds the weapons in this actor's hierarchy and gives each its next attack with this actor's
	/// boosts: the first weapon gets the primary projectile when one is set, the others their own.
	/// </summary>
	public void RefreshWeaponScripts()
	{
		weaponScripts = GetComponentsInChildren<Weapon>();
		weaponAutoFireScripts = GetComponentsInChildren<WeaponAutoFire>();

		for(int i = 0; i < weaponAutoFireScripts.Length; i++)
		{
			WeaponAutoFire autoFire = weaponAutoFireScripts[i];
			autoFire.weaponScript = autoFire.GetComponent<Weapon>();

			RangedAttack source = (i == 0)? primaryProjectile : null;

			if( source == null && autoFire.weaponScript != null )
			{
				source = autoFire.weaponScript.getDefaultAttack();
			}

			if( source == null )
			{
				source = new RangedAttack();
			}

			autoFire.nextRangedAttack = applyRangedAttackBoosts(source.GetClone());
		}
	}

	protected RangedAttack applyRangedAttackBoosts(RangedAttack attack)
	{
		attack.primaryDamage *= 1 + attackEffects.rangedAttackDamage;
		attack.range = Mathf.Max(0, attack.range + attackEffects.rangedAttackRange);
		attack.projectileSpeed *= 1 + attackEffects.rangedAttackProjectileSpeed;
		attack.targetTags = firingTargetTags;
		return attack;
	}

	protected MeleeAttack applyMeleeAttackBoosts(MeleeAttack attack)
	{
		attack.primaryDamage *= 1 + attackEffects.meleeAttackDamage;
		attack.targetTags = firingTargetTags;
		return attack;
	}

	// AIMING //

	/// <summary>
	/// The point an aimer should shoot at on this actor.
	/// </summary>
	public virtual Transform getAimTarget(Transform aimerTransform, float accuracyRating, float projectileSpeed)
	{
		return aimTargetTransform;
	}

	/// <summary>
	/// Turns the aiming parts toward the current target, or back to rest without one.
	/// </summary>
	protected void updateAiming()
	{
		isAiming = currentAimTarget != null && currentAimTarget.activeInHierarchy;

		Vector3 targetPosition = Vector3.zero;

		if( isAiming )
		{
			Actor targetActor = currentAimTarget.GetComponent<Actor>();
			Transform aimAt = (targetActor == null)? null : targetActor.getAimTarget(coreTransform, aimingAccuracy, 0);
			targetPosition = (aimAt != null)? aimAt.position : currentAimTarget.transform.position;
		}

		foreach( AimingPart part in aimingParts )
		{
			if( part != null )
			{
				part.aim(targetPosition, isAiming);
			}
		}
	}

	// SPECIAL CONDITIONS //

	public void addSpecialCondition(SpecialCondition condition)
	{
		if( isDead || condition == null )
			return;

		specialConditions.Add(condition);
		condition.startEffect(gameObject);
	}

	protected void updateSpecialConditions()
	{
		for(int i = specialConditions.Count - 1; i >= 0; i--)
		{
			// An ending effect may have cleared the list (a death): check the bounds.
			if( i >= specialConditions.Count )
				continue;

			if( specialConditions[i].updateEffect(gameObject, Time.deltaTime) )
			{
				SpecialCondition ended = specialConditions[i];
				specialConditions.RemoveAt(i);
				ended.endEffect(gameObject);
			}
		}
	}
}
