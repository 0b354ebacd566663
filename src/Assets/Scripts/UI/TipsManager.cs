/*
 * Shows skill and defeat tips one at a time from two queues. The tip on screen is the head of one
 * queue and holds its object, while waiting tips hold no object yet. A TipsController finishing
 * fires an event; the matching handler dequeues and destroys the head and then shows the next tip,
 * always trying the skill queue before the defeat queue. OnStart must run first to register those
 * handlers. showTitle and showTipOnce create standalone objects outside the queues.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// obj is set only when the tip is displayed. Tips queued behind another one keep it null until
/// they reach the head.
/// </summary>
public class TipData {

    /// <summary>
    /// The handlers choose by queue, not by this field.
    /// </summary>
    public TipType type;//1、技能 2、击败
    public int skillId;
    public string name1;
    public string name2;
    public GameObject obj;
}

public class TipsManager : Singleton<TipsManager> {

    /// <summary>
    /// Local position under UITipsPanel for every queued tip. It is zero unless something assigns
    /// it.
    /// </summary>
    public Vector3 tipPosition;

    public Queue<TipData> tipsSkill = new Queue<TipData>();
    public Queue<TipData> tipsDefeat = new Queue<TipData>();


    /// <summary>
    /// Until this runs, nothing removes a displayed tip, so the first tip stays up and later ones
    /// wait forever.
    /// </summary>
    public void OnStart() {
        EventDispatcher.instance.AddEventListener(EventNameList.eEventTipsSkill,EventHandlerSkill);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventTipsDefeat, EventHandlerDefeat);
    }

    void OnDestroy() {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventTipsSkill, EventHandlerSkill);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventTipsDefeat, EventHandlerDefeat);
    
    }
    /// <summary>
    /// Runs when a skill tip finishes. The head of the skill queue is that tip, so it is dequeued
    /// and its object destroyed.
    /// </summary>
    private void EventHandlerSkill(object data)
    {
        // With an empty skill queue the event is ignored.
        if (tipsSkill.Count > 0)
        {

            TipData temp = tipsSkill.Dequeue();
            Destroy(temp.obj);
     
           
            if (tipsSkill.Count > 0)
            {
                GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
                tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
                tipsGo.transform.localPosition = tipPosition;

                // Peek rather than Dequeue keeps the newly shown tip at the head, so the next
                // finish event removes the right entry.
                TipData tip = tipsSkill.Peek();
                tip.obj = tipsGo;
                tipsGo.GetComponent<TipsController>().setSkill(tip.skillId);

            }
            else if (tipsDefeat.Count > 0)
            {
                GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
                tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
                tipsGo.transform.localPosition = tipPosition;

                TipData tip = tipsDefeat.Peek();
                tip.obj = tipsGo;
                tipsGo.GetComponent<TipsController>().setDefeated(tip.name1, tip.name2);

            }
          


        }
    }

    /// <summary>
    /// Mirrors the skill handler for defeat tips. The skill queue is still checked first, so a
    /// waiting skill tip goes ahead of further defeat tips.
    /// </summary>
    private void EventHandlerDefeat(object data)
    {
        if (tipsDefeat.Count > 0)
        {

            TipData temp = tipsDefeat.Dequeue();
            Destroy(temp.obj);

            if (tipsSkill.Count > 0)
            {
                GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
                tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
                tipsGo.transform.localPosition = tipPosition;

                TipData tip = tipsSkill.Peek();
                tip.obj = tipsGo;
                tipsGo.GetComponent<TipsController>().setSkill(tip.skillId);

            }
            else if (tipsDefeat.Count > 0)
            {
                GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
                tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
                tipsGo.transform.localPosition = tipPosition;

                TipData tip = tipsDefeat.Peek();
                tip.obj = tipsGo;
                tipsGo.GetComponent<TipsController>().setDefeated(tip.name1, tip.name2);

            }
           

        }
    }


    public void showTips(int skillId) {

        // A tip is shown at once only when both queues are empty. Otherwise it is queued without
        // an object and shown from a handler later.
        if (tipsSkill.Count == 0 &&tipsDefeat.Count ==0)
        {
            GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
            tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
            tipsGo.transform.localPosition = tipPosition;

            TipData tip = new TipData();
            tip.type = TipType.ETip_Skill;
            tip.skillId = skillId;
            tip.obj = tipsGo;
            tipsSkill.Enqueue(tip);

     

            tipsGo.GetComponent<TipsController>().setSkill(skillId);
        }
        else {

            TipData tip = new TipData();
            tip.type = TipType.ETip_Skill;
            tip.skillId = skillId;
     
            tipsSkill.Enqueue(tip);
        }
     

    }
    /// <summary>
    /// Same flow as the skill overload, but the defeat queue is used and setDefeated fills the
    /// prefab.
    /// </summary>
    public void showTips(string name1,string name2) {
        if (tipsSkill.Count == 0 && tipsDefeat.Count == 0)
        {
        
            GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips")) as GameObject;
            tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
            tipsGo.transform.localPosition = tipPosition;
            tipsGo.GetComponent<TipsController>().setDefeated(name1, name2);


             TipData tip = new TipData();
            tip.type = TipType.ETip_Defeat;
            tip.name1 = name1;
            tip.name2 = name2;
             tip.obj = tipsGo;
             tipsDefeat.Enqueue(tip);
             

        }
        else {
         
            TipData tip = new TipData();
            tip.type = TipType.ETip_Defeat;
            tip.name1 = name1;
            tip.name2 = name2;

            tipsDefeat.Enqueue(tip);
       
        }
  
    }


    /// <summary>
    /// Creates a TitleUp object under parent, rotated 90 degrees about X and named "skillup". Its
    /// TextMesh shows Utils.getTitle(index).
    /// </summary>
    public void showTitle(GameObject parent,int index)
    {
        GameObject titleUp = GameObject.Instantiate(Resources.Load("prefab/Animator/TitleUp"), Vector3.zero, Quaternion.identity) as GameObject;
        titleUp.transform.parent = parent.transform;
        titleUp.transform.localScale = Vector3.one;
        titleUp.transform.name = "skillup";
        titleUp.transform.localRotation = Quaternion.Euler(90, 0, 0);
        titleUp.transform.GetComponent<TextMesh>().text = Utils.getTitle(index);
    
    }

    /// <summary>
    /// Uses the tips1 prefab at the given position, with the background 200 wider than the label.
    /// Nothing here queues or destroys it.
    /// </summary>
    public void showTipOnce(string text , Vector3 pos)
    {
        GameObject tipsGo = Instantiate(Resources.Load("prefab/Tips/tips1")) as GameObject;
        tipsGo.transform.parent = GameValues.Instance.UITipsPanel.transform;
        tipsGo.transform.localPosition = pos;
        UILabel label = tipsGo.GetComponent<UILabel>();
        label.text = text;
        UISprite bg = tipsGo.transform.Find("bg").GetComponent<UISprite>();
        bg.width = label.width + 200;
    }

}
