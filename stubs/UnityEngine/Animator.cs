// Stand-in for Unity's Animator and StateMachineBehaviour: an animator here has no controller, so no state machine behaviours.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
	public abstract class StateMachineBehaviour : ScriptableObject { }

	public class Animator : Behaviour
	{
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
	}
}
