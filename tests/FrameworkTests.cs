/*
 * Exercises the framework's data stores, user-id provider and line file readers and writers. Most
 * tests first point PlayerPrefs.path at a new temp file so they share no saved values.
 * PlayerPrefsDB is checked for typed round trips, key prefixes and listener calls, and
 * MultiBackendDatabase for writing through to its backends. UserProvider is checked against
 * Android calls registered on AndroidJavaObject, and the plain and encrypted line files for
 * reading back what was written. Parallel runs are turned off for the assembly because
 * PlayerPrefs.path and the AndroidJavaObject registrations are static and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.UserService;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FrameworkTests {
    /// <summary>
    /// The encrypted writer and reader are both built from this key and the IV below, so the reader
    /// can turn the written file back into the same lines.
    /// </summary>
    private const string LinesKey = "000102030405060708090a0b0c0d0e0f";
    private static readonly byte[] LinesIV = new byte[16];

    /// <summary>
    /// A new Guid in each call gives every caller its own file name in the temp folder.
    /// Path.Combine only builds the name and does not create the file; GameTests uses this helper
    /// too.
    /// </summary>
    public static string TempPath(string extension) {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
    }

    private static string FreshPrefs() {
        // Returns the value of the assignment, so a test can later point PlayerPrefs back at this
        // same file.
        return PlayerPrefs.path = TempPath(".prefs");
    }

    [Fact]
    public void PlayerPrefsDBFindsTypedValuesAndIntKeysAgainAfterPersistData() {
        string path = FreshPrefs();
        PlayerPrefsDB store = new PlayerPrefsDB();
        store.SetInt("lives", 3);
        store.SetFloat("speed", 1.5f);
        store.SetBool("sound", true);
        store.SetLong("coins", 5000000000L);
        store.SetString("name", "Ada");
        store.SetInt(7, 49);
        // The string set on "level" after the int is expected to read back after reopening, so a
        // later write of another type replaces the earlier value.
        store.SetInt("level", 3);
        store.SetString("level", "high");
        store.PersistData();

        // The same path is assigned again before the second store is built, so the reopened store
        // works against the file that PersistData just wrote.
        PlayerPrefs.path = path;
        PlayerPrefsDB reopened = new PlayerPrefsDB();
        // Values come back through the indexer, with null as its second argument, typed as they
        // were set. For example, 5000000000 is above the int range and must still compare equal as
        // a long.
        Assert.Equal(3, reopened["lives", null]);
        Assert.Equal(1.5f, reopened["speed", null]);
        Assert.Equal(true, reopened["sound", null]);
        Assert.Equal(5000000000L, reopened["coins", null]);
        Assert.Equal("high", reopened["level", null]);
        Assert.Equal("Ada", reopened["name", null]);
        // Int keys live beside string keys: 7 reads back as 49 and is listed by GetKeys.
        Assert.Equal(49, reopened[7, null]);
        Assert.Contains(7, reopened.GetKeys());
    }

    [Fact]
    public void PlayerPrefsDBStringOnlyModeAndPrefixesKeepStoresApart() {
        FreshPrefs();
        // The store built with true is expected to keep each value as a string under its prefix,
        // as the raw PlayerPrefs check below shows.
        PlayerPrefsDB strings = new PlayerPrefsDB(true, "s_");
        PlayerPrefsDB plain = new PlayerPrefsDB(false, "p_");
        strings.SetInt("level", 4);
        strings.SetBool("sound", true);
        plain.SetInt("level", 9);

        // Raw PlayerPrefs holds "s_level" as the string "4", yet the store's indexer still returns
        // the int 4 and the bool true. The "p_" store keeps a real int.
        Assert.Equal("4", PlayerPrefs.GetString("s_level"));
        Assert.Equal(4, strings["level", null]);
        Assert.Equal(true, strings["sound", null]);
        Assert.Equal(9, PlayerPrefs.GetInt("p_level"));
        Assert.Equal(9, plain.GetInt("level", 0));

        // DeleteAll on the "p_" store must leave the "s_" store's "level" in place.
        plain.DeleteAll();
        Assert.False(plain.HasKey("level"));
        Assert.Equal(4, strings.GetInt("level", 0));
    }

    [Fact]
    public void PlayerPrefsDBRebuildsOtherTypesRemovesKeysAndTellsListeners() {
        FreshPrefs();
        PlayerPrefsDB store = new PlayerPrefsDB();
        List<object> heard = new List<object>();
        store.Broadcaster.AddListener("lives", heard.Add);
        Guid id = Guid.NewGuid();
        // A Guid has no typed setter here, so it goes through the indexer and must read back as an
        // equal Guid.
        store["id"] = id;
        store.SetInt("lives", 3);
        store.Remove("lives");
        store.SetInt(7, 49);
        store.Remove(7);

        Assert.Equal(id, store["id", null]);
        Assert.False(store.HasKey("lives"));
        Assert.Equal(-1, store.GetInt("lives", -1));
        Assert.DoesNotContain("lives", store.GetKeys());
        Assert.DoesNotContain(7, store.GetKeys());
        // The listener heard only the value 3, so removing "lives" gave it no further call.
        Assert.Equal(new object[] { 3 }, heard);
    }

    [Fact]
    public void MultiBackendDatabaseWritesThroughToEveryBackend() {
        FreshPrefs();
        PlayerPrefsDB first = new PlayerPrefsDB(false, "a_");
        PlayerPrefsDB second = new PlayerPrefsDB(false, "b_");
        // The database takes its backends as an array; every write below is expected in both
        // prefixed stores.
        MultiBackendDatabase database = new MultiBackendDatabase(new IDataStore[] { first, second });
        List<object> heard = new List<object>();
        database.Broadcaster.AddListener("score", heard.Add);
        database.SetInt("score", 12);
        database.SetString("name", "Ada");

        Assert.Equal(12, first.GetInt("score", 0));
        Assert.Equal(12, second.GetInt("score", 0));
        Assert.Equal("Ada", second.GetString("name", ""));
        // One SetInt on "score" gives exactly one call on the database's own broadcaster.
        Assert.Equal(new object[] { 12 }, heard);

        // Removing through the database clears the key from itself and from each backend.
        database.Remove("score");
        Assert.False(database.HasKey("score"));
        Assert.False(first.HasKey("score"));
        Assert.False(second.HasKey("score"));
    }

    [Fact]
    public void MultiBackendDatabaseAddDatabasePushesMemoryThenPulls() {
        FreshPrefs();
        // With no backends, the 12 set next is held only by the database.
        MultiBackendDatabase database = new MultiBackendDatabase(new IDataStore[0]);
        database.SetInt("score", 12);
        PlayerPrefsDB added = new PlayerPrefsDB(false, "c_");
        added.SetInt("score", 3);
        added.SetString("name", "Ada");

        // Adding the backend first pushes the database's 12 over the backend's own 3. It then
        // pulls keys the database lacks, such as "name", back into the database.
        database.AddDatabase(added);

        Assert.Equal(12, added.GetInt("score", 0));
        Assert.Equal(12, database.GetInt("score", 0));
        Assert.Equal("Ada", database.GetString("name", ""));
    }

    [Fact]
    public void UserProviderMakesTheIdOnceFromTheAndroidIdAndKeepsItInTheStore() {
        const string utilities = "com.brataren.utilitylibrary.Utilities";
        FreshPrefs();
        // With a fake Android id of "abc", the user id must equal this fixed 32-hex-digit value.
        AndroidJavaObject.Register(utilities, "GetAndroidID", args => "abc");
        UserProvider first = new UserProvider();
        first.RegisterProvider(new PlayerPrefsDB());
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", first.GetUserID());

        // The Android id now returns null but the prefs file is unchanged. A new provider still
        // gives the first id, so the id kept in the store is used before any new one is made.
        AndroidJavaObject.Register(utilities, "GetAndroidID", args => null);
        UserProvider again = new UserProvider();
        again.RegisterProvider(new PlayerPrefsDB());
        Assert.Equal(first.GetUserID(), again.GetUserID());

        // A fresh file with a null Android id must yield a different id that is still 32 lowercase
        // hex digits.
        FreshPrefs();
        UserProvider withoutAndroidId = new UserProvider();
        withoutAndroidId.RegisterProvider(new PlayerPrefsDB());
        Assert.Matches("^[0-9a-f]{32}$", withoutAndroidId.GetUserID());
        Assert.NotEqual(first.GetUserID(), withoutAndroidId.GetUserID());
    }

    [Fact]
    public void UserProviderGivesTheIdfaUnlessAdTrackingIsLimited() {
        // The lambda reads this local on each call, so setting it to true changes the next GetIDFA
        // result.
        bool limited = false;
        AndroidJavaObject.Register("com.google.android.gms.ads.identifier.AdvertisingIdClient", "getAdvertisingIdInfo",
            args => new AndroidJavaObject("AdvertisingIdClient$Info"));
        AndroidJavaObject.Register("AdvertisingIdClient$Info", "getId", args => "idfa-1");
        AndroidJavaObject.Register("AdvertisingIdClient$Info", "isLimitAdTrackingEnabled", args => limited);
        UserProvider users = new UserProvider();

        Assert.Equal("idfa-1", users.GetIDFA());
        limited = true;
        Assert.Equal("", users.GetIDFA());
    }

    [Fact]
    public void EncryptedLinesReadBackAsWrittenFromAFileWithoutPlainText() {
        string path = TempPath(".lines");
        EncryptedLocalWriter writer = new EncryptedLocalWriter(path, LinesKey, LinesIV);
        writer.WriteLine("name=Ada");
        writer.WriteLine("");
        writer.WriteLine("level=3");
        writer.Close();

        // The raw file must not show the plain text. The empty line written in the middle comes
        // back as an empty string, and null marks the end.
        Assert.DoesNotContain("Ada", File.ReadAllText(path));
        EncryptedLocalReader reader = new EncryptedLocalReader(path, LinesKey, LinesIV);
        Assert.Equal("name=Ada", reader.ReadLine());
        Assert.Equal("", reader.ReadLine());
        Assert.Equal("level=3", reader.ReadLine());
        Assert.Null(reader.ReadLine());
        reader.Close();
    }

    [Fact]
    public void PlainLinesReadBackAsWrittenAndAMissingFileReadsEmpty() {
        string path = TempPath(".lines");
        // A file that does not exist yet reads as null at once instead of throwing, and Close is
        // still called on it.
        LocalFileReader missing = new LocalFileReader(path);
        Assert.Null(missing.ReadLine());
        missing.Close();

        LocalFileWriter writer = new LocalFileWriter(path);
        writer.WriteLine("name=Ada");
        writer.Close();
        LocalFileReader reader = new LocalFileReader(path);
        Assert.Equal("name=Ada", reader.ReadLine());
        Assert.Null(reader.ReadLine());
        reader.Close();
    }
}
