/*
 * Defines the constant key name under which the TaxPayer_ETwApiKey global property is stored.
 */
namespace quabeRia.Model
{
    public static class GlobalPropertiesNames
    {
        public const string TaxPayer_ETwApiKey = "TP_Etw_ApiKey";
    }
}
