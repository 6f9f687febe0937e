/*
 * Builds one Pool for each prefab whose component type implements IPoolable and hands out pooled
 * instances by type. Lookups by a single type need the exact runtime type of the prefab, while the
 * plural GetPools methods also gather pools whose prefab type derives from T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Managers 
{
    public static class PoolsManager
    {
        private static List<Pool> pools;
        private static Dictionary<Type, Pool> poolsByTypes;

        public static void Initialize() {
            pools = new List<Pool>();
            poolsByTypes = new Dictionary<Type, Pool>();

            // Pools are keyed by the prefab's runtime type, so two poolable prefabs with the same
            // component type make Dictionary.Add throw.
            foreach(var p in GetPoolable()) {
                var pool = new Pool(p);
                pools.Add(pool);
                poolsByTypes.Add(p.GetType(), pool);
            }
        }

        public static T CreateElement<T>() where T: Node => GetPool<T>().Create() as T;
        public static Node CreateElement(Type type) => GetPool(type).Create();

        /// <summary>
        /// This is an exact-type lookup: a T without its own pool throws KeyNotFoundException, even
        /// when a subclass has a pool.
        /// </summary>
        public static Pool GetPool<T>() where T: Node => poolsByTypes[typeof(T)];
        public static Pool GetPool(Type type) => poolsByTypes[type];
        public static IEnumerable<Pool> GetPools<T>() where T: Node => pools.Where(pool => { var type = pool.GetReference().GetType(); return type == typeof(T) || type.IsSubclassOf(typeof(T)); });

        public static IEnumerable<T> GetPoolElements<T>() where T: Node => GetPool<T>().GetElements().Cast<T>();

        public static IEnumerable<T> GetPoolsElements<T>() where T: Node {
            foreach(var pool in GetPools<T>()) {
                foreach(var element in pool.GetElements()) {
                    yield return (T)element;
                }
            }
        }

        /// <summary>
        /// ToList copies the active elements into a new list before the caller iterates over them.
        /// </summary>
        public static IEnumerable<T> GetPoolActiveElements<T>() where T: Node => GetPool<T>().GetActiveElements().ToList().Cast<T>();

        public static IEnumerable<T> GetPoolsActiveElements<T>() where T: Node {
            foreach(var pool in GetPools<T>()) {
                foreach(var element in pool.GetActiveElements().ToList()) {
                    yield return (T)element;
                }
            }
        }

        /// <summary>
        /// Lazy: prefabs are loaded from PrefabsManager only as the caller enumerates.
        /// </summary>
        private static IEnumerable<Node> GetPoolable() {
            foreach(var p in PrefabsManager.GetPrefabs()) {
                if(typeof(IPoolable).IsAssignableFrom(p.GetType())) {
                    yield return p;
                }
            }
        }
    }
}
