/*
 * Exercises two managers under the frame-stepping engine: UmengDataManager's round timer, which
 * counts from startNewGame and survives a scene load, and BoxCController, which turns its collider
 * off after BoxDisableTime.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ManagerTests
{
    [Fact]
    public void GameTimeCountsFramesFromTheRoundStartAndOutlivesAMapLoad()
    {
        Run.Fresh();
        Engine.Frames(30);
        UmengDataManager umeng = Singleton<UmengDataManager>.Instance;
        umeng.startNewGame();
        Engine.Frames(61);
        // The 30 frames before startNewGame are not counted; the 61 after it give 2.
        Assert.Equal(2, umeng.getCurrentGameTime());

        GameObject mapObject = new GameObject("tree");
        SceneManager.LoadSceneAsync("Main1");
        Engine.Frames(1);
        // Unity's bool check is false for the destroyed tree, so the load did clear scene objects
        // while the manager stayed the same live instance.
        Assert.False(mapObject);
        Assert.Same(umeng, Singleton<UmengDataManager>.Instance);
        Assert.True(umeng);
    }

    [Fact]
    public void BombColliderStopsHittingAfterItsTime()
    {
        Run.Fresh();
        GameObject bomb = new GameObject("bomb");
        BoxCollider box = bomb.AddComponent<BoxCollider>();
        bomb.AddComponent<BoxCController>().BoxDisableTime = 0.5f;
        Engine.Frames(15);
        Assert.True(box.enabled);
        // 15 frames leave the box on and two more turn it off, placing the 0.5 cut between them.
        Engine.Frames(2);
        Assert.False(box.enabled);
    }
}
