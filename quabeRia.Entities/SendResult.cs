/*
 * Three independent counters, all zero on construction; nothing here ties them together, keeps
 * them in step or rejects negative values.
 */
namespace quabeRia.Entities
{
	public class SendResult
	{
		private int sendCount;
		private int noLicenseCount;
		private int notSupportedForSendCount;
		
		public SendResult()
		{
		}
		
		public int SendCount {
			get {
				return sendCount;
			}
			set {
				sendCount = value;
			}
		}
		
		public int NoLicenseCount {
			get {
				return noLicenseCount;
			}
			set {
				noLicenseCount = value;
			}
		}
		
		public int NotSupportedForSendCount {
			get {
				return notSupportedForSendCount;
			}
			set {
				notSupportedForSendCount = value;
			}
		}
	}
}
