using UnityEngine;

/// <summary>
/// Plays the named interface sounds. There is no audio output here, so a sound is logged.
/// </summary>
public class GUISounds : MonoBehaviour
{
    private static GUISounds _instance;

    public static GUISounds Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void PlaySound(string soundName)
    {
        Debug.Log("GUISounds: " + soundName);
    }
}
