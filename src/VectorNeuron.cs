/*
 * Caches four numeric children x, y, z and w as a Vector4, rebuilt at construction and on each
 * change; the setters write the children through setValue.
 */
using DeepThought;
using UnityEngine;

public class VectorNeuron : NeuronEx
{
    private Vector4 _vector;
    private bool _refreshEnabled = true;

    public VectorNeuron(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters)
    {
        RefreshVectorValue();
    }

    public Vector4 vector
    {
        get { return _vector; }
        set { SetVectorValue(value); }
    }

    public float x
    {
        get { return _vector.x; }
        // Writes the child only; the cached vector follows through the onChange refresh.
        set { setValue("x", value); }
    }

    public float y
    {
        get { return _vector.y; }
        set { setValue("y", value); }
    }

    public float z
    {
        get { return _vector.z; }
        set { setValue("z", value); }
    }

    public float w
    {
        get { return _vector.w; }
        set { setValue("w", value); }
    }

    void SetVectorValue(Vector4 value)
    {
        // Refresh is suspended during the four writes so any onChange they raise does not rebuild
        // the cache from half-written children; the cache is set once at the end.
        _refreshEnabled = false;
        x = value.x;
        y = value.y;
        z = value.z;
        w = value.w;
        _refreshEnabled = true;

        _vector = value;
    }

    void RefreshVectorValue()
    {
        Debug.Log("Refresh Vector!");
        _vector = new Vector4(
            (float)getNumber("x"),
            (float)getNumber("y"),
            (float)getNumber("z"),
            (float)getNumber("w")
            );
    }

    public override bool onChange(string changePath)
    {
        if (_refreshEnabled)
            RefreshVectorValue();
        // Returns false after refreshing the cache from the children.
        return false;
    }
}
