/*
 * Checks how the Pref wrappers merge a server value into a local one by MergeType and SyncState,
 * and which content and dirty flag each merge leaves. It also checks how Incremental prefs fold
 * their delta into a stored base on Uploaded, and that SetValue writes read back from a fresh Pref
 * on the same key. Array and parent prefs report a merge count of two per element. The test that
 * moves SaveCentral.saveCount sets it back to saveCountServer.content in a finally.
 */
using System.Collections.Generic;
using SecPlayerPrefs;
using UnityEngine;
using Xunit;
using static TestSetup;
using MT = Pref.MergeType;
using SS = SaveCentral.SyncState;

public class PrefTests
{
	// Local value set (and so dirty, with a key), then the server's value merged.
	[Theory]
	[InlineData(MT.Server, 5, 9, SS.Local, 9, false)]
	[InlineData(MT.Greater, 9, 5, SS.Same, 9, true)]
	[InlineData(MT.Lower, 5, 3, SS.Same, 3, false)]
	[InlineData(MT.AbosuleGreater, 5, -5, SS.Same, -5, false)]
	[InlineData(MT.Tutorial, 5, -1, SS.Same, -1, false)]
	[InlineData(MT.Tutorial, 3, 7, SS.Same, 7, false)]
	[InlineData(MT.PriorityServer, 5, 9, SS.Local, 5, true)]
	[InlineData(MT.PriorityServer, 5, 9, SS.Server, 9, false)]
	[InlineData(MT.BoatLower, 4, -1, SS.Same, 4, true)]
	[InlineData(MT.BoatLower, -1, 3, SS.Same, 3, false)]
	[InlineData(MT.BoatLower, 4, 2, SS.Same, 2, false)]
	[InlineData(MT.SpecialUnlock, -2, -5, SS.Same, -5, false)]
	[InlineData(MT.SpecialUnlock, 2, 5, SS.Same, 5, false)]
	[InlineData(MT.SpecialUnlock, 3, -1, SS.Same, 3, true)]
	[InlineData(MT.SpecialUnlock, -1, 3, SS.Same, 3, false)]
	[InlineData(MT.Incremental, 3, 10, SS.Same, 13, true)]
	[InlineData(MT.Incremental, 3, 10, SS.Local, 3, true)]
	[InlineData(MT.IncrementalBoth, 3, -6, SS.Same, 9, true)]
	[InlineData(MT.Local, 5, 9, SS.Same, 5, true)]
	[InlineData(MT.UploadChanges, 5, 9, SS.Same, 5, true)]
	public void PrefIntMergeFollowsItsType(MT _merge, int _local, int _server, SS _sync, int _expected, bool _dirty)
	{
		var pref = new PrefInt(Key("int"), _merge, 0);
		pref.SetValue(_local);
		// A single int pref's Merge returns 2 in every row.
		Assert.Equal(2, pref.Merge((long)_server, _sync));
		// Worked rows: Incremental with 3 and 10 gives 13 under Same but stays 3 under Local;
		// PriorityServer keeps 5 under Local and takes 9 under Server; BoatLower keeps 4 against
		// -1 yet takes 2 against 4.
		Assert.Equal(_expected, pref.content);
		// In every row the dirty flag is true exactly when the expected content differs from the
		// server value.
		Assert.Equal(_dirty, pref.GetDirty());
	}

	[Fact]
	public void UntouchedLocalAndUploadChangesTakeTheServerValueAndOverrideWins()
	{
		var local = new PrefInt(Key("local"), MT.Local, 0);
		var changes = new PrefInt(Key("changes"), MT.UploadChanges, 0);
		var text = new PrefString(Key("text"), MT.Local, "");
		// No SetValue came first, so even Local and UploadChanges take the server's 9.
		local.Merge(9L, SS.Same);
		changes.Merge(9L, SS.Same);
		text.Merge("b", SS.Same);
		Assert.Equal(9, local.content);
		Assert.Equal(9, changes.content);
		Assert.Equal("b", text.content);

		var greater = new PrefInt(Key("override"), MT.Greater, 0);
		greater.SetValue(5);
		// Greater alone keeps the larger local value, as the int row with 9 against 5 shows; the
		// true third argument makes the server's 3 win instead.
		greater.Merge(3L, SS.Same, true);
		Assert.Equal(3, greater.content);
	}

	/// <summary>
	/// For longs BoatLower keeps the local value against a server -1, and with both values negative
	/// it keeps -4 over -2.
	/// </summary>
	[Theory]
	[InlineData(MT.Greater, 5L, 9L, 9L)]
	[InlineData(MT.Lower, 5L, 3L, 3L)]
	[InlineData(MT.BoatLower, 4L, 2L, 2L)]
	[InlineData(MT.BoatLower, -4L, -2L, -4L)]
	[InlineData(MT.BoatLower, 4L, -1L, 4L)]
	[InlineData(MT.Local, 5L, 9L, 5L)]
	[InlineData(MT.UploadChanges, 5L, 9L, 5L)]
	[InlineData(MT.Server, 5L, 9L, 9L)]
	public void PrefLongMergeFollowsItsType(MT _merge, long _local, long _server, long _expected)
	{
		var pref = new PrefLong(Key("long"), _merge, 0);
		pref.SetValue(_local);
		pref.Merge(_server, SS.Same);
		Assert.Equal(_expected, pref.content);
	}

	[Fact]
	public void IncrementalLongAndFloatTakeTheServerBaseOnlyWhenTheLocalSaveCountIsNotAhead()
	{
		var lng = new PrefLong(Key("long"), MT.Incremental, 0);
		var flt = new PrefFloat(Key("float"), MT.Incremental, 0f);
		lng.SetValue(3);
		flt.SetValue(1.5f);
		// Unlike the PrefInt row, where Incremental under Local stays 3, these add the server
		// base: 3 + 10 = 13 and 1.5 + 2.0 = 3.5.
		lng.Merge(10L, SS.Local);
		flt.Merge(2.0, SS.Local);
		Assert.Equal(13L, lng.content);
		Assert.Equal(3.5f, flt.content);

		// With the local save count one past the server's, the same merge under Server keeps 3 and
		// adds nothing.
		SaveCentral.saveCount.SetValue(SaveCentral.saveCountServer.content + 1);
		try
		{
			var ahead = new PrefLong(Key("ahead"), MT.Incremental, 0);
			ahead.SetValue(3);
			ahead.Merge(10L, SS.Server);
			Assert.Equal(3L, ahead.content);
		}
		finally
		{
			// Done in finally so a failing assert cannot leave the static count ahead for later
			// tests.
			SaveCentral.saveCount.SetValue(SaveCentral.saveCountServer.content);
		}
	}

	[Theory]
	[InlineData(MT.Greater, 5f, 9L, 9f)]
	[InlineData(MT.Local, 5f, 9L, 5f)]
	[InlineData(MT.UploadChanges, 5f, 9L, 5f)]
	[InlineData(MT.Server, 5f, 9L, 9f)]
	public void PrefFloatMergeFollowsItsType(MT _merge, float _local, long _server, float _expected)
	{
		var pref = new PrefFloat(Key("float"), _merge, 0f);
		pref.SetValue(_local);
		pref.Merge(_server, SS.Same);
		Assert.Equal(_expected, pref.content);
	}

	[Theory]
	[InlineData(MT.Server, "a", "b", "b")]
	[InlineData(MT.Local, "a", "b", "a")]
	[InlineData(MT.UploadChanges, "a", "b", "a")]
	public void PrefStringMergeFollowsItsType(MT _merge, string _local, string _server, string _expected)
	{
		var pref = new PrefString(Key("string"), _merge, "");
		pref.SetValue(_local);
		pref.Merge(_server, SS.Same);
		Assert.Equal(_expected, pref.content);
		Assert.Equal(_expected != _server, pref.GetDirty());
	}

	[Theory]
	[InlineData(MT.Greater, false, true, true)]
	[InlineData(MT.Lower, true, false, false)]
	[InlineData(MT.Local, true, false, true)]
	[InlineData(MT.Server, true, false, false)]
	public void PrefBoolMergeFollowsItsType(MT _merge, bool _local, bool _server, bool _expected)
	{
		// The default is the opposite of _local, so SetValue changes the value in every row.
		var pref = new PrefBool(Key("bool"), _merge, !_local);
		pref.SetValue(_local);
		pref.Merge(_server, SS.Same);
		Assert.Equal(_expected, pref.content);
		Assert.Equal(_expected != _server, pref.GetDirty());
	}

	[Fact]
	public void IncrementalFoldsTheDeltaIntoTheBaseWhenUploaded()
	{
		string key = Key("inc");
		var pref = new PrefInt(key, MT.Incremental, 0);
		pref.SetValue(7);
		pref.Uploaded();
		pref.SetValue(10);
		Assert.Equal(10, pref.content);
		// After this Uploaded the whole 10 sits under base_ plus the key, the key itself holds 0,
		// and a fresh pref still reads 10.
		pref.Uploaded();
		Assert.Equal(10, SecurePlayerPrefs.GetInt("base_" + key, 0));
		Assert.Equal(0, SecurePlayerPrefs.GetInt(key, -1));
		Assert.Equal(10, new PrefInt(key, MT.Incremental, 0).content);

		// A negative server base counts as 0 for Incremental, and keeps its sign for IncrementalBoth.
		var clamped = new PrefInt(Key("inc"), MT.Incremental, 0);
		clamped.Merge(-4L, SS.Same);
		Assert.Equal(0, clamped.content);
		string bothKey = Key("both");
		var both = new PrefInt(bothKey, MT.IncrementalBoth, 0);
		both.Merge(-4L, SS.Same);
		both.Uploaded();
		Assert.Equal(-4, new PrefInt(bothKey, MT.IncrementalBoth, 0).content);
	}

	[Fact]
	public void ArraysAndParentsCountMergedElementsAndMarkMissingOnesDirty()
	{
		string key = Key("arr");
		var ints = new PrefIntArray(key, MT.Greater, 0, 3);
		// Server entries are named key_index; element 1 has none, yet the count is 6 for three
		// elements, and element 1 is the one left dirty.
		int count = ints.Merge(new Dictionary<string, object> { { key + "_0", 5L }, { key + "_2", 1L } }, SS.Same);
		Assert.Equal(6, count);
		Assert.Equal(5, ints.prefs[0].content);
		Assert.False(ints.prefs[0].GetDirty());
		Assert.True(ints.prefs[1].GetDirty());

		string bkey = Key("barr");
		var bools = new PrefBoolArray(bkey, MT.Greater, false, 2);
		Assert.Equal(4, bools.Merge(new Dictionary<string, object> { { bkey + "_1", true } }, SS.Same));
		Assert.True(bools.prefs[0].GetDirty());
		Assert.True(bools.prefs[1].content);

		var parent = new PrefParent(Key("parent"));
		var a = new PrefInt("a", MT.Greater, 0);
		var b = new PrefInt("b", MT.Greater, 0);
		parent.Register(a);
		parent.Register(b);
		// The map uses the children's own keys, without the parent's prefix; a takes 3, b has no
		// entry and stays dirty, and the count is 4 for two children.
		Assert.Equal(4, parent.Merge(new Dictionary<string, object> { { "a", 3L } }, SS.Same));
		Assert.Equal(3, a.content);
		Assert.True(b.GetDirty());
		Assert.Equal(parent.key, a.prefix);
	}

	[Fact]
	public void SetValuesReadBackFromAFreshPrefAndDeferredOnesWaitForSave()
	{
		string s = Key("str"), l = Key("long"), f = Key("float"), d = Key("deferred");
		// A space, a slash and a non-ASCII letter in the string, and 1L << 40 past int range, are
		// part of what must read back.
		new PrefString(s, MT.Local, "").SetValue("a b/é");
		new PrefLong(l, MT.Local, 0).SetValue(1L << 40);
		new PrefFloat(f, MT.Local, 0f).SetValue(2.25f);
		Assert.Equal("a b/é", new PrefString(s, MT.Local, "").content);
		Assert.Equal(1L << 40, new PrefLong(l, MT.Local, 0).content);
		Assert.Equal(2.25f, new PrefFloat(f, MT.Local, 0f).content);

		var deferred = new PrefInt(d, MT.Local, 0);
		// With true, content and the dirty flag change at once but nothing is stored until Save: a
		// fresh pref reads 0 and the plain PlayerPrefs _mod entry is 0, becoming 1 after Save.
		deferred.SetValue(7, true);
		Assert.Equal(7, deferred.content);
		Assert.True(deferred.GetDirty());
		Assert.Equal(0, new PrefInt(d, MT.Local, 0).content);
		Assert.Equal(0, PlayerPrefs.GetInt(d + "_mod", 0));
		deferred.Save();
		Assert.Equal(7, new PrefInt(d, MT.Local, 0).content);
		Assert.Equal(1, PlayerPrefs.GetInt(d + "_mod", 0));
	}
}
