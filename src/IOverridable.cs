/*
 * Lets an object apply overriding settings taken from a Neuron node.
 */
using DeepThought;

public interface IOverridable
{
    void Override(Neuron node);
}
