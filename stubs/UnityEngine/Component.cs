// Engine stand-in: plain replacements for the engine's Component and MonoBehaviour.
namespace UnityEngine
{
    /// <summary>
    /// Something attached to a GameObject.
    /// </summary>
    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>
    /// A scripted component.
    /// </summary>
    public class MonoBehaviour : Component
    {
    }
}
