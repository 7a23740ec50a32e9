// Stand-in for UnityEngine's script attributes (HideInInspector, SerializeField, Range, Space,
// ExecuteInEditMode) and the enums SendMessageOptions and ForceMode. The attributes only mark code:
// the stand-in's Instantiate reads SerializeField, nothing reads the others (there is no inspector).
using System;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute (float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public readonly float height;

		public SpaceAttribute (float height) { this.height = height; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum ForceMode { Force, VelocityChange }
}
