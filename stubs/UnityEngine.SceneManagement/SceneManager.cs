// Stand-in for Unity's SceneManager: loading the scene destroys every object not kept by DontDestroyOnLoad.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) g.DestroyNow();
		}
	}
}
