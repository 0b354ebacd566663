/*
 * Calls the check step of this object's PlayerEvent, ArrowEvent, SkillController and HPController
 * in that order, then of any AIController or MonsterController present, then of the EatController
 * found on itself or a child.
 */
using UnityEngine;


public class CheckController : MonoBehaviour {

    public void check()
    {
        GetComponent<PlayerEvent>().check();
        GetComponent<ArrowEvent>().check();
        GetComponent<SkillController>().check();
        GetComponent<HPController>().check();
        // The AI and monster controllers are optional and skipped when absent; the others are
        // called without a null check.
        AIController m_ai = GetComponent<AIController>();
        if (m_ai)
        {
            m_ai.check();
        }
        MonsterController m_monster = GetComponent<MonsterController>();
        if (m_monster)
        {
            m_monster.check();          
        }
        GetComponentInChildren<EatController>().check();
    }
}
