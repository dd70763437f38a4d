/*
 * Drives a scene object's local position from neuron data. The neuron's text is the path given to
 * GameObject.Find. On initialise and on every change the object is looked up while still missing,
 * then set to the "position" child vector or, when that child is absent, to its first-seen local
 * position plus the "offset" child vector.
 */
using System;
using DeepThought;
using UnityEngine;

public class TransformNeuron : NeuronEx
{
    private Transform _transform;
    private VectorNeuron _position;
    private VectorNeuron _offset;
    private Vector4 _initialPosition;

    public TransformNeuron(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters)
    {
        // Children are resolved once here; a child that is not a VectorNeuron becomes null, and
        // "position" wins over "offset" when both exist.
        _position = tryGetChild("position") as VectorNeuron;
        _offset = tryGetChild("offset") as VectorNeuron;
    }

    private bool FindTransform()
    {
        if (_transform == null)
        {
            var path = Text;
            var go = GameObject.Find(path);
            if (go != null)
            {
                _transform = go.transform;
                // The Vector3 is widened to a Vector4 with w 0 and captured once, so repeated
                // offsets do not add up.
                _initialPosition = _transform.localPosition;
                Debug.Log("Found transform! " + path);
                return true;
            }
            Debug.LogWarning("Could not find transform " + path);
        }

        return false;
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        switch (messageItem.getName())
        {
            case INITIALISE_STRING:
                Refresh(null);
                break;
        }
    }

    private void Refresh(string changePath)
    {
        Debug.Log("Transform change!");

        if (_transform == null)
        {
            if (!FindTransform())
                return;
        }

        if (_position != null)
        {
            // A null path from initialise applies everything; otherwise only changes whose path
            // contains "position" apply.
            if (changePath == null || changePath.Contains("position"))
            {
                _transform.localPosition = _position.vector;
            }
        }
        else if(_offset != null)
        {
            if (changePath == null || changePath.Contains("offset"))
            {
                // The w component is dropped when the Vector4 is converted back to the Vector3
                // position.
                _transform.localPosition = _initialPosition + _offset.vector;
            }
        }
    }

    public override bool onChange(string changePath)
    {
        Refresh(changePath);
        return true;
    }
}
