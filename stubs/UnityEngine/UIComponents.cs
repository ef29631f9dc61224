// Stand-in for Unity engine: Canvas, CanvasGroup and Animator components holding their values (no drawing, no animation clips).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        Camera m_WorldCamera;

        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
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

    /// <summary>No state machine runs, so a trigger changes nothing.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }
}
