/*
 * Plays the shared button sound the moment a pointer presses this object, before any click
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchDownButtonComponent : PineGameObject, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        AudioController.Instance.PlayButtonSound();
    }
}
