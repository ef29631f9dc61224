/*
 * Exposes one ParticleSystem field; Awake only calls the base.
 */
using UnityEngine;

public class ParticleController : PineGameObject
{
	public ParticleSystem ParticleObject;

	#region UNITY
	protected override void Awake()
	{
		base.Awake();
	}
	#endregion
}
