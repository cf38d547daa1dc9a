using UnityEngine;

namespace MrRight3D
{
    /// <summary>
    /// Marks a string field that holds an id unique in its scene.
    /// </summary>
    public class AutoGenerateIdAttribute : PropertyAttribute
    {
    }
}
