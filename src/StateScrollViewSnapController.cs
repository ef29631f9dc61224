using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// Empty placeholder with no behaviour.
/// </summary>
public class StateScrollViewSnapController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
