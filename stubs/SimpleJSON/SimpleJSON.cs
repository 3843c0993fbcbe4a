// Stand-in for SimpleJSON (a small JSON reader): JSON.Parse builds a tree of JSONNode (JSONClass for
// objects, JSONArray for arrays, JSONData for scalars). The parsing is handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(aJSON));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Decimal;
			return JSONNode.FromToken(JToken.ReadFrom(reader));
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return string.Empty; } }

		/// <summary>A JSON null becomes a null node.</summary>
		internal static JSONNode FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					JSONClass obj = new JSONClass();
					foreach (JProperty p in ((JObject)token).Properties())
						obj.Add(p.Name, FromToken(p.Value));
					return obj;
				case JTokenType.Array:
					JSONArray arr = new JSONArray();
					foreach (JToken t in (JArray)token)
						arr.Add(FromToken(t));
					return arr;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Boolean:
					return new JSONData((bool)token ? "true" : "false");
				default:
					object v = ((JValue)token).Value;
					// Numbers are read as decimal and written back in invariant form, so a token
					// such as 1e3 comes out as "1000"; SimpleJSON keeps the number's text as it
					// was written.
					return new JSONData(v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture));
			}
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> mDict = new Dictionary<string, JSONNode>();

		internal void Add(string aKey, JSONNode aItem) { mDict[aKey] = aItem; }

		public IEnumerable<KeyValuePair<string, JSONNode>> ChildsKvp
		{
			get { foreach (KeyValuePair<string, JSONNode> kvp in mDict) yield return kvp; }
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> mList = new List<JSONNode>();

		internal void Add(JSONNode aItem) { mList.Add(aItem); }
		public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < mList.Count ? mList[aIndex] : null; } }
		public override int Count { get { return mList.Count; } }
	}

	public class JSONData : JSONNode
	{
		private readonly string mData;

		public JSONData(string aData) { mData = aData; }
		public override string Value { get { return mData; } }
		public override string ToString() { return mData; }
	}
}
