using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player prefab's component: its tuning values, run-time state and physics parts. It takes the
/// physics messages of the player's object and calls whatever a tile registered for the other
/// collider in the map's tables.
/// Units: pixels (16 a tile), seconds for velocities, frames (30 a second) for the rest; the
/// values assume a gravity of 900 px/s².
/// </summary>
public class PlayerStats : MonoBehaviour {
	public static Map map;

	[Header("RUN")]
	public float baseSpeed = 60f;		// px/s, about four tiles a second
	public float speedAcc = 5f;			// px/s gained each frame, full speed 12 frames after a turn
	public int onFloorGrace = 3;		// frames a jump is still allowed after leaving the floor

	[Header("JUMP")]
	public float jumpSpeed = 310f;		// px/s, rises v²/2g = 53 px, a little over three tiles
	public float springRatio = 1.5f;	// springs and pipe exits launch 1.5 times as fast, about seven tiles

	[Header("SWAP")]
	public float swapSpeed = 8f;		// px per frame through the floor, half a tile
	public float swapBoostY = 150f;		// px/s hop away from the floor on arriving, about 12 px
	public float minSwapFailDist = 8f;	// px above a floor of both worlds at which a falling swap is refused

	[Header("PIPE")]
	public float pipeSpeed = 4f;		// px per frame, four frames a tile

	[Header("CAMERA")]
	public Vector2 cameraWalk = new Vector2(.2f, .1f);	// look offsets as ratios of CameraControl.SIZE
	public Vector2 cameraJump = new Vector2(.2f, .1f);
	public Vector2 cameraFall = new Vector2(.2f, -.1f);
	public Vector2 cameraSwap = new Vector2(.2f, 0f);
	public float cameraAdjustSpeed = 2f;	// px per frame the look offset moves

	[Header("PARTS")]
	public BoxCollider2D bodyBox;
	public CircleCollider2D leftWheel;
	public CircleCollider2D rightWheel;
	public Rigidbody2D rigidBody;
	public SpriteRenderer arrows;

	[HideInInspector] public Player player;

	[HideInInspector] public float speed;
	[HideInInspector] public int onFloor;
	[HideInInspector] public bool canSwap;
	[HideInInspector] public bool turnStop;
	[HideInInspector] public int turnStopCount;
	[HideInInspector] public int turnAroundCount;
	[HideInInspector] public bool hipCollision;
	[HideInInspector] public bool toeCollision;
	[HideInInspector] public Player.State state;
	[HideInInspector] public Vector2 cameraLook;

	void FixedUpdate() {
		if(player == null) {
			return;
		}
		player.MicroManageUnitysRubbishPlatformEffectors();
	}

	void OnTriggerEnter2D(Collider2D other) {
		Pass(map == null ? null : map.colliderEnters, other);
	}

	void OnTriggerExit2D(Collider2D other) {
		Pass(map == null ? null : map.colliderExits, other);
	}

	void OnTriggerStay2D(Collider2D other) {
		Pass(map == null ? null : map.colliderStays, other);
	}

	// Calls what a tile registered in the table for the other collider.
	void Pass(Dictionary<Collider2D, Map.PassCollider> table, Collider2D other) {
		Map.PassCollider call;
		if(table != null && player != null && table.TryGetValue(other, out call)) {
			call(other);
		}
	}

	void OnCollisionEnter2D(Collision2D c) {
		if(map == null || player == null) {
			return;
		}
		Map.PassCollision call;
		if(map.collisionEnters.TryGetValue(c.collider, out call)) {
			call(c);
		}
	}
}
