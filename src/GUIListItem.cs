/*
 * Provides a doubly linked list node, and a list item that carries its index and a bound
 * GameObject. SetIndex makes the target's GUIListItemData point back at this item whenever the
 * index changes.
 */
using UnityEngine;
using System;

public class GUIListItemBase
{
	public GUIListItemBase Prev;
	public GUIListItemBase Next;
	
	public GUIListItemBase()
	{
		Prev = null;
		Next = null;
	}
}

public class GUIListItem : GUIListItemBase
{
	public int Index;
	public int TotalIndex;
	public GameObject Target;
	
	public GUIListItem()
	{
		// A value of -1 means no index has been assigned yet.
		Index = -1;		
		TotalIndex = -1;
		Target = null;
	}

	public void SetIndex(int index)
	{
		if(Index == index)	return;
		Index = index;
		if(Target != null)
		{
			GUIListItemData anyIndex = Target.GetComponent<GUIListItemData>();
			anyIndex.ListItem = this;	
		}

	}
}

public class GUIListItemData : MonoBehaviour
{
	public GUIListItem	ListItem;
}
