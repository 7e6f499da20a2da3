/*
 * Holds one ad's target and image URLs and downloads its image. Init stores the URLs, and Load
 * must come after it so that the coroutine fetches imageUrl and keeps the texture in image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdUnit : MonoBehaviour {
	public string url;
	public string imageUrl;
	public Texture2D image;
	public string urlScheme;
	public string packageName;

	public AdUnit() {
	}

	public void Init(string url, string imageUrl) {
		this.url = url;
		this.imageUrl = imageUrl;
	}

	public void Load() {
		StartCoroutine(LoadImage(new WWW(imageUrl)));
	}

	IEnumerator LoadImage(WWW www) {
		yield return www;
		// If the download fails, image is left unchanged, so it stays null when no earlier load
		// succeeded.
		if(www != null && www.error == null) {
			this.image = www.texture;
		}
	}
}
