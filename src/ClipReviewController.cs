/*
 * Loads the review prefab that matches a soldier's race and class from Resources, parents it under
 * this object and drives it through the ClipSpineReviewController it carries. GetClipName turns
 * the kind into a resource path. DisplayReview loads that path asynchronously and starts playback,
 * while PreloadReview loads it at once without playing it. The other public methods forward to the
 * loaded clip and do nothing while Clip_GC is null; StopReview tears the clip down and clears the
 * reference.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class ClipReviewController : PineGameObject {
	
	#region variable
	//------- Save Component --------
	[Header("Sprite Clip controller")]
	public ClipSpineReviewController Clip_GC;
	/// <summary>
	/// Set true when DisplayReview begins a load, and set back to false only after the clip has
	/// been instantiated, skinned and started.
	/// </summary>
	public bool IsLoading;
	#endregion
	
	public void Initialize(){
		
	}

	public void DisplayReview(CharacterSoldierKind kind){
		IsLoading = true;
		// Clip_GC keeps its current value until the coroutine finishes, so forwarded calls made in
		// between go to the previous clip, or are skipped when there is none.
		StartCoroutine(LoadASyncReviewClip(GetClipName(kind), kind));
	}

	public void PreloadReview(CharacterSoldierKind kind){
		string clipName = GetClipName(kind);
		// Synchronous load: unlike DisplayReview, this applies neither the kind's skin nor
		// playback, so StartReview must follow.
		Clip_GC = Instantiate(Resources.Load<GameObject>(clipName)).GetComponent<ClipSpineReviewController>();
		Clip_GC.C_Transform.SetParent(transform, false);
		Clip_GC.Initialize();
	}

	public void StartReview(bool isHaveLand = true){
		if(Clip_GC != null){
			Clip_GC.StartReview(null, isHaveLand);
		}
	}

	public void StopReview(){
		if(Clip_GC != null){
			Clip_GC.StopReview();
			// The clip is stopped and releases its own data before its GameObject is destroyed.
			// The reference is then nulled, so later calls become no-ops.
			Clip_GC.DestroyClip();
			Destroy(Clip_GC.gameObject);
			Clip_GC = null;
			GC.Collect();
		}
	}

	public void ChangeSkin(SOLDIER_SKIN_TYPE skinType, bool isAnim = true){
		if(Clip_GC != null){
			Clip_GC.ChangeSkin(skinType, isAnim);
		}
	}

	#region private method
	IEnumerator LoadASyncReviewClip(string path, CharacterSoldierKind kind, bool isPlay = true){
		ResourceRequest rq = Resources.LoadAsync<GameObject>(path);
		// Polls once per frame until the request completes; when no asset was found, nothing is
		// instantiated.
		while(!rq.isDone){
			yield return null;
		}
		if(rq.asset != null){
			Clip_GC = Instantiate(rq.asset as GameObject).GetComponent<ClipSpineReviewController>();
			Clip_GC.C_Transform.SetParent(C_Transform, false);
			Clip_GC.Initialize();
			// The skin is applied without animation, before playback starts one frame later.
			Clip_GC.ChangeSkin(kind.SoldierSkinType, false);
			if(isPlay){
				yield return null;
				Clip_GC.StartReview();
			}	
			IsLoading = false;
		}
	}

	/// <summary>
	/// Example: HUMAN with GUNNER gives
	/// "Prefabs/GUI/Menu/Dialog/InfoDetailReview/Human/GunnerReview". A race outside the four
	/// checked returns the bare folder path, and an unlisted class within a checked race clears the
	/// builder and returns an empty string.
	/// </summary>
	string GetClipName(CharacterSoldierKind kind){
		StringBuilder sb = new StringBuilder("Prefabs/GUI/Menu/Dialog/InfoDetailReview/");
		
		if(kind.SoldierRace == SOLDIER_RACE.HUMAN){
			sb.Append("Human/");
			switch(kind.SoldierClass){
			case SOLDIER_CLASS.SWORDMAN: 	sb.Append("SwordmanReview"); break;
			case SOLDIER_CLASS.GUNNER: 		sb.Append("GunnerReview"); break;
			case SOLDIER_CLASS.GIANT: 		sb.Append("GiantReview"); break;
			case SOLDIER_CLASS.CAVALRY: 	sb.Append("CavalryReview"); break;
			case SOLDIER_CLASS.PRIEST: 		sb.Append("PriestReview"); break;
			case SOLDIER_CLASS.LANCER: 		sb.Append("LancerReview"); break;
			case SOLDIER_CLASS.BALLOON:		sb.Append("BalloonReview"); break;
			case SOLDIER_CLASS.GLADIATOR:	sb.Append("GladiatorReview"); break;
			default: 	sb.Length = 0; 		sb.Capacity = 0; break;
			}
		}else if(kind.SoldierRace == SOLDIER_RACE.ELF){
			sb.Append("Elf/");
			switch(kind.SoldierClass){
			case SOLDIER_CLASS.HUNTRESS: 	sb.Append("HuntressReview"); break;
			case SOLDIER_CLASS.CENTAURUS: 	sb.Append("CentaurusReview"); break;
			case SOLDIER_CLASS.TREANT: 		sb.Append("TreantReview"); break;
			case SOLDIER_CLASS.DRUID: 		sb.Append("DruidReview"); break;
			case SOLDIER_CLASS.GROVE: 		sb.Append("GroveReview"); break;
			case SOLDIER_CLASS.ANGEL: 		sb.Append("AngelReview"); break;
			default: 	sb.Length = 0; 		sb.Capacity = 0; break;
			}
		}else if(kind.SoldierRace == SOLDIER_RACE.ORC){
			sb.Append("Orc/");
			switch(kind.SoldierClass){
			case SOLDIER_CLASS.BEAST: 		sb.Append("BeastReview"); break;
			case SOLDIER_CLASS.SPEARMAN: 	sb.Append("SpearmanReview"); break;
			case SOLDIER_CLASS.SHAMAN: 		sb.Append("ShamanReview"); break;
			case SOLDIER_CLASS.RIDER: 		sb.Append("RiderReview"); break;
			case SOLDIER_CLASS.AXE: 		sb.Append("AxeReview"); break;
			case SOLDIER_CLASS.HORDE: 		sb.Append("HordeReview"); break;
			case SOLDIER_CLASS.WINGS_RIDER: sb.Append("WingsRiderReview"); break;
			default: 	sb.Length = 0; 		sb.Capacity = 0; break;
			}
		}else if(kind.SoldierRace == SOLDIER_RACE.UNDEAD){
			sb.Append("Undead/");
			switch(kind.SoldierClass){
			case SOLDIER_CLASS.SKELETON: 		sb.Append("SkeletonReview"); break;
			case SOLDIER_CLASS.FLETCHER: 		sb.Append("FletcherReview"); break;
			case SOLDIER_CLASS.NECROMANCER: 	sb.Append("NecromancerReview"); break;
			case SOLDIER_CLASS.DRAGON: 			sb.Append("DragonReview"); break;
			case SOLDIER_CLASS.BOMB_BAT: 		sb.Append("BombBatReview"); break;
			case SOLDIER_CLASS.BOMB_SHIP:		sb.Append("BombShipReview"); break;
			default: 	sb.Length = 0; 		sb.Capacity = 0; break;
			}
		}
		
		return sb.ToString();
	}
	#endregion
}
