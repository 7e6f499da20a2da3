/*
 * Slides this object sideways by whole camera widths to show one page at a time, within minPage to
 * maxPage. GotoPage either jumps straight there or starts an EaseGfx tween that Update drives each
 * frame until it finishes.
 */
using UnityEngine;

public class Carousel : MonoBehaviour {
	public int page;
	public int minPage;
	public int maxPage = 1;
	
	public int delay = 10;
	
	public enum State { IDLE, TRAVELLING }
	[HideInInspector]
	public State state;
	
	Vector3 initPos;
	
	EaseGfx gfx;
	static EaseGfx.Ease ct;
	
	void Awake() {
		state = State.IDLE;
		initPos = transform.localPosition;
	}
	
	void Update() {
		switch(state) {
			case State.TRAVELLING:
				if (gfx.active) gfx.Main();
				else state = State.IDLE;
				break;
		}
	}
	
	public void Next() {
		// Next and Prev are ignored while a slide is running, but a direct GotoPage call is not.
		if (state != State.TRAVELLING) GotoPage(page+1);
	}
	
	public void Prev() {
		if (state != State.TRAVELLING) GotoPage(page-1);
	}

	public void GotoPage(int n, bool animate = true) {
		if (n > maxPage || n < minPage) return;
		page = n;
		if (animate) {
			// Page n sits n camera widths to the left of the start position; page 2 targets
			// initPos.x minus twice CameraControl.WIDTH.
			gfx = new EaseGfx(gameObject, initPos+new Vector3(-page*CameraControl.WIDTH,0), Easing.CubicEaseOut, delay, EaseGfx.Transit.POSITION);
			state = State.TRAVELLING;
		} else {
			transform.localPosition = initPos+new Vector3(-page*CameraControl.WIDTH,0);
		}
	}
	
}
