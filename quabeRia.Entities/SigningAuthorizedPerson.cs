/*
 * Holds one person linked by TaxPayerId, with name, surname, PESEL, telephone and an IsSelected
 * flag. Values are stored as given with no format or length checks, and IsSelected starts false.
 */
namespace quabeRia.Entities
{
	public class SigningAuthorizedPerson
	{
		private int id;
		private int taxPayerId;
		private string name;
		private string surname;
		private string pesel;
		private string telephone;
		/// <summary>
		/// Plain flag with no logic here; setting it on one person does not clear it on any other.
		/// </summary>
		private bool isSelected;
		
		public SigningAuthorizedPerson()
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
		
		public int TaxPayerId {
			get {
				return taxPayerId;
			}
			set {
				taxPayerId = value;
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
		
		public string Surname {
			get {
				return surname;
			}
			set {
				surname = value;
			}
		}
		
		public string PESEL {
			get {
				return pesel;
			}
			set {
				pesel = value;
			}
		}
		
		public string Telephone {
			get {
				return telephone;
			}
			set {
				telephone = value;
			}
		}
		
		public bool IsSelected {
			get {
				return isSelected;
			}
			set {
				isSelected = value;
			}
		}
	}
}
