using UnityEngine;

/// <summary>
/// A bone that turns toward the aim target (waist, arm, elbow). Each frame it goes the weight's
/// share of the way from where it is to where it should point, so it eases onto the target.
/// </summary>
public class AimingPart
{
	public Transform partTransform;
	// Added to the look rotation, for bones whose length does not run along their forward axis.
	public Vector3 rotationOffset;
	// Share of the turn taken each frame, 0..1.
	public float weight;

	private Quaternion restLocalRotation;

	public AimingPart(GameObject part, Vector3 rotationOffset, float weight)
	{
		this.partTransform = (part == null)? null : part.transform;
		this.rotationOffset = rotationOffset;
		this.weight = Mathf.Clamp01(weight);

		if( partTransform != null )
		{
			restLocalRotation = partTransform.localRotation;
		}
	}

	public void aim(Vector3 targetPosition, bool hasTarget)
	{
		if( partTransform == null )
			return;

		Quaternion wanted = restLocalRotation;

		if( hasTarget && (targetPosition - partTransform.position).magnitude > 0.01f )
		{
			Quaternion current = partTransform.localRotation;
			partTransform.LookAt(targetPosition);
			partTransform.localRotation = partTransform.localRotation * Quaternion.Euler(rotationOffset);
			wanted = partTransform.localRotation;
			partTransform.localRotation = current;
		}

		partTransform.localRotation = Quaternion.Slerp(partTransform.localRotation, wanted, weight);
	}
}
