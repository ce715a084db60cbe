/*
 * Builds a single quad mesh for a plane effect child and keeps its texture coordinates in step
 * with a UV rectangle. Init must run before Start, because Start reads the alignment taken from
 * the EffPlane template. Start then builds the quad, gives it to the MeshFilter and applies the
 * current UV rectangle. Both SetUV overloads rewrite the rectangle and reapply it once the mesh
 * exists.
 */
using UnityEngine;

namespace EffectSys
{
public class ChildPlane : EffChild
{
  Mesh mesh;

  public Vector4 uv = new Vector4(0.0f, 1.0f, 1.0f, 0.0f);
  /// <summary>
  /// Width and height of the default uv rectangle (1 - 0 and 0 - 1), kept so SetUV(Vector2) can
  /// move the rectangle without resizing it.
  /// </summary>
  Vector2 uvSize = new Vector2(1f, -1.0f);

  protected EffPlane tPlane;
  protected Vector2 align = Vector2.zero;

  protected virtual void Start() {
    mesh = new Mesh();
    int[] triangles = new int[6];
    Vector3[] vertices = new Vector3[4];
    float alignX = align.x;
    // Mirroring negates the horizontal alignment offset, so the quad shifts to the other side.
    if (inverse_x) alignX = -alignX;
    vertices[0] = new Vector3(-.5f + alignX, 0.5f + align.y, 0);
    vertices[1] = new Vector3(0.5f + alignX, 0.5f + align.y, 0);
    vertices[2] = new Vector3(-.5f + alignX, -0.5f + align.y, 0);
    vertices[3] = new Vector3(0.5f + alignX, -0.5f + align.y, 0);

    // A 2 by 2 vertex grid gives one cell and two triangles, with indices 0,1,2 and 2,1,3.
    MakeTris(out triangles, 2, 2);

    mesh.vertices = vertices;
    mesh.triangles = triangles;

    _set_uv();

    mesh.name = "eff_plane";
    mesh.Optimize();
    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
    MeshFilter tFilter= transform.GetComponent<MeshFilter>();
    tFilter.mesh = mesh;
  }

  void MakeTris(out int[] TR, int sizeX, int sizeY)
  {
    int xSize, ySize;
    xSize = sizeX-1;
    ySize = sizeY-1;
    // Six indices per cell: each cell splits into (x,y),(x+1,y),(x,y+1) and
    // (x,y+1),(x+1,y),(x+1,y+1).
    TR = new int[xSize*ySize*6];
    int i = 0;
    for (int y = 0; y < ySize; y++){
      for (int x = 0; x < xSize; x++){
        int xPlusOne = x+1;
        int yPlusOne = y+1;
        TR[i+0] = y*sizeX + x;
        TR[i+1] = y*sizeX + xPlusOne;
        TR[i+2] = yPlusOne*sizeX + x;
        TR[i+3] = TR[i+2];
        TR[i+4] = TR[i+1];
        TR[i+5] = yPlusOne*sizeX + xPlusOne;
        i = i + 6;
      }
    }
  }

  public void SetUV(Vector4 input) {
    uv = input;
    uvSize = new Vector2(uv.z - uv.x, uv.w - uv.y);
    _set_uv();
  }
  public override void SetUV(Vector2 input) {
    // For example, input (0.5,0) with the default size (1,-1) gives uv (0.5,0,1.5,-1).
    uv = new Vector4(input.x, input.y, input.x + uvSize.x, input.y + uvSize.y);
    _set_uv();
  }
  void _set_uv() {
    // Before Start builds the mesh, the rectangle is only stored, and Start applies it later.
    if (mesh == null) return;
    bool _to_inverse_x = inverse_x;
    // A billboard template that traces direction keeps unmirrored UVs even when inverse_x is set.
    if (template.GetType() == typeof(EffBill) && ((EffBill)template).trace_dir) {
      _to_inverse_x = false;
    }
    float l = _to_inverse_x ? uv.z : uv.x;
    float r = _to_inverse_x ? uv.x : uv.z;
    Vector2[] uvs = new Vector2[4];
    uvs[0] = new Vector2(l, uv.y);
    uvs[1] = new Vector2(r, uv.y);
    uvs[2] = new Vector2(l, uv.w);
    uvs[3] = new Vector2(r, uv.w);
    mesh.uv = uvs;
  }

  protected void InitBase(Effect ownerTo, EffObj templateTo) {
    base.Init(ownerTo, templateTo);
  }

  public override void Init(Effect ownerTo, EffObj templateTo) {
    base.Init(ownerTo, templateTo);
    // The cast throws if the template is not an EffPlane.
    tPlane = (EffPlane)templateTo;
    align = tPlane.align;
  }
}
}
