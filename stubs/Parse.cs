/*
 * Stand-in for the Parse cloud database SDK (namespace Parse): ParseObject, ParseQuery<T> and
 * ParseException, with the members the game's scripts use.
 *
 * Objects are kept in one local JSON file instead of a server: the path comes from the
 * environment variable PARSE_DATA_FILE (default: "parse-data.json" in the current directory).
 * Each save reads the file, merges the object into it and writes it back; each query reads the
 * file, so a query finds what an earlier save (or an earlier run) stored. The file holds
 * { "ClassName": [ { "objectId": "...", "key": value, ... }, ... ], ... }.
 *
 * Tasks complete before the call returns (the work is done at once), so a continuation added
 * with ContinueWith runs as soon as its scheduler takes it. A failed call gives a faulted task
 * whose Exception.InnerExceptions holds one ParseException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ConnectionFailed = 100,
			ObjectNotFound = 101
		}

		public ErrorCode Code { get; private set; }

		public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause)
		{
			Code = code;
		}
	}

	public class ParseObject
	{
		Dictionary<string, object> fields = new Dictionary<string, object>();

		public string ClassName { get; private set; }
		public string ObjectId { get; private set; }

		public ParseObject(string className)
		{
			if (string.IsNullOrEmpty(className))
				throw new ArgumentException("A class name is needed.", "className");
			ClassName = className;
		}

		// An object that refers to a saved record by its id; saving it writes only the keys set on it.
		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			ParseObject obj = new ParseObject(className);
			obj.ObjectId = objectId;
			return obj;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (!fields.TryGetValue(key, out value))
					throw new KeyNotFoundException("The key \"" + key + "\" was not found in this " + ClassName + ".");
				return value;
			}
			set { fields[key] = value; }
		}

		// Gives the value as T, converting as the JSON store would (a whole number read back as long
		// gives an int, a list of strings gives an IList<string>, and so on).
		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T)
				return (T)value;
			if (value == null && default(T) == null)
				return default(T);
			try
			{
				return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
			}
			catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
			{
				throw new InvalidCastException("The value of \"" + key + "\" is not a " + typeof(T).Name + ".", e);
			}
		}

		// Writes the object to the data file: a new record with a new id, or, when the object has an
		// id, its keys over those of the stored record.
		public Task SaveAsync()
		{
			try
			{
				lock (ParseStore.Lock)
				{
					Dictionary<string, List<Dictionary<string, object>>> data = ParseStore.Read();
					List<Dictionary<string, object>> records;
					if (!data.TryGetValue(ClassName, out records))
					{
						records = new List<Dictionary<string, object>>();
						data[ClassName] = records;
					}
					Dictionary<string, object> record;
					if (ObjectId == null)
					{
						record = new Dictionary<string, object>();
						record["objectId"] = ParseStore.NewId(data);
						records.Add(record);
					}
					else
					{
						record = records.FirstOrDefault(r => ParseStore.IdOf(r) == ObjectId);
						if (record == null)
							throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + ClassName + " object has the id " + ObjectId + ".");
					}
					foreach (KeyValuePair<string, object> field in fields)
						record[field.Key] = field.Value;
					ParseStore.Write(data);
					ObjectId = (string)record["objectId"];
				}
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				return Task.FromException(ParseStore.AsParseException(e));
			}
		}

		internal static ParseObject FromRecord(string className, Dictionary<string, object> record)
		{
			ParseObject obj = new ParseObject(className);
			foreach (KeyValuePair<string, object> field in record)
			{
				if (field.Key == "objectId")
					obj.ObjectId = field.Value as string;
				else
					obj.fields[field.Key] = field.Value;
			}
			return obj;
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		string className;
		List<KeyValuePair<string, object>> equalities;

		public ParseQuery(string className) : this(className, new List<KeyValuePair<string, object>>())
		{
		}

		ParseQuery(string className, List<KeyValuePair<string, object>> equalities)
		{
			this.className = className;
			this.equalities = equalities;
		}

		// A new query that also asks for records whose key holds value.
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			List<KeyValuePair<string, object>> more = new List<KeyValuePair<string, object>>(equalities);
			more.Add(new KeyValuePair<string, object>(key, value));
			return new ParseQuery<T>(className, more);
		}

		// The first matching record; with none, the task faults with ObjectNotFound.
		public Task<T> FirstAsync()
		{
			try
			{
				List<T> found = Find();
				if (found.Count == 0)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				return Task.FromResult(found[0]);
			}
			catch (Exception e)
			{
				return Task.FromException<T>(ParseStore.AsParseException(e));
			}
		}

		List<T> Find()
		{
			List<Dictionary<string, object>> records;
			lock (ParseStore.Lock)
			{
				if (!ParseStore.Read().TryGetValue(className, out records))
					return new List<T>();
			}
			return records
				.Where(r => equalities.All(q => r.ContainsKey(q.Key) && ParseStore.SameValue(r[q.Key], q.Value)))
				.Select(r => (T)ParseObject.FromRecord(className, r))
				.ToList();
		}
	}

	// The local file that takes the place of the server.
	static class ParseStore
	{
		public static readonly object Lock = new object();
		static readonly Random random = new Random();
		const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		static string Path
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PARSE_DATA_FILE");
				return string.IsNullOrEmpty(path) ? "parse-data.json" : path;
			}
		}

		public static Dictionary<string, List<Dictionary<string, object>>> Read()
		{
			Dictionary<string, List<Dictionary<string, object>>> data = new Dictionary<string, List<Dictionary<string, object>>>();
			if (!File.Exists(Path))
				return data;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path)))
			{
				foreach (JsonProperty cls in doc.RootElement.EnumerateObject())
				{
					List<Dictionary<string, object>> records = new List<Dictionary<string, object>>();
					foreach (JsonElement rec in cls.Value.EnumerateArray())
						records.Add((Dictionary<string, object>)Plain(rec));
					data[cls.Name] = records;
				}
			}
			return data;
		}

		public static void Write(Dictionary<string, List<Dictionary<string, object>>> data)
		{
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
		}

		// A JSON value as a plain value: string, long, double, bool, null, List<object> or
		// Dictionary<string, object>.
		static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(Plain).ToList();
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						d[p.Name] = Plain(p.Value);
					return d;
				default:
					return null;
			}
		}

		// Values are equal when they are written the same in JSON (so 5 equals 5L).
		public static bool SameValue(object stored, object asked)
		{
			return JsonSerializer.Serialize(stored) == JsonSerializer.Serialize(asked);
		}

		public static string IdOf(Dictionary<string, object> record)
		{
			object id;
			return record.TryGetValue("objectId", out id) ? id as string : null;
		}

		public static string NewId(Dictionary<string, List<Dictionary<string, object>>> data)
		{
			HashSet<string> used = new HashSet<string>(data.Values.SelectMany(rs => rs).Select(IdOf));
			string id;
			lock (random)
			{
				do
				{
					char[] c = new char[10];
					for (int i = 0; i < c.Length; i++)
						c[i] = IdChars[random.Next(IdChars.Length)];
					id = new string(c);
				} while (used.Contains(id));
			}
			return id;
		}

		public static ParseException AsParseException(Exception e)
		{
			ParseException pe = e as ParseException;
			if (pe != null)
				return pe;
			if (e is IOException || e is UnauthorizedAccessException)
				return new ParseException(ParseException.ErrorCode.ConnectionFailed, "The data file " + Path + " could not be used: " + e.Message, e);
			return new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e);
		}
	}
}
