/*
 * Tracks the local player's level and experience and shows them on a slider and a label. addExp
 * adds to a running total for the skill controller, then spends experience against per-level
 * thresholds from LoadSkill, raising the level and running levelup until the remainder is below
 * the next threshold or level 25 is reached. updateExp instead sets level and experience supplied
 * by the caller. onStart must run first, since it loads the thresholds and finds the label's
 * background sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : Singleton<LevelManager> {

    public UISlider ExpBar;
    public UILabel LabelLevel;
    UISprite labelParent;
    private float currentExp;

    float nextExp;

    private int currentLevel = 1;

    public Dictionary<int, float> m_expList = new Dictionary<int, float>();

    int maxLevel;

    public int totalCount;

    public void onStart()
    {
        m_expList = LoadSkill.getExpDictionary();
        maxLevel = 25;
        labelParent = LabelLevel.transform.parent.GetComponent<UISprite>();
    }

    public int getLevel()
    {
        return currentLevel;
    }
	public void addExp(float exp){
        // The total is ten times all experience ever added, even past max level: adding 1.5 adds
        // 15.
        totalCount += (int)(exp * 10);
        Singleton<GameValues>.Instance.m_skillController.totalCount = totalCount;

        if (currentLevel >= maxLevel)
        {
            return;
        }
        currentExp += exp;
        // Example: if level 1 needs 10 and 3 is stored, adding 9 gives 12, so the player reaches
        // level 2 with 2 left over.
        while (currentExp >= m_expList[currentLevel])
		{
			currentExp -= m_expList[currentLevel];
			currentLevel ++;
            Singleton<GameValues>.Instance.m_skillController.level = currentLevel;

            // Widens the label background once, when the level reaches two digits.
            if (currentLevel == 10)
            {
                labelParent.width += 10;
                labelParent.MakePixelPerfect();
                LabelLevel.transform.localPosition = new Vector3(-labelParent.width / 2f, 0, 0);
            }
            LabelLevel.text = "LV " + currentLevel;
            if (currentLevel >=maxLevel)
            {
                LabelLevel.text = "MAX";
                ExpBar.value = 1;
                levelup();
                nextExp = 1;
                return;
            }
            
            levelup();
		}
        // Fraction of the current level filled, used as the target of the bar animation.
        nextExp = currentExp / (m_expList[currentLevel]);
        Play();
	}
    public void updateExp(int level, float exp)
    {
        if (currentExp == exp && currentLevel == level)
        {
            return;
        }
        int levelOffset = level - currentLevel;

        if (levelOffset > 0)
        {
            // Scale grows 0.05 per level from 1.0 at level 1 and is capped at 1.7 from level 15
            // on.
            float scaleTemp = (level-1) * 0.05f + 1.0f;

            if (scaleTemp > 1.7f)
            {
                scaleTemp = 1.7f;
            }
            Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scaleTemp);

            Singleton<GameValues>.Instance.m_skillController.level = level;
            Singleton<GameValues>.Instance.m_skillController.updateBaseAttributes();
            Singleton<PlayerEffect>.Instance.LevelUp(Singleton<GameValues>.Instance.player.transform);
        }

        currentExp = exp;
        currentLevel = level;

        if (currentLevel >= maxLevel)
        {
            LabelLevel.text = "MAX";
        }
        else
        {
            LabelLevel.text = "LV " + currentLevel;
        }
        // The bar fraction here assumes level times 10 experience per level, so 15 at level 3
        // gives 0.5.
        ExpBar.value = exp / (level *10);
    }

    public void Play()
    {
        // Steps the bar every 0.05 s toward nextExp.
        InvokeRepeating("OnSecondFunction", 0, 0.05f);
    }
    void OnSecondFunction()
    {
        if (ExpBar.value < nextExp)
        {
            ExpBar.value += 0.01f;
            if (ExpBar.value >= nextExp)
            {
                ExpBar.value = nextExp;
                CancelInvoke("OnSecondFunction");
            }
        }
        // Above the target, as after a level-up, the bar keeps filling to 1 and wraps to 0, after
        // which the first branch climbs to the target.
        if (ExpBar.value > nextExp)
        {
            ExpBar.value += 0.005f;
            if (ExpBar.value >= 1)
            {
                ExpBar.value = 0;
            }
        }
    }

	private void levelup(){
        Singleton<SkillManager>.Instance.showSkill();

        float scaleTemp = (currentLevel-1) * 0.05f + 1.0f;

        if (scaleTemp > 1.7f)
        {
            scaleTemp = 1.7f;
        }


        Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scaleTemp);
        Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().slowCurrentSpeed();
        Singleton<PlayerEffect>.Instance.LevelUp(Singleton<GameValues>.Instance.player.transform);

        // With leveluphpmax set, each level-up heals 1000, which addHP clamps to max HP.
        if(Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().leveluphpmax){
            Singleton<GameValues>.Instance.player.GetComponent<HPController>().addHP(1000);        
        }
	}

	/// <summary>
	/// Resets level and experience but leaves the label width and the player's scale as they are.
	/// </summary>
	public void reset(){
		currentExp = 0;
		currentLevel = 1;
        nextExp = 0;
		LabelLevel.text = "LV "+currentLevel;
		ExpBar.value = 0;

        totalCount = 0;
	}
}
