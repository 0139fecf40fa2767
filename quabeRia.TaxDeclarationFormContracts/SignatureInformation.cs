using System;

namespace quabeRia.TaxDeclarationFormContracts
{
    /// <summary>
    /// Information about electroning signature used for signing tax declarations
    /// </summary>
    public class SignatureInformation
    {
        /// <summary>
        /// Name of user
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Surname of user
        /// </summary>
        public string Surname { get; set; }

        /// <summary>
        /// User's organization
        /// </summary>
        public string Organization { get; set; }

        /// <summary>
        /// User's telephone number
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// Date of signature
        /// 
        /// If not set, then current date is used
        /// </summary>
        public DateTime? SignatureDate { get; set; }

        /// <summary>
        /// Reference number of signature in UPO (Urzedowe Poswiadczenie Odbioru - official confirmation of form reception) 
        /// </summary>
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Status number of signature given by digital signature validation service in order to check whether signature is valid
        /// </summary>
        public string StatusNumber { get; set; }

        /// <summary>
        /// Status description given by digital signature validation service in order to check whether signature is valid
        /// </summary>
        public string StatusDescription { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SignatureInformation()
        {
            // Text properties start empty rather than null, so callers can read them without null
            // checks. SignatureDate stays null until it is set.
            Name = String.Empty;
            Surname = String.Empty;
            Organization = String.Empty;
            Telephone = String.Empty;
            SignatureDate = null;
            ReferenceNumber = String.Empty;
            StatusNumber = String.Empty;
            StatusDescription = String.Empty;
        }

        /// <summary>
        /// Parses information about signer from a text string (signature)
        /// </summary>
        /// <param name="signature"> Text string of format 'cn="cn of user",o="o of user"'  </param>
        public SignatureInformation(string signature)
            : this()
        {
            if (String.IsNullOrEmpty(signature))
                return;
            
            // The trailing comma makes the last key=value pair go through the same comma branch as
            // the others. For example 'cn="A B",o="X"' yields both CN and O.
            signature = signature + ",";

            // Between double quotes, '=' and ',' belong to the value. The quote character flips
            // this state below.
            bool quoted = false;
            string key=String.Empty;
            string val=String.Empty;

            int tokenStart = 0;

            bool nameInit = false;
            bool surnameInit = false;

            for (int i = 0; i < signature.Length; i++)
            {
                char c = signature[i];

                if (c == '=' && !quoted)
                {
                    // The key is trimmed here and upper-cased when its value closes, so " cn" and
                    // "CN" match alike.
                    key = signature.Substring(tokenStart, i - tokenStart).Trim();
                    tokenStart = i + 1;
                }
                else if (c == ',' && !quoted)
                {
                    val = signature.Substring(tokenStart, i - tokenStart);
                    tokenStart = i + 1;

                    key = key.ToUpper();
                    // Only the ends are stripped of quotes, spaces and tabs. Inner spaces stay,
                    // which the CN split relies on.
                    val = val.Trim(new char[] { '\'', '"', ' ', '\t' });

                    // SN always sets Surname, even after a CN. Once SN is seen, any later CN is
                    // ignored.
                    if (key == "SN")
                    {
                        Surname = val;
                        surnameInit = true;
                    }
                    else if ((key == "G" || key == "GIVENNAME") && !nameInit)
                    {
                        // Only the first G or GIVENNAME is taken. A later CN can still overwrite
                        // Name.
                        Name = val;
                        nameInit = true;
                    }
                    else if (key == "CN" && !surnameInit)
                    {
                        // Split() with no arguments splits on whitespace. "A" gives Surname "A",
                        // and "A B C" gives Name "A" and Surname "B". An empty value gives one
                        // empty part, so Surname becomes empty.
                        string[] nameParts = val.Split();
                        if (nameParts.Length == 1)
                            Surname = nameParts[0];
                        else if (nameParts.Length >= 2)
                        {
                            Name = nameParts[0];
                            Surname = nameParts[1];
                        }
                    }
                    else if (key == "O")
                    {
                        Organization = val;
                    }
                }
                else if (c == '"')
                {
                    // A quote only toggles state. It is kept in the token and removed later by the
                    // Trim above.
                    quoted = !quoted;
                }
            }
        }
    }
}
