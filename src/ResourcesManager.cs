/*
 * Loads assets from Resources using path plus name, and caches each result by name alone. It also
 * offers instantiate helpers and a coroutine-based async load that reports progress. The static
 * cache is never emptied, so a name keeps the first asset loaded for it, including a null result
 * when nothing was found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ResourcesManager : SingleBase<ResourcesManager>
{
    static Dictionary<string, Object> dicResources = new Dictionary<string, Object>();

    public static Sprite GetSprite(string name,bool isUI = true)
    {
        string path ="";
        if (isUI)
        {
            path = "";
        }
        else
        {
            path = "";
        }
        return Load<Sprite>(name, path); 
    }

    public static GameObject Load(string name, string path)
    {
        if (dicResources.ContainsKey(name))
        {
            return dicResources[name] as GameObject;
        }
        // The cache key is the name alone, so two paths that share a name share one entry.
        GameObject item = Resources.Load<GameObject>(path + name);
        dicResources[name] = item;
        return item;
    }

    /// <summary>
    /// Same name-keyed cache as Load, so each name is loaded once whatever type is asked for.
    /// </summary>
    public static T Load<T>(string name, string path) where T : Object
    {
        if (dicResources.ContainsKey(name))
        {
            return dicResources[name] as T;
        }
        T item = Resources.Load<T>(path + name);
        dicResources[name] = item;
        return item;
    }

    /// <summary>
    /// 加载物体
    /// </summary>
    public static T Instantiate<T>(string name, string path) where T : Object
    {
        // Loading goes through the cache, so repeated calls clone the same loaded asset.
        return Object.Instantiate<T>(Load<T>(name, path));
    }



    /// <summary>
    /// 克隆引用物体
    /// </summary>
    public static T Instantiate<T>(T t) where T : Object
    {
        return Object.Instantiate<T>(t);
    }




    public void LoadAsync<T>(string name,string path,System.Action<float> progressCallBack = null, System.Action<T> completeCallBack = null) where T: Object
    {
        string p = string.Format("{0}{1}", path, name);
        // Runs as a managed task. Path and name are joined here, and the result is not cached.
        TaskManager.CreateTask(YieldLoadAsync<T>(p, progressCallBack, completeCallBack), true);
    }

    IEnumerator YieldLoadAsync<T>(string path,System.Action<float> progressCallBack,System.Action<T> completeCallBack) where T: Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(path);
        // The progress callback fires once per frame until loading is done; it is not called again
        // on completion, so the last value it receives is an in-progress one.
        while (true)
        {
            if (request.isDone)
            {
                break;
            }
            else
            {
                if (progressCallBack != null)
                {
                    progressCallBack(request.progress);
                }
                yield return request.progress;
            }
        }
        //加载完成
        if (completeCallBack != null)
        {
            // The callback receives null if nothing was found at the path.
            completeCallBack((T)request.asset);
        }
    }
}
