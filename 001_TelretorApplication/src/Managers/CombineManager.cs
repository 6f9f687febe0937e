/*
 * Merges the meshes of a node's child mesh filters into a single mesh on the node itself and then
 * hides the merged children. It acts only when the node has its own MeshFilter and at least one
 * child. Initialize subscribes to no events.
 */
using System.Collections.Generic;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class CombineManager
	{
		public static void Initialize()
		{
			Subscribe();
		}

		static void Subscribe()
		{
		}

		public static void CombineMesh(Node target)
		{
			if (target.GetComponent<MeshFilter>() != null && target.transform.childCount > 0)
			{
				var meshFilters = target.GetComponentsInChildren<MeshFilter>(true);
				var combineInstances = new List<CombineInstance>(meshFilters.Length);
				Material material = target.GetComponent<MeshRenderer>().sharedMaterial;

				for (var i = 0; i < meshFilters.Length; i++)
				{
					if (meshFilters[i].gameObject == target.gameObject) continue;
					if (meshFilters[i].sharedMesh == null) continue;
					// Children tagged BoostPlate or NoCombine stay active and separate, as do
					// filters that have no mesh.
					if (meshFilters[i].gameObject.tag == "BoostPlate") continue;
					if (meshFilters[i].gameObject.tag == "NoCombine") continue;
					var instance = new CombineInstance();
					instance.mesh = meshFilters[i].sharedMesh;
					// Each part is placed using the child's local position, rotation and scale,
					// which are read relative to that child's own parent.
					instance.transform = Matrix4x4.TRS(meshFilters[i].transform.localPosition, meshFilters[i].transform.localRotation, meshFilters[i].transform.localScale);
					combineInstances.Add(instance);

					meshFilters[i].gameObject.SetActive(false);
					// This is overwritten for each merged child, so the target gets the material
					// of the last child merged, or keeps its own if no child merges.
					material = meshFilters[i].GetComponent<MeshRenderer>().sharedMaterial;
				}

				target.GetComponent<MeshRenderer>().material = material;
				target.GetComponent<MeshFilter>().mesh = new Mesh();
				target.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstances.ToArray());
				target.Activate();
			}
		}
	}
}
