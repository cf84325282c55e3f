/*
 * Builds one flat, single-coloured 2D Unity mesh piece by piece from triangles, four-corner
 * rectangles and circular fans at z 0. Each Add call appends vertices, colours, zero UVs and
 * triangle indices to lists, then uploads the whole lists to the mesh again and returns the first
 * vertex index of the new shape. Callers can later move single vertices with SetVertex and
 * ApplyVertex, or edit a separate snapshot with SaveVertexBuffer, SetSavedVertex and
 * ApplySavedVertex.
 */
using UnityEngine;
using System.Collections.Generic;

public class Meshbuilder {

	//List with vertices.
	List<Vector3> mVertex = null;
	//index list
	List<int> mIndex = null;
	/// <summary>
	/// mVertex, mColor and mUV grow together with one entry per vertex, so entry i of each list
	/// belongs to vertex i; mIndex holds three vertex indices per triangle.
	/// </summary>
	List<Color> mColor = null;
	List<Vector2> mUV = null;
	/// <summary>
	/// Snapshot of the vertex list, null until SaveVertexBuffer runs, so SetSavedVertex and
	/// ApplySavedVertex need that call first.
	/// </summary>
	Vector3[] SavedVertex = null;
	Mesh mMesh = null;

	public Meshbuilder() {
		//create a new mesh.
		mMesh = new Mesh();
		mMesh.Clear();
		//create a new vertex list
		mVertex = new List<Vector3>();
		//create a new index list
		mIndex = new List<int>();
		mColor = new List<Color>();
		mUV = new List<Vector2>();
	}

	//return our mesh for further processing.
	public Mesh GetMesh()
	{
		return mMesh;
	}

	/// <summary>
	/// Add a triangle to our collection.
	/// </summary>
	public int AddTriangle(float x1, float y1, float x2, float y2, float x3, float y3, Color color) {
		//our triangle starts at the current vertex count
		int index = mVertex.Count;

		//z position
		float zpos = 0;
		//////////////////////construct our triangle. We only want to use three vertices with three indeces
		Vector3 newVert1 = new Vector3(x1, y1, zpos);
		Vector3 newVert2 = new Vector3(x2, y2, zpos);
		Vector3 newVert3 = new Vector3(x3, y3, zpos);
		//add it to the collection.
		mVertex.Add(newVert1);
		mVertex.Add(newVert2);
		mVertex.Add(newVert3);
		mColor.Add(color);
		mColor.Add(color);
		mColor.Add(color);

		mIndex.Add(index);
		mIndex.Add(index+1);
		mIndex.Add(index+2);
		// Vertices are assigned before triangles so that the new indices point at vertices the
		// mesh already has.
		ApplyVertex();
		ApplyIndex();
		ApplyColor();
		mMesh.RecalculateNormals();
		Vector2 dummyU = new Vector2(0,0);
		// Zero UVs keep the UV array as long as the vertex array, since Unity rejects a uv array
		// of another length.
		mUV.Add(dummyU);mUV.Add(dummyU);mUV.Add(dummyU);
		mMesh.uv = mUV.ToArray();
		// The returned start index lets a caller find this shape's vertices later through
		// GetVertex and SetVertex.
		return index;
	}

	public int AddRect(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, Color color)
	{
		//our rectangle starts at the current vertex count
		int index = mVertex.Count;

		Vector3 newVert1 = new Vector3(x1, y1, 0);
		Vector3 newVert2 = new Vector3(x2, y2, 0);
		Vector3 newVert3 = new Vector3(x3, y3, 0);
		Vector3 newVert4 = new Vector3(x4, y4, 0);
		
		//add it to the collection.
		mVertex.Add(newVert1);
		mVertex.Add(newVert2);
		mVertex.Add(newVert3);
		mVertex.Add(newVert4);

		mColor.Add(color);
		mColor.Add(color);
		mColor.Add(color);
		mColor.Add(color);

		// The two triangles share the edge between the second and third corners, so corners go in
		// zigzag order, e.g. bottom-left, bottom-right, top-left, top-right; at index 4 they are
		// (6,5,4) and (7,6,5).
		mIndex.Add(index+2);
		mIndex.Add(index+1);
		mIndex.Add(index);

		mIndex.Add(index+3);
		mIndex.Add(index+2);
		mIndex.Add(index+1);
	
		ApplyVertex();
		ApplyIndex();
		ApplyColor();
		mMesh.RecalculateNormals();
		Vector2 dummyU = new Vector2(0,0);
		mUV.Add(dummyU); mUV.Add(dummyU); mUV.Add(dummyU);mUV.Add(dummyU);
		mMesh.uv = mUV.ToArray();
		return index;
	}

	/// <summary>
	/// Add a fan.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="steps">Steps in between.</param>
	/// <param name="startAngle">Start angle.</param>
	/// <param name="endAngle">End angle.</param>
	/// <param name="radius">Radius.</param>
	/// <param name="color">Color.</param>
	public int AddFan(float x, float y, int steps, float startAngle, float endAngle, float radius, Color color) {
		//starting index. Needed to specy the middle point of the fan
		int index = mVertex.Count;

		//create the middle point
		Vector3 newVert = new Vector3(x, y, 0);
		mVertex.Add(newVert);
		mColor.Add(color);
		Vector2 dummyU = new Vector2(0,0);
		mUV.Add(dummyU);


		//calculate the start angle and the end angle and convert them to radient.
		float startRad = startAngle * Mathf.Deg2Rad;
		float endRad = endAngle * Mathf.Deg2Rad;

		//our stepsize. The amount of steps between start and end
		float stepsAngle = (endRad - startRad) / steps;

		//variable helpers
		float helpX;
		float helpY;
		int helpIndex = index;

		for(int i = 0; i < steps; i++) {
			//build our vertex points
			helpX = Mathf.Sin(startRad) * radius;
			helpY = Mathf.Cos(startRad) * radius;
			Vector3 temp = new Vector3(helpX + x, helpY + y, 0);

			mVertex.Add(temp);

			startRad += stepsAngle;

			//and the second one
			helpX = Mathf.Sin(startRad) * radius;
			helpY = Mathf.Cos(startRad) * radius;
			temp = new Vector3(helpX + x, helpY + y, 0);
			mVertex.Add(temp);
			//add our two indeces. One for start and one for end.
			//those two element build a triangle within our fan
			mIndex.Add(helpIndex+2);
			mIndex.Add(helpIndex+1);
			//and add our base. Our center Point is always in between
			mIndex.Add(index);

			//take care of colors
			mColor.Add(color);
			mColor.Add(color);

			mUV.Add(dummyU);mUV.Add(dummyU);

			//increase our helper index
			helpIndex += 2;
		}
		ApplyVertex();
		ApplyIndex();
		ApplyColor();
		mMesh.RecalculateNormals();
		mMesh.uv = mUV.ToArray();
		return index;
	}

	/// <summary>
	/// Applies our vertex data to the mesh.
	/// </summary>
	public void ApplyVertex() {
		// SetVertex changes only the list, so a caller must call this afterwards before the mesh
		// shows the change.
		mMesh.vertices = mVertex.ToArray();
	}

	/// <summary>
	/// Applies our index to the mesh.
	/// </summary>
	public void ApplyIndex() {
		mMesh.triangles = mIndex.ToArray();
	}

	public void ApplyColor() {
		mMesh.colors = mColor.ToArray();
	}

	public Vector3 GetVertex(int index) {
		return mVertex[index];
	}

	public void SetVertex(Vector3 vertex, int index) {
		mVertex[index] = vertex;
	}

	/// <summary>
	/// The snapshot is kept apart from the working list, so SetSavedVertex and ApplySavedVertex
	/// change the mesh while the list, and any later ApplyVertex, keep the old positions.
	/// </summary>
	public void SaveVertexBuffer() {
		SavedVertex = mVertex.ToArray();
	}

	public void ApplySavedVertex() {
		mMesh.vertices = SavedVertex;
	}

	public void SetSavedVertex(Vector3 vertex, int index) {
		SavedVertex[index] = vertex;
	}
}
