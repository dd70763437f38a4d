using UnityEngine;

/// <summary>
/// Drives legacy looping run and idle animations from how far the object moved each frame, with
/// one-off special clips overriding them.
/// </summary>
public class AnimationControls : MonoBehaviour {

  public float lowerRunAnimSpeed   = 1.2f;
  public float lowerIdleAnimSpeed  = 1.0f;
  public string lowerIdleAnimName  = "idle_02";
  public string lowerRunAnimName   = "run_lower";

  public float upperRunAnimSpeed   = 1.2f;
  public float upperIdleAnimSpeed  = 1.0f;
  public string upperIdleAnimName  = string.Empty; // sometimes upper idle animations are not defined, breaks on some characters
  public string upperRunAnimName   = "run_upper";

  public Vector3 movementThisFrame = Vector3.zero;
  public Vector3 positionLastFrame = Vector3.zero;
  public float movementAnimSpeedRatio = 4.0f;

  private float specialAnimTime = 0f;
  private bool doPlaySpecialAnim = false;
  private bool isActor = false;
  private bool doAnimateUpper = true;
  private bool doRun = false;
  private AnimationState specialAnim = null;
  private AnimationState lowerRun    = null; // must be set up in Start because animation was not retrievable from awake
  private AnimationState lowerIdle   = null;
  private AnimationState upperRun    = null;
  private AnimationState upperIdle   = null;

  private Actor actorScript = null; // may not be there, so make this null

  void Start() {
    actorScript = gameObject.GetComponent<Actor>();
    isActor = actorScript != null;

    // Lower body runs on layer 1 and upper body on layer 2, so upper clips take priority where
    // both animate.
    lowerIdle  = setUpAnim(lowerIdleAnimName , 1);
    lowerRun   = setUpAnim(lowerRunAnimName  , 1);
    upperIdle  = setUpAnim(upperIdleAnimName , 2);
    upperRun   = setUpAnim(upperRunAnimName  , 2);
  }

  /// <summary>
  /// Returns null when the clip is absent; every later use of these states checks for null.
  /// </summary>
  private AnimationState setUpAnim(string animName, int animLayer) {
    AnimationState anim = animation[animName];
    if(anim == null)
      return null;

    anim.wrapMode = WrapMode.Loop;
    anim.layer    = animLayer;

    return anim;
  }

  void Update() {
    // If playing a special animation
    if (doPlaySpecialAnim) {
      // Cancels time scaling: at timeScale 0.5 the speed becomes 2. The 0.001 floor avoids
      // dividing by zero when paused.
      specialAnim.speed = 1/Mathf.Max(0.001f, Time.timeScale); // don't slow down/speed up special anims by time modification
      animation.CrossFade(specialAnim.name);

      specialAnimTime -= AudioFacade.REAL_DELTA_TIME; // don't slow down/speed up special anims by time modification
      // When the animation has completed
      if (specialAnimTime <= 0f) {
        animation.Stop(specialAnim.name);
        doPlaySpecialAnim = false;
        Debug.Log("AnimControls: Special anim [" + specialAnim.name + "] has finished playing on [" + gameObject.name + "]");
      }

      // Skipping the rest keeps run and idle from crossfading over the special clip.
      return;
    }

    // Determine how fast the player is running
    // By movement speed not tied to a rigidbody velocity -- so add player movement back in
    if (isActor) {
      // The actor's own movement offset is added because the transform delta alone misses it.
      movementThisFrame = positionLastFrame - gameObject.transform.localPosition + actorScript.lastUsedMovementDirectionOffest;
    } else {
      movementThisFrame = positionLastFrame - gameObject.transform.localPosition;
    }

    // should only be really moving using x and z
    movementThisFrame.y = 0;

    // save off position
    positionLastFrame = gameObject.transform.localPosition;

    // animations based on magnitude of movement this frame, averaging absolute of x and z
    float frameMovement = (Mathf.Abs(movementThisFrame.x) + Mathf.Abs(movementThisFrame.z))/ Time.deltaTime;
    // frameMovement is in units per second. Moving 0.1 in x and 0.05 in z over 0.05 s gives 3, so
    // the actor runs with factor 3/4 = 0.75 and lower run speed 0.75 × 1.2 = 0.9.
    doRun = frameMovement > 0.2f;
    // running
    if (doRun) {
      // scale animations based on how fast actor is running
      float runSpeedFactor = Mathf.Clamp(frameMovement/movementAnimSpeedRatio, 0.2f, 99);

      // UPPER
      // caution: if you have a combat component script on your character without an upperRun animation defined, it will null out and throw a warning here. That isn't critical.
      if(upperRun != null)
        upperRun.speed = runSpeedFactor * upperRunAnimSpeed;

      // LOWER
      if (lowerRun != null)
        lowerRun.speed = runSpeedFactor * lowerRunAnimSpeed;
    }

    updateLowerMovement();
  }

  /// <summary>
  /// Upper animation is chosen after every Update has run.
  /// </summary>
  private void LateUpdate() {
    // updating upper last due to weird animation context bug
    updateUpperMovement();
  }

  private void updateUpperMovement() {
    // If we aren't animating upper or playing a special animation
    if (!doAnimateUpper || doPlaySpecialAnim) return;

    // Play run or idle upper animation as needed
    if (doRun) {
      if (upperRun != null)
        animation.CrossFade(upperRunAnimName);
    } else {
      if (upperIdle != null)
        animation.CrossFade(upperIdleAnimName);
    }
  }

  private void updateLowerMovement() {

    // Play run or idle animation as needed
    if (doRun) {
      if (lowerRun != null)
        animation.CrossFade(lowerRunAnimName);

    } else {
      if (lowerIdle != null)
        animation.CrossFade(lowerIdleAnimName);
    }
  }

  public void startAnimatingUpper() {
    doAnimateUpper = true;
  }

  public void stopAnimatingUpper() {
    animation.Stop(upperRunAnimName);
    animation.Stop(upperIdleAnimName);

    doAnimateUpper = false;
  }

  public void playSpecialAnim(string specialAnimName) {
    AnimationClip animClip = animation.GetClip(specialAnimName);

    // If the clip doesn't exist then we'll have to attempt a resource load
    if (animClip == null) {
      // Registered under the requested name so the next call finds it with GetClip.
      animClip = Resources.Load(string.Format("CharacterAnimations/{0}", specialAnimName), typeof(AnimationClip)) as AnimationClip;
      animation.AddClip(animClip, specialAnimName);
    }

    Debug.Log("AnimControls: Special anim [" + specialAnimName + "] is being played on [" + gameObject.name + "]");

    // Note: the specialAnim will always be a 'Clip'
    specialAnim = animation[specialAnimName];
    // The countdown uses real time, matching the playback speed set against timeScale.
    specialAnimTime = specialAnim.length;
    doPlaySpecialAnim = true;
  }

}
