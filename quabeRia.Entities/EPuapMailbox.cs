/*
 * Holds an identifier and three text fields describing a mailbox (its address, owner and name),
 * with no validation and no behaviour beyond storage.
 */
namespace quabeRia.Entities
{
    public class EPuapMailbox
    {
        /// <summary>
        /// Defaults to 0 until assigned. No uniqueness or range is enforced here.
        /// </summary>
        private int id;
        private string mailboxAddress;
        private string mailboxOwner;
        private string mailboxName;

        /// <summary>
        /// The three strings stay null until set, so reading them before assignment returns null.
        /// </summary>
        public EPuapMailbox()
        {
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public string MailboxAddress
        {
            get
            {
                return mailboxAddress;
            }
            set
            {
                mailboxAddress = value;
            }
        }
        public string MailboxOwner
        {
            get
            {
                return mailboxOwner;
            }
            set
            {
                mailboxOwner = value;
            }
        }
        public string MailboxName
        {
            get
            {
                return mailboxName;
            }
            set
            {
                mailboxName = value;
            }
        }
    }
}
