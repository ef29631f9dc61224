/*
 * Sets the camera's orthographic size on Awake so the design width spans the screen width; a
 * 1334x750 screen gives 3.75.
 */
using UnityEngine;

public class CameraFixSize : MonoBehaviour {

    public float DEFINE_SCREEN_WIDTH = 1334.0f;
    private void Awake()
    {

        GetComponent<Camera>().orthographicSize = (DEFINE_SCREEN_WIDTH / (Screen.width * 1.0f)) * (Screen.height * 1.0f) / 2.0f / 100.0f;
    }
}
