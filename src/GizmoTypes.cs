/// <summary>
/// Three named choices, WIRE, SOLID and NO_COLLIDER, valued 0, 1 and 2.
/// </summary>
public enum GizmoTypes
{
	WIRE,
	SOLID,
	NO_COLLIDER
}
