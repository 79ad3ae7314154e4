/*
 * Draws a green line from each mesh vertex along its normal while the object is selected, in edit
 * mode too, reading the shared mesh's vertices and normals on enable and again whenever
 * m_updateMesh is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NormalVisualizer : MonoBehaviour {

    Transform m_transform;
    Vector3[] m_vertices;
    Vector3[] m_normals;
    int m_count;

    [SerializeField] bool m_updateMesh = true;

    void OnEnable() {
        UpdateMesh();
    }

    void OnDisable() {
        m_vertices = null;
        m_normals = null;
    }

    void UpdateMesh() {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        Mesh mesh = meshFilter.sharedMesh;
        m_vertices = mesh.vertices;
        m_normals = mesh.normals;
        m_count = mesh.vertexCount;
        // Clearing the flag turns a ticked inspector box into a one-shot refresh.
        m_updateMesh = false;
        m_transform = transform;
    }

    void OnDrawGizmosSelected() {
        if( m_updateMesh ) {
            UpdateMesh();
        }

        Gizmos.color = new Color( 0.1f, 0.8f, 0.1f );

        for( int i = 0; i < m_count; i++ ) {
            Vector3 point = m_transform.TransformPoint( m_vertices[i] );
            // The normal is added in local space before transforming, so object scale stretches
            // the drawn line.
            Vector3 lineEnd = m_transform.TransformPoint( m_vertices[i] + m_normals[i] );
            Gizmos.DrawLine( point, lineEnd );
        }
    }

}
