// Stand-in for NGUI 3: UIGrid and UITable (lay out their active children by cell or widget size; no rendering).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			// Only a UIWidget on the child itself sizes it here, zero without one; NGUI's UITable
			// measures every widget under the child.
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(x + padding.x, -y - padding.y, t.localPosition.z);
			x += (w != null ? w.width : 0) + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, (w != null ? w.height : 0) + padding.y * 2f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}
