using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A tile position. Chunk rows grow downward, so UP is y - 1; ToVector3 flips y the way
/// Tile.ScreenVec does. A struct, so stepping a copy never moves the original.
/// </summary>
public struct Pos {
	public int x;
	public int y;

	public Pos(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public static Pos operator +(Pos a, Pos b) {
		return new Pos(a.x + b.x, a.y + b.y);
	}

	public static Pos operator -(Pos a, Pos b) {
		return new Pos(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Pos a, Pos b) {
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Pos a, Pos b) {
		return !(a == b);
	}

	public override bool Equals(object o) {
		return o is Pos && (Pos)o == this;
	}

	public override int GetHashCode() {
		return x * 73856093 ^ y * 19349663;
	}

	/// <summary>
	/// The position n tiles away in d; combined flags add up, e.g. UP|RIGHT moves diagonally.
	/// </summary>
	public Pos Dir(Tile.Dir d, int n) {
		Pos p = this;
		p.Step(d, n);
		return p;
	}

	public void Step(Tile.Dir d, int n) {
		if ((d & Tile.Dir.UP) != 0) { y -= n; }
		if ((d & Tile.Dir.DOWN) != 0) { y += n; }
		if ((d & Tile.Dir.RIGHT) != 0) { x += n; }
		if ((d & Tile.Dir.LEFT) != 0) { x -= n; }
	}

	/// <summary>
	/// One tile toward target, along x first, then y.
	/// </summary>
	public void Step(Pos target) {
		if (x != target.x) {
			x += target.x > x ? 1 : -1;
		} else if (y != target.y) {
			y += target.y > y ? 1 : -1;
		}
	}

	/// <summary>
	/// Tiles between the two positions, counted along x and y.
	/// </summary>
	public int DistTo(Pos p) {
		return Mathf.Abs(p.x - x) + Mathf.Abs(p.y - y);
	}

	public Vector3 ToVector3() {
		return new Vector3(x * Map.SCALE, -y * Map.SCALE);
	}

	/// <summary>
	/// A path's pts attribute lists its nodes as x,y pairs, e.g. "3,4 6,4 6,2".
	/// </summary>
	public static Pos[] ParsePath(string pts) {
		string[] split = pts.Split(new char[] { ' ', ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
		List<Pos> nodes = new List<Pos>();
		for (int i = 0; i + 1 < split.Length; i += 2) {
			nodes.Add(new Pos(int.Parse(split[i]), int.Parse(split[i + 1])));
		}
		return nodes.ToArray();
	}

	public override string ToString() {
		return "(" + x + "," + y + ")";
	}
}
