/*
 * Scrolls this object at a constant speed in one direction and recycles its children to make an
 * endless strip. Start caches the children in hierarchy order. Each LateUpdate, once the local
 * offset passes the next multiple of width, the child at index jumps by width times the child
 * count, and index moves on to the next child in a cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
		Up,
		Down
	}
	public Direction direction = Direction.Right;	//移动的方向
	public float width;	//单位宽度
	public float speed;	//移动速度
	
	List<Transform> tranList = new List<Transform>();
	
	private int index;
	/// <summary>
	/// Distance from the local origin that triggers the next recycle. It starts at width and grows
	/// by width after each jump.
	/// </summary>
	private float nextPosX;

	// Use this for initialization
	void Start ()
	{ 
		//获取所有子节点
		for (int i = 0; i < transform.childCount; i++)
		{
			tranList.Add(transform.GetChild(i));
		}
		index = 0;
		nextPosX = width;
	}
	
	void LateUpdate ()
	{
		if (speed == 0)
		{
			return;
		}
		
		switch (direction)
		{
		case Direction.Left:
			transform.Translate(Vector3.left * speed * Time.deltaTime);
			break;
		case Direction.Right:
			transform.Translate(Vector3.right * speed * Time.deltaTime);
			break;
		case Direction.Up:
			transform.Translate(Vector3.up * speed * Time.deltaTime);
			break;
		case Direction.Down:
			transform.Translate(Vector3.down * speed * Time.deltaTime);
			break;
		}
		
		float offset = (direction == Direction.Up || direction == Direction.Down) ? transform.localPosition.y : transform.localPosition.x;
		// For example, with width 2 and 3 children moving Right: past x 2, child 0 moves back 6
		// and the threshold becomes 4; past 4, child 1 moves.
		if (Mathf.Abs(offset) > nextPosX)
		{
			//改变子节点位置设置
			switch (direction)
			{
			case Direction.Left:
				tranList[index].localPosition += new Vector3(width * tranList.Count, 0, 0);
				break;
			case Direction.Right:
				tranList[index].localPosition -= new Vector3(width * tranList.Count, 0, 0);
				break;
			case Direction.Up:
				tranList[index].localPosition += new Vector3(0, width * tranList.Count, 0);
				break;
			case Direction.Down:
				tranList[index].localPosition -= new Vector3(0, width * tranList.Count, 0);
				break;
			}
			
			//更新状态
			index++;
			// Wrap around so the children are recycled in the same cyclic order.
			if (index >= tranList.Count)
			{
				index = 0;
			}
			nextPosX += width;
		}
	}
}
