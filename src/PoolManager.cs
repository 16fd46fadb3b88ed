/*
 * Pools objects by name. Spawn reuses an idle item, or else instantiates the loaded asset and tags
 * it with a PoolItem, and then tracks it as active. Despawn moves an item back to the idle list,
 * parents it under PoolItemRoot and deactivates it; DespawnAll does this for every active item of
 * one name. Both root objects are created on first use under a root object that survives scene
 * loads. Despawn ignores objects that carry no PoolItem.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
      /// <summary>
      /// 放置池管理器对象的父物体
      /// </summary>
      private static GameObject poolManagerRoot;

      public static GameObject PoolManagerRoot
      {
            get
            {
                  if (poolManagerRoot == null)
                  {
                        poolManagerRoot = new GameObject("PoolManagerRoot");
                        GameObject.DontDestroyOnLoad(poolManagerRoot);
                  }
                  return poolManagerRoot;
            }
      }

      /// <summary>
      /// 集合字典
      /// </summary>
      private static Dictionary<string, List<PoolItem>> listPool = new Dictionary<string, List<PoolItem>>();

      /// <summary>
      /// 队列字典
      /// </summary>
      private static Dictionary<string, List<PoolItem>> listQueue = new Dictionary<string, List<PoolItem>>();

      /// <summary>
      /// 存储池子对象的父物体
      /// </summary>
      private static GameObject poolItemRoot;

      private static GameObject PoolItemRoot
      {
            get
            {
                  if (poolItemRoot == null)
                  {
                        poolItemRoot = new GameObject("PoolItemRoot");
                        poolItemRoot.transform.SetParent(PoolManagerRoot.transform);
                  }
                  return poolItemRoot;
            }
      }

      /// <summary>
      /// 队列池子对象的根节点
      /// </summary>
      private static GameObject queueItemRoot;

      private static GameObject QueueItemRoot
      {
            get
            {
                  if (queueItemRoot == null)
                  {
                        queueItemRoot = new GameObject("QueueItemRoot");
                        queueItemRoot.transform.SetParent(PoolManagerRoot.transform);
                  }
                  return queueItemRoot;
            }
      }

      /// <summary>
      /// 生成
      /// </summary>
      public static T Spawn<T>(string name, string path, Vector3 position, Transform parent = null) where T : Component
      {
            T t  = null;
            PoolItem poolItem = null;

            // Both lists are created for every name that is ever spawned, and Despawn relies on
            // this when it indexes them by key.
            if (!listPool.ContainsKey(name) || listPool[name] == null)
            {
                  listPool[name] = new List<PoolItem>();
            }
            if (!listQueue.ContainsKey(name) || listQueue[name] == null)
            {
                  listQueue[name] = new List<PoolItem>();
            }

            // Reuse takes the oldest idle item, at index 0.
            if (listPool[name].Count > 0)
            {
                  t = listPool[name][0].GetComponent<T>();
                  listPool[name].RemoveAt(0);
                  poolItem = t.GetComponent<PoolItem>();
                  listQueue[name].Add(poolItem);
            }
            else
            {
                  try
                  {
                        // Any failure during loading or instantiating is rethrown as one exception
                        // that names the asset, and the original exception is dropped.
                        t = GameObject.Instantiate(ResourcesManager.Load<T>(name, path));
                  }
                  catch
                  {
                        throw new System.Exception("对象池加载不到资源" + name);
                  }
                  // A fresh clone gets its PoolItem here so that later despawns can find its key.
                  poolItem = t.gameObject.AddComponent<PoolItem>();
                  listQueue[name].Add(poolItem);
            }
            if (poolItem != null)
            {
                  poolItem.key = name;
            }
            if (t != null)
            {
                  // Without a given parent, active items sit under QueueItemRoot.
                  if (parent == null)
                  {
                        parent = QueueItemRoot.transform;
                  }
                  t.transform.SetParent(parent);
                  t.transform.position = position;
                  // Scale is reset to one on every spawn, while rotation is left as it was.
                  t.transform.localScale = Vector3.one;
            }
            t.gameObject.SetActive(true);
            return t;
      }

      public static void DespawnAll(string name)
      {
            List<PoolItem> listItem;
            if (listQueue.TryGetValue(name,out listItem))
            {
                  // Iterates over a copy because Despawn removes each item from the list being
                  // walked.
                  List<PoolItem> list = new List<PoolItem>();
                  list.AddRange(listItem);
                  foreach(var item in list)
                  {
                        Debug.Log(string.Format("============================{0}",item.gameObject));
                        Despawn(item.gameObject);
                  }
            }
           
      }

      /// <summary>
      /// 消除
      /// </summary>
      public static void Despawn(GameObject item)
      {
            // The key set by Spawn selects both lists; the item moves from active to idle and is
            // hidden.
            PoolItem poolItem = item.GetComponent<PoolItem>();
            if (poolItem != null)
            {       
                  //如果队列中有这个对象，就从队列中移除这个对象，移动到集合中
                  poolItem.transform.SetParent(PoolItemRoot.transform);
                  listQueue[poolItem.key].Remove(poolItem);
                  listPool[poolItem.key].Add(poolItem);
                  poolItem.gameObject.SetActive(false);
            }
      }
}
