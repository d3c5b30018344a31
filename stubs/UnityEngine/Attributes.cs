// Stand-in for the Unity engine's inspector attributes: they mark fields and do nothing else.
using System;

namespace UnityEngine {
	/// <summary>A heading above fields in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	/// <summary>Saves (and so copies on Instantiate) a non-public field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
