/*
 * Projectile fired by a Shooter. Assign places it at the shooter's muzzle and sets its heading,
 * and Main moves it each frame and ends it on solid tiles of its world or after lingering off
 * screen. Hit hurts the player on trigger contact, and Kill plays the die effect before handing
 * over to the base class.
 */
using UnityEngine;


public class Bullet : Actor {
	
	public Vector3 speed;
	public CircleCollider2D circle;
	public Shooter shooter;
	public int aliveCount;

	
	public const int ALIVE_DELAY = 30;
	public Bullet (Chunk chunk) : base ("Bullet", new Pos(), chunk) {
		
		collider = Recycler.Get(new Vector3(), 7f, new Vector2(), null, gameObject.transform, detectorIndex);
		circle = collider as CircleCollider2D;
		circle.isTrigger = true;
		aliveCount = ALIVE_DELAY;
		map.AddColliderEnter (collider, Hit);
		map.actors.Add (this);	
	}

	public void Assign(Shooter s, World w, Dir facing) {
		// Only the first Assign takes effect; later calls leave the bullet unchanged.
		if (shooter != null) {		
			return;
		}
		this.facing = this.dir = facing;
		this.world = w;
		this.shooter = s;				
				
		//shooter is the dude that shot this
		Vector3 offset = new Vector3 ( (facing == Dir.LEFT ? -15 : 15) + (facing == Dir.RIGHT ? -s.rayOffset.x : s.rayOffset.x) ,
			3 * WORLD_SCALE[w] + s.rayOffset.y);
		// Example with rayOffset.x of 4: facing left gives an x offset of -11 and facing right
		// gives 11, so a positive ray offset pulls the bullet inward toward the shooter.
		transform.localPosition = s.transform.localPosition + offset;
		speed = new Vector3 (facing == Dir.LEFT ? -4 : 4, 0);						

		anim = map.AddAnim (renderer, Lib.inst.bulletScenes, "idle" + world + DIR_TO_STRING[facing], false, 0, false);
		renderer.sortingOrder = s.renderer.sortingOrder + 1;		
	}


	public override void Main() {					
		if (!gc.player.active) {
			Kill ();
			return;
		}

		//check first for blocks in this world		
		//using radius, but could be changed to ray

		Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, circle.radius, TILE_LEDGE_FLOOR_MASK[world]);	
								
		bool colliding = false;
		for (int i = 0; i < cols.Length; i++) {
			Collider2D col = cols[i];
			if (col != null && col != shooter.collider && !col.isTrigger) {							
				if (map.colliderTileLookup.ContainsKey(col)) {
					Tile colT = map.colliderTileLookup[col];
										
				
					if (colT.effector != null) {
						// A corner pointing back at the bullet stops it.
						if (colT.effectorDir == FLIP_DIR[facing]) {		
							//if the kind of effector that is going to make it die
							colliding = true;					
							break;

						//It's a bird
						} else if (colT.anim != null && colT.effectorDir == facing) {	
							//Only flap once
							if (facing == Dir.RIGHT) {
								// An animated effector facing the same way flaps once the bullet
								// has passed its x, and it never stops the bullet.
								if (transform.localPosition.x > colT.transform.localPosition.x && colT.anim.name != "flap" + colT.world) {						
									colT.FlapTrigger();
								}
								continue;
							} else if (facing == Dir.LEFT) {
								if (transform.localPosition.x < colT.transform.localPosition.x && colT.anim.name != "flap" + colT.world) {										
									colT.FlapTrigger();
								}
								continue;
							}	
						}
					}				
				} 
				// Anything else solid stops the bullet, including colliders with no tile entry and
				// effectors pointing other ways.
				colliding = true;
				break;								
			}						
		}	

		transform.position += speed;	
		// aliveCount starts at 30 and post-decrements, so the off-screen test can end the bullet
		// only from the 32nd Main call onward.
		if (colliding || (aliveCount-- < 0 && !gc.OnScreen(transform.position.x, transform.position.y, 32f))) {					
			Kill();
		}
	}

	public override void Death ()  {
		Kill ();
	}

	public void Hit(Collider2D c) {		
		if (!active) {return;}
		
		//For now only dies on player contact
		gc.player.Hit (this, false);
		Kill (true);			
	}

	public override void Kill (bool pool = true) {		
		anim.active = false;
		map.TempAnim (transform.localPosition, "bulletDie", Lib.inst.bulletScenes, "die"+world, 0, 0, "fx");
		base.Kill(pool);
	}

}
