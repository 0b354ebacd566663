/*
 * When this food's trigger touches an object tagged Wall or Walls in offline play, the food
 * manager moves the food to a new random tile.
 */
using UnityEngine;

public class FoodsController : MonoBehaviour
{
    public EFoodType type;//类型

    void OnTriggerEnter(Collider other)
    {
        if ((other.CompareTag("Wall") || other.CompareTag("Walls")))
        {
            if (!Singleton<GameValues>.Instance.OnNet)
                Singleton<FoodsManager>.Instance.removeFood(type, this.gameObject);
        }
    }

    void Start()
    {
       
    }

    void Update()
    {
        
    }
}
