using UnityEngine;

namespace Telretor.Application.Settings
{
    /// <summary>
    /// A colour scheme of a level; SchemesManager picks one of Schemes/Base for each level.
    /// </summary>
    [CreateAssetMenu(menuName = "Telretor/Application/Scheme")]
    public class Scheme : ScriptableObject
    {
    }
}
