/*
 * A taxpayer reduced to an integer Id and a Name, both set freely with no checks.
 */
namespace quabeRia.Entities
{
	public class TaxPayer
	{
		private int id;
		private string name;
		
		public TaxPayer()
		{
		}
		
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}
		
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
	}
}
