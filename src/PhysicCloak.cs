/*
 * Simulates eight damped spring points, each following a target position built from width, length
 * and angleX, and fits curves through them to form a flat hanging sheet. The update applies the
 * same spring and damping steps as the other shapes to every point. It then converts the points to
 * local space for drawing and to mesh space for vertices, and adds cenLocal[8] as the anchor at
 * the attach point. Load adds no fields of its own.
 */
using UnityEngine;

public class PhysicCloak : PhysicBase 
{
	public float angleX;
	public float width = 1.0f;
	public float length = 1.0f;
	public float stiffness = 0.09f;
	public float spring = 0.8f;
	/// <summary>
	/// The eight points are laid out in pairs. Points 0, 2 and 4 form the left column and 1, 3 and
	/// 5 the right, while 6 and 7 sit outside 2 and 3.
	/// </summary>
	Vector3 [] spdWorld = new Vector3[8];
	Vector3 [] cenWorld = new Vector3[8];
	
	/// <summary>
	/// This stays true in this class, so the targets are rebuilt every step and changes to width,
	/// length or angleX take effect at once.
	/// </summary>
	bool make_best_local = true;
	Vector3 [] bestLocal = new Vector3[8];
	
	Vector3 [] cenLocal = new Vector3[9];
	Vector3 [] cenLocalDraw = new Vector3[8];

	Vector3 posRecover = Vector3.zero;
	Quaternion rotRecover = Quaternion.identity;
	
	protected override void _save_recover()
	{
		posRecover = transform.position - trBase.position;
		rotRecover = transform.rotation;
	}
	
	void _make_best_local()
	{
		// angleX is in radians. With width 1, length 1 and angleX 0, point 3 is (1, −1, 0), point
		// 1 is (0.5, −0.5, 0), point 5 is (1.5, −1.5, 0) and point 7 is (2, −1, 0); points 0, 2, 4
		// and 6 mirror them in x.
		bestLocal[3] = new Vector3(width, -length * Mathf.Cos(angleX), length * Mathf.Sin(angleX));
		bestLocal[2] = bestLocal[3]; bestLocal[2].x = -bestLocal[2].x;
		bestLocal[1] = bestLocal[3] * 0.5f;		
		bestLocal[0] = bestLocal[1]; bestLocal[0].x = -bestLocal[0].x;
		bestLocal[5] = bestLocal[3] * 1.5f;		
		bestLocal[4] = bestLocal[5]; bestLocal[4].x = -bestLocal[4].x;

		bestLocal[6] = bestLocal[2];
		bestLocal[7] = bestLocal[3];
	
		bestLocal[6].x *= 2.0f;
		bestLocal[7].x *= 2.0f;
	}
	
	protected override void _update_physic()
	{
		if(make_best_local) {
			_make_best_local();
		}
		// Unlike the single-point shape, this step length is not capped, so a long frame gives a
		// large step.
		float deltaTime = Time.deltaTime * 60.0f;
		float rateContraction = 1.0f - Mathf.Pow(1.0f - stiffness, deltaTime);
		float springRate = Mathf.Pow(spring, deltaTime);
		
		for(int i = 0; i < 8; ++ i) {
			Vector3 bestWorld = transform.TransformPoint(bestLocal[i]);		
			
			Vector3 dirForce = (bestWorld - cenWorld[i]) * rateContraction;
			dirForce.y -= gravity * deltaTime;
			
			spdWorld[i] += dirForce * deltaTime;
			
			spdWorld[i] *= springRate;
			cenWorld[i] += spdWorld[i] * deltaTime;
		}
		
		if(physic_mesh.density == 0.0f && physic_mesh.last_density == 0.0f) return;
		
		for(int i = 0; i < 8; ++ i) 
		{
			cenLocalDraw[i] = transform.InverseTransformPoint(cenWorld[i]);
			// Points are not allowed behind the transform's local z = 0.
			if(cenLocalDraw[i].z < 0.0f) cenLocalDraw[i].z = 0.0f;
			cenLocal[i] = physic_mesh.qWorld2Local * (posRecover + rotRecover * cenLocalDraw[i]);
		}
		cenLocal[8] = physic_mesh.qWorld2Local * posRecover;
	}
	
	protected override void _update_line()
	{
		if(line == null) return;
		
		// The line has an 11 × 11 grid plus four extra points.
		line.SetVertexCount(11*11 + 4);
		
		float dv = 1.0f/10.0f;
		for(int j = 0; j < 11; ++ j)
		{
			float v = j * dv;
			for(int i = 0; i < 11; ++ i)  {
				// rateH runs from −1 to 1 in steps of 0.2, and rateV runs from 0 to 1.
				line.SetPosition(j * 11 + i, GetLocalPos(-1.0f + i * 0.2f, v));
			}
		}
		// These four points sample beyond the grid, at rateH ±2 and rateV 1.5.
		line.SetPosition(11*11 + 0, GetLocalPos(-2.0f, 1.0f));
		line.SetPosition(11*11 + 1, GetLocalPos( 2.0f, 1.0f));
		line.SetPosition(11*11 + 2, GetLocalPos(-1.0f, 1.5f));
		line.SetPosition(11*11 + 3, GetLocalPos( 1.0f, 1.5f));
	}
	
	public override Vector3 GetLocalPos(float rateH, float rateV)
	{
		Vector3 pLocal0;
		// Each side column is sampled at rateV, with its first point passed in negated.
		Any.CatmullRomSecZero(out pLocal0, -cenLocalDraw[0], cenLocalDraw[2], cenLocalDraw[4], rateV);
		
		Vector3 pLocal1;
		Any.CatmullRomSecZero(out pLocal1, -cenLocalDraw[1], cenLocalDraw[3], cenLocalDraw[5], rateV);
		
		Vector3 pLocal;
		// The outer control points add the offset of point 6 from 2 (or 7 from 3), scaled by
		// rateV, to the column samples.
		Vector3 cd6 = (cenLocalDraw[6] - cenLocalDraw[2])*rateV + pLocal0;
		Vector3 cd7 = (cenLocalDraw[7] - cenLocalDraw[3])*rateV + pLocal1;
		// 0.5 + rateH × 0.5 maps rateH from −1..1 to 0..1.
		Any.CatmullRom(out pLocal, cd6, pLocal0, pLocal1, cd7, 0.5f + rateH*0.5f);
		
		return pLocal;
	}
	
	public override Vector3 GetLocalPosForVertex(float rateH, float rateV)
	{
		Vector3 out0;
		// The vertex version uses mesh-space points and puts the anchor cenLocal[8] in as the
		// second control point of each column.
		Any.CatmullRom(out out0, -cenLocal[0], cenLocal[8], cenLocal[2], cenLocal[4], rateV);
		
	Vector3 out1;
		Any.CatmullRom(out out1, -cenLocal[1], cenLocal[8], cenLocal[3], cenLocal[5], rateV);
		
	Vector3 final;
	Vector3 cl6 = (cenLocal[6] - cenLocal[2])*rateV + out0;
	Vector3 cl7 = (cenLocal[7] - cenLocal[3])*rateV + out1;
		Any.CatmullRom(out final, cl6, out0, out1, cl7, 0.5f + rateH*0.5f);
		
		return final;
	}
	
	public override bool Load()
	{
		if(!base.Load()) return false;
		
		return true;
	}
}
