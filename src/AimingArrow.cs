/*
 * Builds a one-triangle arrow mesh on its own object and lets callers stretch its tip or tint it.
 * Awake adds the filter and renderer, records the tip vertex index and calls SaveVertexBuffer,
 * after which UpdateGeometry edits the tip through SetSavedVertex and ApplySavedVertex.
 */
using UnityEngine;

public class AimingArrow:MonoBehaviour
{
	private Meshbuilder _builder;
	private MeshFilter _meshFilter;
	private MeshRenderer _meshRenderer;
	
	public Material material;
	
	private int _tipIndex;
	
	public float Length;
	public float Width;
	public float CenterOffset;
	
	private bool _showArrow;

	private void Awake ()
	{
		_meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
		_meshRenderer = (MeshRenderer)gameObject.AddComponent (typeof(MeshRenderer));
		
		_meshRenderer.sharedMaterial = material;
		
		_builder = new Meshbuilder ();

		
			_tipIndex = _builder.AddTriangle (
				0, Length + CenterOffset, 
				-Width, CenterOffset, 
				Width, CenterOffset, 
				new Color (1, 1, 1, 1));
		
						
		_meshFilter.sharedMesh = _builder.GetMesh ();
		_builder.SaveVertexBuffer();
	}
	
	/// <summary>
	/// Only the tip's y is reset to Length + CenterOffset, so a changed Length lengthens the arrow
	/// while the base stays at CenterOffset.
	/// </summary>
	public void UpdateGeometry()
	{
			Vector3 tipPoint = _builder.GetVertex (_tipIndex);
			tipPoint.y = Length + CenterOffset;
			
			_builder.SetSavedVertex(tipPoint, _tipIndex);
				
		_builder.ApplySavedVertex();
	}
	
	/// <summary>
	/// The shared material is tinted, so every renderer using it changes color: yellow when valid,
	/// red otherwise.
	/// </summary>
	public void SetValid(bool valid)
	{
		if(valid)
		{
			_meshRenderer.sharedMaterial.SetColor("_Color", new Color(1,1,0,1));
		}
		else
		{
			_meshRenderer.sharedMaterial.SetColor("_Color", new Color(1,0,0,1));
		}
	}
}
