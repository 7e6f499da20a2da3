/*
 * Renders part of the scene into textures with a temporary orthographic camera and turns the
 * results into sprites. GetTexture builds a throwaway camera at a given position and sizes its
 * view so that one pixel covers 1/pixelsToUnits world units. GetCameraTexture renders that camera
 * into a temporary render texture, copies the pixels into a new Texture2D, then restores the
 * camera's target and the global active render texture. GetSpriteStrips moves tile objects into
 * rows on one layer, captures the rows in batches no taller than TEX_MAX pixels, slices each
 * non-empty row into a sprite and wraps each sprite in a new SpriteRenderer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Snapshot {
	public static Texture2D GetTexture(Vector3 camPos, Rect size, float pixelsToUnits, int cullingMask = 0, bool transparency = true) {
		GameObject go = new GameObject("getTextureCam");
		go.transform.localPosition = camPos;
		go.transform.localRotation = Quaternion.FromToRotation(new Vector3(0, 0, 0), new Vector3(0, 0, 1));

		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.backgroundColor = Color.clear;
		cam.rect = size;
		// The orthographic size is half the visible height in world units, e.g. a height of 100
		// pixels at 2 pixels per unit gives 25, so the view spans 50 units.
		cam.orthographicSize = (size.height / 2) / pixelsToUnits;
		// Zero keeps the camera's default culling mask.
		if (cullingMask != 0) {
			cam.cullingMask = cullingMask;
		}
		cam.clearFlags = CameraClearFlags.Color;

		Texture2D result = Snapshot.GetCameraTexture(cam, pixelsToUnits, transparency);
		// The texture survives destroying the camera, so the temporary object is removed at once.
		Object.DestroyImmediate(cam.gameObject);
		return result;
	}

	public static Texture2D GetCameraTexture(Camera cam, float pixelsToUnits, bool transparency=true) {
		// Texture size comes from the camera rect, which GetTexture sets in pixels; the cast drops
		// any fraction.
		int width = (int)cam.rect.width;
		int height = (int)cam.rect.height;

		RenderTexture oldTexture = cam.targetTexture;
		cam.targetTexture = RenderTexture.GetTemporary(width, height, 16);
		cam.Render();

		// ReadPixels reads from the active render texture, so the camera's target is made active
		// here and the previous one restored afterwards.
		RenderTexture oldActive = RenderTexture.active;
		RenderTexture.active = cam.targetTexture;
		TextureFormat tf = transparency ? TextureFormat.ARGB32 : TextureFormat.RGB24;
		var result = new Texture2D(width, height, tf, false);
		result.filterMode = FilterMode.Point;
		result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		result.Apply();
			
		RenderTexture.active = oldActive;
		RenderTexture.ReleaseTemporary(cam.targetTexture);

		cam.targetTexture = oldTexture;
		return result;
	}

	public static Sprite GetSprite(Vector3 camPos, Rect size, Rect section, Vector2 pivot, float pixelsToUnits, int cullingMask=0, bool transparency=true) {
		var tex = Snapshot.GetTexture(camPos, size, pixelsToUnits, cullingMask, transparency);
		return Sprite.Create(tex, section, pivot, pixelsToUnits);
	}

	public const int TEX_MAX = 2048;

	public static SpriteRenderer[] GetSpriteStrips(GameObject[,] tiles, int width, int height, float scale, float stripHeight, Vector3 tileOffset, Vector3 stripPivot, string cullingMaskName, float pixelsToUnits) {

		var isEmpty = new Dictionary<int, bool>();

		var layer = LayerMask.NameToLayer(cullingMaskName);
		// generate custom pivots for all tiles
		for (var j = 0; j < height; j++) {
			// Row j sits at height j*stripHeight plus tileOffset, and each tile keeps its own x.
			Vector3 pivot = new Vector3(0, j*stripHeight) + tileOffset;
			isEmpty[j] = true;

			int count = 0;
			for (var i = 0; i < width; i++) {
				GameObject tile = tiles[i, j];

				if (tile != null) {
					isEmpty[j] = false;
					count++;
					pivot.x = tile.transform.localPosition.x;
					tile.transform.localPosition = pivot;

					tile.layer = layer;
					int order = 1;

					foreach (Transform child in tile.transform) {
						child.gameObject.layer = layer;
						// Children are ordered 1, 2, ... in transform order, and each child needs
						// a SpriteRenderer.
						child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = order++;
					}
				}

			}
		}

		// For example, a stripHeight of 100 gives 20 strips per texture, and each capture is
		// min(2000, height*100) pixels tall.
		var stripsPerTexture = Mathf.Floor(TEX_MAX / stripHeight);
		var heightPerTexture = Mathf.Min(stripsPerTexture * stripHeight, height * stripHeight);
		Vector3 pos = new Vector3(width * scale * 0.5f, heightPerTexture * 0.5f, -1);
		List<Sprite> sprites = new List<Sprite>();
		var c = 0;
		for (var j = 0f; j < height*stripHeight; j += stripsPerTexture*stripHeight) {
			Texture2D tex = GetTexture (pos, new Rect (0, 0, width*scale, heightPerTexture), pixelsToUnits, cullingMask: StringToCullingMask(cullingMaskName), transparency: true);
				
			// now slice sprites out of the tex
			for (var i = 0f; i < heightPerTexture && c < height; c++, i += stripHeight) {
				if (!isEmpty[c]) {
					var spr = Sprite.Create (tex, new Rect (0, i, width * scale, stripHeight), stripPivot, 1);
					sprites.Add (spr);
				} else {
					sprites.Add(null);
				}
			}

			pos += new Vector3(0, stripsPerTexture * stripHeight);
		}

		// create a spriteRenderer for each sprite
		List<SpriteRenderer> rends = new List<SpriteRenderer> ();
		for (var i = 0; i < sprites.Count; i++) {
			if (sprites[i] != null) {
				var go = new GameObject ("strip" + i);
				var rend = go.AddComponent<SpriteRenderer> ();
				rend.sprite = sprites[i];
				// Null entries keep the list index equal to the row number.
				go.transform.localPosition = new Vector3 (stripPivot.x, i * scale);
				rends.Add (rend);
			} else {
				rends.Add(null);
			}
		}

		return rends.ToArray();
	}

	public static int StringToCullingMask(string name) {
		// Converts the named layer's index into a single-bit mask.
		return 1 << LayerMask.NameToLayer(name);
	}

	public static void SavePNG(Texture2D tex, string filename) {
	}

	void Start () {
		var target = new GameObject ("tex-testing");
		target.transform.localPosition = new Vector3(100, 100);
		var rend = target.AddComponent<SpriteRenderer> ();
		rend.sprite = GetSprite (new Vector3 (50, 50, -1), new Rect (0, 0, 100, 100), new Rect (0, 0, 100, 100), new Vector2 (), 1f, StringToCullingMask("snappy"), true);

		SavePNG (rend.sprite.texture, "testytest.png");
	}
}
