/*
 * Builds a flat arc-shaped band mesh for a slash effect and animates how its texture is stretched
 * along the arc. Init must run first to supply the EffSlash template. Start then sweeps from the
 * start angle to the end angle in steps of at most minAngle radians, placing an inner and an outer
 * vertex at each step. It sets the initial texture state with SetRate(0).
 */
using UnityEngine;

namespace EffectSys
{
public class ChildSlash : EffChild
{
  Mesh mesh;

  protected EffSlash tSlash;

  static float minAngle = 0.05f;
  protected virtual void Start() {
    mesh = new Mesh();
    float _angle_start = tSlash.angleStart;
    float _angle_end = tSlash.angleEnd;
    // Mirroring reflects each angle about the vertical axis, so an angle a becomes PI - a.
    if (owner.transUnit != null && inverse_x) {
      _angle_start = Mathf.PI - _angle_start;
      _angle_end = Mathf.PI - _angle_end;
    }
    float _angle_offset = _angle_end - _angle_start;
    // For example, a sweep of 1.0 radian gives 20 segments, 21 vertex pairs, 42 vertices and 120
    // triangle indices.
    int count = Mathf.CeilToInt(Mathf.Abs(_angle_offset) / minAngle);
    float _angle_off = _angle_offset / count;
    int cntVert = count + 1;
    int cntVertTwice = cntVert * 2;
    int cntTiri = count * 6;
    Vector3[] vertices = new Vector3[cntVertTwice];
    Vector2[] uvs = new Vector2[cntVertTwice];
    int[] triangles = new int[cntTiri];

    for (int i = 0; i < cntVert; i++) {
      float angleTxt = _angle_start + i * _angle_off;
      // Even-indexed vertices lie on the inner radius and odd-indexed ones on the unit circle. The
      // u coordinate runs from 0 on the inner edge to 1 on the outer edge, and v runs from 0 to 1
      // along the arc.
      vertices[i * 2] = new Vector3(
        Mathf.Cos(angleTxt) * tSlash.inner,
        Mathf.Sin(angleTxt) * tSlash.inner, 0);
      vertices[i * 2 + 1] = new Vector3(
        Mathf.Cos(angleTxt),
        Mathf.Sin(angleTxt), 0);
      float _uv_v = (float)i / (float)count;
      uvs[i * 2] = new Vector2(0, _uv_v);
      uvs[i * 2 + 1] = new Vector2(1, _uv_v);
    }

    int xSize = 1;
    int ySize = cntVert - 1;
    int ii = 0;
    for (int y = 0; y < ySize; y++) {
      for (int x = 0; x < xSize; x++) {
        int xPlusOne = x + 1;
        int yPlusOne = y + 1;
        // Each segment joins vertex pairs y and y+1, with indices 2y,2y+1,2y+2 and 2y+2,2y+1,2y+3.
        triangles[ii + 0] = y * 2 + x;
        triangles[ii + 1] = y * 2 + xPlusOne;
        triangles[ii + 2] = yPlusOne * 2 + x;
        triangles[ii + 3] = triangles[ii + 2];
        triangles[ii + 4] = triangles[ii + 1];
        triangles[ii + 5] = yPlusOne * 2 + xPlusOne;
        ii = ii + 6;
      }
    }

    mesh.vertices = vertices;
    mesh.triangles = triangles;
    mesh.uv = uvs;
    mesh.name = "eff_slash";
    mesh.Optimize();
    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
    MeshFilter tFilter = transform.GetComponent<MeshFilter>();
    tFilter.mesh = mesh;
    SetRate(0);
  }

  public override void Init(Effect ownerTo, EffObj templateTo) {
    base.Init(ownerTo, templateTo);
    tSlash = (EffSlash)templateTo;
  }

  public override void SetRate(float rate) {
    Texture tex = this.renderer.material.mainTexture;
    // Without a main texture, the rate has no effect.
    if (tex == null) return;

    // Vertical tiling is 10 at rates 0 and 1 and falls to 1 at rate 0.5. Past the midpoint the
    // offset shifts the texture, so rate 1 gives scale 10 and offset -9.
    float _parma_y = rate < 0.5f ? 1f / (0.1f + rate * 1.8f) : 1f / (0.1f + (1f - rate) * 1.8f);
    float oy = rate < 0.5f ? 0 : ((1f - 1f / _parma_y) * -_parma_y);

    this.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, _parma_y));
    this.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, oy));
  }
}
}
