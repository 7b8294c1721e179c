// Stand-in for Unity's script attributes (they only mark code here); RequireComponent adds the named components.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	public sealed class DisallowMultipleComponent : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
