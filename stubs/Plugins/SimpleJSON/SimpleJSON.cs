// Stand-in for the SimpleJSON library (namespace SimpleJSON): a JSON tree of nodes that parses and
// writes JSON for real; parsing hands on to System.Text.Json. Only the members the project uses.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode : IEnumerable
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONMissing(); }
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONMissing(); }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual IEnumerator GetEnumerator()
		{
			yield break;
		}

		public virtual string Value
		{
			get { return string.Empty; }
		}

		public virtual int AsInt
		{
			get
			{
				double number;
				return double.TryParse(Value,NumberStyles.Float,CultureInfo.InvariantCulture,out number)?(int)number:0;
			}
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual void Add(string key,JSONNode item)
		{
		}

		public virtual bool Contains(string key)
		{
			return false;
		}

		/// <summary>A node equals a string with the same value (so "105" finds the number text).</summary>
		public override bool Equals(object obj)
		{
			string text=obj as string;
			if(text!=null)
			{
				return Value==text;
			}
			return ReferenceEquals(this,obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			using(MemoryStream stream=new MemoryStream())
			{
				using(Utf8JsonWriter writer=new Utf8JsonWriter(stream))
				{
					Write(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		internal abstract void Write(Utf8JsonWriter writer);

		/// <summary>Parses JSON text; text that is not JSON throws.</summary>
		public static JSONNode Parse(string json)
		{
			using(JsonDocument document=JsonDocument.Parse(json))
			{
				return fromElement(document.RootElement);
			}
		}

		private static JSONNode fromElement(JsonElement element)
		{
			switch(element.ValueKind)
			{
			case JsonValueKind.Object:
				JSONObject obj=new JSONObject();
				foreach(JsonProperty property in element.EnumerateObject())
				{
					obj.Add(property.Name,fromElement(property.Value));
				}
				return obj;
			case JsonValueKind.Array:
				JSONArray array=new JSONArray();
				foreach(JsonElement item in element.EnumerateArray())
				{
					array.Add(null,fromElement(item));
				}
				return array;
			case JsonValueKind.String:
				return new JSONString(element.GetString());
			case JsonValueKind.Number:
				return new JSONNumber(element.GetDouble());
			case JsonValueKind.True:
				return new JSONBool(true);
			case JsonValueKind.False:
				return new JSONBool(false);
			default:
				return new JSONNull();
			}
		}
	}

	public class JSONObject : JSONNode
	{
		private readonly Dictionary<string,JSONNode> items=new Dictionary<string,JSONNode>();
		private readonly List<string> order=new List<string>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				// A missing key gives a JSONMissing, whose setters and Add do nothing and which is
				// not equal to null here, unlike SimpleJSON's lazy node, which compares equal to
				// null and adds the key to this object once a value is assigned to it.
				return items.TryGetValue(key,out node)?node:new JSONMissing();
			}
			set
			{
				Add(key,value);
			}
		}

		public override void Add(string key,JSONNode item)
		{
			if(key==null)
			{
				key=string.Empty;
			}
			if(!items.ContainsKey(key))
			{
				order.Add(key);
			}
			items[key]=item??new JSONNull();
		}

		public override bool Contains(string key)
		{
			return items.ContainsKey(key);
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach(string key in order)
			{
				writer.WritePropertyName(key);
				items[key].Write(writer);
			}
			writer.WriteEndObject();
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> list=new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get
			{
				return index>=0 && index<list.Count?list[index]:new JSONMissing();
			}
			set
			{
				// An index outside the list throws here, unlike SimpleJSON, which appends the
				// value to the end.
				list[index]=value??new JSONNull();
			}
		}

		public override int Count
		{
			get { return list.Count; }
		}

		public override IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override void Add(string key,JSONNode item)
		{
			list.Add(item??new JSONNull());
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach(JSONNode item in list)
			{
				item.Write(writer);
			}
			writer.WriteEndArray();
		}
	}

	public class JSONString : JSONNode
	{
		private readonly string data;

		public JSONString(string data)
		{
			this.data=data??string.Empty;
		}

		public override string Value
		{
			get { return data; }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStringValue(data);
		}
	}

	public class JSONNumber : JSONNode
	{
		private readonly double data;

		public JSONNumber(double data)
		{
			this.data=data;
		}

		public override string Value
		{
			get { return data.ToString("R",CultureInfo.InvariantCulture); }
		}

		public override int AsInt
		{
			get { return (int)data; }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteNumberValue(data);
		}
	}

	public class JSONBool : JSONNode
	{
		private readonly bool data;

		public JSONBool(bool data)
		{
			this.data=data;
		}

		public override string Value
		{
			get { return data?"true":"false"; }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteBooleanValue(data);
		}
	}

	public class JSONNull : JSONNode
	{
		public override string Value
		{
			get { return "null"; }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteNullValue();
		}
	}

	/// <summary>What a lookup of a missing key gives: an empty value, or an empty array.</summary>
	internal class JSONMissing : JSONNode
	{
		public override JSONArray AsArray
		{
			get { return new JSONArray(); }
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteNullValue();
		}
	}
}
