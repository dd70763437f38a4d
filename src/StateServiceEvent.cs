/*
 * Callback signature for state service events, which receives a Neuron payload.
 */
using DeepThought;

	public delegate void StateServiceEvent(Neuron eData);
