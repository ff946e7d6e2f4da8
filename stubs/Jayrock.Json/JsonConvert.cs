// Stand-in for the Jayrock JSON library, which no package registry serves. It holds only the one
// member that BudgetMgntXML calls and hands the work on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        // Relaxed escaping keeps text such as the rupee sign readable in the output.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>
        /// Turns the dictionaries, lists and strings that it is handed into their JSON text.
        /// </summary>
        public static string ExportToString(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options);
        }
    }
}
