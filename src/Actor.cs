/*
 * Base for moving entity-layer tiles: stores the start position, takes facing from the horizontal
 * flip, adds a Rigidbody2D on request and decides which collisions count as bumps.
 */
using UnityEngine;
using System.Collections.Generic;

public class Actor : Tile {
	public Pos oldPos;
	public Tile floor;
	public Rigidbody2D body;
	public Dir facing;
	public float bumpEffectorDist;

	public static Dictionary<int, Color> FADE_OUT;
	public static Dictionary<int, Color> FADE_IN;
	
		
	public Actor(string id, Pos p, Chunk chunk) : base(id, p, "entity", chunk)
	{
		oldPos = pos;
		facing = flippedX ? Dir.RIGHT : Dir.LEFT; 		
	}		

	public virtual void Main() {
		
	}		
	
	public virtual void AddRigidBody() {
		body = gameObject.AddComponent<Rigidbody2D> ();
	}

	public virtual void SwitchToggle(bool animate = true) {
		
	}

	/// <summary>
	/// A solid collider bumps unless it maps to a tile with an effector direction. Such a corner
	/// bumps only when it points opposite the facing and its x distance lies strictly within 0.5 of
	/// bumpEffectorDist, for example between 7.5 and 8.5 when that field is 8.
	/// </summary>
	public bool IsBumpCollision(Collider2D c) {
		if (c != null && !c.isTrigger) {

			if (map.colliderTileLookup.ContainsKey(c)) {
				Tile corner = map.colliderTileLookup[c];				
				if (corner.effectorDir != Dir.NONE) {					
					//If this is a corner, only check if it's hitting
					//the corner on the facing direction side
					if (corner.effectorDir == FLIP_DIR[facing]) {
						float cornerDist = Mathf.Abs(corner.transform.localPosition.x - transform.localPosition.x);	
						
						if (cornerDist < bumpEffectorDist + 0.5f && cornerDist > bumpEffectorDist - 0.5f) {
							return true;
						}												
					} 
					return false;
				}								
			}
			return true;			
		}		
		return false;		
	}

}
