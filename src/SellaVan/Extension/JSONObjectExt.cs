/*
 * Converts a parsed JSON object into a Hashtable of plain values. ParseData walks key/value pairs,
 * and ParseArrayData walks arrays. Each calls the other for nested arrays, and for objects nested
 * inside arrays.
 */
using System.Collections;
using UnityEngine;

namespace SellaVan.Extension
{
	public static class JSONObjectExt 
	{
		public static Hashtable ToHashtable(this JSONObject json)
		{
			return ParseData(json);
		}

		/// <summary>
		/// Keys come from content.keys at the same index as content.list. A nested object stays a
		/// JSONObject here, and value types not matched below are skipped. Hashtable.Add throws on
		/// a repeated key.
		/// </summary>
		private static Hashtable ParseData(JSONObject content)
		{
			Hashtable result = new Hashtable();
			for(int i=0; i<content.list.Count; i++)
			{
				JSONObject obj = content.list[i];
				switch(obj.type)
				{
				case JSONObject.Type.STRING:
					result.Add(content.keys[i], content.list[i].str);
					break;
				case JSONObject.Type.NUMBER:
					if(content.list[i].useInt)
						result.Add(content.keys[i], content.list[i].i);
					else
						result.Add(content.keys[i], content.list[i].n);
					break;
				case JSONObject.Type.OBJECT:
					result.Add(content.keys[i], content.list[i]);
					break;
				case JSONObject.Type.ARRAY:
					result.Add(content.keys[i], ParseArrayData(content.list[i]));
					break;
				}
			}
			return result;
		}

		private static ArrayList ParseArrayData(JSONObject arrayContent)
		{
			ArrayList result = new ArrayList();
			for(int i=0; i<arrayContent.list.Count; i++)
			{
				JSONObject page = arrayContent.list[i];
				switch(page.type)
				{
				case JSONObject.Type.STRING:
					result.Add(page.str);
					break;
				case JSONObject.Type.NUMBER:
					if(page.useInt)
						result.Add(page.i);
					else
						result.Add(page.n);
					break;
				case JSONObject.Type.OBJECT:
					Hashtable objTable = ParseData(page);
					result.Add(objTable);
					break;
				// An array inside an array is wrapped in a one-entry Hashtable keyed by its index,
				// e.g. [[1,2]] yields a list holding {0: [1,2]}.
				case JSONObject.Type.ARRAY:
					Hashtable tmpTable = new Hashtable();
					tmpTable.Add(i, ParseArrayData(page));
					result.Add(tmpTable);
					break;
				// Unlike ParseData, any other type is kept as its ToString text rather than
				// dropped.
				default:
					result.Add(page.ToString());
					break;
				}
			}
			return result;
		}
	}
}
