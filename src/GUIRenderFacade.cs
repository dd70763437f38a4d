/*
 * Sets up the GUI cameras on the first initialise message. For each child of the cameras property
 * it creates a camera on a GameObject that survives scene loads, named after the child, and stores
 * the camera under that name for GetCamera. GetCamera logs a warning and returns null for an
 * unknown name.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

using DeepThought;

/// <summary>
/// Makes the GUI's cameras named in the data (each draws the data tree after it renders) and hands
/// them out by name.
/// </summary>
public class GUIRenderFacade : Neuron
{
	//members
	private readonly Dictionary<string, Camera> _cameras = new Dictionary<string, Camera>();
	private bool _hasRunInit;

	//required facade constructor
	public GUIRenderFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<GUIRenderFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch (messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		// Repeated initialise messages return here and so create no duplicate cameras.
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		Neuron cameras = VerifyProperty("cameras", string.Empty);
		for (int i = 0; i < cameras.numChildren; i++)
			createCamera(cameras.getChild(i));
	}

	private void createCamera(Neuron node)
	{
		GameObject cameraObject = new GameObject(node.getName());
		Object.DontDestroyOnLoad(cameraObject);

		Camera camera = cameraObject.AddComponent<Camera>();

		float size;
		Neuron sizeNode = node.tryGetChild("orthographicSize");
		// A missing or unparsable size leaves the camera's default; with the invariant culture,
		// "5.5" reads as 5.5 whatever the device's locale.
		if (sizeNode != null && float.TryParse(sizeNode.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
			camera.orthographicSize = size;

		cameraObject.AddComponent<DeepThoughtCameraPostRender>();

		// A later child with the same name replaces the earlier entry, but the earlier camera
		// object stays in the scene.
		_cameras[node.getName()] = camera;
	}

	public Camera GetCamera(string name)
	{
		Camera camera;
		if (_cameras.TryGetValue(name, out camera))
			return camera;

		Debug.LogWarning("GUIRenderFacade: no camera '" + name + "'");
		return null;
	}
}
