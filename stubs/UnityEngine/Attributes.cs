// Stand-in for Unity's script attributes that UniRx names: they only mark code here.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	public sealed class DisallowMultipleComponent : Attribute { }
}
