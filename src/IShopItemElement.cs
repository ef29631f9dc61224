using UnityEngine;

/// <summary>
/// A slot in a shop group; every shop slot holds one shop item.
/// </summary>
public interface IShopItemElement
{
	/// <summary>
	/// The slot's shop item; T must be that item's own type.
	/// </summary>
	T GetInfomation<T>();
	bool IsOutOfStock();
	GameObject GetGameObject();
}
