using UnityEngine;

/// <summary>
/// The game camera: keeps its offset from its target (the hero when none is set), easing after it,
/// and gives the ground-plane directions the hero's controls move along.
/// </summary>
public class CameraFollowScript : MonoBehaviour {

	private static CameraFollowScript _instance;
	public static CameraFollowScript Instance { get { return _instance; } }

	private static Camera _currentCamera;
	public static Camera CurrentCamera { get { return _currentCamera; } }

	// Followed object; when none is set the camera follows the hero.
	public Transform target;
	// Where the camera sits from the target; it looks at the target from there.
	public Vector3 offset = new Vector3(0, 12, -10);
	// Share of the way to its place closed each second; 0 or less snaps.
	public float followSpeed = 5;

	void Awake()
	{
		_instance = this;
		_currentCamera = GetComponent<Camera>();
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
			_currentCamera = null;
		}
	}

	void Start()
	{
		Transform followed = getTarget();

		if( followed != null )
		{
			transform.position = followed.position + offset;
		}

		// The view angle is fixed from the offset, so the move directions stay the same.
		transform.LookAt(transform.position - offset);
	}

	void LateUpdate()
	{
		Transform followed = getTarget();

		if( followed == null )
			return;

		Vector3 wanted = followed.position + offset;

		if( followSpeed <= 0 )
		{
			transform.position = wanted;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(followSpeed * Time.deltaTime));
		}
	}

	private Transform getTarget()
	{
		if( target != null )
			return target;

		return (PlayerController.Instance != null)? PlayerController.Instance.transform : null;
	}

	/// <summary>
	/// The camera's right, flattened onto the ground plane.
	/// </summary>
	public Vector3 getRightVector()
	{
		Vector3 right = transform.right;
		right.y = 0;
		return right.normalized;
	}

	/// <summary>
	/// The camera's view direction flattened onto the ground plane (its up when it looks straight down).
	/// </summary>
	public Vector3 getForwardVector()
	{
		Vector3 forward = transform.forward;
		forward.y = 0;

		if( forward.magnitude < 0.001f )
		{
			forward = transform.up;
			forward.y = 0;
		}

		return forward.normalized;
	}
}
