using UnityEngine;

/// <summary>
/// Invisible marker on the first floor column of a chunk; map.shameList keeps the live markers in
/// x order.
/// </summary>
public class Shame : Tile {

	public Shame(string name, Pos p, Chunk chunk) : base(name, p, "levelControl", chunk) {
		int i = 0;
		while (i < map.shameList.Count && map.shameList[i].transform.localPosition.x < transform.localPosition.x) {
			i++;
		}
		map.shameList.Insert(i, this);
	}

	public override void Kill(bool pool = true) {
		map.shameList.Remove(this);
		base.Kill(pool);
	}
}
