/*
 * Builds one visual piece of an effect from an EffObj template and then drives it while the effect
 * plays. Init attaches the object through the owning Effect and copies template settings onto it:
 * material, texture, tint, scale, start position, rotation, active state, render queue and layer.
 * Trace pieces move from traceStart to traceEnd. Init aims them using whatever traceEnd holds at
 * that moment, so SetEndPos has to run before Init for the aim to point at a target. SetRate then
 * moves the piece along the path, and OnDestroy frees the material and mesh the piece owns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnitSys;

namespace EffectSys
{
    /// <summary>
    /// Child object of Effect
    /// </summary>
    public class EffChild : MonoBehaviour
    {
        public Effect owner;
        public EffObj template;
        public bool inverse_x = false;  //invert the pos to x
        public bool inverse_z = false;  //invert the rot to z
        public bool link_effect = false;

        /// <summary>
        /// traceStart is overwritten by _set_start_pos, and traceEnd by SetEndPos. Both keep
        /// Vector3.one until then.
        /// </summary>
        public Vector3 traceStart = Vector3.one;
        public Vector3 traceEnd = Vector3.one;
        /// <summary>
        /// Holds the tint that Init takes from the template, which may depend on the owner.
        /// </summary>
        public Color color;

        //--------------------------------
        // Initialize / Destroy
        //--------------------------------
        public virtual void Init(Effect ownerTo, EffObj templateTo)
        {
            // Set Name
            name = templateTo.name;

            owner = ownerTo;
            template = templateTo;
            if (template.inverse_z_by_dir == true)
            {
                // A negative world x scale means the unit is mirrored, so the piece is marked to
                // flip along z.
                if (owner.transUnit != null && owner.transUnit.lossyScale.x < 0)
                    inverse_z = true;
            }

            // The layer copied here is replaced at the end of Init when the owner's template sets
            // a nonzero layer.
            if (ownerTo.transUnit != null)
                gameObject.layer = ownerTo.transUnit.gameObject.layer;
            // Attach
            owner.LinkChild(template.parent, transform);

            // Material
            if (template.render != string.Empty)
            {
                // A missing material is logged, and setup goes on with the renderer's current
                // material.
                Material mat = EffManager.single.GetMaterial(template.render);
                if (mat)
                {
                    // A nonempty render name assumes a renderer exists, because this branch does
                    // not check it.
                    renderer.receiveShadows = true;
                    renderer.castShadows = true;
                    renderer.material = mat;
                }
                else
                {
                    Debug.LogError("Can not found materal '" + template.render + "'");
                }
            }
            // Texture
            if (renderer)
            {
                if (template.tex_name != string.Empty)
                {
                    string texName = template.tex_name;
                    // Random.Range with integers excludes the maximum, so tex_name "fx" with
                    // tex_random 3 loads "fx0", "fx1" or "fx2".
                    if (template.tex_random > 0)
                        texName += UnityEngine.Random.Range(0, template.tex_random);
                    renderer.material.mainTexture = EffManager.single.GetTex(texName);
                }
                // InitColor
                color = template.GetColor(owner);
                // Reading renderer.material gives this object its own material instance, which
                // OnDestroy later destroys through sharedMaterial.
                renderer.material.SetColor("_TintColor", color);
            }

            // Set Scale
            Vector3 scale = template.size;
            if (template.y_use_unit_top == true)
            {
                // lossyScale already includes the parent set by LinkChild, so the inverse cancels
                // it. A parent world x scale of 2 gives a uniform local scale of 0.5, and
                // template.size is ignored. A zero scale keeps template.size.
                float unit_scale_x = Mathf.Abs(transform.lossyScale.x);
                if (unit_scale_x > 0)
                {
                    unit_scale_x = 1 / unit_scale_x;
                    scale = Vector3.one * unit_scale_x;
                }
            }
            SetScale(scale);


            // Local rotation reset
            if (template.ref_unit == false)
                transform.localRotation = Quaternion.identity;

            // Start pos logic
            Vector3 start_pos = template.pos;
            // Mirrors the template offset across x for flipped pieces.
            if (inverse_x == true)
            {
                start_pos.x = -start_pos.x;
            }

            if (template.y_use_unit_top == true)
            {
                // This branch reads transUnit without a null check, so y_use_unit_top needs a unit
                // with a UnitBuilder.
                UnitSys.UnitBuilder unit = owner.transUnit.GetComponent<UnitSys.UnitBuilder>();
                if (unit == null)
                {
                    Debug.LogError("can not found component<Unit> in transUnit");
                }
                else
                {
                    start_pos.y = unit.height;
                }
            }
            else if (template.y_name.Length > 0)
            {
                // Otherwise, a named value read from the unit supplies the height.
                start_pos.y = template.GetFloat(template.y_name, owner.transUnit);
            }

            // The start position must be set before the trace rotation, because _set_trace_rot
            // reads the traceStart stored here.
            _set_start_pos(start_pos);

            _set_trace_rot();

            Vector3 axis = template.axisRot;

            // Only non-trace pieces get the extra template spin. For mirrored pieces, negating the
            // y and z of the axis mirrors that rotation too.
            if (template.trace == false)
            {
                if (inverse_x == true)
                {
                    axis.y *= -1;
                    axis.z *= -1;
                }
                transform.localRotation *= Quaternion.AngleAxis(template.angle, axis);
            }



            if (template.active == false)
            {
                gameObject.SetActive(false);
            }

            if (template.queue != 0 && renderer != null && renderer.material != null)
            {
                // The queue is counted from 3000, Unity's transparent queue, so a template queue
                // of 5 renders at 3005.
                renderer.material.renderQueue = 3000 + template.queue;
                Debug.Log("Set Render Queue = " + renderer.material.renderQueue);
            }

            if (owner.template.layer != 0)
                gameObject.layer = owner.template.layer;
        }

        protected virtual void OnDestroy()
        {
            if (renderer && renderer.sharedMaterial)
            {
                // Destroys the per-object material instance made when Init read renderer.material.
                Destroy(renderer.sharedMaterial);
            }

            // The check uses the exact type, so only ChildMesh itself skips destroying the mesh,
            // not classes derived from it.
            if (GetType() == typeof(ChildMesh))
                return;

            MeshFilter mf = gameObject.GetComponent<MeshFilter>();
            if (mf)
            {
                Destroy(mf.sharedMesh);
            }
        }

        /// <summary>
        /// Sets the start position
        /// </summary>
        /// <param name="pos">Position.</param>
        protected void _set_start_pos(Vector3 pos)
        {
            // Pieces under a parent whose name contains "Target_" keep the position LinkChild gave
            // them, and traceStart stays unchanged.
            if (template.parent.Contains("Target_"))
                return;

            // With ref_unit, the offset is turned by the unit's local rotation and then added to
            // the unit's local position. This places the piece relative to the unit within the
            // unit's parent space.
            if (template.ref_unit)
            {
                // rotation reference owner.transUnit.localRotation
                pos = owner.transUnit.localRotation * pos;
                // position additon
                // Warning!! Check the point and anchor's position effect..
                pos += owner.transUnit.localPosition;
                if (template.trace == false)
                    transform.localScale = owner.transUnit.localScale;
            }

            transform.localPosition = pos;
            // Records the final local position as the start of any trace path.
            traceStart = transform.localPosition;
        }

        public Vector3 GetTargetPos(int idxTar)
        {
            if (owner.transUnit == null)
            {
                Debug.LogError("can not found unit at trace effect");
                return Vector3.zero;
            }

            UnitBattle unitCmp = owner.transUnit.GetComponent<UnitBattle>();
            if (unitCmp == null)
            {
                Debug.LogError("can not found component<Unit> in transUnit");
                return Vector3.zero;
            }

            StateSkill state = unitCmp.GetStateSkill(owner.aniCreated);
            // An index of -1 averages every target point. For example, targets at (0,0,0) and
            // (2,0,4) give (1,0,2).
            if (idxTar == -1)
            {
                Vector3 posAver = Vector3.zero;
                foreach (Vector3 pos in state.tarPoses)//targets list
                    posAver += pos;
                return posAver / state.tarPoses.Count;
            }
            else if (state.useTarUnitPos && state.tarUnits.Count > idxTar && state.tarUnits[idxTar] != null)
            {
                return state.tarUnits[idxTar].GetVecPos();
            }
            else if (idxTar < state.tarPoses.Count)
            {
                return state.tarPoses[idxTar];
            }

            // Indexes beyond both lists fall back to the origin.
            return Vector3.zero;
        }

        /// <summary>
        /// Sets the trace end to the target position
        /// </summary>
        public void SetEndPos(int idxTar)
        {
            traceEnd = GetTargetPos(idxTar);
        }

        protected void _set_trace_rot()
        {
            if (template.trace == false)
                return;

            // The rotation turns local +X onto the start-to-end direction, so trace geometry is
            // expected to extend along x.
            Vector3 axis = traceEnd - traceStart;
            transform.localRotation = Quaternion.FromToRotation(Vector3.right, axis.normalized);
        }

        /// <summary>
        /// Repositioning and rotation when it is active
        /// </summary>
        public void CheckRefUnit()
        {
            // Only templates with set_pos_on_active take the unit's local position and rotation
            // again when activated.
            if (template.set_pos_on_active == false)
                return;
            transform.localPosition = owner.transUnit.localPosition;
            transform.localRotation = owner.transUnit.localRotation;
        }

        #region //Local Funciton
        //---------------------------
        // Local Function
        //---------------------------
        public virtual void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }
        /// <summary>
        /// Scale the X axis.
        /// </summary>
        public virtual void SetScaleX(float scale_x)
        {
            // SetScaleX, SetScaleY and SetScaleZ each replace one axis and keep the other two.
            Vector3 scale = transform.localScale;
            scale.x = scale_x;
            transform.localScale = scale;
        }
        /// <summary>
        /// Scale the Y axis.
        /// </summary>
        public virtual void SetScaleY(float scale_y)
        {
            Vector3 scale = transform.localScale;
            scale.y = scale_y;
            transform.localScale = scale;
        }
        /// <summary>
        /// Scale the Z axis.
        /// </summary>
        public virtual void SetScaleZ(float scale_z)
        {
            Vector3 scale = transform.localScale;
            scale.z = scale_z;
            transform.localScale = scale;
        }
        /// <summary>
        /// Scale the tex.
        /// </summary>
        public virtual void SetTexScale(Vector2 scaleTex)
        {
            renderer.material.mainTextureScale = scaleTex;
        }

        /// <summary>
        /// Offset the tex
        /// </summary>
        /// <param name="offsetTex">Offset tex.</param>
        public virtual void SetTexOffset(Vector2 offsetTex)
        {
            renderer.material.mainTextureOffset = offsetTex;
        }

        public virtual void SetTexture(Texture tex)
        {
            renderer.material.mainTexture = tex;
        }

        /// <summary>
        /// Set the color.
        /// </summary>
        public virtual void SetColor(Color col)
        {
            renderer.material.SetColor("_TintColor", col);
        }

        /// <summary>
        /// Sets the alpha.
        /// </summary>
        public virtual void SetAlpha(float alpha)
        {
            // Reads the current tint so that only alpha changes and RGB stays as it was.
            Color col = renderer.material.GetColor("_TintColor");
            col.a = alpha;
            renderer.material.SetColor("_TintColor", col);
        }


        public virtual void SetRate(float rate)
        {
            if (template.trace == true)
            {
                // A rate of 0 sits at traceStart and 1 at traceEnd, so 0.25 is a quarter of the
                // way. The rate is not clamped, so values outside 0 to 1 go past the ends.
                transform.localPosition = traceStart * (1 - rate) + traceEnd * rate;
            }
        }

        /// <summary>
        /// This empty hook exists so that subclasses can override it; the base piece ignores UV
        /// changes.
        /// </summary>
        public virtual void SetUV(Vector2 uv)
        {
        }
        #endregion						// Local Function	
    }
}
