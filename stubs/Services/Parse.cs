// Stand-in for the Parse SDK (the game's server): ParseObject, ParseQuery<T>.
// There is no server behind it: a query answers from the rows kept in ParseData.json (next to the
// Stubs assembly), shaped {"<ClassName>": [ {"<column>": value, ...}, ... ], ...}, with the classes
// "VEProducts" (ProductId, OrderId, Name, Description, Category, Cost, DiscountCost, Development,
// Published, Sale) and "REProducts" (ProductId, Name, Description, Category, Type, CAmount,
// Consumable, Development, Published, Sale). Whole numbers come back as long, as Parse gives them.
// A query keeps the rows whose columns equal its WhereEqualTo values; Or keeps the union.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, object> columns;

		internal ParseObject(Dictionary<string, object> columns)
		{
			this.columns = columns;
		}

		// A missing key throws KeyNotFoundException, as Parse does.
		public object this[string key]
		{
			get { return columns[key]; }
		}

		public bool ContainsKey(string key)
		{
			return columns.ContainsKey(key);
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className, new List<KeyValuePair<string, object>>(), new List<List<ParseQuery<ParseObject>>>());
		}

		internal static List<Dictionary<string, object>> LoadRows(string className)
		{
			string folder = Path.GetDirectoryName(typeof(ParseObject).Assembly.Location);
			var data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(folder, "ParseData.json")));
			var rows = new List<Dictionary<string, object>>();
			object list;
			if (data.TryGetValue(className, out list))
				foreach (object row in (List<object>)list)
					rows.Add((Dictionary<string, object>)row);
			return rows;
		}
	}

	// Queries are values: each Where/Or call returns a new query, as in Parse.
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<KeyValuePair<string, object>> equalities;
		readonly List<List<ParseQuery<T>>> orGroups;

		internal ParseQuery(string className, List<KeyValuePair<string, object>> equalities, List<List<ParseQuery<T>>> orGroups)
		{
			this.className = className;
			this.equalities = equalities;
			this.orGroups = orGroups;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var more = new List<KeyValuePair<string, object>>(equalities);
			more.Add(new KeyValuePair<string, object>(key, value));
			return new ParseQuery<T>(className, more, orGroups);
		}

		// Keeps the rows this query matches that also match at least one of the given queries.
		public ParseQuery<T> Or(IEnumerable<ParseQuery<T>> queries)
		{
			var more = new List<List<ParseQuery<T>>>(orGroups);
			more.Add(queries.ToList());
			return new ParseQuery<T>(className, equalities, more);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			var found = new List<T>();
			foreach (Dictionary<string, object> row in ParseObject.LoadRows(className))
				if (Matches(row))
					found.Add((T)new ParseObject(row));
			string conditions = Conditions();
			Host.Log("Parse: find " + className + (conditions == "" ? "" : " where " + conditions) + " -> " + found.Count + " rows");
			return Task.FromResult<IEnumerable<T>>(found);
		}

		bool Matches(Dictionary<string, object> row)
		{
			foreach (KeyValuePair<string, object> condition in equalities)
			{
				object value;
				if (!row.TryGetValue(condition.Key, out value) || !SameValue(value, condition.Value))
					return false;
			}
			foreach (List<ParseQuery<T>> group in orGroups)
				if (!group.Any(query => query.Matches(row)))
					return false;
			return true;
		}

		static bool SameValue(object stored, object wanted)
		{
			if (IsNumber(stored) && IsNumber(wanted))
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			return Equals(stored, wanted);
		}

		static bool IsNumber(object value)
		{
			return value is long || value is int || value is double || value is float;
		}

		string Conditions()
		{
			var parts = new List<string>();
			foreach (KeyValuePair<string, object> condition in equalities)
				parts.Add(condition.Key + " == " + condition.Value);
			foreach (List<ParseQuery<T>> group in orGroups)
				parts.Add("(" + string.Join(" or ", group.Select(query => query.Conditions())) + ")");
			return string.Join(" and ", parts);
		}
	}
}
