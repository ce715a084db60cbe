/*
 * Simulates one damped spring point that follows a target placed distBest ahead along the
 * transform's local z, and treats it as the centre of a rounded shape. The radius shrinks from
 * radiusMax to radiusMin as the centre moves away. Positive rateV traces the cap around the
 * centre, and negative rateV traces the base back toward the attach point. GetLocalPos works in
 * the transform's own space for the debug line. GetLocalPosForVertex works in mesh space, using
 * the offset and rotation saved at Start. Load reads five more floats after the base fields.
 */
using UnityEngine;
using System;

public class PhysicBreast : PhysicBase 
{
	/// <summary>
	/// This value is recomputed every physics step, between radiusMax when the centre is near and
	/// radiusMin when it is at the length limit.
	/// </summary>
	float radiusNow;
	public float radiusMin = 0.15f;
	public float radiusMax = 0.25f;
	public float distBest = 0.15f;
	public float stiffness = 0.03f;
	public float spring = 0.8f;

	/// <summary>
	/// These are the velocity and position of the simulated centre in world space. Both start at
	/// zero, so the first frames pull the centre in from the world origin.
	/// </summary>
	Vector3 spdWorld = Vector3.zero;
	Vector3 cenWorld = Vector3.zero;
	
	Vector3 cenLocalDraw = Vector3.zero;
	Vector3 cenLocal = Vector3.zero;
	Vector3 cenLocalH = Vector3.zero;
	Vector3 cenLocalFromZero = Vector3.zero;
	
	Vector3 dirRight = Vector3.zero;
	Vector3 dirFront = Vector3.zero;
	
	Vector3 cenZero = Vector3.zero;
	
	Vector3 posRecover = Vector3.zero;
	Quaternion rotRecover = Quaternion.identity;
	
	protected override void _save_recover()
	{
		// The offset from trBase and the rotation are captured once in Start, so vertex placement
		// uses that pose rather than the current transform.
		posRecover = transform.position - trBase.position;
		rotRecover = transform.rotation;
	}
	
	protected override void _update_physic()
	{
		Vector3 bestPos = new Vector3(0, 0, distBest);
		Vector3 bestWorld = transform.TransformPoint(bestPos);
		
		// Time is measured in 60-per-second frames and capped at 2. At 30 fps, deltaTime is 2, and
		// with stiffness 0.03, cenRate = 1 − 0.97² ≈ 0.0591.
		float deltaTime = Mathf.Min(2.0f, Time.deltaTime * 60.0f);
		float cenRate = 1.0f - Mathf.Pow(1.0f - stiffness, deltaTime);
		Vector3 dirForce = (bestWorld - cenWorld) * cenRate;
		
		dirForce.y -= gravity * deltaTime;
		spdWorld += dirForce * deltaTime;
		
		// The velocity is damped by spring to the power deltaTime, so 0.8 at 30 fps gives 0.64 per
		// step.
		float springRate = Mathf.Pow(spring, deltaTime);
		spdWorld *= springRate;
		cenWorld += spdWorld * deltaTime;
		
		// Only the spring motion runs while the mesh density is zero; the values used for drawing
		// and vertices are left unchanged.
		if(physic_mesh.density == 0.0f && physic_mesh.last_density == 0.0f) return;
		
		cenLocalDraw = transform.InverseTransformPoint(cenWorld);
		
		// The local z is kept between 10% and 70% of distBest, which is 0.015 to 0.105 with the
		// default 0.15.
		if(cenLocalDraw.z < distBest * 0.1f) {
			cenLocalDraw.z = distBest * 0.1f;
		} else if(cenLocalDraw.z > distBest * 0.7f) {
			cenLocalDraw.z = distBest * 0.7f;
		}
		
		float limitLength = distBest * 1.5f;
		float lengthNow = cenLocalDraw.magnitude;
		if(lengthNow > limitLength) {
			cenLocalDraw = cenLocalDraw.normalized * limitLength;
			lengthNow = limitLength;
		}
		
		// With the defaults, limitLength is 0.225. lengthNow = 0.1125 gives a rate of 0.5, so the
		// radius is 0.2.
		float rateRadius = Mathf.Clamp(lengthNow, 0.0f, limitLength) / limitLength;
		radiusNow = radiusMin * rateRadius + radiusMax * (1.0f - rateRadius);
		
		cenZero = physic_mesh.qWorld2Local * (posRecover + Vector3.zero);
		cenLocal = physic_mesh.qWorld2Local * (posRecover + rotRecover * cenLocalDraw);
		cenLocalFromZero = cenLocal - cenZero;
		
		dirRight = physic_mesh.qWorld2Local * rotRecover * Vector3.right;
		dirFront = physic_mesh.qWorld2Local * rotRecover * Vector3.forward;
		
		// cenLocalH is the part of the offset from cenZero that lies perpendicular to dirFront.
		Vector3 vecHeight = Vector3.Dot(dirFront, cenLocalFromZero) * dirFront;
		cenLocalH = cenLocalFromZero - vecHeight;
	}

	protected override void _update_line()
	{
		if(line == null) return;
		
		// The line draws 8 rings of 101 points; j/50 − 1 runs from −1 to 1, which is one full
		// turn.
		line.SetVertexCount(8 * 101);
		
		float [] vlist = { 0.95f, 0.75f, 0.5f , 0.25f, 0.0f, -0.33f, -0.66f, -1.0f };
		for(int i = 0; i < 8; ++ i) 
		{
			float v = vlist[i];
			for(int j = 0; j < 101; ++ j) 
			{
				line.SetPosition(i*101 + j, GetLocalPos(j/50.0f- 1.0f, v));
			}
		}
	}
	
	public override Vector3 GetLocalPos(float rateH, float rateV)
	{		
		float radianH = rateH * Mathf.PI;
		
		Vector2 dirXY = new Vector2(Mathf.Cos(radianH), Mathf.Sin(radianH));
		
		// At rateV = −1, both radii reduce to radiusMin at z = 0. At rateV = 0, the ring has
		// radius radiusNow around the centre, which matches the cap's equator.
		if(rateV < 0.0f) {
			Vector2 vecCenter = new Vector2(cenLocalDraw.x, cenLocalDraw.y);
			
			float lengthCenter = vecCenter.magnitude;
			
			float rateVPosY = Mathf.Sin(rateV * Mathf.PI * 0.5f) + 1.0f;
			float rateVisible = Mathf.Cos(rateV * Mathf.PI * 0.5f);
			
			float posZ = cenLocalDraw.z * rateVPosY;
			
			float radiusRealNow = radiusNow - lengthCenter - radiusMin;
			radiusRealNow = rateVisible * radiusRealNow + radiusMin;
			float radiusRealOppo = radiusNow + lengthCenter - radiusMin;
			radiusRealOppo = radiusMin + rateVisible * radiusRealOppo;
			
			vecCenter.Normalize();
			// The offset works out to rateVisible × lengthCenter, so the base ring slides from the
			// axis toward the centre's xy position.
			Vector2 posOffset = vecCenter * ((radiusRealOppo - radiusRealNow) * 0.5f);
			
			float radiusReal = (radiusRealOppo + radiusRealNow) * 0.5f;
			return new Vector3(posOffset.x + dirXY.x * radiusReal,
							posOffset.y + dirXY.y * radiusReal,
							posZ);
		}
		
		// For rateV from 0 to 1, the points trace a hemisphere of radius radiusNow whose tip sits
		// at cenLocalDraw.z + radiusNow.
		float radiusSphereReal = radiusNow * Mathf.Cos(rateV * Mathf.PI * 0.5f);
		float posSphereZ = Mathf.Sin(rateV * Mathf.PI * 0.5f) * radiusNow * 1.0f;
		return new Vector3(cenLocalDraw.x + dirXY.x * radiusSphereReal,
							cenLocalDraw.y + dirXY.y * radiusSphereReal,
							cenLocalDraw.z + posSphereZ);
	}
	
	public override Vector3 GetLocalPosForVertex(float rateH, float rateV)
	{
		// Here rateH is turned into degrees for AngleAxis, so rateH = 0.5 rotates dirRight a
		// quarter turn around dirFront.
		float radianH = rateH * 180.0f;
		Vector3 offset = Quaternion.AngleAxis(radianH, dirFront) * dirRight;
		
		if(rateV < 0.0f) {
			float lengthCenter = cenLocalH.magnitude;
			
			float rateVPosY = Mathf.Sin(rateV * Mathf.PI * 0.5f) + 1.0f;
			float rateVisible = Mathf.Cos(rateV * Mathf.PI * 0.5f);
			
			float radiusRealNow = radiusNow - lengthCenter - radiusMin;
			radiusRealNow = rateVisible * radiusRealNow + radiusMin;
			float radiusRealOppo = radiusNow + lengthCenter - radiusMin;
			radiusRealOppo = radiusMin + rateVisible * radiusRealOppo;
			
			float radiusReal = (radiusRealOppo + radiusRealNow) * 0.5f;

			// The base moves linearly from cenZero at rateV = −1 to cenLocal at rateV = 0.
			Vector3 sphere = cenZero + offset * radiusReal + (cenLocal - cenZero) * rateVPosY;
			
			return sphere;
		}
		float radiusSphereReal = radiusNow * Mathf.Cos(rateV * Mathf.PI * 0.5f);
		Vector3 sphereNow = cenLocal + offset * radiusSphereReal + dirFront * Mathf.Sin(rateV * Mathf.PI * 0.5f) * radiusNow;
		return sphereNow;
	}

	public override bool Load()
	{
		if(!base.Load()) return false;
		
		// These five floats must follow the base data in exactly this order.
		radiusMin = br.ReadSingle();
		radiusMax = br.ReadSingle();
		distBest = br.ReadSingle();
		stiffness = br.ReadSingle();
		spring = br.ReadSingle();
		return true;
	}
}
