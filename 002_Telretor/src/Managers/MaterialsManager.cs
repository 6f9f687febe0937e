/*
 * Loads every Material under the Resources folder Materials once and indexes it by asset name for
 * lookups by string. Initialize must run before any lookup, because both fields are null until
 * then.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Telretor.Managers 
{
    /// <summary>
    /// Support class of MaterialsManager
    /// MANAGING ALL SIMPLE MATERIALS IN PROJECT
    /// </summary>
    public static class MaterialsManager
    {
        private static Material[] materials;
        private static Dictionary<string, Material> materialsByName;

        public static void Initialize() {
            materials = Resources.LoadAll<Material>("Materials");

            materialsByName = new Dictionary<string, Material>();

            // Two materials with one name stop initialization with that name in the message,
            // rather than one silently hiding the other.
            foreach(var m in GetMaterials()) {
                try {
                    materialsByName.Add(m.name, m);
                }
                catch(System.ArgumentException) {
                    throw new System.ArgumentException("Material with name <b>" + m.name + "</b> already added to the dictionary");
                }
            }
        }

        public static IEnumerable<Material> GetMaterials() => materials;

        public static Material GetMaterialByName(string name) {
            try {
                // A missing name is rethrown as KeyNotFoundException with the name in the message.
                return materialsByName[name];
            }
            catch(KeyNotFoundException) {
                throw new KeyNotFoundException("Material with name <b>" + name + "</b> did not found");
            }
        }
    }
}
