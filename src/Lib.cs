/*
 * Holds the game's inspector-assigned assets on one MonoBehaviour and turns them into named
 * animation tables: sprite lists, prefabs, shaders, materials and layer masks. Awake passes the
 * component to Tile.SetupWorldsAndMasking. The static Init does the rest in order. It stores the
 * given instance in Lib.inst and sets the rotations of the shared static Trans objects. It then
 * fills Pipe.CLANG_TRANS, builds one string-keyed AnimScene dictionary per entity kind plus the
 * player's world-swap name table, and hands the font to TempText. Facing and world variants come
 * from pairing a sprite or list with one of the flip Trans objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lib : MonoBehaviour
{
    // FX
    [Header("FX")]
    public List<Sprite> gemCollect;
    /// <summary>
    /// The FX lists come without A/B pairs. playerFxScenes feeds the same list to both worlds and
    /// gives the B keys flipVert, so jumpPuff, landPuff, runPuff, knockback and swapFx appear
    /// mirrored vertically in world B.
    /// </summary>
    public List<Sprite> jumpPuff;
    public List<Sprite> knockback;
    public List<Sprite> landPuff;
    /// <summary>
    /// respawn and respawnJump feed respawnScenes. The player's own playerRespawn list is used by
    /// the "respawn" entry of playerFxScenes instead.
    /// </summary>
    public List<Sprite> respawn;
    public List<Sprite> respawnJump;
    public List<Sprite> runPuff;
    public List<Sprite> swapFx;
    /// <summary>
    /// Backs the "stomp" entry of playerFxScenes, which is separate from the playerStompA/B poses
    /// in playerScenes.
    /// </summary>
    public List<Sprite> stomp;
    public List<Sprite> stopArrows;

    // Player
    [Header("Player")]
    public GameObject playerFab;
    /// <summary>
    /// Player art comes as A/B pairs. In playerScenes a B list gets flipVert, except in the
    /// swapJump entries. Left-facing keys add flipHoriz, or flipHorizVert for B, so walkBLeft shows
    /// playerWalkB mirrored on both axes.
    /// </summary>
    public List<Sprite> playerWalkA;
    public List<Sprite> playerWalkB;
    public List<Sprite> playerDieA;
    public List<Sprite> playerDieB;
    public List<Sprite> playerRespawn;
    /// <summary>
    /// playerJumpUpA/B, playerKnockbackA/B and playerSwapDownA/B are single sprites rather than
    /// lists; the AnimScene constructor accepts either form.
    /// </summary>
    public Sprite playerJumpUpA;
    public Sprite playerJumpUpB;
    public List<Sprite> playerJumpDownA;
    public List<Sprite> playerJumpDownB;
    public Sprite playerKnockbackA;
    public Sprite playerKnockbackB;
    public List<Sprite> playerLandA;
    public List<Sprite> playerLandB;
    /// <summary>
    /// The swapBegin scenes use these lists and name swapDown as their follow-on. swapDown names
    /// none, so that chain stops on the single swapDown sprite.
    /// </summary>
    public List<Sprite> playerSwapStartA;
    public List<Sprite> playerSwapStartB;
    public Sprite playerSwapDownA;
    public Sprite playerSwapDownB;
    public List<Sprite> playerSwapCrossA;
    public List<Sprite> playerSwapCrossB;
    /// <summary>
    /// swapJumpARight shows this A list with flipVert, while swapJumpBRight shows the B list with
    /// no transform. The flip matches the world named by the follow-on key, not the list's letter.
    /// </summary>
    public List<Sprite> playerSwapJumpA;
    public List<Sprite> playerSwapJumpB;
    public List<Sprite> playerPipeA;
    public List<Sprite> playerPipeB;
    public List<Sprite> playerStompA;
    public List<Sprite> playerStompB;
    public List<Sprite> playerTurnA;
    public List<Sprite> playerTurnB;
    /// <summary>
    /// Used by the four checkpoint keys of playerScenes, which worldNameSwap pairs A↔B while
    /// keeping the facing.
    /// </summary>
    public List<Sprite> playerCheckpointWaitA;
    public List<Sprite> playerCheckpointWaitB;

    // Entities
    [Header("Entities")]
    public GameObject batAFab;
    public GameObject batBFab;
    public GameObject checkpointFab;
    public GameObject doorAFab;
    public GameObject doorBFab;
    public GameObject endCannonFab;
    public GameObject endCannonAnimFab;
    public GameObject portalAFab;
    public GameObject portalBFab;
    public GameObject runnerAFab;
    public GameObject runnerBFab;
    public GameObject shooterAFab;
    public GameObject shooterBFab;
    public GameObject spikeAFab;
    public GameObject spikeBFab;
    public GameObject stopPoleAFab;
    public GameObject stopPoleBFab;
    public GameObject switchAFab;
    public GameObject switchBFab;
    public GameObject walkerAFab;
    public GameObject walkerBFab;
    /// <summary>
    /// The bat, bullet, runner, shooter and walker lists are drawn as-is for Left keys and with
    /// flipHoriz for Right keys. This is the reverse of the player, whose untransformed scenes are
    /// the Right ones. World B enemies use their own B lists with no vertical flip.
    /// </summary>
    public List<Sprite> batA;
    public List<Sprite> batB;
    public List<Sprite> batDieA;
    public List<Sprite> batDieB;
    public List<Sprite> bulletA;
    public List<Sprite> bulletDieA;
    public List<Sprite> bulletB;
    public List<Sprite> bulletDieB;
    /// <summary>
    /// checkpointFlash backs "flash", whose follow-on is "selected", the checkpointOn scene.
    /// </summary>
    public List<Sprite> checkpointFx;
    public List<Sprite> checkpointFlash;
    public List<Sprite> checkpointOff;
    public List<Sprite> checkpointOn;
    public Sprite checkpointSign;
    public List<Sprite> checkpointUnlocked;
    /// <summary>
    /// The single open/closed sprites are the resting scenes that the opening/closing lists name as
    /// follow-ons, for example openingA → openA.
    /// </summary>
    public Sprite doorAOpen;
    public Sprite doorAClosed;
    public List<Sprite> doorAOpening;
    public List<Sprite> doorAClosing;
    public Sprite doorBOpen;
    public Sprite doorBClosed;
    public List<Sprite> doorBOpening;
    public List<Sprite> doorBClosing;
    /// <summary>
    /// Init reads flapA[0] and flapB[0] for the idle scenes, so both lists need at least one sprite
    /// when Init runs; otherwise the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public List<Sprite> flapA;
    public List<Sprite> flapB;
    /// <summary>
    /// Shared by both worlds. idleA draws it plain and idleB draws it with flipHorizVert, which is
    /// turned 180° about Z.
    /// </summary>
    public List<Sprite> floorLineHoriz;
    public Sprite floorLineHorizOff;
    public Sprite floorLineVert;
    public List<Sprite> gemA;
    public List<Sprite> gemB;
    public List<Sprite> gemCollectedA;
    public List<Sprite> gemCollectedB;
    public List<Sprite> mineA;
    public List<Sprite> mineB;
    public List<Sprite> mineSmallA;
    public List<Sprite> mineSmallB;
    public Sprite pathLineA;
    public Sprite pathLineB;
    public Sprite pathEndA;
    public Sprite pathEndB;
    public Sprite pathCornerA;
    public Sprite pathCornerB;
    /// <summary>
    /// The portal lists form resting scenes (portalA, portalAOff) and transitions that name one of
    /// them next: hit and toOn go to idle, and toOff goes to off.
    /// </summary>
    public List<Sprite> portalA;
    public List<Sprite> portalB;
    public List<Sprite> portalAOff;
    public List<Sprite> portalBOff;
    public List<Sprite> portalAHit;
    public List<Sprite> portalBHit;
    public List<Sprite> portalAtoOn;
    public List<Sprite> portalBtoOn;
    public List<Sprite> portalAtoOff;
    public List<Sprite> portalBtoOff;
    public List<Sprite> runnerA;
    public List<Sprite> runnerB;
    public List<Sprite> runnerRunA;
    public List<Sprite> runnerRunB;
    public List<Sprite> runnerDieA;
    public List<Sprite> runnerDieB;
    public List<Sprite> sawA;
    public List<Sprite> sawB;
    public List<Sprite> shooterA;
    public List<Sprite> shooterB;
    public List<Sprite> shooterDieA;
    public List<Sprite> shooterDieB;
    public List<Sprite> shooterShootA;
    public List<Sprite> shooterShootB;
    public List<Sprite> spaceFlipA;
    public List<Sprite> spaceFlipB;
    /// <summary>
    /// Spike art has no A/B split; spikesScenes keys these three lists as idle, left and right.
    /// </summary>
    public List<Sprite> spikes;
    public List<Sprite> spikesLeft;
    public List<Sprite> spikesRight;
    /// <summary>
    /// As with flapA, element 0 is read directly for idleA/idleB, so these lists must not be empty
    /// when Init runs.
    /// </summary>
    public List<Sprite> stopPoleA;
    public List<Sprite> stopPoleB;
    /// <summary>
    /// In switchScenes, hit names "on" as its follow-on, and no entry names "off".
    /// </summary>
    public Sprite switchAOff;
    public Sprite switchBOff;
    public Sprite switchAOn;
    public Sprite switchBOn;
    public List<Sprite> switchAHit;
    public List<Sprite> switchBHit;
    public List<Sprite> walkerA;
    public List<Sprite> walkerB;
    public List<Sprite> walkerDieA;
    public List<Sprite> walkerDieB;

    // Pipe
    [Header("Pipe")]
    public List<GameObject> pipesA;
    public List<GameObject> pipesB;
    /// <summary>
    /// pipeEnteringA/B name "enterA"/"enterB", the pipeEnter lists, as their follow-on keys.
    /// </summary>
    public List<Sprite> pipeEnterA;
    public List<Sprite> pipeEnterB;
    public List<Sprite> pipeEnteringA;
    public List<Sprite> pipeEnteringB;
    /// <summary>
    /// Only the "clang" scene uses this list; Init builds Pipe.CLANG_TRANS right next to it.
    /// </summary>
    public List<Sprite> pipeClang;

    // World A
    [Header("World A")]
    public Sprite groundA;
    public List<Sprite> wallsA;
    public List<Sprite> fillsA;
    public Sprite ledgeA;
    /// <summary>
    /// springA[0] and springB[0] are read directly for the idle scenes, so both lists need a
    /// sprite; world B spring scenes add flipVert.
    /// </summary>
    public List<Sprite> springA;

    // World B
    [Header("World B")]
    public Sprite groundB;
    public List<Sprite> wallsB;
    public List<Sprite> fillsB;
    public Sprite ledgeB;
    public List<Sprite> springB;

    // Background
    [Header("Background")]
    public Sprite backFillA;
    public Sprite backFillB;
    public List<Sprite> arrowA;
    public List<Sprite> arrowB;
    public List<Sprite> backgroundA;
    public List<Sprite> backgroundB;
    public List<Sprite> birdA;
    public List<Sprite> birdB;
    public List<Sprite> birdFlyA;
    public List<Sprite> birdFlyB;
    public Sprite spaceA;
    public Sprite spaceB;

    // Etc
    [Header("Etc")]
    public Sprite blank;
    public Sprite blankWhite;
    public Sprite tint;
    public Sprite texTest;
    public Sprite particle;
    public Sprite marker;
    public GameObject tempText;
    public SpriteList checkpointNums;

    // UI
    [Space(2f)]
    [Header("UI")]
    public GameObject popUpPause;
    public GameObject popUpCheckpointUnlock;
    public GameObject popUpCheckpointSelect;
    public GameObject popUpRevive;
    public GameObject transitionCanvas;
    public Sprite skipButtonDisabled;
    /// <summary>
    /// Init copies this into the static TempText.font once, so later changes to this field do not
    /// reach TempText.
    /// </summary>
    public Font font;
    public Sprite freeContinueTemp;

    // Shaders
    [Space(2f)]
    [Header("Shaders")]
    public Shader halfPixelShader;
    public Shader flashShader;

    // Materials
    [Header("Materials")]
    public Material flashMaterial;
    [HideInInspector]
    public static int flashAmountId;

    // Physics Materials
    public PhysicsMaterial2D teflonPhys;

    // Layer Masks
    [Header("Layer Masks")]
    public LayerMask tileAMask;
    public LayerMask tileBMask;
    public LayerMask tileCMask;
    public LayerMask swapBlockAMask;
    public LayerMask swapBlockBMask;
    public LayerMask floorAMask;
    public LayerMask floorBMask;
    public LayerMask ledgeAMask;
    public LayerMask ledgeBMask;
    public LayerMask flapUpAMask;
    public LayerMask flapUpBMask;
    public LayerMask flapDownAMask;
    public LayerMask flapDownBMask;
    public LayerMask playerAMask;
    public LayerMask playerBMask;
    public LayerMask tileLedgeFloorAMask;
    public LayerMask tileLedgeFloorBMask;
    public LayerMask bumpAMask;
    public LayerMask bumpBMask;
    public LayerMask detectorMask;
    public LayerMask allMonsterMask;

    // == Anim Scene Dictionaries ==
    public Dictionary<string, AnimScene> arrowScenes;
    public Dictionary<string, AnimScene> batScenes;
    public Dictionary<string, AnimScene> birdScenes;
    public Dictionary<string, AnimScene> checkpointScenes;
    public Dictionary<string, AnimScene> doorScenes;
    public Dictionary<string, AnimScene> gemScenes;
    public Dictionary<string, AnimScene> bulletScenes;
    public Dictionary<string, AnimScene> flapScenes;
    public Dictionary<string, AnimScene> floorLineScenes;
    public Dictionary<string, AnimScene> mineScenes;
    public Dictionary<string, AnimScene> pipeScenes;
    public Dictionary<string, AnimScene> playerFxScenes;
    public Dictionary<string, AnimScene> playerScenes;
    public Dictionary<string, AnimScene> portalScenes;
    public Dictionary<string, AnimScene> runnerScenes;
    public Dictionary<string, AnimScene> respawnScenes;
    public Dictionary<string, AnimScene> sawScenes;
    public Dictionary<string, AnimScene> shooterScenes;
    public Dictionary<string, AnimScene> springScenes;
    public Dictionary<string, AnimScene> spaceFlipScenes;
    public Dictionary<string, AnimScene> spikesScenes;
    public Dictionary<string, AnimScene> stopArrowsScenes;
    public Dictionary<string, AnimScene> stopPoleScenes;
    public Dictionary<string, AnimScene> switchScenes;
    public Dictionary<string, AnimScene> waterfallScenes;
    public Dictionary<string, AnimScene> walkerScenes;
    /// <summary>
    /// Maps a playerScenes key to the same action in the other world; filled by Init.
    /// </summary>
    public Dictionary<string, string> worldNameSwap;

    void OnInspectorGUI()
    {
        Debug.Log("inspected");
    }

    /// <summary>
    /// Passes this component directly rather than Lib.inst. Awake does not call Init, so Lib.inst
    /// and the scene tables stay unset until a caller runs Init.
    /// </summary>
    void Awake()
    {
        Tile.SetupWorldsAndMasking(this);
    }

    /// <summary>
    /// Must run after the inspector fields are filled and before Lib.inst, Pipe.CLANG_TRANS,
    /// TempText.font or any scene dictionary is read. A repeat call builds new dictionaries and a
    /// new CLANG_TRANS, and sets the same rotations again.
    /// </summary>
    public static void Init(Lib _inst)
    {
        // Set first because every following line reads assets through inst, not through a
        // component of its own.
        inst = _inst;

        // The Trans objects already exist from their static initializers; this only sets their
        // rotations to 180°, +90° and −90° about Z.
        rotDown.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        rotLeft.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        rotRight.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));

        // A 180° turn about Y mirrors a flat sprite left-right as the camera sees it; a 180° turn
        // about X mirrors it top-bottom.
        flipHoriz.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
        flipVert.localRotation = Quaternion.Euler(new Vector3(-180, 0, 0));
        // Turning 180° about both X and Y equals a 180° turn about Z, so flipHorizVert ends in the
        // same orientation as rotDown: the image mirrored on both axes.
        flipHorizVert.localRotation = Quaternion.Euler(new Vector3(-180, -180, 0));

        // Each key joins two perpendicular Tile.Dir values with |. RIGHT|DOWN maps to null, and
        // the other three reuse the Z rotations set above. Only these four combinations have
        // entries.
        Pipe.CLANG_TRANS = new Dictionary<Tile.Dir, Trans> {
			{ Tile.Dir.RIGHT | Tile.Dir.DOWN, null },
			{ Tile.Dir.DOWN | Tile.Dir.LEFT, rotRight },
			{ Tile.Dir.UP | Tile.Dir.LEFT, rotDown },
			{ Tile.Dir.UP | Tile.Dir.RIGHT, rotLeft }
		};

        // From here on, AnimScene takes a sprite or sprite list, optionally followed by a bool, a
        // Dictionary<int, Trans> keyed 0 (or null), and a string. The string always names another
        // key of the same dictionary, called the follow-on key here. Every entry that has one
        // passes false as the bool.
        inst.arrowScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.arrowA) },
			{ "idleB", new AnimScene(inst.arrowB) }
		};

        // Left keys show batA/batB as drawn and Right keys add flipHoriz. The die scenes pass
        // false and name no follow-on.
        inst.batScenes = new Dictionary<string, AnimScene> {
			{ "idleALeft", new AnimScene(inst.batA) },
			{ "idleBLeft", new AnimScene(inst.batB) },
			{ "dieALeft", new AnimScene(inst.batDieA, false) },
			{ "dieBLeft", new AnimScene(inst.batDieB, false) },
			{ "idleARight", new AnimScene(inst.batA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "idleBRight", new AnimScene(inst.batB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieARight", new AnimScene(inst.batDieA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieBRight", new AnimScene(inst.batDieB, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "hide", new AnimScene(inst.blank) }
		};

        // Idle and fly each have A/B lists, with no facing variants and no hide entry.
        inst.birdScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.birdA) },
			{ "idleB", new AnimScene(inst.birdB) },
			{ "flyA", new AnimScene(inst.birdFlyA) },
			{ "flyB", new AnimScene(inst.birdFlyB) }
		};

        // Only the idle scenes have a facing. dieA/dieB have no Left/Right form, and there is no
        // hide entry.
        inst.bulletScenes = new Dictionary<string, AnimScene> {
			{ "idleALeft", new AnimScene(inst.bulletA) },
			{ "idleBLeft", new AnimScene(inst.bulletB) },
			{ "dieA", new AnimScene(inst.bulletDieA, false) },
			{ "dieB", new AnimScene(inst.bulletDieB, false) },
			{ "idleARight", new AnimScene(inst.bulletA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "idleBRight", new AnimScene(inst.bulletB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) }
		};

        // locked, unlocked and selected use checkpointOff, checkpointUnlocked and checkpointOn. fx
        // passes false and names no follow-on.
        inst.checkpointScenes = new Dictionary<string, AnimScene> {
			{ "locked", new AnimScene(inst.checkpointOff) },
			{ "unlocked", new AnimScene(inst.checkpointUnlocked) },
			{ "selected", new AnimScene(inst.checkpointOn) },
			{ "flash", new AnimScene(inst.checkpointFlash, false, null, "selected") },
			{ "fx", new AnimScene(inst.checkpointFx, false) },
			{ "hide", new AnimScene(inst.blank) }
		};

        // Every door entry passes false. openingA and closingA name openA and closedA as
        // follow-ons, and the B keys mirror this.
        inst.doorScenes = new Dictionary<string, AnimScene> {
			{ "openA", new AnimScene(inst.doorAOpen, false) },
			{ "closedA", new AnimScene(inst.doorAClosed, false) },
			{ "openingA", new AnimScene(inst.doorAOpening, false, null, "openA") },
			{ "closingA", new AnimScene(inst.doorAClosing, false, null, "closedA") },
			{ "openB", new AnimScene(inst.doorBOpen, false) },
			{ "closedB", new AnimScene(inst.doorBClosed, false) },
			{ "openingB", new AnimScene(inst.doorBOpening, false, null, "openB") },
			{ "closingB", new AnimScene(inst.doorBClosing, false, null, "closedB") }
		};

        // off is the single floorLineHorizOff sprite; the two idle scenes share one list and
        // differ only by flipHorizVert.
        inst.floorLineScenes = new Dictionary<string, AnimScene> {
			{ "off", new AnimScene(inst.floorLineHorizOff) },
			{ "idleA", new AnimScene(inst.floorLineHoriz) },
			{ "idleB", new AnimScene(inst.floorLineHoriz, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) }
		};

        // Each idle scene is frame 0 of the same list that flap uses in full, and flap names the
        // idle of its own world as follow-on.
        inst.flapScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.flapA[0]) },
			{ "idleB", new AnimScene(inst.flapB[0]) },
			{ "flapA", new AnimScene(inst.flapA, false, null, "idleA") },
			{ "flapB", new AnimScene(inst.flapB, false, null, "idleB") }
		};

        // collect uses the shared gemCollect FX list with false. collectedA/B use separate
        // per-world lists.
        inst.gemScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.gemA) },
			{ "idleB", new AnimScene(inst.gemB) },
			{ "collectedA", new AnimScene(inst.gemCollectedA) },
			{ "collectedB", new AnimScene(inst.gemCollectedB) },
			{ "collect", new AnimScene(inst.gemCollect, false) }
		};

        inst.mineScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.mineA) },
			{ "idleB", new AnimScene(inst.mineB) },
			{ "smallA", new AnimScene(inst.mineSmallA) },
			{ "smallB", new AnimScene(inst.mineSmallB) }
		};

        // entering names enter as its follow-on. Here hide passes false, unlike the one-argument
        // hide entries elsewhere.
        inst.pipeScenes = new Dictionary<string, AnimScene> {
			{ "enterA", new AnimScene(inst.pipeEnterA, false) },
			{ "enterB", new AnimScene(inst.pipeEnterB, false) },
			{ "enteringA", new AnimScene(inst.pipeEnteringA, false, null, "enterA") },
			{ "enteringB", new AnimScene(inst.pipeEnteringB, false, null, "enterB") },
			{ "clang", new AnimScene(inst.pipeClang, false) },
			{ "hide", new AnimScene(inst.blank, false) }
		};

        // Follow-on keys keep the facing: landARight → walkARight, stompBLeft → jumpUpBLeft. Turns
        // switch it: walkARightTurn → walkALeft. The swap chain changes world: swapCrossARight →
        // swapJumpARight → jumpUpBRight.
        inst.playerScenes = new Dictionary<string, AnimScene> {
			{ "walkARight", new AnimScene(inst.playerWalkA) },
			{ "walkBRight", new AnimScene(inst.playerWalkB, true, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "walkARightTurn", new AnimScene(inst.playerTurnA, false, null, "walkALeft") },
			{ "walkBRightTurn", new AnimScene(inst.playerTurnB, false, new Dictionary<int, Trans>{{0, flipVert}}, "walkBLeft") },
			{ "dieARight", new AnimScene(inst.playerDieA, false) },
			{ "dieBRight", new AnimScene(inst.playerDieB, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "jumpUpARight", new AnimScene(inst.playerJumpUpA) },
			{ "jumpUpBRight", new AnimScene(inst.playerJumpUpB, true, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "stompARight", new AnimScene(inst.playerStompA, false, null, "jumpUpARight") },
			{ "stompBRight", new AnimScene(inst.playerStompB, false, new Dictionary<int, Trans>{{0, flipVert}}, "jumpUpBRight") },
			{ "jumpDownARight", new AnimScene(inst.playerJumpDownA, false) },
			{ "jumpDownBRight", new AnimScene(inst.playerJumpDownB, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "knockbackARight", new AnimScene(inst.playerKnockbackA) },
			{ "knockbackBRight", new AnimScene(inst.playerKnockbackB, true, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "landARight", new AnimScene(inst.playerLandA, false, null, "walkARight") },
			{ "landBRight", new AnimScene(inst.playerLandB, false, new Dictionary<int, Trans>{{0, flipVert}}, "walkBRight") },
			{ "swapBeginARight", new AnimScene(inst.playerSwapStartA, false, null, "swapDownARight") },
			{ "swapBeginBRight", new AnimScene(inst.playerSwapStartB, false, new Dictionary<int, Trans>{{0, flipVert}}, "swapDownBRight") },
			{ "swapDownARight", new AnimScene(inst.playerSwapDownA, false) },
			{ "swapDownBRight", new AnimScene(inst.playerSwapDownB, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "swapCrossARight", new AnimScene(inst.playerSwapCrossA, false, null, "swapJumpARight") },
			{ "swapCrossBRight", new AnimScene(inst.playerSwapCrossB, false, new Dictionary<int, Trans>{{0, flipVert}}, "swapJumpBRight") },
			{ "swapJumpARight", new AnimScene(inst.playerSwapJumpA, false, new Dictionary<int, Trans>{{0, flipVert}}, "jumpUpBRight") },
			{ "swapJumpBRight", new AnimScene(inst.playerSwapJumpB, false, null, "jumpUpARight") },
			{ "pipeARight", new AnimScene(inst.playerPipeA) },
			{ "pipeBRight", new AnimScene(inst.playerPipeB, true, new Dictionary<int, Trans>{{0, flipVert}}) },

			// Horizontal Flip
			{ "walkALeft", new AnimScene(inst.playerWalkA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "walkBLeft", new AnimScene(inst.playerWalkB, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "walkALeftTurn", new AnimScene(inst.playerTurnA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "walkARight") },
			{ "walkBLeftTurn", new AnimScene(inst.playerTurnB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "walkBRight") },
			{ "dieALeft", new AnimScene(inst.playerDieA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieBLeft", new AnimScene(inst.playerDieB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "jumpUpALeft", new AnimScene(inst.playerJumpUpA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "jumpUpBLeft", new AnimScene(inst.playerJumpUpB, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "stompALeft", new AnimScene(inst.playerStompA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "jumpUpALeft") },
			{ "stompBLeft", new AnimScene(inst.playerStompB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "jumpUpBLeft") },
			{ "jumpDownALeft", new AnimScene(inst.playerJumpDownA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "jumpDownBLeft", new AnimScene(inst.playerJumpDownB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "knockbackALeft", new AnimScene(inst.playerKnockbackA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "knockbackBLeft", new AnimScene(inst.playerKnockbackB, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "landALeft", new AnimScene(inst.playerLandA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "walkALeft") },
			{ "landBLeft", new AnimScene(inst.playerLandB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "walkBLeft") },
			{ "swapBeginALeft", new AnimScene(inst.playerSwapStartA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "swapDownALeft") },
			{ "swapBeginBLeft", new AnimScene(inst.playerSwapStartB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "swapDownBLeft") },
			{ "swapDownALeft", new AnimScene(inst.playerSwapDownA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "swapDownBLeft", new AnimScene(inst.playerSwapDownB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "swapCrossALeft", new AnimScene(inst.playerSwapCrossA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "swapJumpALeft") },
			{ "swapCrossBLeft", new AnimScene(inst.playerSwapCrossB, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "swapJumpBLeft") },
			{ "swapJumpALeft", new AnimScene(inst.playerSwapJumpA, false, new Dictionary<int, Trans>{{0, flipHorizVert}}, "jumpUpBLeft") },
			{ "swapJumpBLeft", new AnimScene(inst.playerSwapJumpB, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "jumpUpALeft") },
			{ "pipeALeft", new AnimScene(inst.playerPipeA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "pipeBLeft", new AnimScene(inst.playerPipeB, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) },

			// Etc
			{ "hide", new AnimScene(inst.blank) },
			{ "checkpointARight", new AnimScene(inst.playerCheckpointWaitA) },
			{ "checkpointALeft", new AnimScene(inst.playerCheckpointWaitA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "checkpointBRight", new AnimScene(inst.playerCheckpointWaitB, true, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "checkpointBLeft", new AnimScene(inst.playerCheckpointWaitB, true, new Dictionary<int, Trans>{{0, flipHorizVert}}) }
		};

        // Each pair is listed both ways, so applying the table twice returns the original key, for
        // example walkALeftTurn → walkBLeftTurn → walkALeftTurn. hide maps to itself. Every
        // playerScenes key has an entry except the four swapDown keys.
        inst.worldNameSwap = new Dictionary<string, string>{
			{ "walkARight", "walkBRight" }, { "walkBRight", "walkARight" },
			{ "walkARightTurn", "walkBRightTurn" }, { "walkBRightTurn", "walkARightTurn" },
			{ "dieARight", "dieBRight" }, { "dieBRight", "dieARight" },
			{ "jumpUpARight", "jumpUpBRight" }, { "jumpUpBRight", "jumpUpARight" },
			{ "stompARight", "stompBRight" }, { "stompBRight", "stompARight" },
			{ "jumpDownARight", "jumpDownBRight" }, { "jumpDownBRight", "jumpDownARight" },
			{ "knockbackARight", "knockbackBRight" }, { "knockbackBRight", "knockbackARight" },
			{ "landARight", "landBRight" }, { "landBRight", "landARight" },
			{ "swapBeginARight", "swapBeginBRight" }, { "swapBeginBRight", "swapBeginARight" },
			{ "swapCrossARight", "swapCrossBRight" }, { "swapCrossBRight", "swapCrossARight" },
			{ "swapJumpARight", "swapJumpBRight" }, { "swapJumpBRight", "swapJumpARight" },
			{ "pipeARight", "pipeBRight" }, { "pipeBRight", "pipeARight" },

			{ "walkALeft", "walkBLeft" }, { "walkBLeft", "walkALeft" },
			{ "walkALeftTurn", "walkBLeftTurn" }, { "walkBLeftTurn", "walkALeftTurn" },
			{ "dieALeft", "dieBLeft" }, { "dieBLeft", "dieALeft" },
			{ "jumpUpALeft", "jumpUpBLeft" }, { "jumpUpBLeft", "jumpUpALeft" },
			{ "stompALeft", "stompBLeft" }, { "stompBLeft", "stompALeft" },
			{ "jumpDownALeft", "jumpDownBLeft" }, { "jumpDownBLeft", "jumpDownALeft" },
			{ "knockbackALeft", "knockbackBLeft" }, { "knockbackBLeft", "knockbackALeft" },
			{ "landALeft", "landBLeft" }, { "landBLeft", "landALeft" },
			{ "swapBeginALeft", "swapBeginBLeft" }, { "swapBeginBLeft", "swapBeginALeft" },
			{ "swapCrossALeft", "swapCrossBLeft" }, { "swapCrossBLeft", "swapCrossALeft" },
			{ "swapJumpALeft", "swapJumpBLeft" }, { "swapJumpBLeft", "swapJumpALeft" },
			{ "pipeALeft", "pipeBLeft" }, { "pipeBLeft", "pipeALeft" },

			{ "hide", "hide" },
			{ "checkpointARight", "checkpointBRight" },
			{ "checkpointALeft", "checkpointBLeft" },
			{ "checkpointBRight", "checkpointARight" },
			{ "checkpointBLeft", "checkpointALeft" }
		};

        // Every entry passes false. knockbackA/B have no facing, and the puff scenes follow the
        // same flip scheme as playerScenes. respawn uses the player's playerRespawn list, not the
        // respawn FX list.
        inst.playerFxScenes = new Dictionary<string, AnimScene> {
			{ "knockbackA", new AnimScene(inst.knockback, false) },
			{ "knockbackB", new AnimScene(inst.knockback, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "jumpPuffARight", new AnimScene(inst.jumpPuff, false) },
			{ "jumpPuffBRight", new AnimScene(inst.jumpPuff, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "landPuffARight", new AnimScene(inst.landPuff, false) },
			{ "landPuffBRight", new AnimScene(inst.landPuff, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "runPuffARight", new AnimScene(inst.runPuff, false) },
			{ "runPuffBRight", new AnimScene(inst.runPuff, false, new Dictionary<int, Trans>{{0, flipVert}}) },

			// Horizontal flip
			{ "jumpPuffALeft", new AnimScene(inst.jumpPuff, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "jumpPuffBLeft", new AnimScene(inst.jumpPuff, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "landPuffALeft", new AnimScene(inst.landPuff, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "landPuffBLeft", new AnimScene(inst.landPuff, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },
			{ "runPuffALeft", new AnimScene(inst.runPuff, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "runPuffBLeft", new AnimScene(inst.runPuff, false, new Dictionary<int, Trans>{{0, flipHorizVert}}) },

			{ "swapFxA", new AnimScene(inst.swapFx, false) },
			{ "swapFxB", new AnimScene(inst.swapFx, false, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "respawn", new AnimScene(inst.playerRespawn, false) },
			{ "stomp", new AnimScene(inst.stomp, false) }
		};

        // hit and toOn name the idle key of their world as follow-on, and toOff names off. Idle
        // and off use the one-argument form.
        inst.portalScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.portalA) },
			{ "idleB", new AnimScene(inst.portalB) },
			{ "offA", new AnimScene(inst.portalAOff) },
			{ "offB", new AnimScene(inst.portalBOff) },
			{ "hitA", new AnimScene(inst.portalAHit, false, null, "idleA") },
			{ "hitB", new AnimScene(inst.portalBHit, false, null, "idleB") },
			{ "toOnA", new AnimScene(inst.portalAtoOn, false, null, "idleA") },
			{ "toOnB", new AnimScene(inst.portalBtoOn, false, null, "idleB") },
			{ "toOffA", new AnimScene(inst.portalAtoOff, false, null, "offA") },
			{ "toOffB", new AnimScene(inst.portalBtoOff, false, null, "offB") }
		};

        // Both entries pass false and name no follow-on.
        inst.respawnScenes = new Dictionary<string, AnimScene> {
			{ "idle", new AnimScene(inst.respawn, false) },
			{ "jump", new AnimScene(inst.respawnJump, false) }
		};

        // Same Left-plain, Right-flipHoriz scheme as batScenes, with an added run pair for each
        // world.
        inst.runnerScenes = new Dictionary<string, AnimScene> {
			{ "idleALeft", new AnimScene(inst.runnerA) },
			{ "idleBLeft", new AnimScene(inst.runnerB) },
			{ "runALeft", new AnimScene(inst.runnerRunA) },
			{ "runBLeft", new AnimScene(inst.runnerRunB) },
			{ "dieALeft", new AnimScene(inst.runnerDieA, false) },
			{ "dieBLeft", new AnimScene(inst.runnerDieB, false) },
			{ "idleARight", new AnimScene(inst.runnerA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "idleBRight", new AnimScene(inst.runnerB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "runARight", new AnimScene(inst.runnerRunA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "runBRight", new AnimScene(inst.runnerRunB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieARight", new AnimScene(inst.runnerDieA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieBRight", new AnimScene(inst.runnerDieB, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "hide", new AnimScene(inst.blank) }
		};

        inst.sawScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.sawA) },
			{ "idleB", new AnimScene(inst.sawB) }
		};

        // shoot names the idle key of the same world and facing, for example shootBRight →
        // idleBRight.
        inst.shooterScenes = new Dictionary<string, AnimScene> {
			{ "idleALeft", new AnimScene(inst.shooterA) },
			{ "idleBLeft", new AnimScene(inst.shooterB) },
			{ "shootALeft", new AnimScene(inst.shooterShootA, false, null, "idleALeft") },
			{ "shootBLeft", new AnimScene(inst.shooterShootB, false, null, "idleBLeft") },
			{ "dieALeft", new AnimScene(inst.shooterDieA, false) },
			{ "dieBLeft", new AnimScene(inst.shooterDieB, false) },
			{ "idleARight", new AnimScene(inst.shooterA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "idleBRight", new AnimScene(inst.shooterB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "shootARight", new AnimScene(inst.shooterShootA, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "idleARight") },
			{ "shootBRight", new AnimScene(inst.shooterShootB, false, new Dictionary<int, Trans>{{0, flipHoriz}}, "idleBRight") },
			{ "dieARight", new AnimScene(inst.shooterDieA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieBRight", new AnimScene(inst.shooterDieB, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "hide", new AnimScene(inst.blank) }
		};

        // toA and toB both pass false and name no follow-on.
        inst.spaceFlipScenes = new Dictionary<string, AnimScene> {
			{ "toA", new AnimScene(inst.spaceFlipA, false) },
			{ "toB", new AnimScene(inst.spaceFlipB, false) }
		};

        inst.spikesScenes = new Dictionary<string, AnimScene> {
			{ "idle", new AnimScene(inst.spikes) },
			{ "left", new AnimScene(inst.spikesLeft) },
			{ "right", new AnimScene(inst.spikesRight) }
		};

        // B entries add flipVert to the springB sprites. hit uses the full list and names the idle
        // key of its world.
        inst.springScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.springA[0]) },
			{ "idleB", new AnimScene(inst.springB[0], true, new Dictionary<int, Trans>{{0, flipVert}}) },
			{ "hitA", new AnimScene(inst.springA, false, null, "idleA") },
			{ "hitB", new AnimScene(inst.springB, false, new Dictionary<int, Trans>{{0, flipVert}}, "idleB") }
		};

        inst.stopArrowsScenes = new Dictionary<string, AnimScene> {
			{ "idle", new AnimScene(inst.stopArrows) },
			{ "hide", new AnimScene(inst.blank) }
		};

        // Same shape as flapScenes, with spin in place of flap; no flip is applied for world B.
        inst.stopPoleScenes = new Dictionary<string, AnimScene> {
			{ "idleA", new AnimScene(inst.stopPoleA[0]) },
			{ "idleB", new AnimScene(inst.stopPoleB[0]) },
			{ "spinA", new AnimScene(inst.stopPoleA, false, null, "idleA") },
			{ "spinB", new AnimScene(inst.stopPoleB, false, null, "idleB") }
		};

        // on and off are single sprites passed with false; hit names on as its follow-on.
        inst.switchScenes = new Dictionary<string, AnimScene> {
			{ "offA", new AnimScene(inst.switchAOff, false) },
			{ "onA", new AnimScene(inst.switchAOn, false) },
			{ "hitA", new AnimScene(inst.switchAHit, false, null, "onA") },
			{ "offB", new AnimScene(inst.switchBOff, false) },
			{ "onB", new AnimScene(inst.switchBOn, false) },
			{ "hitB", new AnimScene(inst.switchBHit, false, null, "onB") }
		};

        // Same scheme as batScenes: Left plain, Right with flipHoriz, and die passing false.
        inst.walkerScenes = new Dictionary<string, AnimScene> {
			{ "idleALeft", new AnimScene(inst.walkerA) },
			{ "idleBLeft", new AnimScene(inst.walkerB) },
			{ "dieALeft", new AnimScene(inst.walkerDieA, false) },
			{ "dieBLeft", new AnimScene(inst.walkerDieB, false) },
			{ "idleARight", new AnimScene(inst.walkerA, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "idleBRight", new AnimScene(inst.walkerB, true, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieARight", new AnimScene(inst.walkerDieA, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "dieBRight", new AnimScene(inst.walkerDieB, false, new Dictionary<int, Trans>{{0, flipHoriz}}) },
			{ "hide", new AnimScene(inst.blank) }
		};

        // Font

        TempText.font = inst.font;
    }

    /// <summary>
    /// Null until Init runs; afterwards it holds the instance most recently passed to Init.
    /// </summary>
    public static Lib inst;

    /// <summary>
    /// Created by static initializers when the class is first used, with rotations set only by
    /// Init. Each is a single object passed to every scene or CLANG_TRANS entry that names it.
    /// </summary>
    public static Trans rotDown = new Trans();
    public static Trans rotLeft = new Trans();
    public static Trans rotRight = new Trans();
    public static Trans flipHoriz = new Trans();
    public static Trans flipVert = new Trans();
    public static Trans flipHorizVert = new Trans();
}
