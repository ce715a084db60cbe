// Replaces NGUI: UITexture, a widget showing a texture with a material (both held).
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}
