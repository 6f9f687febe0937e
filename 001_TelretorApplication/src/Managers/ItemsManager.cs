/*
 * Loads the hat, skin and emotion catalogues from JSON, restores each item's unlock state and
 * remaining ad count from StorageManager, and keeps track of which item is selected in each
 * catalogue. Load builds one ItemStructure per catalogue and then loads them in turn, so every
 * Item gets its index and the structure's name before it reads storage. Unlocking or selecting
 * goes through an ItemStructure, which saves all its items and its current index after each
 * change. Callers reach a catalogue through GetStructure, which works only after Initialize has
 * filled the static data.
 */
using Random = UnityEngine.Random;

using System;
using System.Collections.Generic;

using UnityEngine;

using Telretor;
using Telretor.Application;
using Telretor.Managers;

namespace Telretor.Application.Managers {
	public static class ItemsManager {
		public enum ItemType {
			None,
			Skin,
			Hat,
			Emotion
		}

		public enum UnlockType {
			None,
			Random,
			FollowFacebook,
			FollowInstagram,
			FollowTwitter,
			Video
		}


		[Serializable]
        public class Data {
			/// <summary>
			/// Filled by Load in a fixed order of hats, skins, emotions. GetStructure returns the
			/// first entry whose itemType matches.
			/// </summary>
			public List<ItemStructure> itemStructures = new List<ItemStructure>();

			[Serializable]
			public class ItemStructure {
				public string name;
				public ItemType itemType;

				public List<Item> items = new List<Item>();

				/// <summary>
				/// Persisted under the key name + "CurrentIndex", for example "HatsCurrentIndex".
				/// It is kept in step with currentItem by both SelectItem overloads.
				/// </summary>
				public int currentIndex;
				public Item currentItem;

				public void Save() {
					foreach(var item in items) item.Save();

					StorageManager.SetInt(this.name + "CurrentIndex", currentIndex);
				}

				/// <summary>
				/// Each item's index and name must be set before its Load, because both make up its
				/// storage keys. An item at position 3 in "Skins" reads "ItemState_Skins3".
				/// </summary>
				public void Load() {
					for (int i = 0; i < items.Count; i++) {
						items[i].index = i;
						items[i].name = this.name;

						items[i].Load();
					}

					// When nothing is stored, the default is 0, so the first item starts out
					// selected.
					currentIndex = StorageManager.GetInt(this.name + "CurrentIndex", 0);
					currentItem = items[currentIndex];
				}

				public void UnlockItem(int index) {
					items[index].UnLockItem();

					Save();
				}

				public void UnlockItem(Item item) {
					item.UnLockItem();

					Save();
				}

				public void SelectItem(int index) {
					currentItem = items[index];
					currentIndex = index;

					Save();
				}

				/// <summary>
				/// Takes the index from the item itself, so the item must come from this
				/// structure's list, where Load assigned its index.
				/// </summary>
				public void SelectItem(Item item) {
					currentItem = item;
					currentIndex = item.index;

					Save();
				}
			}
		}

		public static Data data;

		[Serializable]
        public class Item {
			public UnlockType unlockType;
			public State itemState;
			public int price;
			public int adsCount;

			public int index;
			public string name;

			/// <summary>
			/// Per-item mesh and animation names, resolved through the nested Data class below.
			/// </summary>
			public Data data;

			[Serializable]
			public enum State {
				Locked,
				UnLocked,
				Current
			}

			/// <summary>
			/// The keys join the structure name and the index with no separator, so renaming a
			/// structure in Load changes every key and the old saved values are no longer found.
			/// </summary>
			public void Save() {
				StorageManager.SetInt($"ItemState_{this.name}{this.index}", (int)itemState);
				StorageManager.SetInt($"ItemAdsLeft_{this.name}{this.index}", adsCount);
			}

			public void Load() {
				// The first item of every catalogue is treated as unlocked and returns early. Its
				// stored state and ad count are never read.
				if(this.index == 0) {
					this.itemState = State.UnLocked;
					return;
				}

				this.itemState = (State) StorageManager.GetInt($"ItemState_{this.name}{this.index}", 0);
				// Falls back to the adsCount already on the item from the JSON, so an item that
				// has never been saved keeps its configured count.
				this.adsCount = StorageManager.GetInt($"ItemAdsLeft_{this.name}{this.index}", adsCount);
			}

			public void UnLockItem() {
				this.itemState = State.UnLocked;
			}

			/// <summary>
			/// For Video items, each call uses up one ad and saves the new count. With adsCount 3,
			/// the first two calls return false and the third unlocks the item. Any other unlock
			/// type unlocks at once. The unlocked state is written only when a later Save runs.
			/// </summary>
			public bool TryUnLockItem() {
				if (unlockType == UnlockType.Video) {
					this.adsCount--;

					Save();

					if (this.adsCount <= 0) {
						UnLockItem();
						return true;
					}

					return false;
				} else {
					UnLockItem();
					return true;
				}
			}

			[Serializable]
            public class Data {
				public string mesh;
				public string animation;

				public string GetAnimation() {
					return animation;
				}

                public Mesh GetMesh() {
					// An empty mesh name gives null without calling MeshesManager.
					return mesh == "" ? null : Telretor.Managers.MeshesManager.GetMeshByName(mesh);
                }
			}
		}

		// Methods

		// public
		public static void Initialize() {
			Load();
			Subscribe();
		}

		// private
		private static void Subscribe() {
			
		}

		public static Data.ItemStructure GetStructure(ItemType type) {
			foreach (var structure in data.itemStructures) {
				if (structure.itemType == type) return structure;
			}

			// Thrown when no loaded structure has the requested type, for example when this is
			// called before Initialize.
			throw new Exception("Structure didn't found");
		}

		private static void Save() {
			foreach(var structure in data.itemStructures) structure.Save();
		}

		private static void Load() {
			data = new Data();

			// The names assigned here are storage-key prefixes, so changing them resets saved
			// progress for that catalogue.
			var hatsStructure = Json.Get<Data.ItemStructure>("structure.hats");
			hatsStructure.name = "Hats";
			hatsStructure.itemType = ItemType.Hat;
			data.itemStructures.Add(hatsStructure);

			var skinsStructure = Json.Get<Data.ItemStructure>("structure.skins");
			skinsStructure.name = "Skins";
			skinsStructure.itemType = ItemType.Skin;
			data.itemStructures.Add(skinsStructure);

			var emotionsStructure = Json.Get<Data.ItemStructure>("structure.emotions");
			emotionsStructure.name = "Emotion";
			emotionsStructure.itemType = ItemType.Emotion;
			data.itemStructures.Add(emotionsStructure);

			foreach (var structure in data.itemStructures) structure.Load();
		}
	}
}
