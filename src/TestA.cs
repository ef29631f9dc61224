/*
 * Calls SunShineMG.Initialize once in Start, then advances it each frame by Time.deltaTime.
 */
using UnityEngine;

public class TestA : MonoBehaviour
{
    public SunShineManager SunShineMG;

    private void Start()
    {
        SunShineMG.Initialize();
    }

    private void Update()
    {
        SunShineMG.UpdateSunShineManager(Time.deltaTime);
    }
}
