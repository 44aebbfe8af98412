/*
 * Provides prefab and hierarchy helpers. One instantiates a prefab and returns one of its
 * components, throwing when either the prefab or the component is missing. The others build a
 * slash-separated name path from the root, and get or add a component.
 */
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class GameObjectExtensions
    {
        public static T CreateInstance<T>(this GameObject prefab)
        {
            if (prefab == null)
            {
                throw new Exception("Prefab was null!");
            }
            GameObject instance = Object.Instantiate(prefab);
            T behavior = instance.GetComponent<T>();
            if (behavior == null)
            {
                throw new Exception("Unable to find behaviour of type " + typeof(T) +
                                    " on prefab " + prefab.name);
            }
            return behavior;
        }

        public static string GetPath(this GameObject target)
        {
            StringBuilder builder = new StringBuilder();
            BuildPath(target.transform, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Recurses up to the root, inserting each name and a leading slash at the front, so a leaf
        /// under child under root gives "/root/child/leaf".
        /// </summary>
        private static void BuildPath(Transform node, StringBuilder path)
        {
            if (node == null)
            {
                return;
            }
            path.Insert(0, node.name);
            path.Insert(0, "/");
            BuildPath(node.parent, path);
        }

        public static T GetAddComponent<T>(this GameObject target) where T : Component
        {
            // A component already present is returned, so no second copy is added.
            T existing = target.GetComponent<T>();
            if (existing != null)
            {
                return existing;
            }
            return target.AddComponent<T>();
        }
    }
}
