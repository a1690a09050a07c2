/*
 * Opens the SQLite question bank under StreamingAssets read-only and answers two queries: the row
 * count of the Questions table, and the rows whose Id equals a given number.
 */
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

// Reads the question bank shipped in StreamingAssets.
public class DataService
{
	readonly SQLiteConnection _connection;

	public DataService (string DatabaseName)
	{
		_connection = new SQLiteConnection (Path.Combine (Application.streamingAssetsPath, DatabaseName), SQLiteOpenFlags.ReadOnly);
	}

	public int TotalQuestionsCount ()
	{
		return _connection.Table<Questions> ().Count ();
	}

	public IEnumerable<Questions> GetQuestionbyId (int id)
	{
		return _connection.Table<Questions> ().Where (q => q.Id == id);
	}
}
