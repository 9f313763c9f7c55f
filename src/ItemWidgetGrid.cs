/*
 * Builds store item tiles from the server's item list and filters them by category. The latest
 * list is kept for ownership checks. A tile is created only once per item id across responses, so
 * later responses only add missing tiles. Each filter switches tiles on or off, re-lays out the
 * grid, and sets the matching tab toggle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemWidgetGridIndexes
{
	public UIToggle all;
	public UIToggle head;
	public UIToggle jetpack;	
	public UIToggle body;	
}

[Serializable]
public class ItemWidgetGrid
{
	public UIGrid itemGrid;
	public UIScrollView scrollView;
	public GameObject itemWidgetPrefab;
	public ItemWidgetGridIndexes indexes;

	/// <summary>
	/// Replaced by each response; HasItem reads it, so HasItem needs OnReceivedItems to have run
	/// first.
	/// </summary>
	private ItemModel[] itens;
	private List<ItemWidget> widgets;
	/// <summary>
	/// Maps item id to true for each id that already has a tile, so repeated responses do not
	/// duplicate tiles.
	/// </summary>
	private Hashtable loadedWidgets=new Hashtable();

	public bool HasItem(ItemModel im)
	{
		foreach (ItemModel model in itens) 
		{
			if(model.id==im.id)
				return true;
		}
		return false;
	}

	public void OnReceivedItems(ItemModel[] response)
	{
		itens=response;
		if(widgets==null)
			widgets=new List<ItemWidget>();

		foreach (var item in response) 
		{
			if(loadedWidgets.ContainsKey(item.id))
				continue;

			ItemWidget widget=NGUITools.AddChild(itemGrid.gameObject, itemWidgetPrefab)
						.GetComponentSafe<ItemWidget>();
			widget.Setup(item);
            // New tiles start hidden; ShowAll at the end turns them all on.
            widget.gameObject.SetActive(false);
			widgets.Add(widget);
			loadedWidgets[item.id]=true;
		}
		ShowAll();
	}

	

	#region Filters
	public void ShowAll()
	{
		// The scroll position is reset both before and after Reposition, so the view starts at the
		// top of the re-laid grid.
		scrollView.ResetPosition();

		if(widgets!=null)
		{			
			foreach (ItemWidget ii in widgets) 
			{
				ii.gameObject.SetActive(true);
			}
		}

		indexes.all.value=true;
		itemGrid.Reposition();
		scrollView.ResetPosition();
	}
	public void ShowHat()
	{
		ShowCategory(ItemCategory.Hat);
		indexes.head.value=true;
	}
	public void ShowJetpack()
	{
		ShowCategory(ItemCategory.Jetpack);
		indexes.jetpack.value=true;
	}
	public void ShowBody()
	{
		ShowCategory(ItemCategory.Torso);
		indexes.body.value=true;
	}
	private void ShowCategory(ItemCategory cat)
	{
		scrollView.ResetPosition();

		if(widgets!=null)
		{
			foreach (ItemWidget ii in widgets) 
			{
				// A tile stays active only if its item's category equals the requested one.
				ii.gameObject.SetActive(ii.item.ItemCategory==cat);
			}
		}
		itemGrid.Reposition();
		scrollView.ResetPosition();
	}
	#endregion
}
