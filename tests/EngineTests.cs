/*
 * Checks the boot path from the splash to the main menu, and that PolygonFill turns a
 * PolygonCollider2D outline into a triangle mesh covering the same area.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashLeadsToTheMainMenuWithMusicAndCursor()
    {
        Assert.Equal("_Boot", Scene);
        Assert.Contains("Sounds: Splash", Run("event Splash PlaySound", "show"));
        Run("event Splash StartGame", "wait 0.1");
        string screen = Run("show");
        Assert.Contains("Scene: _MainMenu", screen);
        Assert.Contains("Music: Menu", screen);
        Assert.Contains("Cursor: DefaultCursor", screen);
    }

    /// <summary>
    /// Half the absolute cross product of b - a and c - a; for (0,0), (4,0), (4,3) that is |4·3 -
    /// 4·0| / 2 = 6.
    /// </summary>
    static float Area(Vector3 a, Vector3 b, Vector3 c) => Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;

    [Theory]
    [InlineData(new float[] { 0, 0, 4, 0, 4, 3, 0, 3 }, 12f)]
    [InlineData(new float[] { -3, -1, 3, -1, 3, 4, 2, 4, 2, 0, -2, 0, -2, 4, -3, 4 }, 14f)]
    public void PolygonFillCoversTheColliderWithTriangles(float[] xy, float area)
    {
        GameObject ground = new GameObject("Fill");
        ground.AddComponent<PolygonFill>();
        // The flat list pairs into (x, y) points; the second row is a concave outline with a
        // notch, 30 minus the 16 of the notch gives 14.
        ground.GetComponent<PolygonCollider2D>().points = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
        Game.Wait(0.02f);
        Mesh mesh = ground.GetComponent<MeshFilter>().mesh;
        int[] t = mesh.triangles;
        // A polygon of n points splits into n - 2 triangles, 2 for 4 points and 6 for 8, whose
        // summed areas must equal 12 and 14.
        Assert.Equal(3 * (xy.Length / 2 - 2), t.Length);
        float covered = Enumerable.Range(0, t.Length / 3).Sum(i => Area(mesh.vertices[t[3 * i]], mesh.vertices[t[3 * i + 1]], mesh.vertices[t[3 * i + 2]]));
        Assert.Equal(area, covered, 3);
    }
}
