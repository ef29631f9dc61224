/*
 * Animates a small set of light rays that drift right, fade in and out, and loop. Initialize picks
 * a random count, travel limit and speed, then spreads new ray sprites along the limit.
 * UpdateSunShine moves each ray, sets its alpha from its position and sends it back to zero once
 * it passes the limit. DestroyPineGameObject destroys the rays before the object itself, so
 * Initialize must have run first.
 */
using UnityEngine;

public class Sunshine : PineGameObject
{
    public Transform SunshinePrefab;
    public int SunshineNumber;
    public float LIMIT_RIGHT;

    public float Speed;

    private SpriteRenderer[] Sunshines;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void DestroyPineGameObject(float delay = 0)
    {
        for (int i = Sunshines.Length - 1; i >= 0; i--)
        {
            Destroy(Sunshines[i].gameObject);
        }

        base.DestroyPineGameObject(delay);
    }

    public void Initialize()
    {
        // Integer Range excludes 6, giving 3 to 5 rays.
        SunshineNumber = Random.Range(3, 6);
        LIMIT_RIGHT = Random.Range(0.2f, 0.6f);
        Speed = Random.Range(0.025f, 0.075f);

        Sunshines = new SpriteRenderer[SunshineNumber];

        for (int i = 0; i < SunshineNumber; i++)
        {
            var obj = Instantiate(SunshinePrefab);
            obj.parent = C_Transform;

            // Rays are spaced evenly from 0; four rays with a limit of 0.4 sit at 0, 0.1, 0.2 and
            // 0.3.
            obj.localPosition = new Vector3(i * (LIMIT_RIGHT / (Sunshines.Length * 1.0f)), 0, 0);
            obj.localScale = Vector3.one * Random.Range(0.5f, 1.0f);
            Sunshines[i] = obj.GetComponent<SpriteRenderer>();
        }
    }

    public void UpdateSunShine(float updateTime)
    {
        for (int i = 0; i < Sunshines.Length; i++)
        {
            Sunshines[i].transform.localPosition = Sunshines[i].transform.localPosition + (Vector3.right * Speed * updateTime);

            float limit = LIMIT_RIGHT / 2;

            if (Sunshines[i].transform.localPosition.x >= LIMIT_RIGHT / 2)
            {
                Color newWhiteColor = Sunshines[i].color;
                // The second half fades from 0.25 to 0. With a limit of 0.4, x = 0.3 gives (1 -
                // 0.1/0.2) × 0.25 = 0.125, and alpha is clamped at 0 past the limit.
                newWhiteColor.a = (1f - (Sunshines[i].transform.localPosition.x - limit) / limit) * 0.25f;
                if (newWhiteColor.a < 0.0f)
                    newWhiteColor.a = 0.0f;

                Sunshines[i].color = newWhiteColor;
            }
            else
            {
                Color newWhiteColor = Sunshines[i].color;
                // The first half ramps alpha from 0 at x = 0 up toward 0.25 at the midpoint.
                newWhiteColor.a = Sunshines[i].transform.localPosition.x / limit * 0.25f;
                if (newWhiteColor.a > 0.25f)
                    newWhiteColor.a = 1.0f;

                Sunshines[i].color = newWhiteColor;
            }

            if (Sunshines[i].transform.localPosition.x > LIMIT_RIGHT)
            {
                Sunshines[i].transform.localPosition = Vector3.zero;
            }
        }
    }
}
