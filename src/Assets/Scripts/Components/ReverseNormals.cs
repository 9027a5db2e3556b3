using UnityEngine;

// this code reverses the vertex normals of a mesh. 
// attach this script to a mesh to reverse its normals at runtime
[RequireComponent(typeof(MeshFilter))] 
public class ReverseNormals : MonoBehaviour {
    void Start() {	
	    MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (filter!=null) {
			Mesh mesh = filter.mesh;
			Vector3[] normals = mesh.normals;
			for (int i=0;i<normals.Length;i++)
					normals[i] = -normals[i];
			// mesh.normals hands back a copy, so the negated array only takes effect once it is
			// assigned back.
			mesh.normals = normals;
			
			for (int m=0;m<mesh.subMeshCount;m++) {
				int[] triangles = mesh.GetTriangles(m);
				// Swapping two indices flips each triangle's winding, so the now-inward faces
				// still render.
				for (int i=0;i<triangles.Length;i+=3) {
					int temp = triangles[i + 0];
					triangles[i + 0] = triangles[i + 1];
					triangles[i + 1] = temp;
				}
				mesh.SetTriangles(triangles, m);
			}
		}
	}
}
