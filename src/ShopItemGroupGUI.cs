/*
 * Keeps one shop section together: its group ID, the title, separator line and item panel
 * rectangles, and the item elements placed in that panel. Initialize must run first, because it
 * creates the item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemGroupGUI
{
	/*================================================= PUBLIC PROPERTY =================================================== */

	public RectTransform ShopGroupName = null;

	public RectTransform ShopGroupLine = null;

	public RectTransform ShopGroupItem = null;

	public List<IShopItemElement> ShopItems = null;

	public SHOP_GROUP ID { get; private set; }

	/*================================================= PUBLIC METHOD ===================================================== */

	public virtual void Initialize(SHOP_GROUP id)
	{
		this.ID = id;
		
		this.ShopItems = new List<IShopItemElement>();
	}
	
	public virtual void RemoveItem(int index)
	{
		// The GameObject is read before RemoveAt, while the index still points at this item, and
		// DestroyImmediate removes it at once rather than at frame end.
		var item = this.ShopItems[index].GetGameObject();
		this.ShopItems.RemoveAt(index);
		UnityEngine.Object.DestroyImmediate(item);
	}

	public virtual void Destroy()
	{
		UnityEngine.Object.Destroy(this.ShopGroupName.gameObject);
		UnityEngine.Object.Destroy(this.ShopGroupLine.gameObject);
		UnityEngine.Object.Destroy(this.ShopGroupItem.gameObject);
	}
}
