/*
 * Scrolls repeating background tiles, grouped into four layers found as children named after the
 * BackQueue values, so that they wrap around a camera x position. Start collects each layer's
 * numbered tiles in order, records their x extent and spacing, and assigns render queues.
 * UpdateCamera then stores the center, shifts the Far layer for parallax and calls _proofreading
 * for each layer so that edge tiles are moved to the opposite end as the camera travels.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background : MonoBehaviour {

	public enum			BackQueue
	{
		Far,
		Near,
		Floor,
		Front,
		Max
	};

	public int		priority_Far;
	public int		priority_Floor = 1;
	public int		priority_Near = 2;
	public int		priority_Front = -1;
	public bool		child_under_floor = false;

	private float			center;
	private Transform[]		transQueue = new Transform[(int)BackQueue.Max];
	/// <summary>
	/// Per layer: x holds the leftmost tile x, y the rightmost, z the step between tiles 0 and 1.
	/// </summary>
	private Vector3[]		setQueue = new Vector3[(int)BackQueue.Max];
	/// <summary>
	/// Tiles from left to right; _proofreading rotates this list as tiles wrap.
	/// </summary>
	private List<Transform>[]	listQueue = new List<Transform>[(int)BackQueue.Max];


	void	Start()
	{
		// Max only bounds the loop and has no child of its own.
		for (BackQueue i = BackQueue.Far; i != BackQueue.Max; ++i)
		{
			transQueue[(int)i] = transform.FindChild(i.ToString());
		 	listQueue[(int)i] = new List<Transform>();
			if (transQueue[(int)i] == null)
				continue;
			float		prev_pos = 0;
			int			nTile = 0;
			
			// Tiles are children named "0", "1", …; the first missing index ends the layer.
			while (true)
			{
				Transform	trans = transQueue[(int)i].FindChild(nTile.ToString());
				if (trans == null)
					break;
				trans.renderer.receiveShadows = Any.IsHighShadow();
				
				if (trans.position.x < setQueue[(int)i].x)
					setQueue[(int)i].x = trans.position.x;
				if (trans.position.x > setQueue[(int)i].y)
					setQueue[(int)i].y = trans.position.x;
				if (nTile == 0)
					prev_pos = trans.position.x;
				else if (nTile == 1)
					setQueue[(int)i].z = trans.position.x - prev_pos;
				
				// A priority below zero leaves that material's render queue as it is.
				switch (i)
				{
					case BackQueue.Far:
						if (priority_Far > -1)
							trans.renderer.material.renderQueue = priority_Far;
						break;
					case BackQueue.Floor:
						if (priority_Floor > -1)
							trans.renderer.material.renderQueue = priority_Floor;
						// Children of floor tiles take the Far priority so they draw beneath the
						// floor.
						if (child_under_floor)
						{
							for(int k=0;k<trans.childCount;k++)
							{
								Transform under = trans.GetChild(k);
								if(under)
								   under.renderer.material.renderQueue = priority_Far;
							}
						}
						break;
						
					case BackQueue.Near:
						if (priority_Near > -1)
						{
							trans.renderer.material.renderQueue = priority_Near;
							for(int k=0;k<trans.childCount;k++)
			        		{
								trans.GetChild(k).renderer.material.renderQueue = priority_Near;
							}
						}
						break;
					case BackQueue.Front:
						if (priority_Front > -1)
							trans.renderer.material.renderQueue = priority_Front;
						break;
				}
				listQueue[(int)i].Add(trans);
				++nTile;
			}
		}
	}

	void	_proofreading(int q)
	{
		// With fewer than two tiles there is no spacing to wrap with.
		if (listQueue[q].Count < 2)
			return;

		// fL and fR are the distances of the left and right edges from the camera center.
		float	fL = setQueue[q].x - center;
		float	fR = setQueue[q].y - center;

		// Example: center 10, x 0, y 6, z 2 gives -fL 10 and fR + z -2, so the leftmost tile jumps
		// to the right end.
		if (-fL > fR + setQueue[q].z)
		{
			Transform 	child = listQueue[q][0];
			Vector3	pos = child.localPosition;
			pos.x = listQueue[q][listQueue[q].Count-1].localPosition.x + setQueue[q].z;
			child.localPosition = pos;
			listQueue[q].RemoveAt(0);
			listQueue[q].Add(child);
			setQueue[q].x = listQueue[q][0].position.x;
			setQueue[q].y = listQueue[q][listQueue[q].Count-1].position.x;
		}
		else if (-fL + setQueue[q].z < fR)
		{
			Transform 	child = listQueue[q][listQueue[q].Count-1];
			Vector3	pos = child.localPosition;
			pos.x = listQueue[q][0].localPosition.x - setQueue[q].z;
			child.localPosition = pos;
			listQueue[q].RemoveAt(listQueue[q].Count-1);
			listQueue[q].Insert(0, child);
			setQueue[q].x = listQueue[q][0].position.x;
			setQueue[q].y = listQueue[q][listQueue[q].Count-1].position.x;
		}
	}

	public	void	UpdateCamera(float x)
	{
		center = x;
		if (transQueue[(int)BackQueue.Far] != null)
		{
			Vector3	pos = transQueue[(int)BackQueue.Far].localPosition;
			// The Far layer follows the camera at half its x, giving parallax.
			pos.x = center * 0.5f;
			transQueue[(int)BackQueue.Far].localPosition = pos;
		}
		// Each call moves at most one tile per layer, so a large jump needs several frames to
		// catch up.
		_proofreading((int)BackQueue.Far);
		_proofreading((int)BackQueue.Near);
		_proofreading((int)BackQueue.Floor);
		_proofreading((int)BackQueue.Front);
	}
}
