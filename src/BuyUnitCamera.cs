/*
 * Runs a showcase camera that orbits its parent's origin while zooming out, turns a "Rot" child
 * and lifts five "Stone" objects. Init must run before the first Update, which reads the owner's
 * bone_type and height and looks up the children. Zoom and look curves follow real time since
 * Init; orbit and stones use scaled deltaTime.
 */
using UnityEngine;
using System;

public class BuyUnitCamera : MonoBehaviour
{
	public float heightFromUnitHeight;
	
	private float dist = 1.0f;
	private bool first = true;
	
	private Transform trRotEnergy;
	private Transform[] trStone = new Transform[5];
	private float[] spdStone = new float[5];
	
	private float spdAngle;
	public float spdAngleMax = 8.0f;
	public float spdAngleMin = 1.0f;
	
	private float timeToStart;
	
	private float angleY;
	
	public float heightMin = 0.5f;
	public float distMax = 3.0f;
	
	public float distStoneMin = 1.2f;
	public float distStoneMax = 2.5f;
	public float spdStoneMin = 0.3f;
	public float spdStoneMax = 1.0f;
	
	private bool play_sound;
	
	private UnitSys.UnitBuilder owner;
	
	public void Init(UnitSys.UnitBuilder ownerTo)	{
		this.dist = 1.0f;
		this.spdAngle = spdAngleMax;
		this.timeToStart = Time.realtimeSinceStartup;
		this.angleY = 0.0f;
		this.owner = ownerTo;
		this.play_sound = true;
		if (Info.movie_capture_mode){
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.backgroundColor	= Color.white;
			camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
			transform.FindChild("Rot").gameObject.SetActive(false);
			transform.parent.FindChild("Center").FindChild("Ground").gameObject.SetActive(false);
		}
		Transform trLigth = transform.parent.FindChild("Light");
		if (trLigth) {
			trLigth.localRotation = Quaternion.Euler(27.7359f, 288.2219f, 0.0f);
			trLigth.GetComponent<RotateLight>().enabled = false;
		}
	}
	
	private void Update()	{
		if (first) {
			first = false;
			trRotEnergy = transform.FindChild("Rot");
			for ( int i = 0; i < 5; ++i ) {
				trStone[i] = transform.parent.FindChild("Stone" + i);
			}
		}
		
		// Retried each frame until bone_type is non-empty; the int Random.Range excludes 3, giving
		// suffix 0, 1 or 2.
		if ( play_sound && owner.bone_type.Length > 0 ) {
			play_sound = false;
			ContainerSys.SoundContainer.single.Play(owner.bone_type + "_victory" + UnityEngine.Random.Range(0, 3));
		}
		
		float timeNow = Time.realtimeSinceStartup;
		float timeElapsed = timeNow - timeToStart;
		
		angleY -= spdAngle * Time.deltaTime;
		
		const float ParamAngleSpd = 0.94f;
		// At 60 fps the exponent is 1, so spdAngle closes 6% of its gap to spdAngleMin per frame;
		// the exponent floor is 0.5.
		float rateForce = Mathf.Pow(ParamAngleSpd, Mathf.Max( 0.5f , (Time.unscaledDeltaTime * 60.0f) ) );
		float rateAttenuate = 1.0f - rateForce;
		spdAngle = ((spdAngleMin - spdAngle) * (rateAttenuate)) + spdAngle;
		
		float timeDec = Mathf.Min(timeElapsed * 1.5f, 2.0f);
		// Rises from 0 to 1 by 1.33 s; with distMax 3 the radius grows from 1 to 4 as the height
		// falls to heightMin.
		float rateZoomIn = Mathf.Sin((timeDec - 1) * Mathf.PI * 0.5f) * 0.5f + 0.5f;
		dist = 1.0f + (rateZoomIn * distMax);
		
		float heightUnitTop = owner.height + heightFromUnitHeight;
		float astPosY = heightUnitTop * (1.0f - rateZoomIn) + heightMin;
		
		if (Info.movie_capture_mode) {
			dist *= 1.2f;
		}
		
		transform.localPosition = new Vector3(Mathf.Cos(angleY) * dist, astPosY, Mathf.Sin(angleY) * dist);
		
		float offset = 0.0f;
		// The look height starts at heightMin, reaches heightMin + 1 at one second and returns by
		// three seconds.
		if (timeElapsed < 1.0f) {
			offset = 1.0f - timeElapsed;
			offset = Mathf.Sin(offset * Mathf.PI * 0.5f);
		} else {
			float timeDec2 = timeElapsed - 1.0f;
			timeDec = Mathf.Min(timeDec2, 2.0f);
			offset = Mathf.Sin((timeDec - 1) * Mathf.PI * 0.5f) * 0.5f + 0.5f;
		}
		transform.LookAt(new Vector3(0.0f, heightMin + 1.0f - offset, 0.0f));
		
		
		if (Info.movie_capture_mode) {
			return;
		}
		// The roll is added after LookAt, which would otherwise replace it.
		transform.localRotation = transform.localRotation * Quaternion.AngleAxis(20,Vector3.forward);
		
		// Defaults give 8/7 at start and 1/7 when slowed, turning "Rot" from about 87 to about -33
		// degrees.
		float rateSpin = spdAngle / ((float)(spdAngleMax - spdAngleMin));
		
		trRotEnergy.localRotation = Quaternion.AngleAxis(-50 + (rateSpin*120.0f),Vector3.forward);
		
		for ( int i = 0; i < 5; ++i ) {
			if ( !trStone[i].gameObject.activeInHierarchy ) {
				// Stone i appears after i tenths of a second and respawns once above 3.5.
				if ( (i * 0.1f) < timeElapsed ) {
					_init_stone(i);
					trStone[i].gameObject.SetActive(true);
				}
			} else {
				Vector3 pos = trStone[i].localPosition;
				pos.y += (spdStone[i] * Time.deltaTime);
				trStone[i].localPosition = pos;
				if ( pos.y>3.5f ) {
					_init_stone(i);
				}
			}
		}
	}
	
	private void _init_stone(int idx){
		float rangle = Mathf.PI * UnityEngine.Random.Range(0.0f, 2.0f);
		float rdist = UnityEngine.Random.Range(distStoneMin, distStoneMax);
		
		trStone[idx].localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0.0f,360.0f),Vector3.up)*Quaternion.AngleAxis(-90,Vector3.right);
		trStone[idx].localPosition = new Vector3(Mathf.Cos(rangle)*rdist,-2.5f,Mathf.Sin(rangle)*rdist);
		
		spdStone[idx] = UnityEngine.Random.Range(spdStoneMin,spdStoneMax);
	}
}
