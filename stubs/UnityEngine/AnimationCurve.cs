// Stand-in for Unity's AnimationCurve: named by UniRx's inspectable reactive property; no member is used.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve { }
}
