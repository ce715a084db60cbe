/*
 * Turns a unit preview by mouse drag. This Update replaces the base one, so emotion, shadow, idle
 * return and animation events do not run.
 */
using UnityEngine;
using ContainerSys;
namespace UnitSys
{
	public class UnitRotate : UnitBuilder 
	{
		protected override void Update()
        {
			if (gameObject.name == "Unit000" && Input.GetMouseButtonDown(0))
			{
				EffectSys.EffManager.single.AddUnitEff("Example", transform);
			}

			if (Input.GetMouseButtonDown(0))
			{
				// A drag starts only in the left half of the screen. Each frame, the unit turns by
				// the horizontal mouse movement, in degrees.
				if (Input.mousePosition.x < Screen.width / 2)
				{
					posDown = Input.mousePosition.x;
					down = true;
				}
			}
			
			if (down)
			{
				float p = posDown - Input.mousePosition.x;
				transform.Rotate(Vector3.up, p);
				posDown = Input.mousePosition.x;
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				down = false;
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
		
		bool down = false;
		float posDown;
	}
}
