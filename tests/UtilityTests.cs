/*
 * Checks small helpers apart from gameplay: the Recycler pool, the shared Rng sequence and the
 * code that draws from it, GameController.Allocate, and Oblong's edge rules. The Recycler tests
 * start the game first. The Rng, Allocate and Oblong tests call static methods directly. The Rng
 * checks reseed with Rng.Init before each sequence they compare, since every draw moves one shared
 * sequence on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's small tools: the Recycler pool, Rng and HideInt, GameController.Allocate and Oblong.
/// </summary>
public class UtilityTests {

	[Fact]
	public void RecyclerGetReusesAnObjectPutBackOfTheSameType() {
		Play.Start();
		SpriteRenderer r = Recycler.Get<SpriteRenderer>(new Vector3(1, 2), "first");
		Recycler.Put(r);
		Assert.False(r.gameObject.activeSelf);
		// A put-back object is deactivated and parked under the pool anchor.
		Assert.Same(Recycler.inst.poolAnchor, r.transform.parent);

		// Another type does not take it out of the pool.
		BoxCollider2D box = Recycler.Get<BoxCollider2D>(Vector3.zero);
		// The pool is keyed by component type, so asking for a BoxCollider2D makes a new object.
		Assert.NotSame(r.gameObject, box.gameObject);

		Transform parent = new GameObject("parent").transform;
		SpriteRenderer again = Recycler.Get<SpriteRenderer>(new Vector3(3, 4), "second", parent);
		// The same SpriteRenderer comes back, reactivated, moved under the given parent and
		// position, and renamed with the given name followed by a dash.
		Assert.Same(r, again);
		Assert.True(again.gameObject.activeSelf);
		Assert.Same(parent, again.transform.parent);
		Assert.Equal(new Vector3(3, 4), again.transform.localPosition);
		Assert.StartsWith("second-", again.name);
	}

	[Fact]
	public void RecyclerKeepsAtMostPoolSizeAndDestroysTheRest() {
		Play.Start();
		Recycler.Init();
		List<SpriteRenderer> all = new List<SpriteRenderer>();
		// Taking one more than poolSize and putting all of them back overflows the pool by one.
		// The last one put back is destroyed, which shows as null only after a frame, since Unity
		// destroys objects at frame end.
		for (int i = 0; i <= Recycler.poolSize; i++) {
			all.Add(Recycler.Get<SpriteRenderer>(Vector3.zero));
		}
		all.ForEach(r => Recycler.Put(r));
		Engine.Frame();
		Assert.Equal(Recycler.poolSize, Recycler.pool[typeof(SpriteRenderer)].Count);
		Assert.True(all[Recycler.poolSize] == null);
		Assert.True(all.Take(Recycler.poolSize).All(r => r != null));
	}

	static int[] Draw(int n) {
		int[] r = new int[n];
		for (int i = 0; i < n; i++) {
			r[i] = Rng.GetInt(1000);
		}
		return r;
	}

	[Fact]
	public void RngSeededSequencesRepeatInRangeAndHideIntRoundTrips() {
		Rng.Init(12345);
		int[] a = Draw(50);
		Rng.Init(12345);
		// The same seed gives the same 50 draws, and a different seed gives a different run.
		Assert.Equal(a, Draw(50));
		Rng.Init(54321);
		Assert.NotEqual(a, Draw(50));

		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 2000; i++) {
			int n = Rng.GetInt(6);
			Assert.InRange(n, 0, 5);
			seen.Add(n);
			Assert.InRange(Rng.GetInt1(6), 1, 6);
			float f = Rng.GetFloat(2f, 5f);
			Assert.True(f >= 2f && f < 5f);
			Assert.InRange(Rng.GetFloat(), 0f, 1f);
		}
		// 2000 draws from 6 reach every value from 0 to 5.
		Assert.Equal(6, seen.Count);

		// HideInt gives back what it was given, the int extremes included, and still does so after
		// being reassigned.
		foreach (int v in new int[] { 0, 7, -7, int.MaxValue, int.MinValue }) {
			HideInt h = new HideInt(v);
			Assert.Equal(v, h.n);
			h.n = h.n ^ 1;
			Assert.Equal(v ^ 1, h.n);
		}
	}

	[Fact]
	public void RngTransformLeavesTheSequenceDeckPickNeverRepeatsAndZeroWeightsAreNeverPicked() {
		Rng.Init(99);
		int first = Rng.GetInt(1000);
		Rng.Init(99);
		// Transform gives the same result for the same input, maps 0 to 0, and does not move the
		// shared sequence: the next GetInt matches the first draw after reseeding.
		int t = Rng.Transform(777, 100);
		Assert.Equal(t, Rng.Transform(777, 100));
		Assert.Equal(0, Rng.Transform(0, 100));
		Assert.Equal(first, Rng.GetInt(1000));

		// A HideInt draws from the shared sequence each time it is set.
		Rng.Init(99);
		new HideInt(5);
		int second = Rng.GetInt(1000);
		Rng.Init(99);
		// Step moves past the one draw the HideInt took.
		Rng.Step();
		Assert.Equal(second, Rng.GetInt(1000));

		List<string> deck = new List<string>() { "a", "b", "c" };
		List<int> indices = new List<int>() { 0, 1, 2 };
		List<string> picks = new List<string>();
		for (int i = 0; i < 300; i++) {
			picks.Add(Rng.DeckPick(deck, indices));
		}
		// DeckPick hands out each of the three once in the first three picks, and never gives the
		// same item twice in a row.
		Assert.Equal(new[] { "a", "b", "c" }, picks.Take(3).OrderBy(s => s));
		for (int i = 1; i < picks.Count; i++) {
			Assert.NotEqual(picks[i - 1], picks[i]);
		}

		int[] counts = new int[4];
		for (int i = 0; i < 4000; i++) {
			counts[Rng.GetWeighted(new float[] { 0, 1, 0, 3 })]++;
		}
		Assert.Equal(0, counts[0]);
		Assert.Equal(0, counts[2]);
		// Zero weights are never chosen, and weight 3 against weight 1 comes up more than twice as
		// often.
		Assert.True(counts[3] > counts[1] * 2);
	}

	[Fact]
	public void AllocateSplitsTheTotalByRatiosInOrder() {
		// In each case the parts sum to the total: 10 in three equal shares comes out 3, 4, 3, and
		// a zero ratio gets 0.
		Assert.Equal(new[] { 3, 4, 3 }, GameController.Allocate(10, new float[] { 1, 1, 1 }));
		Assert.Equal(new[] { 1, 2, 4 }, GameController.Allocate(7, new float[] { 1, 2, 4 }));
		Assert.Equal(new[] { 50, 25, 25 }, GameController.Allocate(100, new float[] { 0.5f, 0.25f, 0.25f }));
		Assert.Equal(new[] { 0, 9 }, GameController.Allocate(9, new float[] { 0, 1 }));
		int[] parts = GameController.Allocate(17, new float[] { 3, 5, 1, 2 });
		Assert.Equal(17, parts.Sum());
	}

	[Fact]
	public void OblongIntersectsOnlyPastItsEdgesAndContainsItsTopLeftButNotItsBottomRight() {
		Oblong a = new Oblong(0, 0, 2, 2);
		// Oblongs that only touch along an edge, on any of the four sides, do not intersect, while
		// overlap or containment does, in either direction.
		Assert.False(a.Intersects(new Oblong(2, 0, 2, 2)));
		Assert.False(a.Intersects(new Oblong(0, 2, 2, 2)));
		Assert.False(a.Intersects(new Oblong(-2, 0, 2, 2)));
		Assert.False(a.Intersects(new Oblong(0, -2, 2, 2)));
		Assert.True(a.Intersects(new Oblong(1, 1, 2, 2)));
		Assert.True(a.Intersects(new Oblong(-1, -1, 4, 4)));
		Assert.True(new Oblong(-1, -1, 4, 4).Intersects(a));

		// Contains includes the corner at (0, 0) and excludes 2 on either axis, as well as -1.
		Assert.True(a.Contains(0, 0));
		Assert.True(a.Contains(1, 1));
		Assert.False(a.Contains(2, 0));
		Assert.False(a.Contains(0, 2));
		Assert.False(a.Contains(-1, 0));
		Assert.True(a.Contains(new Pos(1, 0)));
		Assert.False(a.Contains(new Pos(1, 2)));
		// After MoveTo (5, 5) with -1 the box holds (4, 4) but not (6, 6).
		a.MoveTo(new Pos(5, 5), -1);
		Assert.True(a.Contains(4, 4));
		Assert.False(a.Contains(6, 6));
	}
}
