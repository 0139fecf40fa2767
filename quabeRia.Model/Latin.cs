namespace quabeRia.Model
{
    /// <summary>
    /// This class contains static methods 
    /// to convert strings from latin to win and back
    /// </summary>
    public class Latin
    {

        private Latin()
        {
            // to disable public constructor
        }

        /// <summary>
        /// Parallel to win: latin[j] and win[j] form one pair, so both arrays must keep the same
        /// length and order.
        /// </summary>
        private static readonly char[] latin =
            new char[] { 'Ą', '¤', '†', 'Ź', '©', '¨', '\u0088', 'ť', 'ä', 'ă', '˘', 'ŕ', '\u0098', '—', '«', 'Ť', 'ľ', '˝' };

        private static readonly char[] win =
            new char[] { 'ą', 'Ą', 'ć', 'Ć', 'ę', 'Ę', 'ł', 'Ł', 'ń', 'Ń', 'ó', 'Ó', 'ś', 'Ś', 'ź', 'Ź', 'ż', 'Ż' };


        /// <summary>
        /// Static method to convert a string 
        /// from latin to windows
        /// </summary>
        /// <param name="szWejscie"></param>
        /// <returns></returns>
        public static string LatToWin(string szWejscie)
        {

            // Null input throws here; empty input returns an empty string, and characters not in
            // the table pass through unchanged.
            char[] szWyjscie = szWejscie.ToCharArray();

            for (int i = 0; i < szWyjscie.Length; i++)
            {
                for (int j = 0; j < latin.Length; j++)
                {
                    if (szWyjscie[i] == latin[j])
                    {
                        szWyjscie[i] = win[j];
                        break;
                    }
                }
            }
            return new string(szWyjscie);
        }



        /// <summary>
        /// Static method to convert a string
        /// from windows to latin
        /// </summary>
        /// <param name="szWejscie"></param>
        /// <returns></returns>
        public static string WinToLat(string szWejscie)
        {
            char[] szWyjscie = szWejscie.ToCharArray();

            for (int i = 0; i < szWyjscie.Length; i++)
            {
                for (int j = 0; j < win.Length; j++)
                {
                    // The break matters: 'ą' becomes 'Ą' at j=0, and without it win[1] would match
                    // and turn it into '¤'.
                    if (szWyjscie[i] == win[j])
                    {
                        szWyjscie[i] = latin[j];
                        break;
                    }
                }
            }
            return new string(szWyjscie);
        }

    }
}
