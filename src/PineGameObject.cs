using UnityEngine;

/// <summary>
/// Base of the game's components: cached component look-ups, singletons and destruction.
/// </summary>
public class PineGameObject : MonoBehaviour
{
	#region Cached Components
	private Transform _C_Transform;
	private RectTransform _C_RectTransform;
	private SpriteRenderer _C_SpriteRenderer;
	private Renderer _C_Render;
	private Collider2D _C_Collider2D;

	/// <summary>
	/// Cached in Awake; read before Awake (an inactive object) it is fetched then.
	/// </summary>
	public Transform C_Transform
	{
		get { if (_C_Transform == null) _C_Transform = transform; return _C_Transform; }
		set { _C_Transform = value; }
	}

	/// <summary>
	/// Null when the object is not a UI element.
	/// </summary>
	public RectTransform C_RectTransform
	{
		get { if (_C_RectTransform == null) _C_RectTransform = transform as RectTransform; return _C_RectTransform; }
		set { _C_RectTransform = value; }
	}

	public SpriteRenderer C_SpriteRenderer
	{
		get { if (_C_SpriteRenderer == null) _C_SpriteRenderer = GetComponent<SpriteRenderer>(); return _C_SpriteRenderer; }
	}

	public Renderer C_Render
	{
		get { if (_C_Render == null) _C_Render = GetComponent<Renderer>(); return _C_Render; }
	}

	public Collider2D C_Collider2D
	{
		get { if (_C_Collider2D == null) _C_Collider2D = GetComponent<Collider2D>(); return _C_Collider2D; }
	}
	#endregion

	#region Initialize
	/// <summary>
	/// Every override calls base.Awake() first, so the caches are set before its own work.
	/// </summary>
	protected virtual void Awake()
	{
		_C_Transform = transform;
		_C_RectTransform = transform as RectTransform;
	}

	/// <summary>
	/// The first instance becomes the singleton, kept across scene loads when isDontDestroyOnLoad.
	/// A later duplicate is removed: its whole GameObject when isDestroyDuplicateGameObject, else
	/// only this component, so other components on that object stay.
	/// </summary>
	protected void CreateSingleton<T>(ref T instance, bool isDontDestroyOnLoad = false, bool isDestroyDuplicateGameObject = false) where T : PineGameObject
	{
		if (instance == null)
		{
			instance = this as T;
			if (isDontDestroyOnLoad)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
		else if (instance != this)
		{
			if (isDestroyDuplicateGameObject)
			{
				Destroy(gameObject);
			}
			else
			{
				Destroy(this);
			}
		}
	}
	#endregion

	#region Destroy
	public virtual void DestroyPineGameObject(float delay = 0)
	{
		Destroy(gameObject, delay);
	}
	#endregion
}
