/*
 * Relays this camera's post-render event to the root neuron of the shared DeepThoughtBehaviour
 * instance.
 */
using UnityEngine;

public sealed class DeepThoughtCameraPostRender : MonoBehaviour 
{
	private DeepThoughtBehaviour deepThought;
	
	private void Start()
	{
		deepThought = DeepThoughtBehaviour.Instance;
	}
			
	private void OnPostRender()
	{
		// Skips quietly until both exist.
		if(deepThought != null && deepThought.RootNeuron != null) {
			deepThought.RootNeuron.PostRender();
		}
	}
}
