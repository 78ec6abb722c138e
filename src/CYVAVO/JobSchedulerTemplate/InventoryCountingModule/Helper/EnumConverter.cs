/*
 * System.Text.Json converter for any enum type. A JSON string is read as a member name in any
 * letter case, or as digits. A JSON number must match a defined member. Any other token throws
 * JsonException. Values are written back as strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Helper
{
    public class EnumConverter<TEnum> : JsonConverter<TEnum> where TEnum : struct, Enum
    {
        public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                var stringValue = reader.GetString();
                if (Enum.TryParse<TEnum>(stringValue, true, out var result))
                {
                    return result;
                }
                // Versuche numerisch zu parsen
                if (int.TryParse(stringValue, out var intValue) && Enum.IsDefined(typeof(TEnum), intValue))
                {
                    return (TEnum)(object)intValue;
                }
                throw new JsonException($"Ungültiger Enum-Wert: {stringValue} für {typeof(TEnum).Name}");
            }
            else if (reader.TokenType == JsonTokenType.Number)
            {
                // GetInt32 throws instead of returning when the number has a fraction or lies
                // outside the int range, for example 1.5.
                var numValue = reader.GetInt32();
                if (Enum.IsDefined(typeof(TEnum), numValue))
                {
                    return (TEnum)(object)numValue;
                }
                throw new JsonException($"Ungültiger numerischer Enum-Wert: {numValue}");
            }
            throw new JsonException($"Unerwarteter JSON-Typ für Enum {typeof(TEnum).Name}: {reader.TokenType}");
        }

        public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
        {
            // ToString gives the member name; a value with no named member comes out as its digits
            // in quotes, for example "99".
            writer.WriteStringValue(value.ToString());
        }
    }
}
