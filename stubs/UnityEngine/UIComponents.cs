// Stand-in for Unity engine: Canvas, CanvasGroup and Animator components holding their values (no drawing, no animation clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        Camera m_WorldCamera;
        RenderMode m_RenderMode;
        int m_SortingOrder;

        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }

    /// <summary>Holds trigger parameters: a trigger stays set (GetBool reads it) until ResetTrigger; no state machine consumes it.</summary>
    public class Animator : Behaviour
    {
        HashSet<string> m_Triggers = new HashSet<string>();
        float m_Speed = 1f;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public void SetTrigger(string name) => m_Triggers = new HashSet<string>(m_Triggers) { name };
        public void ResetTrigger(string name) { m_Triggers = new HashSet<string>(m_Triggers); m_Triggers.Remove(name); }
        public bool GetBool(string name) => m_Triggers.Contains(name);
    }
}
