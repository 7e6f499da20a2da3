/*
 * Integer rectangle with half-open bounds: Oblong(0,0,4,4) contains (3,3) but not (4,0).
 * Intersects needs an overlap of positive area, so rectangles whose edges only touch do not
 * intersect.
 */
using UnityEngine;

public class Oblong {

	public int x;
	public int y;
	public int width;
	public int height;

	public Oblong(int x = 0, int y = 0, int width = 0, int height = 0) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// The same offset is added to both x and y.
	/// </summary>
	public void MoveTo(int x, int y, int offset = 0) {
		this.x = x + offset;
		this.y = y + offset;
	}

	public void MoveTo(Pos p, int offset = 0) {
		this.x = p.x + offset;
		this.y = p.y + offset;
	}

	public bool Intersects(Oblong o) {
		return o.x < x+width && o.x+o.width > x && o.y < y+height && o.y+o.height > y;
	}

	public bool Contains(int x, int y) {
		return x >= this.x && y >= this.y && x < this.x + width && y < this.y + height;
	}

	public bool Contains(Pos p) {
		return p.x >= x && p.y >= y && p.x < x + width && p.y < y + height;
	}

}
