/*
 * Lets the user pan a camera along x by mouse drag or arrow keys and passes that x to Background
 * each frame. When a "World" object exists, Start hands the Background over to it and destroys
 * this viewer.
 */
using UnityEngine;

public class Viewer : MonoBehaviour {

	private Background	back;
	private	Transform	cam;
	private	float		posCam = 3.5f;

	private bool	down = false;
	private float	posDown;

	// Use this for initialization
	void Start () {
		back = Any.GetChild<Background>(transform, "Background");
		GameObject	goWorld = GameObject.Find("World");
		if (goWorld)
		{
			WorldSys.World	world = goWorld.GetComponent<WorldSys.World>();
			back.transform.parent = goWorld.transform;
			world.background = back;
			// Destroy takes effect after this frame, so the rest of Start still runs.
			Destroy(gameObject);
		}
		cam = transform.FindChild("Camera");
	}
	
	// Update is called once per frame
	void Update () {
		_move_cam();
		cam.localPosition = new Vector3(posCam,9,-17);
		back.UpdateCamera(posCam);
	}

	private void	_move_cam()
	{
		if (Input.GetMouseButtonDown(0))
		{
			posDown = Input.mousePosition.x;
			down = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			down = false;
		}
		if (down)
		{
			// Dragging left moves the camera right; a full screen-width drag moves it 8 units.
			float	dist = posDown - Input.mousePosition.x;
			dist /= Screen.width;
			dist *= 8f;
			posCam += dist;
			posDown = Input.mousePosition.x;
		}
		
		// At 1000 pixels wide, a held key moves about 0.0835 units per frame, left decreasing
		// posCam.
		if (Input.GetKey(KeyCode.LeftArrow))
			posCam += Screen.width*-0.005f*0.0167f;
		else if (Input.GetKey(KeyCode.RightArrow))
			posCam -= Screen.width*-0.005f*0.0167f;
	}
}
