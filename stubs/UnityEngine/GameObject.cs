// Engine stand-in: a plain replacement for the engine's GameObject: a named holder of components.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene, with its transform and components.
    /// </summary>
    public class GameObject
    {
        private readonly List<Component> mComponents = new List<Component>();

        public string name;

        public Transform transform { get; }

        /// <summary>
        /// Builds a named object with its transform at the origin.
        /// </summary>
        public GameObject(string rName)
        {
            name = rName;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Creates a component of the type and attaches it to this object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T();
            lComponent.gameObject = this;
            mComponents.Add(lComponent);
            return lComponent;
        }

        /// <summary>
        /// The first attached component of the type, or null.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T) { return (T)lComponent; }
            }

            return null;
        }
    }
}
