/*
 * Starts the game's ending the first time anything enters this tile's circular sensor. The player
 * and camera switch to ending mode, the state becomes ENDING, and the tile hides while an
 * animation prefab plays in its place under gc.anchor. When that movie ends it calls gc.EndGame;
 * Kill unregisters the sensor.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndCannon : Tile {

	public CircleCollider2D sensor;
	public GameObject animFab;
	public bool triggered;

	public EndCannon(Pos p, Chunk chunk) : base("EndCannon",p, "entity", chunk) {
		sensor = gameObject.GetComponent<CircleCollider2D>();
		map.AddColliderEnter(sensor, Hit);
	}

	public void Hit(Collider2D c) {
		// The triggered flag lets the sequence run only once; later entries into the sensor do
		// nothing.
		if(!triggered) {
			
			gc.player.Ending();
			gc.camControl.setTarget(ScreenVec(pos + new Pos(0, 2)), CameraControl.REVIVE_INTERPOLATION);
			gc.state = GameController.State.ENDING;
			gameObject.SetActive(false);
			animFab = Object.Instantiate(Lib.inst.endCannonAnimFab);
			animFab.transform.SetParent(gc.anchor);
			animFab.transform.localPosition = transform.localPosition;
			gc.gameUI.HideUI();
            
			var endCannonHandler = animFab.GetComponentInChildren<GAFHandler>();
            endCannonHandler.endOfMovieAction = new UnityEvent();
            endCannonHandler.endOfMovieAction.AddListener(gc.EndGame);
            triggered = true;
			Achievements.Unlock(Achievements.ID.ENDING);
			SoundManager.QueueSound("end-cannon-squeak", 1f);
		}
	}

	public override void Kill(bool pool = true) {
		map.RemoveColliderEnter(sensor);
		// Always passes false to the base, whatever pool argument the caller gave.
		base.Kill(false);
	}

}
