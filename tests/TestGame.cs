using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does (DeepThoughtRef with the DeepThought prefab, the GUILayout
/// prefab, Engine.Frame) on a new device, and drives it with the host's own commands.
/// </summary>
public static class TestGame
{
    public static void Start(string storeKey = null, bool keepDevice = false)
    {
        Engine.Reset();
        Prime31.GoogleIAB.testReset();
        // What a new process starts with: these statics would otherwise keep the last start's state.
        SetStatic(typeof(ScreenManagerIncentivePopUp), "_incentiveScreenDock", null);
        SetStatic(typeof(ScreenManagerUpgradeScreen), "currentPageIdx", 10);
        SetStatic(typeof(ScreenManagerUpgradeScreen), "requestedProductNumber", -1);
        SetStatic(typeof(SignIn.SignInService), "_isSignedIn", false);
        SetStatic(typeof(PurchaseFacade), "_hasInternet", false);
        foreach (EventInfo e in typeof(PurchaseFacade).GetEvents())
            SetStatic(typeof(PurchaseFacade), e.Name, null);
        if (!keepDevice)
            ((IDictionary)typeof(PlayerPrefs).GetField("_store", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Program.Start();
        if (storeKey != null)
            Node("BrainPurchaseFacade/storeCredentials/googlePlay/api_key").Text = storeKey;
    }

    /// <summary>A host command: frames N, press KEY, click SCREEN/BUTTON, send, open, spawn.</summary>
    public static void Run(string command) { Program.Run(command); }

    public static void Frames(int count) { Run("frames " + count); }

    public static DeepThought.Neuron Node(string path) { return DeepThoughtBehaviour.Instance.RootNeuron.getNeuron(path); }

    public static string Location { get { return Facades<FlowFacade>.Instance.CurrentLocation; } }

    /// <summary>Whether the last frame drew this text.</summary>
    public static bool Shows(string text) { return Engine.Drawn.Contains("label \"" + text + "\""); }

    public static bool ShowsTexture(string name) { return Engine.Drawn.Contains("texture " + name); }

    public static T Screen<T>(string name) where T : Component
    {
        return GameObject.Find("GUILayout(Clone)").transform.Find(name).GetComponent<T>();
    }

    static void SetStatic(System.Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }
}
