/*
 * Deactivates a GameObject, then destroys it, passing true when the application is not playing.
 */
using Unity.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
	public static void DeactivateAndDestroy(this GameObject gameObject)
	{
		gameObject.SetActive(false);
		gameObject.Destroy(!Application.isPlaying);
	}
}
