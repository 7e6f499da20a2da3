/*
 * Drives the player character: automatic walking, turning on bumps, jumping, swapping between two
 * mirrored worlds A and B, pipe travel, crushing, death and revival at a checkpoint. Each call to
 * Main branches on state. IDLE runs floor, bump and crush probes, then reads input and sets
 * horizontal velocity. SWAP steps through BEGIN, DOWN, CROSS and UP, driving the EaseGfx tweens
 * that BeginSwap plans. PIPE moves toward nextPipe, with StepPipe and EndPipe choosing the path.
 * The constructor builds per-world probe offsets, with world B mirroring A on y. The static
 * checkpointChunk is shared with GetCheckpoint, SetCheckpoint and Revive, and persisted through
 * PlayerPrefs.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Player : Actor {
	// INPUT
	public const float CAM_CLAMP = .1f, CAM_CLAMP_STEP = .005f;
	public static float SWIPE_TOLERANCE = 5;
	/// <summary>
	/// RAY_TOLERANCE is the foot-ray distance that counts as standing and the velocity threshold
	/// for moving away from the floor in world A. FLOOR_CAST_DIST is the foot-ray length.
	/// BUMP_DETECT_RADIUS sizes the bump circles and the StepPipe probe. CRUSH_DETECT_RADIUS sizes
	/// the crush circles.
	/// </summary>
	public static float RAY_TOLERANCE = .01f, FLOOR_CAST_DIST = 10f, BUMP_DETECT_RADIUS = 1f, CRUSH_DETECT_RADIUS = .5f;

	// STATES
	public enum State : int {IDLE=0, SWAP, PIPE, PORTAL, ENDING};
	/// <summary>
	/// A successful swap runs BEGIN, DOWN, CROSS, UP, then NONE. A failed swap leaves DOWN straight
	/// to NONE and lands back in the starting world.
	/// </summary>
	public enum SwapState : int {NONE=0, BEGIN, DOWN, CROSS, UP};

	public State state;
	/// <summary>
	/// Target world of the current swap. BeginSwap sets it back to the current world when the swap
	/// must fail. GetWorld reports it while state is SWAP.
	/// </summary>
	public Tile.World swapTo;
	public PlayerStats stats;
	public SwapState swapState;
	/// <summary>
	/// swapStart is where the swap began and swapCross is swapDownDist beyond it along the current
	/// world's gravity. swapEnd is the landing point in the target world, or equals swapCross on a
	/// failed swap.
	/// </summary>
	public Vector3 swapStart;
	public Vector3 swapCross;
	public Vector3 swapEnd;
	public Vector3 startMove;
	public Vector3 endMove;
	/// <summary>
	/// swapDownDist is the distance tweened down to the crossing point, and swapUpDist the distance
	/// tweened up on the other side. Both are set by BeginSwap.
	/// </summary>
	public float swapDownDist;
	public float swapUpDist;
	/// <summary>
	/// Set by BeginSwap when the space beyond the floor cannot hold the body. The DOWN step then
	/// lands the player back instead of crossing.
	/// </summary>
	public bool swapFail;
	public Checkpoint checkpoint;
	/// <summary>
	/// Static chunk that Revive respawns in and CheckpointDist measures to. The constructor and
	/// SetCheckpoint assign it.
	/// </summary>
	public static Chunk checkpointChunk;
	/// <summary>
	/// Incremented on every Revive.
	/// </summary>
	public static int spawnCount;
	/// <summary>
	/// Run once and cleared when a swap ends in failure in the DOWN step.
	/// </summary>
	public System.Action postSwapAction;
	/// <summary>
	/// True once the player is in the air with velocity along gravity. It is cleared on landing and
	/// by Jump, and keeps the jumpDown animation from restarting every call.
	/// </summary>
	public bool falling;
	/// <summary>
	/// Invoked once, then cleared, on the first IDLE call where onFloor is positive.
	/// </summary>
	public System.Action landingCallback;
	/// <summary>
	/// The area-switch action whose cell the player currently occupies. UpdateAreaSwitch fires its
	/// exit action when the player leaves that cell.
	/// </summary>
	public System.Action areaSwitchCurrent;
	public Anim stopArrowsAnim;

	/// <summary>
	/// DetectBump skips turning around when facing equals ignoreBumpDir and no more than one frame
	/// has passed since ignoreBumpCount. Both start at -1 and NONE, so nothing is ignored.
	/// </summary>
	public int ignoreBumpCount;
	public Tile.Dir ignoreBumpDir;

	/// <summary>
	/// Direction read by LoadKeyboard this call, NONE when nothing is held. It is copied into dir.
	/// </summary>
	public Tile.Dir input;
	public int inputCount;
	public Tile.Dir lastDir;
	public State lastState;
	public bool keyDown;
	/// <summary>
	/// Drops to CAM_CLAMP (0.1) whenever facing changes, and to 0 on pipe entry. It climbs back by
	/// CAM_CLAMP_STEP in each DetectBump call without a bump: from 0.1 that takes (1 - 0.1) / 0.005
	/// = 180 calls to reach the cap of 1.
	/// </summary>
	public float turnCamClamp;
	/// <summary>
	/// A direction held while stopLock equals it neither triggers a swap nor resumes from a turn
	/// stop. LoadKeyboard clears it as soon as input differs.
	/// </summary>
	public Tile.Dir stopLock;
	public int keyRepeat;
	public Tile.Dir dirRepeat;

	public static bool touchDevice;
	private bool debugMove;

	// PIPES
	public Pipe lastPipe;
	/// <summary>
	/// Next pipe segment to move to. Null means the path is exhausted and Main moves the player out
	/// of lastPipe.
	/// </summary>
	public Pipe nextPipe;
	/// <summary>
	/// Current travel direction inside the pipe network. It starts opposite the entry pipe's
	/// entryDir and bends at corners in StepPipe.
	/// </summary>
	public Tile.Dir pipeDir;
	/// <summary>
	/// Offset added to pipe positions while travelling; world B mirrors world A on y.
	/// </summary>
	public Dictionary<Tile.World, Vector3> PIPE_OFFSET = new Dictionary<Tile.World, Vector3>() {
		{Tile.World.A, new Vector3(0f, -16f)}, {Tile.World.B, new Vector3(0f, 16f)}
	};

	// PHYSICS
	public Dictionary<Tile.World, Vector2> footRight;
	/// <summary>
	/// These probe dictionaries hold offsets from transform.position keyed by world, for raycasts
	/// and overlap tests. Each world B value mirrors world A across the origin on y, except head
	/// and feet, which are given explicitly.
	/// </summary>
	public Dictionary<Tile.World, Vector2> footLeft;
	public Dictionary<Tile.World, Vector2> hipRight;
	public Dictionary<Tile.World, Vector2> hipLeft;
	public Dictionary<Tile.World, Vector2> toeRight;
	public Dictionary<Tile.World, Vector2> toeLeft;
	public Dictionary<Tile.World, Vector2> centerBody;
	public Dictionary<Tile.World, Vector2> topLeft;
	public Dictionary<Tile.World, Vector2> bottomRight;
	public Dictionary<Tile.World, Vector2> head;
	public Dictionary<Tile.World, Vector2> feet;
	/// <summary>
	/// Scratch hits shared by DetectFloor and BeginSwap. BeginSwap overwrites them three times
	/// while planning a swap.
	/// </summary>
	public RaycastHit2D castFootRight;
	public RaycastHit2D castFootLeft;
	/// <summary>
	/// Tile under a foot ray within RAY_TOLERANCE, or null. It is reset at the start of every
	/// DetectFloor call.
	/// </summary>
	public Tile floorTile;
	public Vector2 leftToFloor, rightToFloor;
	/// <summary>
	/// Offset currently added to pipe targets, refreshed from PIPE_OFFSET for each next pipe's
	/// world.
	/// </summary>
	public Vector3 pipeOffset;

	/// <summary>
	/// Tiles with effectors whose colliders StupidPlatformEffectors disabled.
	/// MicroManageUnitysRubbishPlatformEffectors re-enables them and drops them once the player is
	/// clear.
	/// </summary>
	public List<Tile> platformEffectorsAreAPain;

	// DEBUG
	public Queue<SpriteRenderer> markerTrail; public static int MARKER_TRAIL = 100;

	/// <summary>
	/// After an on-floor facing change, another one within TURN_AROUND_DELAY (8) frames counts as
	/// quick. TURN_STOP_DELAY (3) quick flips without directional input in between trigger
	/// StopAndWait. For example, with turns on frames 100, 104, 107 and 110, each of the last three
	/// falls inside the 8-frame window, so the count reaches 3 on frame 110.
	/// </summary>
	public const int TURN_AROUND_DELAY = 8;
	public const int TURN_STOP_DELAY = 3;

	/// <summary>
	/// The order matters: stats and anim must exist before the probe offsets, which are all derived
	/// from the wheel and body collider sizes on PlayerStats.
	/// </summary>
	public Player(Pos p, Chunk chunk, Checkpoint cp) : base("Player", p, chunk) {
		// load player stats/physics/behaviors defaults
		stats = gameObject.GetComponent<PlayerStats>();
		stats.player = this;

		// Half of the body width plus one map scale unit.
		bumpEffectorDist = (stats.bodyBox.size.x + Map.SCALE) / 2f;

		// load animation
		dir = dir == Tile.Dir.NONE ? Tile.Dir.RIGHT : dir;
		// Starts in the checkpoint pose unless the given checkpoint is hidden, in which case the
		// player starts walking.
		anim = Tile.map.AddAnim(renderer, Lib.inst.playerScenes, 
			cp.state == Checkpoint.State.HIDDEN ?
			"walkARight" : "checkpointARight",
			false);

		stopArrowsAnim = Tile.map.AddAnim(stats.arrows, Lib.inst.stopArrowsScenes, "hide", false);

		stats.speed = 0;

		turnCamClamp = 1f;

		// load physics box
		collider = stats.bodyBox;
		body = stats.rigidBody;

		checkpointChunk = chunk;

		facing = Tile.Dir.RIGHT;
		// Starting at -TURN_AROUND_DELAY means frameCount minus turnAroundCount is at least 8 from
		// frame 0, so the first turn never counts as a quick repeat.
		stats.turnAroundCount = -TURN_AROUND_DELAY;

		ignoreBumpCount = -1;
		ignoreBumpDir = Tile.Dir.NONE;
		
		// configure physics raycasts and effectors
		Vector2 toewheelPad = new Vector2(0, -stats.rightWheel.radius);
		// Each foot point is the wheel centre pushed down by one wheel radius. The right wheel's
		// radius is used for both sides.
		footLeft = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, stats.leftWheel.offset + toewheelPad}
		};
		footLeft[Tile.World.B] = new Vector2(footLeft[Tile.World.A].x, -footLeft[Tile.World.A].y);

		footRight = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, stats.rightWheel.offset + toewheelPad}
		};
		footRight[Tile.World.B] = new Vector2(footRight[Tile.World.A].x, -footRight[Tile.World.A].y);

		// Hips sit one wheel diameter outside the feet at a fixed height of 19.2. DetectBump and
		// DetectCrush use them as side probes.
		hipLeft = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(footLeft[Tile.World.A].x - stats.leftWheel.radius*2, 19.2f)}
		};
		hipLeft[Tile.World.B] = new Vector2(hipLeft[Tile.World.A].x, -hipLeft[Tile.World.A].y);

		hipRight = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(footRight[Tile.World.A].x + stats.rightWheel.radius*2, 19.2f)}
		};
		hipRight[Tile.World.B] = new Vector2(hipRight[Tile.World.A].x, -hipRight[Tile.World.A].y);

		// Toes sit above each hip's x, eight wheel radii from the foot toward the body. With a
		// radius of 2, a world A toe is 16 units above the foot, and in world B it is 16 below.
		float bodyBumpRatio = 8f;
		toeLeft = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(hipLeft[Tile.World.A].x, footLeft[Tile.World.A].y + stats.rightWheel.radius * bodyBumpRatio)}
		};
		toeLeft[Tile.World.B] = new Vector2(hipLeft[Tile.World.B].x, footLeft[Tile.World.B].y - stats.rightWheel.radius * bodyBumpRatio);
		
		toeRight = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(hipRight[Tile.World.A].x, footRight[Tile.World.A].y + stats.rightWheel.radius * bodyBumpRatio)}
		};
		toeRight[Tile.World.B] = new Vector2(hipRight[Tile.World.B].x, footRight[Tile.World.B].y - stats.rightWheel.radius * bodyBumpRatio);

		// Half the body height toward the body side. It is used only to place the death animation.
		centerBody = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(0, stats.bodyBox.size.y * 0.5f)}
		};
		centerBody[Tile.World.B] = new Vector2(0, -stats.bodyBox.size.y * 0.5f);

		// topLeft and bottomRight are the corners of the body box passed to OverlapAreaAll. In
		// world A the box spans from y 0 up to the collider top. In world B it spans from 0 down
		// to the negated top.
		topLeft = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(stats.bodyBox.offset.x - stats.bodyBox.size.x * 0.5f, stats.bodyBox.offset.y + stats.bodyBox.size.y * 0.5f)}
		};
		topLeft[Tile.World.B] = new Vector2(topLeft[Tile.World.A].x, 0);

		bottomRight = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(stats.bodyBox.offset.x + stats.bodyBox.size.x * 0.5f, 0)}
		};
		bottomRight[Tile.World.B] = new Vector2(bottomRight[Tile.World.A].x, -(stats.bodyBox.offset.y + stats.bodyBox.size.y * 0.5f));

		// head sits one unit past the body height and feet one unit behind the origin, both on the
		// body's x. DetectCrush pairs them as opposite probes.
		head = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(stats.bodyBox.offset.x, stats.bodyBox.size.y + 1f)},
			{Tile.World.B, new Vector2(stats.bodyBox.offset.x, -(stats.bodyBox.size.y + 1f))}
		};

		feet = new Dictionary<Tile.World, Vector2>() {
			{Tile.World.A, new Vector2(stats.bodyBox.offset.x, -1f)},
			{Tile.World.B, new Vector2(stats.bodyBox.offset.x, 1f)}
		};

		// Makes the first UpdateMove report zero displacement.
		startMove = endMove = transform.localPosition;
		platformEffectorsAreAPain = new List<Tile>();

		saveFromGarbage = true;

		// Debug markers dropped by UpdateDebugTrail.
		markerTrail = new Queue<SpriteRenderer>();
		
		// setup default state
		stats.onFloor = stats.onFloorGrace;
	}

	/// <summary>
	/// Returns the chunk saved under the "checkpoint" key by SetCheckpoint. It falls back to the
	/// first chunk when nothing is saved or the saved name is not in Map.chunks.
	/// </summary>
	public static Chunk GetCheckpoint(){
		Chunk chunk = Map.chunkList[0];

		var save = PlayerPrefs.GetString("checkpoint", null);

		if(save != null && Map.chunks.ContainsKey(save)){
			chunk = Map.chunks[save];
		}

		return chunk;
	}

	public override void GetSprite() {
		base.GetSprite();
	}
	
	/// <summary>
	/// Per-call update. After the state branch, stats.state is mirrored, then UpdateMove and
	/// UpdateAreaSwitch run, unless a crush death returned early.
	/// </summary>
	public override void Main() {
		// PART 1: SWITCH STATES
		Vector2 vel = new Vector2();
		Vector3 vec = new Vector3();

		Tile toucherTile = null;
		Collider2D[] cast = null;

		switch (state) {
			case State.IDLE:
				// every frame be sure if we are on the floor or do we need to fall
				DetectFloor();
				DetectBump();

				// crush death!
				if(DetectCrush()){
					return;
				}

				// The probes above can end IDLE processing, for example through a death that
				// clears active, so input and movement are skipped then.
				if (state != State.IDLE || !active) break;
				
				// anyone need a feeling of being on the floor?
				if (landingCallback != null) {
					if (stats.onFloor > 0) {
						landingCallback.Invoke();
						landingCallback = null;
					}
				}

				// LoadInput writes the held direction into dir.
				LoadInput();

				// Pressing toward the floor, which is down in A and up in B, swaps worlds.
				// Pressing away from it jumps.
				var canSwap = ((dir == Tile.Dir.DOWN && world == Tile.World.A) || (dir == Tile.Dir.UP && world == Tile.World.B)) && dir != stopLock;
				var doJump = (dir == Tile.Dir.UP && world == Tile.World.A) || (dir == Tile.Dir.DOWN && world == Tile.World.B);

				// change direction, if we need to
				if (dir != Tile.Dir.NONE && dir != stopLock){
					// Any held direction other than stopLock resets the quick-turn counter. If the
					// player was in a turn stop, it resumes, and a horizontal direction also sets
					// the new facing.
					stats.turnStopCount = 0;
					if(stats.turnStop){

						if((dir&(Tile.Dir.RIGHT|Tile.Dir.LEFT)) != 0){
							SetFacing(dir);
						}

						stopArrowsAnim.SetScene("hide");
						stats.turnStop = false;
					}
				}

				switch (dir) {
					case Tile.Dir.UP:
					case Tile.Dir.DOWN:
						// begin the world swap
						if (canSwap) {
							// stats.canSwap is false in the air after a swap begins and when
							// falling close to a tileC floor. The break skips the default movement
							// for this call; otherwise the case falls through to it.
							if(stats.canSwap){
								BeginSwap();
								break;
							}
						}
						// jump
						else if(doJump){
							// A jump needs a grace frame left. The puff only appears when the
							// floor tile has PUFFS.
							if (stats.onFloor > 0) {
								Jump(stats.jumpSpeed, floorTile != null ? ((floorTile.prop & Tile.Prop.PUFFS) != 0) : false);
							}
						}
						goto default;
					case Tile.Dir.RIGHT:
					case Tile.Dir.LEFT:
						// change direction (?)
						if (dir == Tile.FLIP_DIR[facing]) {
							// Only input opposite to facing turns the player; input matching
							// facing just keeps walking.
							SetFacing(dir);

							// backtrack through a pipe if we are facing its exit
							if(lastPipe != null && (Tile.gc.frameCount - lastPipe.exitCount) <= 5 && (lastPipe.entryDir & (Tile.Dir.RIGHT|Tile.Dir.LEFT)) != 0){
								lastPipe.EnterPipe();
							}
						}
						goto default;

					// keep moving
					default:
						// Speed ramps up by speedAcc each call and is clamped at baseSpeed. With a
						// baseSpeed of 3 and a speedAcc of 0.5, full speed takes 6 calls. The sign
						// of x follows facing.
						if (!stats.turnStop) {
							if (stats.speed < stats.baseSpeed) {
								stats.speed += stats.speedAcc;
								if (stats.speed > stats.baseSpeed) stats.speed = stats.baseSpeed;
							}
							vel = body.velocity;
							if ((facing & Tile.Dir.RIGHT) != 0) {
								vel.x = stats.speed;
							}
							else {
								vel.x = -stats.speed;
							}
							body.velocity = vel;
						}
						else {
							// While turn-stopped, only horizontal velocity is zeroed, so gravity
							// still acts.
							vel = body.velocity;
							vel.x = 0;
							body.velocity = vel;
						}
						break;
				}
				break;



			case State.SWAP:
			switch (swapState) {
				case SwapState.BEGIN:
					// BEGIN waits for the swapBegin animation to play past its last frame.
					if (anim.frame >= anim.scene.frames.Length) { 
						swapState = SwapState.DOWN;
					}
					break;
				case SwapState.DOWN:
					// DOWN plays the QuartEaseIn tween from swapStart to swapCross. Horizontal
					// turns are still allowed during it.
					if (gfx.active) {
						if ((dir & (Tile.Dir.RIGHT | Tile.Dir.LEFT)) != 0 && dir == Tile.FLIP_DIR[facing]) {
							SetFacing(dir);
						}

						gfx.Main();
					}
					else if (swapFail) {

						// A failed swap lands back in the original world. Gravity, which BeginSwap
						// zeroed, is restored, the layer is reset, and the camera shakes.
						anim.SetScene("land" + world + Tile.DIR_TO_STRING[facing], false);

						swapState = SwapState.NONE;
						
						body.gravityScale = Tile.WORLD_SCALE[world];
						state = State.IDLE;
						SetLayer(gameObject, Tile.PLAYER_LAYER[world]);
						Tile.gc.camControl.Shake(0, 5);
						SoundManager.QueueSound("hit-solid", 1);

						if(postSwapAction != null){
							postSwapAction();
							postSwapAction = null;
						}
					}
					else {
						// A successful swap reaches the boundary: the floor animations flip toward
						// swapTo and the cross animation starts.
						swapState = SwapState.CROSS;
						anim.SetScene("swapCross" + world + Tile.DIR_TO_STRING[facing], false);
						SoundManager.QueueSound("swap-cross", 1);

						Tile.map.TempAnim(transform.localPosition, "swapFx" + swapTo, Lib.inst.playerFxScenes, "swapFx" + swapTo, 0);

						Tile.map.FlipFloorAnims(swapTo);
						Tile.gc.camControl.Shake(0, 3);

						// Unlocks only when the session swap count reaches exactly 100.
						if(Achievements.SessionTrack(Achievements.SWAP) == 100){
							Achievements.Unlock(Achievements.ID.SWAP);
						}
					}
					break;
				case SwapState.CROSS:
					// CROSS waits until the current animation name contains jumpUp. It then tweens
					// linearly from swapCross to swapEnd over ceil(|swapUpDist| / swapSpeed)
					// steps; for example, 40 / 6 gives 7.
					if (anim.name.IndexOf("jumpUp") > -1) {
						gfx = new EaseGfx(gameObject, swapCross, swapEnd, Easing.Linear, Mathf.CeilToInt(Mathf.Abs(swapUpDist) / stats.swapSpeed), EaseGfx.Transit.POSITION);
						swapState = SwapState.UP;
					}
					break;
				case SwapState.UP:
					if (gfx.active) {
						if ((dir & (Tile.Dir.RIGHT | Tile.Dir.LEFT)) != 0 && dir == Tile.FLIP_DIR[facing]) {
							SetFacing(dir);
						}
						gfx.Main();
					}
					else {
						// The swap finishes by switching world and restoring dynamic physics. The
						// result is an upward boost scaled by the new world's gravity sign and
						// zero horizontal speed, so walking ramps up again.
						swapState = SwapState.NONE;
						SetWorld(swapTo);
						SetPhysActive(true);

						state = State.IDLE;

						vel = body.velocity;
						vel.y += stats.swapBoostY * Tile.WORLD_SCALE[world];
						vel.x = stats.speed = 0;

						body.velocity = vel;
					}
					break;
			}

			// While tweening with physics off, this overlap of the body box kills any active
			// STOMP_DEATH tile it touches. During UP, the box uses swapTo's shape because the
			// player is already on that side.
			if(swapState == SwapState.DOWN || swapState == SwapState.UP || swapState == SwapState.CROSS){
				// backup plan to prevent hit detection failures
				var boxWorld = swapState == SwapState.UP ? swapTo : world;
				cast = Physics2D.OverlapAreaAll((Vector2)transform.position + topLeft[boxWorld], (Vector2)transform.position + bottomRight[boxWorld]);
				for(int i = 0; i < cast.Length; i++){
					if(Tile.map.colliderTileLookup.ContainsKey(cast[i])){
						toucherTile = Tile.map.colliderTileLookup[cast[i]];

						if(toucherTile.active && (toucherTile.prop&Tile.Prop.STOMP_DEATH) != 0){
							SoundManager.QueueSound("stomp-enemy", 1);
							toucherTile.Death();
						}
					}
				}
			}
			break;



			case State.PIPE:
			// step to the next pipe we need to get to
			if(nextPipe != null){
				// Movement pauses while the next pipe plays an animation whose name contains
				// entering.
				if(nextPipe.anim != null && nextPipe.anim.name != null && nextPipe.anim.name.Contains("entering")){
				}
				else {
					// The step is pipeSpeed truncated to an integer, e.g. 4.7 moves 4 units. The
					// arrival check below compares against the untruncated pipeSpeed.
					transform.localPosition = Vector3.MoveTowards(
						transform.localPosition,
						nextPipe.transform.localPosition + pipeOffset,
						(int)stats.pipeSpeed
					);

					if(Vector3.Distance(transform.localPosition, nextPipe.transform.localPosition + pipeOffset) <= stats.pipeSpeed){
						StepPipe();
					}
				}
			}
			// no pipes left, move the damned thing!
			else {
				// The exit target is 32 units beyond the last pipe along pipeDir. EndPipe runs
				// once the player is within pipeSpeed of it.
				vec = lastPipe.transform.localPosition + Tile.DirOffset(pipeDir, 32f) + pipeOffset;

				transform.localPosition = Vector3.MoveTowards(
					transform.localPosition,
					vec,
					(int)stats.pipeSpeed
				);

				if(Vector3.Distance(transform.localPosition, vec) <= stats.pipeSpeed){
					EndPipe();
				}
			}

			break;
		}

		stats.state = state;
		
		UpdateMove();
		UpdateAreaSwitch();
	}

	public void UpdateDebugTrail() {
		// Drops a marker on every even frame. Once the queue reaches MARKER_TRAIL the oldest is
		// recycled, so at most 99 remain after each call.
		if (Tile.gc.frameCount % 2 == 0) {
			markerTrail.Enqueue(Tile.gc.Mark(transform.position, "m"));

			if (markerTrail.Count >= MARKER_TRAIL) {
				var dot = markerTrail.Dequeue();
				Recycler.Put(dot, null, true);
			}
		}
	}

	/// <summary>
	/// After this, endMove minus startMove is the displacement since the previous UpdateMove.
	/// </summary>
	public void UpdateMove() {
		startMove = endMove;
		endMove = transform.localPosition;
	}

	public void UpdateAreaSwitch() {
		// The probe point is 8 units times the world's scale from the player's position, converted
		// to a tile position.
		Vector3 vec = transform.localPosition + new Vector3(0, 8f * Tile.WORLD_SCALE[world]); // what bounds player uses to throw area switch
		var pos = Tile.PosVec(vec);
		Chunk chunk = Tile.map.GetChunkAt(pos.x, 1);

		if(chunk != null){
			// Converts the probe to chunk-local coordinates, which areaSwitch is keyed by.
			pos.x -= chunk.x;
			pos.y -= chunk.y;

			System.Action act = null;
			chunk.areaSwitch.TryGetValue(pos, out act);

			// On entering a new cell, the previous action's exit handler from exitAreaSwitch runs
			// first, then the new action runs and becomes current. Staying in the same cell fires
			// nothing.
			if(act != areaSwitchCurrent){
				if(areaSwitchCurrent != null){
					if(chunk.exitAreaSwitch.ContainsKey(areaSwitchCurrent)){
						chunk.exitAreaSwitch[areaSwitchCurrent]();}
					
					areaSwitchCurrent = null;
				}
				if(act != null){
					act();
					
					areaSwitchCurrent = act;
				}
			}
		}
	}

	/// <summary>
	/// Disables the collider of every effector tile overlapping the body box and records it, so a
	/// player placed inside a one-way platform is not pushed out. Teleport calls it.
	/// </summary>
	public void StupidPlatformEffectors(){
		var cast = Physics2D.OverlapAreaAll((Vector2)transform.position + topLeft[world], (Vector2)transform.position + bottomRight[world]);
		for(int i = 0; i < cast.Length; i++){
			if(Tile.map.colliderTileLookup.ContainsKey(cast[i])){
				Tile toucherTile = Tile.map.colliderTileLookup[cast[i]];

				// gets one-way platforms that have been left out
				if(toucherTile.effector != null){
					platformEffectorsAreAPain.Add(toucherTile);
					toucherTile.collider.enabled = false;
				}
			}
		}
	}

	public void MicroManageUnitysRubbishPlatformEffectors(){
		// During a swap the disabled colliders stay off.
		if(state == State.SWAP){
			return;
		}

		if(platformEffectorsAreAPain.Count > 0){
			// re-enable effectors as soon as the player has cleared them
			platformEffectorsAreAPain.ForEach(t => {
				SwitchStatementsInCSharpDontAllowGotoInLambdas(t);
			});

			// cleanup
			platformEffectorsAreAPain.RemoveAll(t => t.collider.enabled);
		}
	}

	/// <summary>
	/// Leaves the collider disabled while the player is within 8 units horizontally and not more
	/// than 8 units past the tile toward the body side. For example, with a world A tile at y 100,
	/// y 105 keeps it off and y 109 turns it back on.
	/// </summary>
	public void SwitchStatementsInCSharpDontAllowGotoInLambdas(Tile t){
		switch(world){
			case Tile.World.A:
				if(transform.localPosition.y <= t.transform.localPosition.y + 8f && Mathf.Abs(transform.localPosition.x - t.transform.localPosition.x) <= 8f){
					return;
				}
				break;
			case Tile.World.B:
				if(transform.localPosition.y >= t.transform.localPosition.y - 8f && Mathf.Abs(transform.localPosition.x - t.transform.localPosition.x) <= 8f){
					return;
				}
				break;
		}

		t.collider.enabled = true;
	}

	/// <summary>
	/// Sets vertical velocity to power times the world's gravity scale and zeroes onFloor. The next
	/// DetectFloor hit is then treated as a landing, and swapping in the air stays allowed.
	/// </summary>
	public void Jump(float power, bool puff = true, bool stomp = false) {
		SoundManager.QueueSound("jump", 1);
		
		var vel = body.velocity;
		vel.y = power * Tile.WORLD_SCALE[world];
		stats.onFloor = 0;
		falling = false;
		stats.canSwap = true;

		body.velocity = vel;
		string scene = stomp ? "stomp" : "jumpUp";
		anim.SetScene(scene + world + Tile.DIR_TO_STRING[facing], false);

		if (puff) {
			Tile.map.TempAnim(transform.localPosition, "jumpPuff", Lib.inst.playerFxScenes, "jumpPuff"+ world + Tile.DIR_TO_STRING[facing], 0);
		}
		if (stomp) {
			Tile.map.TempAnim(transform.localPosition, "stomp", Lib.inst.playerFxScenes, "stomp", 0);
			Tile.gc.camControl.Shake(0, 3);
		}

	}
	
	/// <summary>
	/// Updates the onFloor grace count, floorTile, falling and canSwap from two foot rays cast
	/// along the world's gravity.
	/// </summary>
	public void DetectFloor() {
		float onFloorBefore = stats.onFloor;
		floorTile = null;
		Collider2D floorCollider = null;

		// cannot be on the floor when moving away from it
		if ((world == Tile.World.A && body.velocity.y > RAY_TOLERANCE) || (world == Tile.World.B && body.velocity.y < -0.0001f)) {
			return;
		}

		// cast feet swapZones into floor
		castFootLeft = Physics2D.Raycast((Vector2)transform.position + footLeft[world], Tile.CAST_DIR[world], FLOOR_CAST_DIST, Tile.TILE_LEDGE_FLOOR_MASK[world]);
		castFootRight = Physics2D.Raycast((Vector2)transform.position + footRight[world], Tile.CAST_DIR[world], FLOOR_CAST_DIST, Tile.TILE_LEDGE_FLOOR_MASK[world]);

		// release one grace frame first
		if (stats.onFloor > 0) {
			stats.onFloor -= 1;
		}

		float minCastLeftRightDist = float.MaxValue;

		// forgive the player if one or more rays hit the same floor, but try to find the nearest tile to use as the main floor
		if (castFootLeft.collider != null) {
			minCastLeftRightDist = castFootLeft.distance;

			if (castFootLeft.distance < RAY_TOLERANCE) {
				stats.onFloor = stats.onFloorGrace;

				if(Tile.map.colliderTileLookup.ContainsKey(castFootLeft.collider)) {
					floorTile = Tile.map.colliderTileLookup[castFootLeft.collider];
				}
			}

			floorCollider = castFootLeft.collider;
		}
		if (castFootRight.collider != null) {
			if (castFootRight.distance < RAY_TOLERANCE) {
				stats.onFloor = stats.onFloorGrace;
				
				if(castFootRight.distance < minCastLeftRightDist && Tile.map.colliderTileLookup.ContainsKey(castFootRight.collider)) {
					floorTile = Tile.map.colliderTileLookup[castFootRight.collider];
				}
			}

			minCastLeftRightDist = Mathf.Min(minCastLeftRightDist, castFootRight.distance);
			floorCollider = castFootRight.collider;
		}

		// if onFloor, reset any falling and canSwap states
		// add dust puff and play sound if touch a land tile
		if (stats.onFloor > 0) {
			falling = false;
			stats.canSwap = true;

			// Landing effects fire only on the transition from no grace to grace while IDLE.
			if (onFloorBefore <= 0 && state == State.IDLE) {
				// landing
				if(!stats.turnStop && ((int)stopLock == 0 || stopLock != dir)){
					anim.SetScene("land" + world + Tile.DIR_TO_STRING[facing], false);
				}

				if((floorTile != null && (floorTile.prop & Tile.Prop.PUFFS) != 0) || (floorCollider != null && floorCollider.gameObject.layer == Tile.tileCIndex)) {
					Tile.map.TempAnim(transform.localPosition, "landPuff", Lib.inst.playerFxScenes, "landPuff"+ world + Tile.DIR_TO_STRING[facing], 0);
					SoundManager.QueueSound("land", 1);
				}
			}
		}
		// if not on the floor anymore
		else if (state == State.IDLE) {
			// falling (aka not jumping)
			if (body.velocity.y > 0 != Tile.WORLD_SCALE[world] > 0) {
				if (!falling) {
					falling = true;
					anim.SetScene("jumpDown" + world + Tile.DIR_TO_STRING[facing], false);
				}

				// Falling within minSwapFailDist of a tileC floor disables swapping until the next
				// landing or jump.
				if (stats.canSwap && floorCollider != null && floorCollider.gameObject.layer == Tile.tileCIndex && minCastLeftRightDist <= stats.minSwapFailDist) {
					stats.canSwap = false;
				}
			}
		}
	}

	/// <summary>
	/// Checks circles at the hip and toe on the facing side, plus the map's first and last x. A hit
	/// turns the player around; otherwise the camera clamp recovers.
	/// </summary>
	public void DetectBump() {
		var hip = facing == Tile.Dir.RIGHT ? hipRight[world] : hipLeft[world];
		var toe = facing == Tile.Dir.RIGHT ? toeRight[world] : toeLeft[world];
		Collider2D[] castHip = Physics2D.OverlapCircleAll((Vector2)transform.position + hip, BUMP_DETECT_RADIUS, Tile.TILE_LEDGE_FLOOR_MASK[world]);
		Collider2D[] castToe = Physics2D.OverlapCircleAll((Vector2)transform.position + toe, BUMP_DETECT_RADIUS, Tile.TILE_LEDGE_FLOOR_MASK[world]);

		stats.hipCollision = stats.toeCollision = false;

		// serious bump flag
		foreach(var h in castHip){
			if(IsBumpCollision(h)){
				stats.hipCollision = true;
				break;
			}
		}
		foreach(var t in castToe){
			if(IsBumpCollision(t)){
				stats.toeCollision = true;
				break;
			}
		}

		if (stats.hipCollision || stats.toeCollision || (facing == Tile.Dir.LEFT && Tile.map.firstX() > transform.localPosition.x) || (facing == Tile.Dir.RIGHT && Tile.map.lastX() < transform.localPosition.x)) {
			// added condition to prevent bonking musical leger walls or edge of screen at the same time
			if(ignoreBumpDir != facing || (Tile.gc.frameCount - ignoreBumpCount) > 1){
				TurnAround();
			}
		}
		else if(turnCamClamp < 1f) {
			turnCamClamp += CAM_CLAMP_STEP;

			if(turnCamClamp > 1f){
				turnCamClamp = 1f;
			}
		}
	}

	/// <summary>
	/// Death happens only when solids press from opposite sides at the same time, either head and
	/// feet or both hips. Trigger colliders are ignored, and a single contact never kills.
	/// </summary>
	public bool DetectCrush() {
		var crushHeadT = Physics2D.OverlapCircleAll((Vector2)transform.position + head[world], CRUSH_DETECT_RADIUS, Tile.BUMP_MASK[world]);
		var crushFootT = Physics2D.OverlapCircleAll((Vector2)transform.position + feet[world], CRUSH_DETECT_RADIUS, Tile.BUMP_MASK[world]);
		var crushHipL = Physics2D.OverlapCircleAll((Vector2)transform.position + hipLeft[world], CRUSH_DETECT_RADIUS, Tile.BUMP_MASK[world]);
		var crushHipR = Physics2D.OverlapCircleAll((Vector2)transform.position + hipRight[world], CRUSH_DETECT_RADIUS, Tile.BUMP_MASK[world]);

		Collider2D crushHead = null, crushFoot = null, crushHip1 = null, crushHip2 = null;

		foreach (var c in crushHeadT) {if(!c.isTrigger){ crushHead = c; break; }}
		foreach (var c in crushFootT) {if(!c.isTrigger){ crushFoot = c; break; }}
		foreach (var c in crushHipL) {if(!c.isTrigger){ crushHip1 = c; break; }}
		foreach (var c in crushHipR) {if(!c.isTrigger){ crushHip2 = c; break; }}
		
		// head + foot
		if((crushHead != null && crushFoot != null) || (crushHip1 != null && crushHip2 != null)){
			Death();
			return true;
		}

		return false;
	}

	public void TurnAround() {
		SoundManager.QueueSound("bump", 1);
		SetFacing(Tile.FLIP_DIR[facing]);
	}

	/// <summary>
	/// Picks the animation before facing changes. On the floor, a stopped player walks straight in
	/// the new direction and a moving one plays the Turn scene named from the old facing. In the
	/// air, the current scene name is cut before the old direction text and the new direction is
	/// appended.
	/// </summary>
	public void SetFacing(Tile.Dir newFacing) {
		var next = anim.name;
		if (stats.onFloor > 0) {
			if(stats.turnStop){
				next = "walk" + world + Tile.DIR_TO_STRING[newFacing];
			}
			else {
				next = "walk" + world + Tile.DIR_TO_STRING[facing] +"Turn";
			}
		}
		else {
			next = anim.name.Substring(0, anim.name.IndexOf(Tile.DIR_TO_STRING[facing])) + Tile.DIR_TO_STRING[newFacing];
		}

		// Only a real change in facing tightens the camera clamp; re-setting the same facing
		// leaves it.
		if(facing != newFacing){
			turnCamClamp = CAM_CLAMP;
		}

		facing = newFacing;
		anim.SetScene(next, false);
		stats.speed = 0;

		// Turn timing is tracked only on the floor. A quick repeat advances the stop counter;
		// otherwise a dust puff plays.
		if (stats.onFloor > 0) {
			if ((Tile.gc.frameCount - stats.turnAroundCount) < TURN_AROUND_DELAY) {
				stats.turnStopCount ++;

				if(stats.turnStopCount >= TURN_STOP_DELAY){
					StopAndWait();
				}
			}
			else {
				Tile.map.TempAnim(transform.localPosition, "landPuff", Lib.inst.playerFxScenes, "landPuff"+ world + Tile.DIR_TO_STRING[facing], 0);
			}

			stats.turnAroundCount = Tile.gc.frameCount;
		}
	}

	/// <summary>
	/// Halts in the checkpoint pose and shows the stop arrows. Main keeps velocity x at zero until
	/// a direction other than stopLock is pressed.
	/// </summary>
	public void StopAndWait() {
		anim.SetScene("checkpoint" + world + Tile.DIR_TO_STRING[facing], false);
		stats.speed = 0;
		var v = body.velocity;
		v.x = 0;
		body.velocity = v;

		stats.turnStop = true;
		stopArrowsAnim.SetScene("idle");
	}

	/// <summary>
	/// Does nothing in trailer mode. Otherwise it opens the revive pop-up and moves the game into
	/// CHECKPOINT_PROMPT.
	/// </summary>
	public void DeathPopup() {
		if(Tile.gc.gameUI.trailerMode){
			return;
		}

		PopUp.CreatePopUp(PopUp.ID.REVIVE, Tile.gc.popUpHolder.transform);
		Tile.gc.state = GameController.State.CHECKPOINT_PROMPT;
	}

	/// <summary>
	/// Plans a world swap by raycasting along gravity to find the floor depth and the free space
	/// beyond it. It decides between success and failure and sets the down tween; the UP tween is
	/// created later in Main.
	/// </summary>
	public void BeginSwap() {
		state = State.SWAP;
		swapState = SwapState.BEGIN;

		swapFail = false;
		swapStart = transform.localPosition;
		swapTo = Tile.FLIP_WORLD[world];

		// check if we are swapping from land towards sky/ground/sky/ground until obstruction
		castFootLeft = Physics2D.Raycast((Vector2)transform.position + footLeft[world], Tile.CAST_DIR[world], 10000f, Tile.FLOOR_MASK[world]);
		castFootRight = Physics2D.Raycast((Vector2)transform.position + footRight[world], Tile.CAST_DIR[world], 10000f, Tile.FLOOR_MASK[world]);
		var downDist = Math.Max(castFootLeft.distance, castFootRight.distance);
		swapDownDist = downDist;

		// With nothing in the way, the player emerges as far past the floor as they were above it.
		// fullDist adds the body height that must fit.
		float totalDist = downDist * 2;
		float fullDist = totalDist + stats.bodyBox.size.y;

		// check if we are swapping from sky towards ground in the new direction until obstruction
		castFootLeft = Physics2D.Raycast((Vector2)transform.position + footLeft[world], Tile.CAST_DIR[world], 10000f, Tile.SWAP_BLOCK_MASK[world]);
		castFootRight = Physics2D.Raycast((Vector2)transform.position + footRight[world], Tile.CAST_DIR[world], 10000f, Tile.SWAP_BLOCK_MASK[world]);
		var castDirDist = Mathf.Min(
			castFootLeft.collider != null ? castFootLeft.distance : float.MaxValue, 
			castFootRight.collider != null ? castFootRight.distance : float.MaxValue
		);



		// Casts again from just past the floor using the target world's floor mask. The distance
		// gets the start offset added back, so it is measured from the player.
		var CAST_SWAP_FLIP_TOLERANCE = .001f;
		var castSwapFlipOffset = downDist + CAST_SWAP_FLIP_TOLERANCE;
		Vector3 raycastFlip = transform.position + new Vector3(0, castSwapFlipOffset * -Tile.WORLD_SCALE[world]);
		castFootLeft = Physics2D.Raycast((Vector2)raycastFlip + new Vector2(footLeft[world].x, 0), Tile.CAST_DIR[world], 10000f, Tile.FLOOR_MASK[swapTo]);
		castFootRight = Physics2D.Raycast((Vector2)raycastFlip + new Vector2(footRight[world].x, 0), Tile.CAST_DIR[world], 10000f, Tile.FLOOR_MASK[swapTo]);
		var castSwapFlip = Mathf.Min(
			castFootLeft.collider != null ? castFootLeft.distance + castSwapFlipOffset : float.MaxValue, 
			castFootRight.collider != null ? castFootRight.distance + castSwapFlipOffset : float.MaxValue
		);


		// The swap is planned around the nearer obstruction if either lies closer than fullDist;
		// otherwise the open-space path below is used.
		if(castDirDist < fullDist || castSwapFlip < fullDist){
			// force fail for sake of cornerswap
			if(castDirDist < castSwapFlip){
				
				// im gonna direct cast from world A to B (have to go into air, thus dont punish player unless head in solid object)
				if(downDist > castDirDist - stats.bodyBox.size.y){
					totalDist = Mathf.Min(downDist, castDirDist);
					swapFail = true;
					swapDownDist = totalDist;
					swapTo = world;
				}
				// teleport when air is free
				else {
					totalDist = castDirDist - stats.bodyBox.size.y;

					swapUpDist = totalDist - swapDownDist;
					// The raw up distance is passed through Tile.NibbleDist, and swapEnd is then
					// placed along the target world's scale from swapStart.
					swapUpDist = Tile.NibbleDist(swapUpDist, 8f, Mathf.Max(0, swapUpDist - 24f));

					totalDist = swapUpDist + swapDownDist;
					swapEnd = new Vector3(swapStart.x, swapStart.y + (totalDist * Tile.WORLD_SCALE[swapTo]));
				}
			}
			// do normal cornerswap since there's where to safely go (always move fixed dist, even from bumping wall, for fancy physics)
			else {
				// im gonna direct cast from world A to B (have to go into air, thus dont punish player unless head in solid object)
				if((downDist + stats.bodyBox.size.y) > castSwapFlip){
					totalDist = downDist;
					swapFail = true;
					swapDownDist = totalDist;
					swapTo = world;
				}
				// teleport when air is free
				else {
					totalDist = castSwapFlip - stats.bodyBox.size.y;

					swapUpDist = totalDist - swapDownDist;
					swapUpDist = Tile.NibbleDist(swapUpDist, 8f, Mathf.Max(0, swapUpDist - 24f));

					totalDist = swapUpDist + swapDownDist;
					swapEnd = new Vector3(swapStart.x, swapStart.y + (totalDist * Tile.WORLD_SCALE[swapTo]));
				}
			}
		}
		else {
			// Open space: for downDist 12, totalDist is 24 and swapUpDist starts at 12 before
			// NibbleDist.
			swapUpDist = totalDist - swapDownDist;
			swapUpDist = Tile.NibbleDist(swapUpDist, 8f, Mathf.Max(0, swapUpDist - 24f));

			totalDist = swapUpDist + swapDownDist;
			swapEnd = new Vector3(swapStart.x, swapStart.y + (totalDist * Tile.WORLD_SCALE[swapTo]));
		}

		// The crossing point is swapDownDist from the current position, along this world's
		// gravity.
		swapCross = transform.localPosition + new Vector3(0, swapDownDist * -Tile.WORLD_SCALE[world]);

		// impact fail teleport
		if(swapFail){
			swapEnd = swapCross;
			body.gravityScale = 0;
			body.velocity = new Vector2();
		}
		// only physics stuff if no collision instakill
		else {
			SetPhysActive(false);
			gameObject.layer = Tile.playerSwapIndex;
		}

		// The down tween lasts ceil(swapDownDist / swapSpeed) steps, e.g. 12 / 5 gives 3.
		gfx = new EaseGfx(gameObject, swapStart, swapCross, Easing.QuartEaseIn, Mathf.CeilToInt(swapDownDist / stats.swapSpeed), EaseGfx.Transit.POSITION);

		// so that floor cast does not instakill in world 2
		stats.onFloor = 0;
		
		// disable swaporoo in the air
		stats.canSwap = false;


		anim.SetScene("swapBegin" + world + Tile.DIR_TO_STRING[facing], false);
		SoundManager.QueueSound("swap-start", 1);
	}

	/// <summary>
	/// Moves the player to dest with the collider disabled. On a world change, physics is switched
	/// off around SetWorld and the animation swap. Effector tiles overlapping the new spot are
	/// disabled, and UpdateMove records dest.
	/// </summary>
	public void Teleport(Vector3 dest, Tile.World world) {
		collider.enabled = false;
		
		if(world != this.world) {
			SetPhysActive(false);
			SetWorld(world);
			FixWorldAnim(world);
			SetPhysActive(true);
			Tile.map.FlipFloorAnims(world);
		}

		Tile.gc.camControl.currentInterpolation = CameraControl.TELEPORT_INTERPOLATION;
		transform.localPosition = dest;

		// fix platformeffectors!
		StupidPlatformEffectors();
		
		collider.enabled = true;

		UpdateMove();
	}

	/// <summary>
	/// Swaps the current animation for its other-world counterpart from worldNameSwap and keeps the
	/// frame index. With r given, only that renderer's sprite and transform are set. A name missing
	/// from the table is logged, pauses the editor, and leaves the animation unchanged.
	/// </summary>
	public void FixWorldAnim(Tile.World w, SpriteRenderer r = null){
		// supes lazy, but whatever
		string oldAnimName = anim.name;
		string newAnimName = oldAnimName;
		if(Lib.inst.worldNameSwap.ContainsKey(oldAnimName)){
			newAnimName = Lib.inst.worldNameSwap[oldAnimName];
		}
		else {
			Debug.Log("No worldNameSwap for "+ oldAnimName);
			Debug.Break();
			return;
		}

		var holdFrame = (int)anim.frame;
		if(r == null){
			anim.SetScene(newAnimName, false);
			anim.SetFrame(holdFrame);
		}
		else {
			r.sprite = Lib.inst.playerScenes[newAnimName].GetFrame(holdFrame);
			Lib.inst.playerScenes[newAnimName].GetTrans(holdFrame, r.transform);
		}
	}

	/// <summary>
	/// Also zeroes velocity both ways. Turning physics on uses the world's gravity scale, and
	/// turning it off makes the body kinematic with no gravity.
	/// </summary>
	public void SetPhysActive(bool value) {
		body.gravityScale = value ? Tile.WORLD_SCALE[world] : 0f;
		body.velocity = new Vector2();
		body.isKinematic = !value;
	}

	/// <summary>
	/// Enters the pipe network: physics is switched off, the player is hidden on the swap layer,
	/// and pipeDir is set opposite to the entry direction.
	/// </summary>
	public void BeginPipe(Pipe pipe) {
		state = State.PIPE;
		nextPipe = pipe;
		pipeDir = Tile.FLIP_DIR[pipe.entryDir];

		SetPhysActive(false);
		gameObject.layer = Tile.playerSwapIndex;

		anim.SetScene("hide", false);

		pipeOffset = PIPE_OFFSET[nextPipe.world];
		
		SoundManager.QueueSound("pipe-in", 1);

		turnCamClamp = 0;
	}

	/// <summary>
	/// Leaves the last pipe into its world, facing the entry direction when that is horizontal. If
	/// the exit points away from the floor, the player springs out with jumpSpeed times
	/// springRatio.
	/// </summary>
	public void EndPipe() {
		state = State.IDLE;

		lastPipe.UsePipe();
		swapTo = lastPipe.world;

		if((lastPipe.entryDir & (Tile.Dir.RIGHT | Tile.Dir.LEFT)) != 0){
			facing = lastPipe.entryDir;
		}

		SetWorld(swapTo);
		SetPhysActive(true);

		anim.SetScene("walk" + world + Tile.DIR_TO_STRING[facing], false);

		
		stats.onFloor = 0;

		SoundManager.QueueSound("pipe-out", 1);

		if((world == Tile.World.A && pipeDir == Tile.Dir.UP) || (world == Tile.World.B && pipeDir == Tile.Dir.DOWN)){
			Jump(stats.jumpSpeed * stats.springRatio, false, false);
		}

		stats.canSwap = true;
	}

	/// <summary>
	/// Probes 24 units past nextPipe along pipeDir for the next Pipe. The first Pipe found becomes
	/// nextPipe; pipeDir bends at a corner, and a clang plays there. If no Pipe is found, nextPipe
	/// becomes null and Main heads for the exit.
	/// </summary>
	public void StepPipe() {
		// cast to find next destination
		var castPoint = nextPipe.transform.position + Tile.DirOffset(pipeDir, 24f);
		var cast = Physics2D.OverlapCircleAll(castPoint, BUMP_DETECT_RADIUS, Lib.inst.tileCMask);
		
		lastPipe = nextPipe;

		int i = 0;
		for(; i < cast.Length; i++){
			var c = cast[i];
			
			if(c != null && Tile.map.colliderTileLookup.ContainsKey(c)){
				nextPipe = Tile.map.colliderTileLookup[c] as Pipe;

				// found a pipe exit!
				if(nextPipe != null){
					// bend the pipe
					if((nextPipe.pipeDir & pipeDir) == 0){
						// When the new pipe does not continue along pipeDir, the direction becomes
						// its openings masked by BRANCH_DIR for the current direction.
						pipeDir = nextPipe.pipeDir & Tile.BRANCH_DIR[pipeDir];
					}

					// corner clang FX
					if(nextPipe.isCorner){
						var clang = Tile.map.TempAnim(nextPipe.transform.localPosition, "clang", Lib.inst.pipeScenes, "clang", 0);

						if(Pipe.CLANG_TRANS.ContainsKey(nextPipe.pipeDir)){
							clang.SetScene("clang", true, string.Empty, Pipe.CLANG_TRANS[nextPipe.pipeDir]);

							SoundManager.QueueSound("pipe-corner"+ Rng.GetInt1(3), 1);
						}
					}

					pipeOffset = PIPE_OFFSET[nextPipe.world];
					break;
				}
			}
		}
		// The loop ran to the end without a break, so no Pipe was found.
		if(i == cast.Length){
			nextPipe = null;
			anim.SetScene("pipe" + lastPipe.world + Tile.DIR_TO_STRING[facing], false);
		}
	}

	/// <summary>
	/// Hides the player and freezes motion. The ENDING state has no branch in Main, so only the
	/// mirroring and movement bookkeeping run afterward.
	/// </summary>
	public void Ending() {
		anim.SetScene("hide", false);

		stats.speed = 0;
		body.gravityScale = 0;
		body.velocity = new Vector2();

		state = State.ENDING;
	}

	/// <summary>
	/// On a real world change, the new world's music starts at the old track's playback time when
	/// that track is playing. The layer is set every call.
	/// </summary>
	public override void SetWorld(Tile.World w) {
		if(world != w){
			float syncOther = 0;

			if(SoundManager.playing.ContainsKey(Tile.music[world])){
				syncOther = SoundManager.playing[Tile.music[world]].source.time;
			}

			SoundManager.PlayMusic(Tile.music[w], .2f, true, syncOther);
		}

		world = w;

		SetLayer(gameObject, Tile.PLAYER_LAYER[w]);
	}

	/// <summary>
	/// During a swap, reports the destination world rather than the one still set on the actor.
	/// </summary>
	public Tile.World GetWorld() {
		return state != State.SWAP ? world : swapTo;
	}

	public override void SetLayer(GameObject obj, int layer) {
		base.SetLayer(obj, layer);
	}

	public override void AddRigidBody() {
		base.AddRigidBody();
		body.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	/// <summary>
	/// Any hit is fatal, whatever the source and the fatal flag.
	/// </summary>
	public void Hit(Tile source, bool fatal = false) {
		Death();
	}

	/// <summary>
	/// Ignored when already inactive or when the game is not IDLE. Repeated calls therefore run the
	/// death effects and GameOver only once.
	/// </summary>
	public override void Death() {
		if (!active || Tile.gc.state != GameController.State.IDLE) return;
		
		Tile.gc.camControl.Shake(0, 5);

		Debug.Log("DEATH");
		GameController.TrackGameEvents("Death");

		anim.SetScene("hide", false);
		stopArrowsAnim.SetScene("hide");
		gameObject.SetActive(false);
		SoundManager.QueueSound("death", 1);

		Tile.map.TempAnim(transform.localPosition + (Vector3)centerBody[world], "die" + world, Lib.inst.playerScenes, "die"+ world + Tile.DIR_TO_STRING[facing], 0);

		SetPhysActive(false);

		lastPipe = null;

		Tile.gc.GameOver();

		active = false;
	}

	/// <summary>
	/// Resets turn and bump tracking, then places the player at the checkpoint chunk's checkpoint
	/// in world A facing right with full grace. Gravity is zeroed after SetPhysActive has set it.
	/// </summary>
	public void Revive() {
		Debug.Log("REVIVE");
		
		spawnCount ++;

		active = true;
		state = State.IDLE;
		stats.turnAroundCount = -TURN_AROUND_DELAY;
		ignoreBumpCount = -1;
		ignoreBumpDir = Tile.Dir.NONE;
		gameObject.SetActive(true);

		transform.localPosition = Tile.ScreenVec(checkpointChunk.checkpoint + checkpointChunk.GetPos()) + Tile.specialCasePosition[id];
		SetWorld(Tile.World.A);
		Tile.map.FlipFloorAnims(world);
		facing = Tile.Dir.RIGHT;
		SetPhysActive(true);

		stats.onFloor = stats.onFloorGrace;
		
		body.gravityScale = 0;

		SoundManager.QueueSound("revive", 1);
	}

	/// <summary>
	/// Distance in tile positions from the player to the checkpoint chunk's checkpoint.
	/// </summary>
	public int CheckpointDist() {
		return Tile.PosVec(transform.localPosition).DistTo(checkpointChunk.GetPos() + checkpointChunk.checkpoint);
	}

	public override void Reset() {

	}
	
	public void LoadInput() {
		LoadKeyboard();
	}

	/// <summary>
	/// Later checks override earlier ones: vertical beats horizontal, the joystick buttons beat the
	/// axes, and a swipe beats everything. Holding right and down gives DOWN.
	/// </summary>
	private void LoadKeyboard() {
		input = Tile.Dir.NONE;

		float h = Input.GetAxisRaw("Horizontal");
		float v = Input.GetAxisRaw("Vertical");

		if(h != 0 || v != 0){
			if(h < 0){input = Tile.Dir.LEFT;}
			if(h > 0){input = Tile.Dir.RIGHT;}
			if(v < 0){input = Tile.Dir.DOWN;}
			if(v > 0){input = Tile.Dir.UP;}
		}

		if(Input.GetKey(KeyCode.Joystick1Button4)){input = Tile.Dir.UP;}
		if(Input.GetKey(KeyCode.Joystick1Button6)){input = Tile.Dir.DOWN;}
		if(Input.GetKey(KeyCode.Joystick1Button7)){input = Tile.Dir.LEFT;}
		if(Input.GetKey(KeyCode.Joystick1Button5)){input = Tile.Dir.RIGHT;}

		if(SwipePlate.swipe != Tile.Dir.NONE){
			input = SwipePlate.swipe;
		}

		dir = input;

		// maintain direction
		if(dir != stopLock){
			stopLock = Tile.Dir.NONE;
		}
	}

	/// <summary>
	/// Releases the previous checkpoint if it is still active. It then stores the new chunk,
	/// persists its name for GetCheckpoint, and selects the new checkpoint.
	/// </summary>
	public void SetCheckpoint(Checkpoint c, bool animate) {
		if (checkpoint != null && checkpoint.active) {
			checkpoint.Unlocked();
		}

		checkpoint = c;
		checkpointChunk = c.chunk;

		PlayerPrefs.SetString("checkpoint", checkpointChunk.name);

		checkpoint.Select(animate);
	}
}
