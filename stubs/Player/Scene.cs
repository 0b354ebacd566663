// Stand-in for the game's first Unity scene: the objects DataManager and the other scene scripts look up,
// built in code (engine scenes are not written), with DataManager's fields set as the inspector would.
using UnityEngine;

public static class Scene
{
    public static void Build()
    {
        // UI: the NGUI root, the top exp bar, the level label, tips, skill board, guide, in-game HUD
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        uiRoot.AddComponent<UIRootController>();
        GameObject exp = Child(uiRoot, "exp");
        exp.AddComponent<UISlider>().value = 0f;
        exp.AddComponent<ExpScaler>();
        ExpAnimation expAnimation = exp.AddComponent<ExpAnimation>();
        expAnimation.label = Child(exp, "Label").AddComponent<UILabel>();
        GameObject levelBg = Child(uiRoot, "levelBg");
        levelBg.AddComponent<UISprite>().spriteName = "level_bg";
        UILabel level = Child(levelBg, "level").AddComponent<UILabel>();
        level.text = "LV 1";
        GameObject tipsPanel = Child(uiRoot, "UITipsPanel");
        tipsPanel.AddComponent<UIPanel>();
        tipsPanel.AddComponent<TipsScaler>();
        GameObject skillObject = Child(uiRoot, "SkillObject");
        for (int i = 1; i <= 9; i++)
        {
            GameObject skill = Child(skillObject, "skill" + i);
            skill.AddComponent<UISprite>();
            skill.AddComponent<UIButton>();
            Child(skill, "Label").AddComponent<UILabel>();
        }
        GameObject guideUI = Child(uiRoot, "GuideUI");
        Child(guideUI, "Label").AddComponent<UILabel>();
        Child(guideUI, "hand").AddComponent<UISprite>().spriteName = "hand";
        GameObject gameUI = Child(uiRoot, "GameUI");
        GameObject rank = Child(gameUI, "rankObject");
        for (int i = 1; i <= 5; i++) Child(rank, "rank" + i).AddComponent<UILabel>();
        Child(rank, "mine").AddComponent<UILabel>();

        // the joysticks
        GameObject joyparent = new GameObject("joyparent");
        GameObject moveJoy = Child(joyparent, "MoveJoy");
        moveJoy.AddComponent<EasyJoystick>();
        GameObject arrowJoy = Child(joyparent, "ArrowJoy");
        arrowJoy.AddComponent<EasyJoystick>();

        // the camera rig
        GameObject rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(0f, 10f, -2f);
        GameObject camera = Child(rig, "Camera");
        camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographicSize = 5f;
        Animation shake = rig.AddComponent<Animation>();
        shake.clips = "CamShake:0.3";
        rig.AddComponent<CameraManager>().m_camera = cam;
        GameObject eventSystem = new GameObject("EventSystem");

        // DataManager and the world's containers, its children so that they live through map loads
        GameObject root = new GameObject("DataManager");
        DataManager dm = root.AddComponent<DataManager>();
        dm.ArrowObjects = Child(root, "ArrowObjects");
        dm.Background = Child(root, "Background");
        dm.ObstacleObjects = Child(root, "ObstacleObjects");
        dm.ExpObjects = Child(root, "ExpObjects");
        dm.HPObjects = Child(root, "HPObjects");
        dm.AIObjects = Child(root, "AIObjects");
        dm.BabyObjects = Child(root, "BabyObjects");
        dm.ExpObj = Child(root, "ExpObj");
        dm.HPObj = Child(root, "HPObj");
        dm.wall = Child(root, "wall");
        dm.BG = Child(root, "BG");
        dm.screenshadow1 = Child(root, "screenshadow1").transform;
        GameObject monsters = Child(root, "Monster");
        monsters.tag = "Monster";
        for (int i = 1; i <= 6; i++)
            Child(monsters, i.ToString()).transform.position = new Vector3(Mathf.Cos(i * Mathf.PI / 3f) * 12f, 1f, Mathf.Sin(i * Mathf.PI / 3f) * 12f);
        dm.ExpArticle = exp;
        dm.SkillObject = skillObject;
        dm.moveJoy = moveJoy;
        dm.arrowJoy = arrowJoy;
        dm.GuideUI = guideUI;
        dm.GameUI = gameUI;
        dm.UIRoot = uiRoot;
        dm.camera = camera;
        dm.rankObject = rank;
        dm.UITipsPanel = tipsPanel;
        dm.cameraShakeAni = shake;
        dm.level = level;
        dm.joyparent = joyparent;
        dm.eventSystem = eventSystem;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
