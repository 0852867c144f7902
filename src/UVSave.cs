using UnityEngine;

/// <summary>
/// Writes uv2 as each vertex's X and Z remapped across the mesh bounds. This alters the shared
/// mesh, so every user of that mesh sees the change.
/// </summary>
public class UVSave : MonoBehaviour 
{
	public void Save()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.sharedMesh;  
		Vector3[] verts = mesh.vertices;

		Vector2[] uvs2 = new Vector2[verts.Length];
		
		// we'll need to find the highs and lows of each XY
		// our normalize function will use that to remap them to 0...1
		
		for(int ii = 0; ii < uvs2.Length; ii++)
		{
			// normalize the X and Z to 0...1
			// these get assigned in the shader as air spline    
			uvs2[ii] = new Vector2(Normalized(verts[ii].x, mesh.bounds.max.x, mesh.bounds.min.x), Normalized(verts[ii].z, mesh.bounds.max.z, mesh.bounds.min.z));
		}

		mesh.uv2 = uvs2;
	}
	
	public float Normalized(float value, float max, float min)
	{
		// x=5 with bounds -5..15 gives 0.5. If max equals min, the float division gives NaN or
		// infinity instead of throwing.
		return (value-min)/(max-min);
	}
}
