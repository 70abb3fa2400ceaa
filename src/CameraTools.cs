/*
 * Gives the world space rectangle seen by the main orthographic camera.
 */
using UnityEngine;

public static class CameraTools
{

	public static Rect GetScreenRect()
	{
		Camera cam = Camera.main;

		float ScreenHeight = 2*cam.orthographicSize;
		float ScreenWidth = ScreenHeight * cam.aspect;

		// The rectangle is centred on the camera position.
		return new Rect(cam.transform.position.x-ScreenWidth/2, cam.transform.position.y - ScreenHeight / 2, ScreenWidth, ScreenHeight);
	}

}
