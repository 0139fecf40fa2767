/*
 * Swaps characters between two parallel 18-entry tables, maz and iso, where iso holds Polish
 * letters with diacritics. A character found in one table is replaced by the entry at the same
 * index in the other, and all other characters pass through unchanged.
 */
namespace quabeRia.Model
{
    public class Mazowia
    {
        private Mazowia()
        {
        }

        private static readonly char[] maz = { '†', 'Ź', 'Ť', '•', '‘', '\x90', '’', 'ś', '¤', 'Ą', '˘', 'Ł', 'ž', '\x98', '¦', '\xA0', '§', 'ˇ' };
        private static readonly char[] iso = { 'ą', 'Ą', 'ć', 'Ć', 'ę', 'Ę', 'ł', 'Ł', 'ń', 'Ń', 'ó', 'Ó', 'ś', 'Ś', 'ź', 'Ź', 'ż', 'Ż' };
        public static string MazToWin(string szWejscie)
        {
            // Each character is replaced at most once, by its first match, and replaced characters
            // are not scanned again. A null string throws from ToCharArray, and an empty one
            // returns empty.
            char[] wejscie = szWejscie.ToCharArray();
            for (int i = 0; i != wejscie.Length; i++)
                for (int j = 0; j != maz.Length; j++)
                    if (wejscie[i] == maz[j])
                    {
                        wejscie[i] = iso[j];
                        break;
                    }
            return new string(wejscie);
        }
        public static string WinToMaz(string szWejscie)
        {
            char[] wejscie = szWejscie.ToCharArray();
            for (int i = 0; i != wejscie.Length; i++)
                for (int j = 0; j != iso.Length; j++)
                    if (wejscie[i] == iso[j])
                    {
                        wejscie[i] = maz[j];
                        break;
                    }
            return new string(wejscie);
        }
    }
}
