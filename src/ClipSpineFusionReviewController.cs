/*
 * Runs a fusion review in which each unit's skeleton has a child skeleton named "RisingAnimal"
 * that is faded, animated and re-skinned along with it. InitAnimationName switches the unit clips
 * to their air variants. DisplayReview fades the dummies, the units, their RisingAnimal children
 * and, optionally, the land images. ChangeSkinCoroutine loads separate spine data for the soldier
 * and for the animal from the inspector race and class fields, using the same SoldierSkinType for
 * both.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public class ClipSpineFusionReviewController : ClipSpineReviewController {

	[Header("Spine Soldier and animal(using to change skin)")]
	public SOLDIER_RACE 	SpineSoldierRace;
	public SOLDIER_CLASS	SpineSoldierClass;
	public SOLDIER_RACE		SpineAnimalRace;
	public SOLDIER_CLASS	SpineAnimalClass;

	public override void InitAnimationName(){
		_UNIT_ANIMATION_ATTACK_REVIEW = "anim_attack_review_air";
		_UNIT_ANIMATION_STAND = "anim_stand_air";
		_UNIT_ANIMATION_RUN = "anim_run_air";
	}

	/// <summary>
	/// Fades from fully transparent to white when showing and the reverse when hiding; only the
	/// alpha of the tweened colour is applied, and RGB stays white.
	/// </summary>
	protected override void DisplayReview(bool isDisplay, System.Action callback = null, bool isAnim = true, bool isHaveLandImg = true){
		Color startColor = UnityEngine.Color.white * 0f;
		Color endColor = UnityEngine.Color.white;
		if(!isDisplay){
			startColor = UnityEngine.Color.white;
			endColor = UnityEngine.Color.white * 0f;
		}
		// A fade that is still running is cancelled first, so a show and a hide never tween the
		// same graphics at once.
		if(_DisplayLeanTween != null && LeanTween.isTweening(_DisplayLeanTween.uniqueId)){
			LeanTween.cancel(_DisplayLeanTween.uniqueId);
		}
		if(isAnim){
			// Hiding starts after 0.25 s and showing after 0.35 s; each fade then lasts 0.25 s, so
			// a show completes 0.6 s after the call.
			float delayTime = !isDisplay ? 0.25f : 0.35f;
			_DisplayLeanTween = LeanTween.value(ParentPnl.gameObject, startColor, endColor, 0.25f).setEase(LeanTweenType.linear).setDelay(delayTime)
				.setOnUpdate((Color color)=>{
					Color originalColor = UnityEngine.Color.white;
					originalColor.a = color.a;
					int length = DummySpineList.Count;
					for(int i = 0; i < length; i++){
						DummySpineList[i].SkeGraphic.color = originalColor;
					}
					length = UnitSpineList.Count;
					for(int i = 0; i < length; i++){
						UnitSpineList[i].SkeGraphic.color = originalColor;
						SkeletonGraphic rising =  UnitSpineList[i].SkeGraphic.transform.Find("RisingAnimal").GetComponent<SkeletonGraphic>();
						rising.color = originalColor;
					}
					if(isHaveLandImg){
						length = ImageList.Count;
						for(int i = 0; i < length; i++){
							ImageList[i].color = originalColor;
						}
					}
				}).setOnComplete(()=>{
					if(callback != null){
						callback();
					}
				});
		}else{
			// Without animation, the end colour is set at once and the callback runs
			// synchronously.
			int length = DummySpineList.Count;
			for(int i = 0; i < length; i++){
				DummySpineList[i].SkeGraphic.color = endColor;
			}
			length = UnitSpineList.Count;
			for(int i = 0; i < length; i++){
				UnitSpineList[i].SkeGraphic.color = endColor;
				SkeletonGraphic rising =  UnitSpineList[i].SkeGraphic.transform.Find("RisingAnimal").GetComponent<SkeletonGraphic>();
				rising.color = endColor;
			}
			if(isHaveLandImg){
				length = ImageList.Count;
				for(int i = 0; i < length; i++){
					ImageList[i].color = endColor;
				}
			}
			if(callback != null){
				callback();
			}
		}
	}

	protected override void SetPlayUnitAnimation(ReviewSkeleton unitReview, string animName, bool isLoop){
		base.SetPlayUnitAnimation(unitReview, animName, isLoop);
		SkeletonGraphic rising =  unitReview.SkeGraphic.transform.Find("RisingAnimal").GetComponent<SkeletonGraphic>();
		// The child always plays anim_attack_2_air whatever animName the unit gets; only the
		// looping follows isLoop.
		rising.AnimationState.SetAnimation(0, "anim_attack_2_air", isLoop);
	}

	protected override IEnumerator ChangeSkinCoroutine(){
		WaitForSeconds wait = new WaitForSeconds(0.05f);
		// Resource_GC fills both paths through ref, using the inspector race and class rather than
		// a soldier kind.
		string skeletonDataAssetPath = string.Empty;
		string skeletonMaterialPath = string.Empty;
		MenuController.Instance.Resource_GC
			.GetSoldierSpineDataAssets(SpineSoldierRace, SpineSoldierClass, false, SoldierSkinType, ref skeletonDataAssetPath, ref skeletonMaterialPath);
		ResourceRequest skeletonDataRequest = Resources.LoadAsync<SkeletonDataAsset>(skeletonDataAssetPath);
		ResourceRequest skeletonMaterialRequest = Resources.LoadAsync<Material>(skeletonMaterialPath);
		while(!skeletonDataRequest.isDone && !skeletonMaterialRequest.isDone){
			yield return wait;
		}
		SkeletonDataAsset skeletonDataAsset = skeletonDataRequest.asset as SkeletonDataAsset;
		Material skeletonMaterial = skeletonMaterialRequest.asset as Material;
		
		string animalSkeDataAssetPath = string.Empty;
		string animalSkeMaterialPath = string.Empty;
		MenuController.Instance.Resource_GC
			.GetSoldierSpineDataAssets(SpineAnimalRace, SpineAnimalClass, false, SoldierSkinType, ref animalSkeDataAssetPath, ref animalSkeMaterialPath);
		ResourceRequest animalSkeDataRequest = Resources.LoadAsync<SkeletonDataAsset>(animalSkeDataAssetPath);
		ResourceRequest animalSkeMaterialRequest = Resources.LoadAsync<Material>(animalSkeMaterialPath);
		while(!animalSkeDataRequest.isDone && !animalSkeMaterialRequest.isDone){
			yield return wait;
		}
		SkeletonDataAsset skeletonDataAnimalAsset = animalSkeDataRequest.asset as SkeletonDataAsset;
		Material skeletonMaterialAnimal = animalSkeMaterialRequest.asset as Material;
		
		int length = UnitSpineList.Count;
		for(int i = 0; i < length; i++){
			UnitSpineList[i].ChangeSkin(skeletonDataAsset, skeletonMaterial);
		}
		int animalLength = UnitSpineList.Count;
		for(int i = 0; i < animalLength; i++){
			SkeletonGraphic animal =  UnitSpineList[i].SkeGraphic.transform.Find("RisingAnimal").GetComponent<SkeletonGraphic>();
			// The animal child takes the data asset and material directly and is re-initialised
			// with overwrite so that it rebuilds from them. The soldier skeleton goes through
			// ReviewSkeleton.ChangeSkin instead.
			animal.skeletonDataAsset = skeletonDataAnimalAsset;
			animal.material = skeletonMaterialAnimal;
			animal.Initialize(true);
		}
		yield return null;
	}
}
