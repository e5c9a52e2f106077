/*
 * Builds small triangle streams by hand, passes them through a UI mesh effect on a text label, and
 * checks the vertices that come back. Each test adds one effect to a label from Effect, then calls
 * Modify, which loads the vertices into a VertexHelper, lets the effect rewrite it and reads the
 * stream back. The assertions cover colour, position, UV and count for a gradient, an outline and
 * a sprite-based effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 30: the UI mesh effects rewrite a label's vertices as the canvas hands them over (the test plays the canvas).
public class MeshEffectTests : GameTest
{
	static readonly Color32 White = Color.white, HalfWhite = new Color32(255, 255, 255, 128);

	/// <summary>
	/// Makes a fresh "Label" text object reading "Day 1" and adds the effect component to it.
	/// </summary>
	static T Effect<T>() where T : BaseMeshEffect => Scenes.Txt("Label", null, "Day 1").gameObject.AddComponent<T>();

	/// <summary>
	/// Only position (with z 0) and colour are set; every other vertex field keeps its default.
	/// </summary>
	static UIVertex V(float x, float y, Color32 c) => new UIVertex { position = new Vector3(x, y, 0), color = c };

	/// <summary>
	/// Pass vertices in groups of three, because they go in as a triangle list and come back out as
	/// a triangle list.
	/// </summary>
	static List<UIVertex> Modify(BaseMeshEffect effect, params UIVertex[] verts)
	{
		var mesh = new VertexHelper();
		mesh.AddUIVertexTriangleStream(verts.ToList());
		effect.ModifyMesh(mesh);
		var result = new List<UIVertex>();
		mesh.GetUIVertexStream(result);
		return result;
	}

	[Fact]
	public void GradientTintsBottomToTopKeepingTheLabelsAlpha()
	{
		// The colours go to Scenes.Set as name/value pairs: red on top, opaque blue at the bottom.
		var g = Scenes.Set(Effect<Gradient>(), "topColor", Color.red, "bottomColor", new Color(0, 0, 1, 1));
		// y runs from -50 to 50, so the vertex at y 0 sits halfway between the two colours.
		var v = Modify(g, V(0, -50, White), V(0, 0, HalfWhite), V(0, 50, White));
		Assert.Equal(new Color32(0, 0, 255, 255), v[0].color);
		// Halfway between blue (0,0,255) and red (255,0,0) gives about (128,0,128). The alpha of
		// 128 is the vertex's own, so the gradient must keep the label's alpha.
		Assert.Equal(new Color32(128, 0, 128, 128), v[1].color);
		Assert.Equal(new Color32(255, 0, 0, 255), v[2].color);
		// An empty stream must come back empty without throwing.
		Assert.Empty(Modify(g));
		g.enabled = false;
		// Once the component is disabled, the white colour passes through unchanged.
		Assert.Equal(White, Modify(g, V(0, -50, White), V(0, 50, White))[0].color);
	}

	[Fact]
	public void NicerOutlineDrawsEightShadowsUnderTheLabel()
	{
		var o = Effect<NicerOutline>();
		// The horizontal distance of 700 shows up as 600 in every expected offset below, so the
		// test expects it capped at 600. The -2 is used as a plus-or-minus 2 spread.
		o.effectDistance = new Vector2(700, -2);
		var v = Modify(o, V(0, 0, HalfWhite), V(10, 0, White), V(0, 10, White));
		// 27 vertices: eight shadow copies of three vertices each, followed by the three
		// originals.
		Assert.Equal(27, v.Count);
		var offsets = new[] { (600f, -2f), (600f, 2f), (-600f, -2f), (-600f, 2f), (600f, 0f), (-600f, 0f), (0f, -2f), (0f, 2f) };
		// Vertex 3k is the first vertex of copy k. That vertex starts at (0,0), so its position is
		// the copy's offset itself: first the four diagonals, then the two horizontal offsets,
		// then the two vertical ones.
		Assert.Equal(offsets, Enumerable.Range(0, 8).Select(k => (v[3 * k].position.x, v[3 * k].position.y)));
		// Each shadow is black, with its alpha taken from the source vertex. Vertex 0 comes from
		// alpha 128 and ends at 64; vertex 4 comes from alpha 255 and ends at 128.
		Assert.Equal(new Color32(0, 0, 0, 64), v[0].color);
		Assert.Equal(new Color32(0, 0, 0, 128), v[4].color);
		// The originals come last, unchanged, so they draw on top of the shadows.
		Assert.Equal(new[] { V(0, 0, HalfWhite), V(10, 0, White), V(0, 10, White) }, v.Skip(24));
	}

	[Fact]
	public void ZeroAlphaRebuildsFromTheSpriteAndLiftsVertices()
	{
		var z = Effect<ZeroAlpha>();
		z.sprite = new Sprite();
		// Blank placeholder art has no geometry, so the label's own mesh is dropped.
		Assert.Empty(Modify(z, V(0, 0, White), V(1, 0, White), V(0, 1, White)));
		// A quad of four vertices is drawn as its two triangles, each corner mapped to its own texture point.
		z.sprite.OverrideGeometry(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }, new ushort[] { 0, 2, 1, 2, 3, 1 });
		// No vertices go in, so the quad comes entirely from the sprite's geometry.
		var quad = Modify(z);
		// Each sprite point is scaled by 600 in x and 300 in y. The index order 0,2,1 then 2,3,1
		// gives (0,0),(0,300),(600,0) and then (0,300),(600,300),(600,0).
		Assert.Equal(new[] { (0f, 0f), (0f, 300f), (600f, 0f), (0f, 300f), (600f, 300f), (600f, 0f) }, quad.Select(u => (u.position.x, u.position.y)));
		// Dividing each position by 600 and 300 gives back the sprite point, and that point is the
		// UV.
		Assert.Equal(quad.Select(u => (u.position.x / 600, u.position.y / 300)), quad.Select(u => (u.uv0.x, u.uv0.y)));
		var verts = Enumerable.Range(0, 6).Select(i => V(i, i, White)).ToList();
		// ModifyVertices changes the list in place. Only the z values are checked: indices 0, 2, 3
		// and 5 rise to 300, while 1 and 4 stay at 0.
		z.ModifyVertices(verts);
		Assert.Equal(new[] { 300f, 0, 300, 300, 0, 300 }, verts.Select(u => u.position.z));
	}
}
