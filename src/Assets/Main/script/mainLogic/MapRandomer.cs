/*
 * Chooses a map id and loads the matching scene. randomMapId picks 1–2 for the low arena type and
 * 1–9 otherwise, because integer Random.Range excludes its maximum, and then reloads the tile map.
 * randomMap later loads the scene named "Main" plus that id through a coroutine after a 0.2 second
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapData
{
    public Color SkyColor;
    public Color EquatorColor;
    public Color GroundColor;
}

/// <summary>
/// 地图更新
/// </summary>
public class MapRandomer : Singleton<MapRandomer>
{
    private int currentMapId = 1;
    public float mapSize = 0;
    private float minSize = 40f;

    //地图对象表
    private  Dictionary<int, Object> mapObjectList = new Dictionary<int, Object>();


    public void onStart()
    {
    }

    /// <summary>
    /// 初始化地图
    /// </summary>
    public void initMap(int mapId)
    {
        // Ids outside 1–9 are ignored, and currentMapId is not changed here.
        if (mapId >= 1 && mapId < 10)
            loadScene(mapId);
    }

    /// <summary>
    /// 随机地图
    /// </summary>
    public void randomMapId()
    {
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow)
            currentMapId = UnityEngine.Random.Range(1, 3);
        else
            currentMapId = UnityEngine.Random.Range(1, 10);

        Singleton<TileMapManager>.Instance.readTileMap();
    }

    /// <summary>
    /// 重新加载地图
    /// 目前地图位置和 无法实现随机目标的加载
    /// </summary>
    public void randomMap()
    {
        loadScene(currentMapId);
    }

    private void loadScene(int sceneId)
    {
        StartCoroutine(loadSceneIE(sceneId));
    }

    private IEnumerator loadSceneIE(int sceneId)
    {
        yield return new WaitForSeconds(0.2f);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Main" + sceneId);
    }

    public int getCurrentMapId()
    {
        return currentMapId;
    }

}
