/*
 * Moves a cloud right at its own speed on each update and wraps it from x 8 back to -8; z is
 * forced to -5.5 whatever the start position says.
 */
using UnityEngine;

public class FlyingCloud : PineGameObject
{
    private float _Speed;
    private const float _LIMIT_X = 8;    
    public void Initialize(
        Vector3 position,
        Vector3 size,
        float speed)
    {
        C_Transform.position = position;
        C_Transform.SetPositionZ(-5.5f);
        C_Transform.localScale = size;
        _Speed = speed;
    }
    void AssignSpeed()
    {
        _Speed = Random.Range(.5f, 1f);
    }
    public void UpdateFlyingCloud(float updateTime)
    {
        // Speed is in units per second, so a speed of 0.75 over a 0.02 step moves the cloud 0.015.
        C_Transform.position += Vector3.right * (_Speed * updateTime);
        if(C_Transform.position.x >= _LIMIT_X)
        {
            C_Transform.SetPositionX(-_LIMIT_X);
        }
    }
}
[System.Serializable]
public class FlyingCloudLabel
{
    public Vector3 StartPosition;
    public Vector3 Size;
    public float Speed;
}
