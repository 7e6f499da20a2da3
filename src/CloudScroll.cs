/*
 * Scrolls tiled cloud borders along the top and bottom of the screen in an endless loop. Start
 * tiles both images and puts their anchors under this object, so moving this one transform moves
 * both borders.
 */
using UnityEngine;

using UnityEngine.UI;

public class CloudScroll : MonoBehaviour {
	public Image topBorder, bottomBorder;
	GameObject topAnchor, bottomAnchor;

	public float borderSpeed = 1f;
	
	void Start() {
		topAnchor = CameraControl.TileImageAlongEdge(topBorder, CameraControl.Edge.T);
		bottomAnchor = CameraControl.TileImageAlongEdge(bottomBorder, CameraControl.Edge.B);
		
		
		topAnchor.transform.SetParent(transform);		
		bottomAnchor.transform.SetParent(transform);
	}
	
	void Update () {
		Vector3 lp = transform.localPosition;
		// The step is per frame and is not scaled by time, so the speed depends on frame rate.
		lp.x -= borderSpeed;
		
		// Once the offset passes one tile width it jumps back by that width; with a width of 100,
		// x = -100.5 becomes -0.5. Both borders use the top tile's width.
		if (lp.x < -topBorder.rectTransform.sizeDelta.x) lp.x += topBorder.rectTransform.sizeDelta.x;
		
		transform.localPosition = lp;
	}
}
