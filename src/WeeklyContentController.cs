/*
 * MonoBehaviour whose Start and Update methods are empty, so it runs no logic.
 */
using UnityEngine;

public class WeeklyContentController : MonoBehaviour
{
    #region Main method


    void Start()
    {

    }

    void Update()
    {

    }

    #endregion Main method

    #region Other method



    #endregion Other method

}
