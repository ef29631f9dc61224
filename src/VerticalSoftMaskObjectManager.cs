/*
 * Fades a vertical scrolling area's contents at its edges. Initialize walks the hierarchy under
 * beginChild, giving each visible Image a SoftMaskScript and collecting each Text instead. Each
 * frame, Update sets every collected text's alpha from its position relative to the scaling area.
 * Initialize must run first, since Update reads the lists it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


public class VerticalSoftMaskObjectManager : PineGameObject
{
    public RectTransform MaskScalingAreaRectTransform { get; private set; }
    public SoftMaskScript SoftMaskComponent { get; private set; }
	public List<Text> TxtObjects { get; private set; }
	public List<RectTransform> TxtObjectTransforms { get; private set; }

	public void Initialize( Texture2D maskAlpha, RectTransform maskScalingAreaRectTransform, Transform beginChild ) {
		this.C_RectTransform = this.GetComponent<RectTransform >();

		this.MaskScalingAreaRectTransform = maskScalingAreaRectTransform;

		this.TxtObjects = new List<Text >();
		this.TxtObjectTransforms = new List<RectTransform>();

		AddSoftMaskUIToChild( beginChild, this.MaskScalingAreaRectTransform, maskAlpha );
	}

	private void Update() {
		if ( this.TxtObjects.Count > 0 )
			UpdateNonSoftMask( Time.deltaTime );
	}

	/// <summary>
	/// Walks depth-first over objTransform and its descendants. Objects already carrying a
	/// SoftMaskScript are left alone, but their children are still visited. An Image with alpha of
	/// 0.1 or less lets a Text on the same object be collected instead.
	/// </summary>
	public void AddSoftMaskUIToChild(Transform objTransform, RectTransform maskScalingArea, Texture2D softMaskTexture)	{
		Image txtImage = objTransform.GetComponent<Image>();
		Text txtObject = objTransform.GetComponent<Text>();

		if ( objTransform.GetComponent< SoftMaskScript >() == null ) {

            if (txtImage != null && txtImage.color.a > 0.1f ) {
				SoftMaskScript maskTxt = objTransform.gameObject.AddComponent<SoftMaskScript>();

				maskTxt.AlphaMask		= softMaskTexture;
				maskTxt.MaskArea		= objTransform.GetComponent<RectTransform>();
				maskTxt.maskScalingRect = maskScalingArea;
			}
			else if ( txtObject != null ) {
				this.TxtObjects.Add( txtObject );
				this.TxtObjectTransforms.Add( txtObject.rectTransform );
			}

		}

		int childCount = objTransform.childCount;
		for (int i = 0; i < childCount; i++)	{
			Transform childTransform = objTransform.GetChild(i);
			AddSoftMaskUIToChild(childTransform, maskScalingArea, softMaskTexture);
		}
	}

	/// <summary>
	/// World corner 0 is the bottom and corner 1 the top. A text is hidden when it touches either
	/// edge of the area. Within half its height above the bottom edge, it fades linearly: a
	/// half-height of 20 with the bottom 10 above the edge gives alpha 0.5.
	/// </summary>
	private void UpdateNonSoftMask( float updateTime ) {
		Vector3[] maskAreaCorners = new Vector3[4];
		this.MaskScalingAreaRectTransform.GetWorldCorners( maskAreaCorners );

		int txtAmount = this.TxtObjects.Count;
		Vector3[] txtAreaCorners = new Vector3[ 4 ];

		for (int i = 0; i < txtAmount; i++) {

			this.TxtObjectTransforms[ i ].GetWorldCorners( txtAreaCorners );

			float absHeightHalf = Mathf.Abs(txtAreaCorners[0].y - txtAreaCorners[1].y) / 2f;

			Color color = this.TxtObjects[ i ].color;

			if (txtAreaCorners[0].y <= maskAreaCorners[0].y || txtAreaCorners[1].y >= maskAreaCorners[1].y) {
				color.a = 0f;
			}
			else if (txtAreaCorners[0].y - absHeightHalf <= maskAreaCorners[0].y ) {
				color.a = (txtAreaCorners[0].y - maskAreaCorners[0].y ) / absHeightHalf;
			}
			else {
				color.a = 1f;
			}
			  
			this.TxtObjects[ i ].color = color;
		}
	}

}
