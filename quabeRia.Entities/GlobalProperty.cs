/*
 * Stores one named string setting, with an optional taxpayer id.
 */
namespace quabeRia.Entities
{
    public class GlobalProperty
    {
        public int Id { get; set; }
        public int? TaxPayerId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
