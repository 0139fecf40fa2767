/*
 * Describes one revenue office by its name, governor, postal address, EPUAPBox value and several
 * code fields, all kept as plain strings.
 */
namespace quabeRia.Entities
{
    public class InlandRevenue
    {
        public string Governor { get; set; }
        public string Is { get; set; }
        public string USinIS { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string StreetAddress { get; set; }
        public string EPUAPBox { get; set; }
        public string Code { get; set; }
    }
}
