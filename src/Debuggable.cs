/*
 * Attributes that tag members with a display name for a debug tool, and the float variants add a
 * minimum, maximum and delta. The base attribute may sit on any target, while each subclass
 * narrows itself to fields, methods or properties with its own AttributeUsage. PhysicsManager's
 * properties show the property variants in use.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public class DebuggableAttribute : Attribute
{
	/// <summary>
	/// Set once by the constructor from the attribute argument, e.g. "[Ball]Gravity" for
	/// PhysicsManager.Gravity.
	/// </summary>
	public readonly string name;

	public DebuggableAttribute (string name) { this.name = name; }
}

[AttributeUsage(AttributeTargets.Field)]
public class DebuggableBool : DebuggableAttribute
{
	public DebuggableBool (string name) : base(name) { }
}

[AttributeUsage(AttributeTargets.Field)]
public class DebuggableFloat : DebuggableAttribute
{
	public float minValue;
	public float maxValue;
	public float delta;

	public DebuggableFloat (string name, float minValue, float maxValue, float delta) : base(name)
	{
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.delta = delta;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class DebuggableFunction : DebuggableAttribute
{
	public DebuggableFunction (string name) : base(name) { }
}

[AttributeUsage(AttributeTargets.Property)]
public class DebuggablePropertyBool : DebuggableAttribute
{
	public DebuggablePropertyBool (string name) : base(name) { }
}

[AttributeUsage(AttributeTargets.Property)]
public class DebuggablePropertyEnum : DebuggableAttribute
{
	public DebuggablePropertyEnum (string name) : base(name) { }
}

[AttributeUsage(AttributeTargets.Property)]
public class DebuggablePropertyFloat : DebuggableAttribute
{
	public float minValue;
	public float maxValue;
	public float delta;

	public DebuggablePropertyFloat (string name, float minValue, float maxValue, float delta) : base(name)
	{
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.delta = delta;
	}
}
