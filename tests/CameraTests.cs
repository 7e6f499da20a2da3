/*
 * Runs the game through Play and checks that the camera trails the runner by cameraLook, that a
 * ten-frame CameraPan lands on its target but calls back and returns to IDLE one frame later, that
 * SkipPan jumps at once, and that pushY is set only inside a camera area.
 */
using UnityEngine;
using Xunit;

public class CameraTests {

	[Fact]
	public void TheCameraFollowsTheRunnerAheadOfItAndPansOnRequest() {
		Play.Start();
		Player p = Play.player;
		Camera cam = Play.gc.cam;
		Play.Frames(120);
		// Running on the floor the view looks ahead by cameraWalk of its size.
		Assert.Equal(p.stats.cameraWalk.x * CameraControl.SIZE.x, p.stats.cameraLook.x, 3);
		// The camera may sit up to four units off that look-ahead either way.
		Assert.InRange(cam.transform.position.x - p.transform.position.x, p.stats.cameraLook.x - 4, p.stats.cameraLook.x + 4);

		bool arrived = false;
		Vector3 target = Tile.ScreenVec(new Pos(40, -1));
		Play.gc.CameraPan(target, 10, () => arrived = true);
		Assert.Equal(GameController.State.CAMERA_PAN, Play.gc.state);
		Play.Frames(10);
		Assert.Equal(target.x + p.stats.cameraLook.x, cam.transform.position.x, 3);
		Assert.False(arrived);
		Play.Frames(1);
		Assert.True(arrived);
		Assert.Equal(GameController.State.IDLE, Play.gc.state);

		Play.gc.camControl.setTarget(new Vector3(300, 40), CameraControl.DEFAULT_INTERPOLATION);
		Play.gc.camControl.SkipPan();
		Assert.Equal(new Vector3(300, 40, cam.transform.position.z), cam.transform.position);
	}

	[Fact]
	public void ACameraAreaPushesTheViewUpWhileTheRunnerIsInIt() {
		Play.Start();
		// The first chunk's camera area spans x = 40 to 43.
		Play.Place(38, -1);
		Assert.True(Play.Until(() => Play.gc.camControl.pushY == 1, 60));
		Assert.InRange(Play.Tile.x, 40, 40);
		Assert.True(Play.Until(() => Play.gc.camControl.pushY == 0, 60));
		// pushY drops back at 44, the first column past the area.
		Assert.Equal(44, Play.Tile.x);
	}
}
