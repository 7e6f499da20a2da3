/*
 * Counts frames in Update, and a coroutine started in Start copies the count into the static value
 * once per second and restarts it. Clearing running ends the loop.
 */
using UnityEngine;
using System.Collections;

public class FPS : MonoBehaviour
{
	static public bool running;
	static public int value;
	static int frames;

	private void Start()
	{
		frames = 0;
		running = true;
		StartCoroutine("Tick");
	}

	private void Update()
	{
		frames ++;
	}

	IEnumerator Tick() 
	{
        while(running == true) 
		{
            yield return new WaitForSeconds(1);
			value = frames;
            frames = 0;
        }
    }
}
