/*
 * Three static methods with empty bodies, so calling any of them does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UnityIOS 
{

	public static void LaunchWebUI(string _url) {}

	public static void ShowSpinner() {}

	public static void HideSpinner() {}
}
