/*
 * Stateless static helpers for gameplay and UI. They turn a direction into an angle, roll a
 * skill's chance against SkillManager's list, map skill types to projectile prefab paths, and pick
 * kill-streak titles. They also join and split space-separated ids and shorten NGUI label text
 * that overflows its height.
 */
using UnityEngine;

public class Utils
{

    public Utils()
    {
    }

    public static float getAngle(float x, float y)
    {

        // With a as Atan2 in degrees, the result is a - 90 when 90 < a < 180 and 270 + a
        // otherwise. For example, (0,1) gives 360, (1,0) gives 270, (0,-1) gives 180 and (-1,1)
        // gives 135 - 90 = 45.
        float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        if (angle > 90 && angle < 180)
        {
            angle = 450 - angle;
        }
        else
        {
            angle = 90 - angle;
        }
        angle = 360 - angle;
        return angle;
    }

    public static bool getRandom(ESkillType _type)
    {
        // Looks up the skill's rate by the enum's integer and succeeds when a uniform draw in 0..1
        // falls below it, so rate 0.25 succeeds about a quarter of the time and rate 0 never
        // succeeds.
        float chance = Singleton<SkillManager>.Instance.m_SkillList[(int)_type].rate;
        float v = Random.Range(0, 1.0f);
        return v < chance;
    }

    public static string getArrowPath(ESkillType type)
    {
        // Several types share a prefab: RotateBall, Sputter and the default all use the plain
        // arrow, and BombCross reuses the BombCircle prefab. Sickle through Cross load from the
        // arrowImage folder instead.
        switch (type)
        {
            case ESkillType.Change_RotateBall:
                return "prefab/arrow/arrow";
            case ESkillType.Change_LaserCannon:
                return "prefab/arrow/arrow_jiguang";
            case ESkillType.Change_BigArrow:
                return "prefab/arrow/arrow_big";
            case ESkillType.Change_Track:
                return "prefab/arrow/arrow_genzong";
            case ESkillType.Change_Sputter:
                return "prefab/arrow/arrow";
            case ESkillType.Change_Radial:
                return "prefab/arrow/arrow_dici";
            case ESkillType.Change_Sniper:
                return "prefab/arrow/arrow_juji";
            case ESkillType.Change_Boomerang:
                return "prefab/arrow/arrow_huixuan";
            case ESkillType.Change_BombCircle:
                return "prefab/arrow/arrow_bombcircle";
            case ESkillType.Change_Bomb8:
                return "prefab/arrow/arrow_bomb8";
            case ESkillType.Change_BombCross:
                return "prefab/arrow/arrow_bombcircle";
            case ESkillType.Change_Sickle:
                return "prefab/arrowImage/arrow_sickle";
            case ESkillType.Change_Wave:
                return "prefab/arrowImage/arrow_wave";
            case ESkillType.Change_FireBall:
                return "prefab/arrowImage/arrow_fireball";
            case ESkillType.Change_Shuriken:
                return "prefab/arrowImage/arrow_shuriken";
            case ESkillType.Change_Dumbbell:
                return "prefab/arrowImage/arrow_dumbbell";
            case ESkillType.Change_Cross:
                return "prefab/arrowImage/arrow_cross";
            case ESkillType.Change_BigLascon:
                return "prefab/arrow/arrow_siwangjiguang";
            case ESkillType.Change_Electric:
                return "prefab/arrow/arrow_liuhuanghuo";
            default:
                return "prefab/arrow/arrow";
        }
    }
    public static string getTitle(int index)
    {
        // Maps a kill count to an announcement; counts above 10 repeat the tenth title, and 0 or
        // negative counts give an empty string.
        switch (index)
        {
            case 1:
                return "First Blood!";
            case 2:
                return "Double kill!!";
            case 3:
                return "Killing Spree!!!";
            case 4:
                return "Dominating!!!";
            case 5:
                return "Mega-Kill!!!";
            case 6:
                return "Unstoppable!!!";
            case 7:
                return "Wicked Sick!!!";
            case 8:
                return "M-m-m-m…Monster Kill!!!";
            case 9:
                return "God like!!!";
            case 10:
                return "Holy Shit!!!";
            default:
                if (index > 10)
                {
                    return "Holy Shit!!!";
                }
                return string.Empty;    
        }
    }




    public static string getBabyId(long id, long entityId)
    {
        // Joins the two ids with one space; getIdFromBabyId takes back the first part, e.g. (12,
        // 340) gives "12 340", which parses back to 12.
        return id.ToString() + " " + entityId.ToString();
    }

    public static int getIdFromBabyId(string id)
    {
        string[] list = id.Split(' ');
        return int.Parse(list[0]);
    }


    //NGUI

    /// <summary>
    /// 影响字体表现
    /// </summary>
    public static void resetLabelText(UILabel label)
    {
        // A missing label or empty text is left untouched.
        if (!label || label.text == string.Empty)
        {
            return;
        }
        string str = label.text;

        string text = string.Empty;
        // Wrap outputs the part of the text that fits the label's height. When not everything
        // fits, the last fitting character is swapped for an ellipsis, e.g. a fitted "Hello wor"
        // becomes "Hello wo...".
        bool isfit = label.Wrap(str, out text, label.height);
        if (!isfit && text.Length > 0)
        {
            text = text.Substring(0, text.Length - 1);
            text += "...";
        }
        label.text = text;
    }
}
