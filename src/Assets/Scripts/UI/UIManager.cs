/*
 * Keeps a static stack of open panels. CreateUI instantiates the prefab for a UIType under UIRoot
 * and pushes it, refusing when the same type is already on top. Some types also set the game
 * state, and UI_Start hides the joysticks and skill object. PopUI destroys the top panel or every
 * panel of a type, GetUI finds the most recent panel of a type, and showLoading keeps a single
 * loading panel outside the stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UIClass
{
    public UIType type;
    public GameObject obj;

}

public class UIManager: MonoBehaviour
{
      
    public static GameObject loadObject;

    /// <summary>
    /// Static, so it outlives any one UIManager instance. Entries whose objects were destroyed
    /// elsewhere stay until popped.
    /// </summary>
    public static Stack<UIClass> m_stack = new Stack<UIClass>();

    public static UIClass CreateUI(UIType _type)
    {
        UIClass uiClass = null;
        switch (_type)
        {

            case UIType.UI_Start:
                // Only the top entry is compared, so the same type lower in the stack can still be
                // opened again.
                if (!check(_type))
                {
                    return null;
                }
                if(GameValues.Instance.moveJoy) GameValues.Instance.moveJoy.SetActive(false);
                if(GameValues.Instance.arrowJoy) GameValues.Instance.arrowJoy.SetActive(false);
                if( SkillManager.Instance.SkillObject != null ) SkillManager.Instance.SkillObject.SetActive(false);
                TempNetData.Instance.gameState = GameState.E_Game_In_Start;
                GameObject go = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/LoginPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = go;
                m_stack.Push(uiClass);

                break;
            // Reconnecting creates nothing, and any type not listed also falls through and returns
            // null.
            case UIType.UI_Reconnecting:
                break;
            case UIType.UI_ChooseSkinPanel:
                if (!check(_type))
                {
                    return null;
                }
                TempNetData.Instance.gameState = GameState.E_Game_In_Start;
                GameObject go1 = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/ChooseSkinPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = go1;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_SettingPanel:
                if (!check(_type))
                {
                    return null;
                }
                TempNetData.Instance.gameState = GameState.E_Game_In_Start;
                GameObject go2 = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/SetingPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = go2;
                m_stack.Push(uiClass);
               
                break;
            case UIType.UI_GameOver:
                if (!check(_type))
                {
                    return null;
                }
                GameObject go3 = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/GameOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = go3;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_Team:
                if (!check(_type))
                {
                    return null;
                }
                GameObject gTeam = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/TeamPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = gTeam;
                m_stack.Push(uiClass); 
                break;
            case UIType.UI_CreateTeam:
                if (!check(_type))
                {
                    return null;
                }
                GameObject gCreateTeam = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/TeamCreatePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = gCreateTeam;
                m_stack.Push(uiClass); 
                break;
            case UIType.UI_TeamEasyTips:
                if (!check(_type))
                {
                    return null;
                }
                GameObject gUI_TeamEasyTips = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/TeamTips") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = gUI_TeamEasyTips;
                m_stack.Push(uiClass); 
                break;
            case UIType.UI_TeamSelectTips:
                if (!check(_type))
                {
                    return null;
                }
                GameObject gUI_TeamSelectTips = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/TeamTips2") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = gUI_TeamSelectTips;
                m_stack.Push(uiClass); 
                break;
                         
            case UIType.UI_FreeAd:
                if (!check(_type))
                {
                    return null;
                }

                GameObject goad = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/AdPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = goad;
                m_stack.Push(uiClass);
                break; 

        }
        if (uiClass != null)
        {
            return uiClass;
        }
        return null;
    }

    /// <summary>
    /// An empty stack always allows creation.
    /// </summary>
    static bool check(UIType type)
    {
        if (m_stack.Count > 0)
        {
            UIClass uic = m_stack.Peek();
         
            if (uic.type == type)
            {
                return false;
            }

        }
        return true;
    }


    public static UIType GetStackTopUIType()
    {
        if (m_stack.Count > 0)
        {
            return m_stack.Peek().type;
        }
        else
        {
            return UIType.UI_Null;
        }
    }

    public static GameObject GetUI(UIType type)
    {
        // Stack.ToArray lists the top first, so the first match is the most recently pushed panel.
        UIClass[] arr = m_stack.ToArray();
        foreach (UIClass obj in arr)
        {
            if (obj != null && obj.type == type)
            {
                return obj.obj;
            }

        }
        return null;
    }

    /// <summary>
    /// Removes every entry of the type anywhere while keeping the rest in order. Example:
    /// bottom-to-top A,B,A,C becomes array C,A,B,A. C and B go onto tempStack, whose array is B,C,
    /// and pushing those gives bottom B, top C.
    /// </summary>
    public static void PopUI(UIType type)
    {
        UIClass[] arr = m_stack.ToArray();
        Stack<UIClass> tempStack = new Stack<UIClass>();
        foreach (UIClass obj in arr)
        {
            if (obj != null && obj.type == type)
            {
                Destroy(obj.obj);
            }
            else
            {
                // Null entries are kept and pushed back as they were.
                tempStack.Push(obj);
            }

        }
        arr = tempStack.ToArray();

        m_stack.Clear();
        foreach (UIClass uic in arr)
        {
            m_stack.Push(uic);
        }


    }

    /// <summary>
    /// An empty stack is a no-op. Only the top entry is destroyed.
    /// </summary>
    public static void PopUI()
    {
        if (m_stack.Count > 0)
        {
            UIClass uic = m_stack.Pop();
            Destroy(uic.obj);
        }
    }

    public static void PopAll()
    {
        while (m_stack.Count > 0)
        {
            PopUI();
        }
    }


    /// <summary>
    /// loadObject uses Unity's object truth test. Because Destroy takes effect at the end of the
    /// frame, a show in the same frame as a hide still sees the old panel and creates nothing.
    /// </summary>
    public static void showLoading(bool show)
    {
        if (show)
        {
            if (loadObject)
            {
                return;
            }

            loadObject = NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("UIPanels/LoadingPanel") as GameObject);

        }
        else
        {
            if (!loadObject)
            {
                return;
            }
            GameObject.Destroy(loadObject);
        }
    }


}
