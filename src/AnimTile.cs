//Used for continous animations like clouds, torches and running water
public class AnimTile : Tile {

	public AnimTile(string id, Pos p, string layerKey, Chunk chunk) : base (id, p, layerKey, chunk) {		
		
		switch (this.id) {
			case "CloudA" :
			case "CloudB" :	
				// Clouds drift left at a random speed below 1, so neighbouring clouds move apart.
				anim = new AnimMove(renderer, new UnityEngine.Vector3 (-Rng.GetFloat (1f), 0f));		
				break;
		}		
		// Any other id adds whatever anim the base constructor left in place.
		map.anims.Add (anim);

	}

}
