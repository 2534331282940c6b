// Stand-in for Tiny JSON's Tiny.Json: decodes through System.Text.Json, public fields included.
using System.Text.Json;

namespace Tiny
{
	public static class Json
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Decodes JSON text into a T; empty text decodes to default(T).
		/// </summary>
		public static T Decode<T>(this string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return default(T);
			}
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}
