using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 场景loader，用来处理异步加载场景，完整接入了预期用光照数据，适合用于 resource 和 asset bundle 加载场景。
/// LevelLoader, handle async level load, mark here the prelighting map informattion has been load too.
/// So, this class suit game who use resource or asset bundle system to load scenes
/// </summary>
public class LevelLoader : FensaTra.Singleton<LevelLoader>
{
    /// <summary>
    /// delegate for load complete 
    /// callback, will return the level instance when the loading process is done
    /// </summary>
    /// <param name="lvInstance"> level instance </param>
	public delegate void LoadCompleteCallBack(GameObject lvInstance);
    /// <summary>
    /// call back before level cleanup, do clean things
    /// </summary>
    public delegate void CleanUpCallBack();
    ///  how many light map should be load?
    public static readonly int LightMapCount= 6;
    private ResourceRequest _levelRequest;
    private List<ResourceRequest> _lightingMapRequestList;
	

    private LoadCompleteCallBack _completeCallBack = null;
    private CleanUpCallBack _cleanUpCallBack = null;

    private bool _inLoading = false;
    /// <summary>
    /// current load percent
    /// </summary>
    public float percent { get; private set;}
	
	void Update ()
	{
        if (!_inLoading)
            return;

        // Level prefab plus one request per lightmap; percent is the mean, e.g. level 1.0 and six
        // maps at 0.5 gives 4/7, about 57%.
        float totalRes = 1 + _lightingMapRequestList.Count;
        float progressAll = 0;

        progressAll += _levelRequest.progress;
        for (int i = 0; i < _lightingMapRequestList.Count; i++)
        {
            progressAll += _lightingMapRequestList[i].progress;
        }

        percent = progressAll /totalRes;
       
        Debug.Log("Cur Load Percent:" + percent * 100 + "%");

        // Completion needs every request at progress 1, and a callback; with no callback pending,
        // a finished load keeps polling.
        if ( (progressAll >= totalRes) && ( _completeCallBack != null))
        {
            GameObject levelItem = _levelRequest.asset as GameObject;
            GameObject levelInst = null;
            // If the prefab failed to load, the callback still fires, with null, and lightmaps and
            // cleanup are left untouched.
            if (levelItem)
            {
                // Cleanup runs only once the new prefab is in hand, right before instancing, so
                // the old level stays up while loading.
                if(_cleanUpCallBack != null)
                    _cleanUpCallBack();

                levelInst = (GameObject)Object.Instantiate(levelItem);
                 // Instantiate appends "(Clone)"; restoring the prefab name keeps name lookups
                 // working.
                 levelInst.name = levelItem.name;
                

                List<LightmapData> lightDataList = new List<LightmapData>();
                // Missing textures are skipped, so later maps shift down an index and renderer
                // lightmap indices can point at the wrong entry.
                for (int i = 0; i < _lightingMapRequestList.Count; i++)
                {
                    Texture2D tex = _lightingMapRequestList[i].asset as Texture2D;
                    if (tex)
                    {
                        LightmapData data = new LightmapData();
                       data.lightmapFar = tex;
                        lightDataList.Add(data);
                    }
                }
                LightmapSettings.lightmaps = lightDataList.ToArray();
            }
            _completeCallBack(levelInst);
            // Cleared before the next frame so the callback fires only once per Load.
            _completeCallBack = null;
            _inLoading = false;
        }
	}
    /// <summary>
    /// Load Level
    /// </summary>
    /// <param name="prefabPath"> prefab path </param>
    /// <param name="onComplete"> load complete callback </param>
    /// <param name="cleanUp"> clean up callback </param>
	public void Load(string prefabPath, LoadCompleteCallBack onComplete, CleanUpCallBack cleanUp)
	{
        // A second Load replaces the pending requests and callbacks; the earlier callback never
        // fires.
        _inLoading = true;

        _completeCallBack = onComplete;
        _cleanUpCallBack = cleanUp;

        _levelRequest = Resources.LoadAsync<GameObject>(prefabPath);

        _lightingMapRequestList = new List<ResourceRequest>();
        for (int i = 0; i < LightMapCount; i++)
        {
            // Lightmaps are looked up in a folder named after the prefab path, numbered 0 to
            // LightMapCount-1.
            string lightmapPath = prefabPath + "/Lightmap-" + i + "_comp_light";
            _lightingMapRequestList.Add(Resources.LoadAsync<Texture2D>(lightmapPath));
        }
    }
        
}
