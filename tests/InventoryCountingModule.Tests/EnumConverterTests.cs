/*
 * Checks, through System.Text.Json, how EnumConverter reads BoYesNoEnum: a member name in any
 * letter case, a numeric string and a bare number are all accepted, while an undefined number and
 * null are rejected.
 */
using System.Text.Json;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Helper;
using SAPbobsCOM;

namespace InventoryCountingModule.Tests
{
    public class EnumConverterTests
    {
        private static readonly JsonSerializerOptions Options = new() { Converters = { new EnumConverter<BoYesNoEnum>() } };

        [Theory]
        [InlineData("\"TyEs\"")]
        [InlineData("\"1\"")]
        [InlineData("1")]
        public void Read_takes_a_name_in_any_case_a_numeric_string_and_a_number(string json)
        {
            Assert.Equal(BoYesNoEnum.tYES, JsonSerializer.Deserialize<BoYesNoEnum>(json, Options));
        }

        [Theory]
        [InlineData("7")]
        [InlineData("null")]
        public void Read_refuses_an_undefined_number_and_null(string json)
        {
            // 7 matches neither tNO (0) nor tYES (1), and a JSON null gives no value for a
            // non-nullable enum, so both inputs must throw JsonException.
            Assert.Throws<JsonException>(() => JsonSerializer.Deserialize<BoYesNoEnum>(json, Options));
        }
    }
}
