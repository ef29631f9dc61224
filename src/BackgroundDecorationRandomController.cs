/*
 * On start, each child decoration is hidden when Random.value is at least 0.5, roughly even odds,
 * so every level load shows a different subset.
 */
using UnityEngine;

public class BackgroundDecorationRandomController : PineGameObject
{   
    void Start()
    {
        Execute();
    }

    //Randomize the Decoration, make the level more realistic
    public void Execute()
    {
        int childCount = C_Transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            float rand = Random.value;
            if (rand >= 0.5f)
            {
                C_Transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
