/*
 * Stores each KEY=VALUE argument in a MultiBackendDatabase over a PlayerPrefs store, as an int
 * where the value parses as one and as a string otherwise, and writes the argument as a line to an
 * encrypted file. It then persists the database, prints its keys and values, and prints the lines
 * read back from the file.
 */
using System;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.UserService;
using UnityEngine;

/// <summary>
/// The framework as a library: KEY=VALUE arguments go into a MultiBackendDatabase over PlayerPrefs
/// and, as lines, into an encrypted file that is read back.
/// </summary>
public static class Program {
    /// <summary>
    /// The writer and the reader must get the same key and IV for the lines to read back.
    /// </summary>
    private const string LinesKey = "000102030405060708090a0b0c0d0e0f";
    private static readonly byte[] LinesIV = { 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 };

    public static void Main(string[] args) {
        PlayerPrefs.path = "storage.prefs";
        MultiBackendDatabase database = new MultiBackendDatabase(new IDataStore[] { new PlayerPrefsDB() });
        // No engine loop runs in this program, so the database's Awake is called directly before
        // use.
        database.Awake();

        UserProvider users = new UserProvider();
        users.RegisterProvider(database);
        Console.WriteLine("user ID: " + users.GetUserID());

        EncryptedLocalWriter writer = new EncryptedLocalWriter("storage.lines", LinesKey, LinesIV);
        foreach (string pair in args) {
            // The split is at the first '=' only, so "a=b=c" stores key a with value "b=c".
            string[] keyValue = pair.Split('=', 2);
            if (keyValue.Length < 2) {
                Console.WriteLine("not KEY=VALUE: " + pair);
                continue;
            }
            // For example, "level=3" goes through SetInt, while "name=x" goes through SetString.
            if (int.TryParse(keyValue[1], out int number)) {
                database.SetInt(keyValue[0], number);
            } else {
                database.SetString(keyValue[0], keyValue[1]);
            }
            writer.WriteLine(pair);
        }
        // The writer is closed before a reader opens the same file.
        writer.Close();
        database.PersistData();

        foreach (object key in database.GetKeys()) {
            Console.WriteLine(key + " = " + database[key, null]);
        }

        EncryptedLocalReader reader = new EncryptedLocalReader("storage.lines", LinesKey, LinesIV);
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
            Console.WriteLine("line read back: " + line);
        }
        reader.Close();
    }
}
