// Stand-in for PathologicalGames PoolManager: named spawn pools that instantiate, reuse and despawn copies of prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

		public static SpawnPool CreatePool(string name)
		{
			SpawnPool pool = new GameObject(name).AddComponent<SpawnPool>();
			pool.Register();
			return pool;
		}

		public static void Reset()
		{
			Pools.pools.Clear();
		}
	}

	public class SpawnPoolsDict
	{
		internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(key, out pool) || pool == null)
					throw new KeyNotFoundException("PoolManager: no pool named \"" + key + "\"");
				return pool;
			}
			set { pools[key] = value; }
		}
	}

	public sealed class SpawnPool : MonoBehaviour
	{
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
		readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();
		string poolName;

		void Awake()
		{
			Register();
		}

		internal void Register()
		{
			poolName = gameObject.name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.pools.TryGetValue(poolName, out registered) && ReferenceEquals(registered, this))
				PoolManager.Pools.pools.Remove(poolName);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab.transform, pos, rot);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			List<Transform> idle;
			if (!despawned.TryGetValue(prefab, out idle))
				despawned[prefab] = idle = new List<Transform>();
			idle.RemoveAll(t => t == null);
			Transform inst;
			if (idle.Count > 0)
			{
				inst = idle[0];
				idle.RemoveAt(0);
				inst.position = pos;
				inst.rotation = rot;
				inst.gameObject.SetActive(true);
			}
			else
			{
				GameObject copy = (GameObject)Instantiate(prefab.gameObject, pos, rot);
				copy.name = prefab.name + Count(prefab).ToString("000");
				inst = copy.transform;
				inst.parent = transform;
			}
			spawned[inst] = prefab;
			inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			Transform prefab;
			if (instance == null || !spawned.TryGetValue(instance, out prefab))
			{
				UnityStub.Engine.Print("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			spawned.Remove(instance);
			instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.parent = transform;
			instance.gameObject.SetActive(false);
			despawned[prefab].Add(instance);
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && spawned.ContainsKey(instance);
		}

		// Each prefab numbers its own copies, as PoolManager's prefab pools do (none is idle when a copy is made).
		int Count(Transform prefab)
		{
			int n = 0;
			foreach (Transform p in spawned.Values)
				if (p == prefab) n++;
			return n;
		}
	}
}
