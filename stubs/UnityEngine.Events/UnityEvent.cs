// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	public abstract class UnityEventBase<D> where D : Delegate
	{
		protected readonly List<D> calls = new List<D>();
		public void AddListener(D call) => calls.Add(call);
		public void RemoveListener(D call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
	}

	public class UnityEvent : UnityEventBase<UnityAction> { public void Invoke() { foreach (var c in calls.ToArray()) c(); } }
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> { public void Invoke(T0 a) { foreach (var c in calls.ToArray()) c(a); } }
	/// <summary>
	/// These three have no Invoke here, unlike Unity, where UnityEvents of two to four arguments
	/// invoke their listeners.
	/// </summary>
	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> { }
	public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>> { }
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase<UnityAction<T0, T1, T2, T3>> { }
}
