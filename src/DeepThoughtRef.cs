using UnityEngine;

public class DeepThoughtRef : MonoBehaviour {

	public GameObject deepThought;

	void Awake () 
	{	
		Application.runInBackground = true; //allows simulation to run in background even when application is not focused
		
		// FindObjectOfType skips inactive objects, so an inactive DeepThoughtBehaviour still leads
		// to a second instance.
		if(FindObjectOfType(typeof(DeepThoughtBehaviour)) == null) //if this instance of DeepThought doesn't exist in scene then instantiate it.
		{		
			Instantiate(deepThought); //instantiate reference to DeepThought prefab within the scene
		}
	}
}
