/*
 * Breaks the object's mesh into separate triangle objects that are thrown apart by an explosion
 * force and removed after random lifetimes. It then hides the original renderer and, when called
 * through Destroying, removes the object. Each triangle copies the positions, normals and UVs of
 * its source vertices and uses its submesh's material.
 */
using System.Collections;
using UnityEngine;

public class TriangleExplosion : MonoBehaviour {
    public void Destroying() {
        StartCoroutine(SplitMesh(true));
    }

    public IEnumerator SplitMesh(bool destroy) {
        if(!GetComponent<MeshFilter>() || !GetComponent<SkinnedMeshRenderer>()) {
            yield return null;
        }

        // The collider is turned off so the spawned triangle colliders do not start inside a live
        // collider.
        if(GetComponent<Collider>()) {
            GetComponent<Collider>().enabled=false;
        }
        Mesh M=new Mesh();
        if(GetComponent<MeshFilter>()) {
            M=GetComponent<MeshFilter>().mesh;
        }
        else if(GetComponent<SkinnedMeshRenderer>()) {
            M=GetComponent<SkinnedMeshRenderer>().sharedMesh;
        }
        // materials[submesh] is read later, so the renderer needs at least one material per
        // submesh.
        Material[] materials=new Material[0];
        if(GetComponent<MeshRenderer>()) {
            materials=GetComponent<MeshRenderer>().materials;
        }
        else if(GetComponent<SkinnedMeshRenderer>()) {
            materials=GetComponent<SkinnedMeshRenderer>().materials;
        }

        Vector3[] verticies=M.vertices;;
        Vector3[] normals=M.normals;
        Vector2[] uvs=M.uv;
        for(int submesh=0;submesh<M.subMeshCount;submesh++) {

            int[] indices=M.GetTriangles(submesh);

            // Clamp caps the loop at 150 indices, so at most 50 triangles per submesh are spawned,
            // taken from the start of its index list.
            for(int i=0;i<Mathf.Clamp(indices.Length,3,150);i+=3) {
                Vector3[] newVerticies=new Vector3[3];
                Vector3[] newNormals=new Vector3[3];
                Vector2[] newUvs=new Vector2[3];
                for(int n=0;n<3;n++) {
                    int index=indices[i+n];
                    newVerticies[n]=verticies[index];
                    newUvs[n]=uvs[index];
                    newNormals[n]=normals[index];

                }
                Mesh mesh=new Mesh();
                mesh.vertices=newVerticies;
                mesh.normals=newNormals;
                mesh.uv=newUvs;

                // Listing the triangle in both windings makes it render from either side.
                mesh.triangles=new int[] { 0,1,2,2,1,0 };
                GameObject GO=new GameObject("Triangle "+(i/3));
                GO.transform.position=transform.position;
                GO.transform.rotation=transform.rotation;


                GO.AddComponent<MeshRenderer>().material=materials[submesh];

                GO.AddComponent<MeshFilter>().mesh=mesh;
                GO.AddComponent<BoxCollider>();
                // The blast centre is moved by up to 0.5 on x and z and by 0 to 0.5 upward. The
                // force is 300 to 500 with radius 5, so each piece gets a different push.
                Vector3 p=new Vector3(transform.position.x+Random.Range(-0.5f,0.5f),transform.position.y+Random.Range(0,0.5f),transform.position.z+Random.Range(-0.5f,0.5f));
                GO.AddComponent<Rigidbody>().AddExplosionForce(Random.Range(300,500),p,5);
                // The runtime mesh is not freed with its object, so it goes at the same time.
                float life=Random.Range(0.0f,5.0f);
                Destroy(GO,life);
                Destroy(mesh,life);
            }
        }
        // The renderer is hidden even when destroy is false, leaving only the pieces visible.
        GetComponent<Renderer>().enabled=false;
        if(destroy) {
            Destroy(gameObject);
        }

    }

}
