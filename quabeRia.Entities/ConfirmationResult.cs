/*
 * Carries three integer tallies, named for confirmations not ready, successful and failed, and
 * only stores them without counting anything.
 */
namespace quabeRia.Entities
{
    public class ConfirmationResult
    {
        /// <summary>
        /// All three start at 0, and the setters take any int, negatives included. Nothing keeps
        /// them consistent with each other or with a total.
        /// </summary>
        private int confirmationNotReadyCount;
        private int successCount;
        private int errorCount;

        public ConfirmationResult()
		{
		}

        public int ConfirmationNotReadyCount
        {
            get
            {
                return confirmationNotReadyCount;
            }
            set
            {
                confirmationNotReadyCount = value;
            }
        }
        public int SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
            }
        }
        public int ErrorCount
        {
            get
            {
                return errorCount;
            }
            set
            {
                errorCount = value;
            }
        }
    }
}
