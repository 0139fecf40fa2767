/*
 * Links a TaxPayerId to one GlobalProperty held as EtwApiKey; the reference is stored as given and
 * may be null.
 */
namespace quabeRia.Entities
{
	public class TaxPayerProperties
	{
		private int taxPayerId;
		private GlobalProperty etwApiKey;
		
		public TaxPayerProperties()
		{
		}
		
		public int TaxPayerId {
			get {
				return taxPayerId;
			}
			set {
				taxPayerId = value;
			}
		}
		
		public GlobalProperty EtwApiKey {
			get {
				return etwApiKey;
			}
			set {
				etwApiKey = value;
			}
		}
	}
}
