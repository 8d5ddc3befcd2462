/*
 * Caches sprites from asset bundles under StreamingAssets/AB, loaded either at once or through a
 * coroutine queue that runs one load at a time. AssetDir holds finished SpriteBundles by name and
 * AsyncAssetDir holds queued ones. AsyncWorkState marks a running coroutine, and
 * LoadNextAsyncAsset starts the next entry when that flag is clear. AsyncLoadCoroutine moves a
 * bundle from the queue into AssetDir when its load ends, while AddAsset can take a name out of
 * the queue and load it synchronously. SpriteBundle reads every asset of a bundle as a Sprite into
 * SpriteDir, then unloads the bundle and keeps the sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class AssetbundleLoader: SingletonComponent<AssetbundleLoader>
{
    public Dictionary<string, SpriteBundle> AssetDir = null;
    public Dictionary<string, SpriteBundle> AsyncAssetDir = null;

    /// <summary>
    /// True from when a coroutine starts until it ends or is stopped, which keeps at most one
    /// bundle loading at a time.
    /// </summary>
    private bool AsyncWorkState = false;


    /// <summary>
    /// Both maps exist from construction, so any later call finds them ready.
    /// </summary>
    public AssetbundleLoader()
    {
        AssetDir = new Dictionary<string, SpriteBundle>();
        AsyncAssetDir = new Dictionary<string, SpriteBundle>();
    }

    /// <summary>
    /// 异步获取加载状态
    /// </summary>
    public bool AsyncCheck(string name)
    {
        // Meant to be polled. The first call for an unknown name queues an async load and returns
        // false; later calls report the queued bundle's isFinish until it moves to AssetDir, then
        // true.
        bool result = false;
        if (AsyncAssetDir.ContainsKey(name))
        {
            result = AsyncAssetDir[name].isFinish;
        
        }else if (AssetDir.ContainsKey(name))
        {
            result = true;
        }else
        {
            LoadAsset(name, true);
        }

        return result;
    }

    public void LoadAsset(string assetName, bool isAsync = false)
    {
        // A name already in AssetDir is ignored in either mode.
        if (AssetDir.ContainsKey(assetName))
        {
            #region 资源已经存在,可能还在加载中
            return;
            #endregion
        }

        if (isAsync)
        {
            AddAssetAsync(assetName);
        }else
        {
            AddAsset(assetName);
        }

    }

    /// <summary>
    /// Cancels the running load and the whole queue; queued bundles must be requested again. The
    /// bundle of the cancelled request is unloaded.
    /// </summary>
    public void StopAllAsync()
    {
        StopAllCoroutines();
        foreach (SpriteBundle bundle in AsyncAssetDir.Values)
        {
            bundle.Release();
        }
        AsyncAssetDir.Clear();
        AsyncWorkState = false;
    }

    #region 同步添加
    private void AddAsset(string name)
    {
        if (!AssetDir.ContainsKey(name))
        {
            // A synchronous load replaces any queued async one; if that one is in flight (not
            // always the first entry, as removed slots are reused) its coroutine is stopped, its
            // bundle unloaded and the next is started.
            if (AsyncAssetDir.ContainsKey(name))
            {
                if(AsyncAssetDir[name].BundleCreateRequest == null)
                {
                    AsyncAssetDir.Remove(name);
                }else
                {
                    StopAllCoroutines();
                    AsyncAssetDir[name].Release();
                    AsyncAssetDir.Remove(name);
                    AsyncWorkState = false;
                    LoadNextAsyncAsset();
                }
            }
            // SpriteBundle(name) loads from disk immediately, blocking until done; a failed load
            // is not cached.
            SpriteBundle bundle = new SpriteBundle(name);
            if (bundle.isFinish)
            {
                AssetDir.Add(name, bundle);
            }
        }
    }
    #endregion

    #region 异步添加
    private void AddAssetAsync(string name)
    {
        if (AssetDir.ContainsKey(name))
        {
            #region 已有资源
            return;
            #endregion
        }

        if(AsyncAssetDir.ContainsKey(name))
        {
            #region 已有异步资源
            return;
            #endregion
        }

        // The bundle is created empty and queued; LoadNextAsyncAsset starts it at once if no other
        // load is running.
        SpriteBundle bundle = new SpriteBundle();
        AsyncAssetDir.Add(name, bundle);
        LoadNextAsyncAsset();
    }

    private IEnumerator AsyncLoadCoroutine(string name, SpriteBundle spriteBundle)
    {
        yield return spriteBundle.LoadAssetAsync(AssetbundleLoader.GetAssetPath(name));
        // If a synchronous load cached the name meanwhile, this copy is released and the cached
        // one kept. Otherwise the bundle moves to AssetDir whether or not its load succeeded, and
        // isFinish tells which.
        if (!AssetDir.ContainsKey(name))
        {
            if (AsyncAssetDir.ContainsKey(name))
            {
                AsyncAssetDir.Remove(name);
            }
            AssetDir.Add(name, spriteBundle);
        }else
        {
            spriteBundle.Release();
        }
        // The flag is cleared first so that LoadNextAsyncAsset can pick the next queued bundle.
        AsyncWorkState = false;
        LoadNextAsyncAsset();
    }

    public void LoadNextAsyncAsset()
    {
        if (AsyncAssetDir.Count > 0 && AsyncWorkState != true)
        {
            AsyncWorkState = true;
            // Only the first entry from enumeration is started; the break ends the loop after one.
            foreach (var item in AsyncAssetDir)
            {
                StartCoroutine(AsyncLoadCoroutine(item.Key, item.Value));
                break;
            }
        }
    }
    #endregion
    #region 卸载相关
    /// <summary>
    /// Releases and forgets the bundle if it is cached; the result is false in every case.
    /// </summary>
    public bool UnloadBundle(string bundleName, bool forceUnload)
    {

        if (AssetDir.ContainsKey(bundleName))
        {
            AssetDir[bundleName].Release();
            AssetDir.Remove(bundleName);
        }

        return false;
    }


    #endregion
    #region 请求相关

    public Sprite LoadSprite(string assetName, string spriteName)
    {
        Sprite result = null;
        assetName = assetName.ToLower();
        // The bundle name is looked up from spriteName in SpriteDirectory and replaces the
        // assetName passed in.
        assetName = Singleton<SpriteDirectory>.Instance.GetParam(spriteName);
        if (!AssetDir.ContainsKey(assetName))
        {
            AddAsset(assetName);
        }

        // If AddAsset could not load the bundle, the name is absent and this indexer throws
        // KeyNotFoundException.
        if (AssetDir[assetName].isFinish && AssetDir[assetName].SpriteDir.ContainsKey(spriteName))
        {
           
            result = AssetDir[assetName].SpriteDir[spriteName];
        }
        else
        {
            // An unfinished bundle, or one missing the sprite, is dropped and loaded once more; if
            // the sprite is still absent, the dictionary indexer throws.
            AssetDir.Remove(assetName);
            AddAsset(assetName);
            result = AssetDir[assetName].SpriteDir[spriteName];
        }
        return result;
    }
    #endregion


    #region 加载API

    public static string GetAssetPath(string assetName)
    {
        // For "ui" this gives the StreamingAssets folder followed by /AB/ui.
        return Application.streamingAssetsPath + "/AB/" + assetName;
    }

    #endregion
}

public class SpriteBundle
{
	/// <summary>
	/// Maps sprite name to sprite; AddBundleAssetToDir builds it and Release empties it.
	/// </summary>
	public Dictionary<string, Sprite> SpriteDir = null;
    /// <summary>
    /// Set true only after AddBundleAssetToDir has filled SpriteDir.
    /// </summary>
    public bool isFinish = false;
    // The async request in flight, so Release can unload its bundle when the load is cancelled.
    public AssetBundleCreateRequest BundleCreateRequest = null;

    public SpriteBundle(string path)
    {
        LoadAsset(path);
    }

    public SpriteBundle()
    {

    }
    private void LoadAsset(string name)
    {
        string path = AssetbundleLoader.GetAssetPath(name);
        Utils_Time.AddTimeSpan("LoadAsset" + path);
        isFinish = false;
        // Blocks until the file is read; LoadFromFile returns null when it cannot load the bundle.
        AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
        if (assetBundle != null)
        {
            AddBundleAssetToDir(assetBundle);
        }
        else
        {
            // Failed load: the name is not in the loader's cache yet, and AddAsset leaves it out.
            AssetbundleLoader.Instance.UnloadBundle(name, true);
        }

        Utils_Time.AddTimeSpan("LoadAsset" + path);
    }

    public IEnumerator LoadAssetAsync(string path)
    {
        Utils_Time.AddTimeSpan("AnyscLoad" + path);
        isFinish = false;
        BundleCreateRequest = AssetBundle.LoadFromFileAsync(path);
        // Waits until Unity finishes the request; a failed load leaves isFinish false and
        // BundleCreateRequest still set.
        yield return BundleCreateRequest;
        AssetBundle assetBundle = BundleCreateRequest.assetBundle;
        if (assetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            yield break;
        }
        AddBundleAssetToDir(assetBundle);
        Utils_Time.AddTimeSpan("AnyscLoad" + path);
        // Cleared after success so that a later Release does not unload this bundle's sprites.
        BundleCreateRequest = null;
    }

    private void AddBundleAssetToDir(AssetBundle assetBundle)
    {
        SpriteDir = new Dictionary<string, Sprite>();
        string[] assetNames = assetBundle.GetAllAssetNames();
        for (int i = 0; i < assetNames.Length; i++)
        {
            // Each asset is loaded as a Sprite and keyed by its own name; on a repeated name the
            // first one is kept.
            Sprite asset = assetBundle.LoadAsset<Sprite>(assetNames[i]);

            if (SpriteDir.ContainsKey(asset.name))
            {
                continue;
            }
            SpriteDir.Add(asset.name, asset);
            
        }

        // Unload(false) frees the bundle but keeps the sprites already loaded, so SpriteDir stays
        // usable.
        assetBundle.Unload(false);
        isFinish = true;
        Resources.UnloadUnusedAssets();
    }
    public void Release()
    {
        if (SpriteDir != null)
        {
            SpriteDir.Clear();
        }
        if (BundleCreateRequest != null && BundleCreateRequest.assetBundle != null)
        {
            // Unload(true) also destroys the objects loaded from this bundle.
            BundleCreateRequest.assetBundle.Unload(true);
        }
        BundleCreateRequest = null;
    }
}
