/*
 * NeuronEx subclass that adds no behaviour; its constructor only passes through to the base.
 */
using DeepThought;

public class SignalProcessorNeuron : NeuronEx
{
    public SignalProcessorNeuron(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters)
    {
    }
}
