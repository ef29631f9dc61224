/*
 * Plays the victory end-of-battle Spine animation. An appear clip runs first; when it ends, a
 * looping clip starts along with a firefly effect and a stream of fireworks at random spots.
 * Initialize replaces the firefly field with a stopped copy parented to this object. The firework
 * loop runs until OnDestroy stops it.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class WinEndBattleAnimation : EndBattleAnimation
{
	public ParticleSystem FireflyParticle;
	public ParticleSystem ExplosionParticle;
	public ParticleSystem WinFireworkParticlePrefab;

	Coroutine _FireworkCoroutine;

	void OnDestroy()
    {
		//	Release
        if (_FireworkCoroutine != null)
        {
			StopCoroutine(_FireworkCoroutine);
        }
    }
	public override void Initialize(GUIEndBattle guiEndBattle)
	{
		base.Initialize(guiEndBattle);
		//	Instiate new particle
		FireflyParticle = Instantiate(FireflyParticle);
		FireflyParticle.transform.SetParent(this.GetComponent<RectTransform>(), false);
		FireflyParticle.Stop();
	}

	public override void PlayAnimation()
	{
		this.SkeletonGraphicSpine.color = new Color(1, 1, 1, 1);
		SkeletonGraphicSpine.AnimationState.SetAnimation(0, "01_appear", false);
	}

	protected override void OnAnimationAppreanceEnd()
	{
		//	Switch to the looping animation after a short delay
		GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
		{
			SkeletonGraphicSpine.AnimationState.SetAnimation(0, "02_play", true);
		}, 0.02f);
		//	Call parent
		this.GUIEndBattle_Controller.OnEndAnimationAppearance();
		//	Play particle
		this.FireflyParticle.Play();
		_FireworkCoroutine = StartCoroutine(PlaySpineFirework());
	}

	protected override void AnimationState_End(TrackEntry trackEntry)
	{
		// Only the end of the appear clip starts the follow-up, and other track ends are ignored.
		if (trackEntry.animation.name.Equals("01_appear"))
		{
			OnAnimationAppreanceEnd();
		}
	}

	IEnumerator PlaySpineFirework()
	{
		yield return new WaitForSeconds(.5f);
		while (true)
		{
			ParticleSystem firework = Instantiate(WinFireworkParticlePrefab);
			firework.transform.SetParent(C_Transform, false);
			// x falls between -450 and 450 and y between -150 and 250 in local units. Each
			// firework is destroyed after 3 seconds, and the next one spawns 0.15 to 0.5 seconds
			// later.
			firework.transform.localPosition = new Vector3(Random.Range(-450f, 450f), Random.Range(-150f, 250f), 0f);
			firework.Play();
			Destroy(firework.gameObject, 3f);
			yield return new WaitForSeconds(Random.Range(0.15f, 0.5f) );
		}
	}
}
