/*
 * Fills one item of a treasure-unlock display and controls its visibility and particle effects.
 * AssignData sets the sprite and amount text and spawns back and front effect prefabs. Display,
 * Hide, DisplayText and HideText only change canvas-group alpha. Spawned particle systems are
 * tracked so PlayEffect and StopEffect act on them together and DeleteBgEffect destroys them.
 * AssignData appends effects, so earlier ones remain unless DeleteBgEffect runs first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UnlockTreasureItem : PineGameObject {
	[Header("Item Properties")]
	public RectTransform BackgroundPnl;
	public Image DisplayImage;
	public CanvasGroup CanvasGroup_GC;

	public Text NumberTxt;
	public Image NumberBgImg;
	public CanvasGroup TextCanvasGroup_GC;

	public RectTransform FrontEffectContent;
	public RectTransform BackEffectContent;

	[Header("Firework Effect")]
	public ParticleSystem FireworkEffect;

	/// <summary>
	/// Holds every particle system to play or stop, including children of composite effects;
	/// EffectParentList holds only composite roots, destroyed separately.
	/// </summary>
	List<ParticleSystem> EffectList;
	List<GameObject> EffectParentList;

	protected override void Awake () {
		base.Awake();
		EffectParentList = new List<GameObject>();
		EffectList = new List<ParticleSystem>();
	}

	public void AssignData (UnlockTreasureItemsDescrition itemDescription) {
		DisplayImage.sprite = itemDescription.ItemSprite;
		DisplayImage.SetNativeSize();
		// The size override applies only when both sizes are positive; otherwise the native sprite
		// size set above stays.
		if (itemDescription.SpriteWidth > 0 && itemDescription.SpriteHeight > 0 ) {
			DisplayImage.rectTransform.sizeDelta = new Vector2 (itemDescription.SpriteWidth, itemDescription.SpriteHeight);
		}

		// An amount of 3 shows "3", while 1 or less shows no number.
		if (itemDescription.ItemAmount > 1) {
			NumberTxt.text = itemDescription.ItemAmount.ToString ();
		} else {
			NumberTxt.text = string.Empty;
		}
		// The amount text starts hidden until DisplayText is called.
		TextCanvasGroup_GC.alpha = 0f;
		int maxCount = itemDescription.BackEffectList.Count;
		for (int i = 0; i < maxCount; i++) {
			AddEffect (itemDescription.BackEffectList [i], BackEffectContent);
		}

		maxCount = itemDescription.FrontEffectList.Count;
		for (int i = 0; i < maxCount; i++) {
			AddEffect (itemDescription.FrontEffectList [i], FrontEffectContent);
		}
	}

	public void Display () {
		CanvasGroup_GC.alpha = 1f;
	}

	public void Hide () {
		CanvasGroup_GC.alpha = 0f;
	}

	public void DisplayText () {
		TextCanvasGroup_GC.alpha = 1f;
	}

	public void HideText () {
		TextCanvasGroup_GC.alpha = 0f;
	}

	public void AddEffect (GameObject prefab, RectTransform content) {
		GameObject newEffect = Instantiate (prefab);
		newEffect.transform.SetParent (content.transform, false);
		newEffect.GetComponent<RectTransform> ().localPosition = PineUtil.VECTOR_3_ZERO;

		// For Single Effect
		ParticleSystem particle = newEffect.GetComponent<ParticleSystem> ();
		// A prefab whose root has a ParticleSystem is tracked alone; otherwise all child systems
		// are tracked and the root is kept for destruction.
		if (particle != null) {
			EffectList.Add (particle);
		} else {
			// For Composite Effect
			EffectList.AddRange (newEffect.GetComponentsInChildren<ParticleSystem> ());
			EffectParentList.Add (newEffect);
		}
	}

	public void DeleteBgEffect () {
		while (EffectList.Count > 0) {
			ParticleSystem effect = EffectList [0];
			EffectList.RemoveAt (0);
			Destroy (effect.gameObject);
		}
		EffectList.Clear ();
		EffectList.Capacity = 0;
		while (EffectParentList.Count > 0) {
			GameObject effect = EffectParentList [0];
			EffectParentList.RemoveAt (0);
			Destroy (effect);
		}
		EffectParentList.Clear ();
		EffectParentList.Capacity = 0;
	}

	public void PlayEffect () {
		int maxCount = EffectList.Count;
		for (int i = 0; i < maxCount; i++) {
			// Simulate with restart rewinds the system and its children to time zero, so each play
			// starts fresh.
			EffectList [i].Simulate (0f, true);
			EffectList [i].Play (true);
		}
	}

	public void StopEffect (ParticleSystemStopBehavior behaviour) {
		int maxCount = EffectList.Count;
		for (int i = 0; i < maxCount; i++) {
			EffectList [i].Stop (true, behaviour);
		}
	}

	public void DisplayFirework (bool isDisplay, ParticleSystemStopBehavior stopBehaviour) {
		if (isDisplay) {
			FireworkEffect.Simulate (0f, true);
			FireworkEffect.Play (true);
		} else {
			FireworkEffect.Stop (true, stopBehaviour);
		}
	}
}
