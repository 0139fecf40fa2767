/*
 * Pairs a key string with a description; ToString returns the description, so wherever the object
 * is turned into text the description shows, not the key.
 */
namespace quabeRia.Entities
{
	public class KeyWithDescription
	{
		private string key;
		private string description;
		
		public KeyWithDescription()
		{
		}
		
		public string Key {
			get {
				return key;
			}
			set {
				key = value;
			}
		}
		
		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		
		public override string ToString()
		{
			return Description;
		}
	}
}
