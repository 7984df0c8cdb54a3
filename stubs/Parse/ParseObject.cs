// Stand-in for the Parse SDK (the game's server): objects, queries, config and analytics events
// are held in memory for the run; every call answers with an already completed Task. The server's
// clock is ParseClient.StartDate plus the game time (no wall clock).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {
	public static class ParseClient {
		public static DateTime StartDate = new DateTime(2016, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public static DateTime Now { get { return StartDate.AddSeconds(Time.realtimeSinceStartup); } }

		// a new, empty server (tests)
		public static void Reset() {
			ParseObject.rows.Clear();
			ParseConfig.ServerValues.Clear();
			ParseConfig.CurrentConfig = new ParseConfig(new Dictionary<string, object>());
			ParseAnalytics.Events.Clear();
		}
	}

	public class ParseObject {
		// the server's rows: copies, so a client object changes the server only by SaveAsync
		internal static readonly List<ParseObject> rows = new List<ParseObject>();
		static int lastId;
		readonly Dictionary<string, object> data;

		public ParseObject(string className) : this(className, null, new Dictionary<string, object>()) {}

		ParseObject(string className, string objectId, Dictionary<string, object> data) {
			ClassName = className;
			ObjectId = objectId;
			this.data = new Dictionary<string, object>(data);
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; private set; }

		public object this[string key] {
			get { return data[key]; }
			set { data[key] = value; }
		}

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		/// <summary>
		/// A plain cast: a number asked for as a different numeric type from the one it was stored
		/// as (an int asked for as long, say) throws InvalidCastException here, while the Parse SDK
		/// converts it.
		/// </summary>
		public T Get<T>(string key) { return (T)data[key]; }

		internal ParseObject copy() { return new ParseObject(ClassName, ObjectId, data); }

		public Task SaveAsync() {
			// The id comes from a counter, written as eight hex digits, and is made on the client;
			// the Parse server assigns its own random ten-character alphanumeric ids.
			if (ObjectId == null) ObjectId = (++lastId).ToString("x8");
			rows.RemoveAll(r => r.ObjectId == ObjectId);
			rows.Add(copy());
			return Task.CompletedTask;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) {
			return new ParseQuery<ParseObject>(className);
		}
	}

	// Each Where/Order/Skip/Limit answers a new query, as the SDK's queries are immutable.
	public class ParseQuery<T> where T : ParseObject {
		readonly string className;
		readonly List<Func<ParseObject, bool>> filters = new List<Func<ParseObject, bool>>();
		readonly List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>();
		int skip, limit = 100;

		public ParseQuery(string className) { this.className = className; }

		ParseQuery<T> with(Action<ParseQuery<T>> change) {
			ParseQuery<T> q = new ParseQuery<T>(className) { skip = skip, limit = limit };
			q.filters.AddRange(filters);
			q.order.AddRange(order);
			change(q);
			return q;
		}

		static readonly IComparer<object> byValue = Comparer<object>.Create(Comparer.Default.Compare);
		static int compare(ParseObject o, string key, object value) { return byValue.Compare(o[key], value); }

		ParseQuery<T> where(string key, Func<ParseObject, bool> test) {
			return with(q => q.filters.Add(o => o.ContainsKey(key) && test(o)));
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) { return where(key, o => Equals(o[key], value)); }
		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) { List<TIn> list = values.ToList(); return where(key, o => list.Any(v => Equals(o[key], v))); }
		public ParseQuery<T> WhereGreaterThan(string key, object value) { return where(key, o => compare(o, key, value) > 0); }
		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return where(key, o => compare(o, key, value) >= 0); }
		public ParseQuery<T> OrderByDescending(string key) { return with(q => { q.order.Clear(); q.order.Add(new KeyValuePair<string, bool>(key, true)); }); }
		public ParseQuery<T> ThenBy(string key) { return with(q => q.order.Add(new KeyValuePair<string, bool>(key, false))); }
		public ParseQuery<T> Skip(int count) { return with(q => q.skip = count); }
		public ParseQuery<T> Limit(int count) { return with(q => q.limit = count); }

		IEnumerable<ParseObject> matches() {
			return ParseObject.rows.Where(o => o.ClassName == className && filters.All(f => f(o)));
		}

		public Task<IEnumerable<T>> FindAsync() {
			IOrderedEnumerable<ParseObject> sorted = matches().OrderBy(r => 0);
			foreach (KeyValuePair<string, bool> o in order) {
				Func<ParseObject, object> key = r => r.ContainsKey(o.Key) ? r[o.Key] : null;
				sorted = o.Value ? sorted.ThenByDescending(key, byValue) : sorted.ThenBy(key, byValue);
			}
			return Task.FromResult(sorted.Skip(skip).Take(limit).Select(r => (T)r.copy()).ToList().AsEnumerable());
		}

		public Task<int> CountAsync() { return Task.FromResult(matches().Count()); }
	}

	public class ParseConfig {
		// the server's config values (e.g. "adSettings"); empty unless the start or a test sets one
		public static readonly Dictionary<string, object> ServerValues = new Dictionary<string, object>();
		public static ParseConfig CurrentConfig { get; internal set; } = new ParseConfig(new Dictionary<string, object>());
		readonly Dictionary<string, object> values;

		internal ParseConfig(Dictionary<string, object> values) { this.values = values; }

		public static Task<ParseConfig> GetAsync() {
			CurrentConfig = new ParseConfig(new Dictionary<string, object>(ServerValues));
			return Task.FromResult(CurrentConfig);
		}

		public bool TryGetValue<TValue>(string key, out TValue result) {
			object value;
			bool found = values.TryGetValue(key, out value) && value is TValue;
			result = found ? (TValue)value : default(TValue);
			return found;
		}
	}

	public static class ParseAnalytics {
		public static readonly List<KeyValuePair<string, IDictionary<string, string>>> Events = new List<KeyValuePair<string, IDictionary<string, string>>>();

		public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions) {
			Events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, dimensions));
			return Task.CompletedTask;
		}
	}
}
