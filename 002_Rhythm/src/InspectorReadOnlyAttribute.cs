using UnityEngine;

/// <summary>
/// Marks a serialized field that the inspector shows but does not let be edited; it changes
/// nothing at run time.
/// </summary>
public class InspectorReadOnlyAttribute : PropertyAttribute
{
}
