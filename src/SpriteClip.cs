/*
 * Plays a looping flipbook of sprites on a UI Image. SetClipData stores the frames and resets the
 * timing, and PlayClip fades the image in and starts a coroutine that advances one frame every
 * ClipDuration divided by the frame count. StopClip hides the image, stops the coroutine and drops
 * the sprite references. State guards each call so that a repeated play, pause or stop request
 * does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteClip : PineGameObject
{
    // Enum
    public enum CLIP_STATE
    {
        INIT,
        STOP,
        PAUSE,
        PLAYING
    }

    [Header("Display clip holder")]
    public Image Clip;
    [Header("Sprite in clip")]
    public Sprite[] Sprites;

    [Header("Clip Properties")]
    public float ClipDuration;

    public CLIP_STATE State { get; private set; }
    private Coroutine _UpdateClipCoroutine;
    private int _CurrentFrame;
    private float _ChangeFrameDuration;
    private float _ClipUpdateTime;

    public void Initialize()
    {
        // The image starts fully transparent until PlayClip fades it in.
        Clip.color = Color.white * 0;
    }

    public void SetClipData(Sprite[] sprites)
    {
        Sprites = sprites;
        // ClipDuration must already be set, because ResetClip derives the per-frame time from it.
        // For example, a duration of 1 with 10 sprites gives 0.1 s per frame.
        ResetClip();
    }

    public void PlayClip(bool isAnim)
    {
        if (State != CLIP_STATE.PLAYING)
        {
            DisplayClip(true, null, isAnim);
            // State must be PLAYING before the coroutine starts, since its loop runs only while
            // that holds.
            State = CLIP_STATE.PLAYING;

            _UpdateClipCoroutine = StartCoroutine(UpdateClip());
        }
    }

    public void PauseClip()
    {
        if (State != CLIP_STATE.PAUSE)
        {
            State = CLIP_STATE.PAUSE;
            // Frame index and accumulated time are kept, so a later PlayClip starts a new
            // coroutine that resumes from the paused frame.
            StopCoroutine(_UpdateClipCoroutine);
        }
    }

    public void StopClip(bool isAnim)
    {
        // A clip that was never played (INIT) or is already stopped is left alone. Hiding is never
        // animated by DisplayClip, so both branches end in the same state.
        if (State != CLIP_STATE.STOP && State != CLIP_STATE.INIT)
        {
            State = CLIP_STATE.STOP;
            if (isAnim)
            {
                DisplayClip(false, () =>
                {
                    if (_UpdateClipCoroutine != null)
                        StopCoroutine(_UpdateClipCoroutine);
                    ResetClip();
                    // Sprites becomes null here, so SetClipData must be called again before the
                    // next PlayClip.
                    ClearSprites();
                });
            }
            else
            {
                DisplayClip(false, null, false);
                if (_UpdateClipCoroutine != null)
                    StopCoroutine(_UpdateClipCoroutine);
                ResetClip();
                ClearSprites();
            }
        }
    }

    private void ResetClip()
    {
        _CurrentFrame = 0;
        _ChangeFrameDuration = ClipDuration / Sprites.Length;
        _ClipUpdateTime = 0;
        Clip.sprite = Sprites[_CurrentFrame];
    }

    public void ClearSprites()
    {
        Clip.sprite = null;
        Sprites = null;

        System.GC.Collect();
    }

    private IEnumerator UpdateClip()
    {
        if (_CurrentFrame < Sprites.Length)
            Clip.sprite = Sprites[_CurrentFrame];

        while (State == CLIP_STATE.PLAYING)
        {
            _ClipUpdateTime += Time.deltaTime;
            // Leftover time is carried over rather than discarded, so frame timing doesn't drift,
            // and the modulo wraps back to frame 0. Example: at 0.1 s per frame, 0.13 s
            // accumulated advances one frame and keeps 0.03 s.
            if (_ClipUpdateTime >= _ChangeFrameDuration)
            {
                _ClipUpdateTime -= _ChangeFrameDuration;
                _CurrentFrame = (_CurrentFrame + 1) % Sprites.Length;
                Clip.sprite = Sprites[_CurrentFrame];
            }

            yield return null;
        }

        yield break;
    }

    private void DisplayClip(bool isDisplay, System.Action callback = null, bool isAnim = true)
    {
        // Showing tweens from the current color over 0.25 s, so an interrupted fade continues from
        // where it stopped. Hiding sets transparency at once and runs the callback immediately.
        Color startColor = Clip.color;
        Color endColor = Color.white;
        if (!isDisplay)
        {
            endColor = Color.white * 0;
        }
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        if (isDisplay)
        {
            LeanTween.value(gameObject, startColor, endColor, 0.25f)
                .setEase(LeanTweenType.linear)
                .setOnUpdate((Color color) =>
                {
                    Clip.color = color;
                })
                .setOnComplete(() =>
                {
                    if (callback != null)
                        callback();
                });
        }
        else
        {
            Clip.color = endColor;

            if (callback != null)
                callback();
        }
    }
}
