using UnityEngine;

namespace IxriLio.Helper.Attribute
{
	/// <summary>
	/// Letter spacing of the UI Text on the same object, in hundredths of the font's em; with rich
	/// text on, markup tags get no spacing. Nothing is drawn here, so it holds the settings only.
	/// </summary>
	public class LetterSpacing : MonoBehaviour
	{
		[SerializeField]
		private float _Spacing;
		[SerializeField]
		private bool _UseRichText;

		public float spacing
		{
			get { return _Spacing; }
			set { _Spacing = value; }
		}

		public void SetUseRichText(bool isUseRichText)
		{
			_UseRichText = isUseRichText;
		}
	}
}
