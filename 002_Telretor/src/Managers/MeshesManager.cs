/*
 * Loads every Mesh under the Resources folder Models once and keys it by asset name. Initialize
 * must run before GetMeshes or GetMeshByName, since both fields are null until then.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Telretor.Managers 
{
    /// <summary>
    /// Support class of MeshesManager
    /// MANAGING ALL SIMPLE MESHES OF THE PROJECT
    /// </summary>
    public static class MeshesManager
    {
        private static Mesh[] meshes;
        private static Dictionary<string, Mesh> meshesByName;

        public static void Initialize() {
            meshes = Resources.LoadAll<Mesh>("Models");

            meshesByName = new Dictionary<string, Mesh>();

            // A duplicate mesh name aborts initialization and reports that name.
            foreach(var m in GetMeshes()) {
                try {
                    meshesByName.Add(m.name, m);
                }
                catch(System.ArgumentException) {
                    throw new System.ArgumentException("Mesh with name <b>" + m.name + "</b> already added to the dictionary");
                }
            }
        }

        public static IEnumerable<Mesh> GetMeshes() => meshes;

        public static Mesh GetMeshByName(string name) {
            // Unknown names are rethrown as KeyNotFoundException naming the mesh.
            try {
                return meshesByName[name];
            }
            catch(KeyNotFoundException) {
                throw new KeyNotFoundException("Mesh with name <b>" + name + "</b> did not found");
            }
        }
    }
}
