/*
 * Identifies supported tax declaration form versions by numbers starting at 1, so a zero value
 * matches no member.
 */
namespace quabeRia.Entities
{
    public enum TaxDeclarationType
    {
        VAT_7_9_v2_0 = 1,
        VAT_7_10_v1_0 = 2,
        PIT_11_17_v1_1 = 3
    }

}
