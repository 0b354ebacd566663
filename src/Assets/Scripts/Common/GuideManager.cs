/*
 * Runs the tutorial as steps in m_step. startGuide spawns EXP_NUMBER pickups in front of the
 * player. eatExp, called per pickup eaten, moves on after the last one and spawns a dummy to
 * shoot. shootOver marks the first game done and, 2 s later, endGuide hides GuideUI, clears
 * GameValues and opens the start UI. Calls that arrive in the wrong step return without effect.
 */
using UnityEngine;

/// <summary>
/// 第一次游戏的引导：先吃经验，再射倒一个木头人；结束后清除第一次游戏的标记，回到开始界面
/// GuideUI 的子物体：Label 提示文字，hand 拉弓的手势
/// </summary>
public class GuideManager : Singleton<GuideManager>
{
    public const int EXP_NUMBER = 3;

    public bool isInGuide;
    private int m_step;//1 吃经验，2 射击，3 结束
    private int m_expLeft;

    public void startGuide()
    {
        isInGuide = true;
        m_step = 1;
        m_expLeft = EXP_NUMBER;
        Vector3 p = Singleton<GameValues>.Instance.player.transform.position;
        for (int i = 0; i < EXP_NUMBER; i++)
        {
            GameObject exp = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
            exp.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
            // For i = 0, 1, 2 the x offsets are -1.5, 0 and 1.5, all 2 units ahead at height 0.5.
            exp.transform.position = new Vector3(p.x + (i - 1) * 1.5f, 0.5f, p.z + 2f);
        }
        showGuide("guide_eat", false);
    }

    public void eatExp()
    {
        // The decrement only runs in step 1, because of short-circuiting; with 3 pickups the third
        // call brings it to 0 and goes on.
        if (m_step != 1 || --m_expLeft > 0)
        {
            return;
        }
        m_step = 2;
        Vector3 p = Singleton<GameValues>.Instance.player.transform.position;
        GameObject dummy = Singleton<GameValues>.Instance.createCharacter(1, EPlayerType.eGuide);
        dummy.transform.parent = Singleton<GameValues>.Instance.AIObjects.transform;
        // The dummy stands 4 units ahead, beyond the pickups.
        dummy.transform.position = new Vector3(p.x, 1, p.z + 4f);
        dummy.GetComponent<CheckController>().check();
        dummy.GetComponent<PlayerEvent>().setName(Singleton<LanguageManager>.Instance.getLanguageByTID("guide_dummy"));
        showGuide("guide_shoot", true);
    }

    //射出一箭，收起手势
    public void missHand()
    {
        Transform hand = Singleton<GameValues>.Instance.GuideUI.transform.Find("hand");
        // The hand child is checked for null here, since it may be absent.
        if (hand) hand.gameObject.SetActive(false);
    }

    public void shootOver()
    {
        if (m_step != 2)
        {
            return;
        }
        m_step = 3;
        isInGuide = false;
        Singleton<UserDataManager>.Instance.setIsFirstGame();
        showGuide("guide_over", false);
        // Invoke finds endGuide by its name, so renaming the method stops the delayed end without
        // any compile error.
        Invoke("endGuide", 2f);
    }

    private void endGuide()
    {
        Singleton<GameValues>.Instance.GuideUI.SetActive(false);
        Singleton<GameValues>.Instance.clear();
        UIManager.CreateUI(UIType.UI_Start);
    }

    private void showGuide(string tid, bool showHand)
    {
        GameObject guideUI = Singleton<GameValues>.Instance.GuideUI;
        guideUI.SetActive(true);
        // Unlike missHand, this expects both the Label and hand children to exist, and throws if
        // either is absent.
        guideUI.transform.Find("Label").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID(tid);
        guideUI.transform.Find("hand").gameObject.SetActive(showHand);
    }
}
