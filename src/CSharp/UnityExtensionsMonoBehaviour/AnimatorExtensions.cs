/*
 * Fetches an Animator's state machine behaviours of one type and logs an error naming the type and
 * animator when none exist. The array is returned either way.
 */
using UnityEngine;

namespace BravaNex
{
	public static class AnimatorExtensions
	{
		public static T[] GetBehavioursSafe<T>(this Animator animator) where T : StateMachineBehaviour
		{
			var array = animator.GetBehaviours<T>();
			if (array == null || array.Length == 0)
				Debug.LogErrorFormat("Expected to find behaviours of type {0} on animator '{1}', but found none.", typeof(T), animator.name);
			return array;
		}
	}
}
