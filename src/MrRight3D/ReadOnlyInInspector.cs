using UnityEngine;

namespace MrRight3D
{
    /// <summary>
    /// Marks a field shown but not editable in the inspector.
    /// </summary>
    public class ReadOnlyInInspectorAttribute : PropertyAttribute
    {
    }
}
