/*
 * Draws the sibling PolygonCollider2D's shape as a flat filled mesh. PolygonFill copies the
 * collider's points into vertices and UVs, passes the same points to Triangulator, and assigns the
 * returned indices as the mesh triangles. Triangulator uses ear clipping: it orders the vertices
 * counterclockwise, then repeatedly cuts off convex corners that contain no other vertex. Because
 * of ExecuteInEditMode the mesh is also built in the editor, but only when Start runs, so later
 * edits to the collider are not picked up until Start runs again.
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

[ExecuteInEditMode]
public class PolygonFill : MonoBehaviour
{
    private PolygonCollider2D pc2;
    private MeshRenderer mr;

    public string sortingLayer;
    public int sortingLayerOrder;


    void Start()
    {
        pc2 = gameObject.GetComponent<PolygonCollider2D>();
        mr = GetComponent<MeshRenderer>();
        // Applies the inspector sorting values so the mesh is layered against sprites the same way
        // a sprite renderer would be.
        mr.sortingLayerName = sortingLayer;
        mr.sortingOrder = sortingLayerOrder;

        int totalPointCount = pc2.points.Length;

        MeshFilter mf = GetComponent<MeshFilter>();

        Mesh m = new Mesh();

        Vector2[] p = pc2.points;

        Vector3[] vertices = new Vector3[totalPointCount];
        Vector2[] uv = new Vector2[totalPointCount];

        for (int i = 0; i < totalPointCount; i++)
        {
            Vector2 point = p[i];

            vertices[i] = new Vector3(point.x, point.y, 0);
            // The UVs are the raw local coordinates, so one texture repeat spans one local unit
            // rather than the whole polygon.
            uv[i] = point;
        }
        Triangulator triangulator = new Triangulator(p);
        // Indices point into p, which matches vertices one to one. A square gives 6 indices (two
        // triangles), and fewer than 3 points give none.
        int[] triangles = triangulator.Triangulate();

        m.vertices = vertices;
        m.triangles = triangles;
        m.uv = uv;
        mf.mesh = m;
    }
}

public class Triangulator
{
    private System.Collections.Generic.List<Vector2> m_points = new System.Collections.Generic.List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new System.Collections.Generic.List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();

        int n = m_points.Count;
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // Area is positive for counterclockwise points. Otherwise V is filled in reverse, so the
        // loop always walks counterclockwise, which Snip's convexity test assumes.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // Decremented on every attempt and reset after each clipped ear, so 2*nv failures in a row
        // end triangulation with the triangles found so far.
        int count = 2 * nv;
        //  for remaining vertices
        for (int m = 0, v = nv - 1; nv > 2;)
        {
            //  if we loop, it is probably a non-simple polygon
            if (0 >= (count--))
            {
                //** Triangulate: ERROR - probable bad polygon!
                return indices.ToArray();
            }

            //  three consecutive vertices in current polygon, <u,v,w>
            int u = v; if (nv <= u) u = 0;	//  previous
            // Indices wrap around V. With nv=4 and v=3: u=3, v wraps to 0 and w=1, so the first
            // candidate ear is vertex 0, between vertices 3 and 1.
            v = u + 1; if (nv <= v) v = 0;	//  new v    
            int w = v + 1; if (nv <= w) w = 0;	//  next     

            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;

                //  true names of the vertices
                a = V[u]; b = V[v]; c = V[w];

                //  output Triangle
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);

                m++;

                //  remove v from remaining polygon
                for (s = v, t = v + 1; t < nv; s++, t++) V[s] = V[t]; nv--;

                //  resest error detection counter
                count = 2 * nv;
            }
        }

        // Reversing the whole list also reverses each triangle, turning counterclockwise triangles
        // into clockwise ones, the winding Unity renders as front-facing.
        indices.Reverse();
        return indices.ToArray();
    }

    /// <summary>
    /// Shoelace formula: half the sum of cross products of consecutive points, wrapping from the
    /// last point to the first. The unit square (0,0),(1,0),(1,1),(0,1) gives +1, and the same
    /// points reversed give -1.
    /// </summary>
    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    /// <summary>
    /// Accepts V[v] as an ear when A→B→C turns left by at least Mathf.Epsilon, which rejects reflex
    /// and collinear corners, and no other live vertex lies in or on ABC. u, v, w and p index into
    /// V, and only its first n entries are live.
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;

        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;

            Vector2 P = m_points[V[p]];

            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    /// <summary>
    /// P counts as inside when it is on the left of, or exactly on, each edge B→C, C→A and A→B, so
    /// points on an edge also block an ear.
    /// </summary>
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
};
