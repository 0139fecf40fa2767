/*
 * Lists text code pages by fixed numeric values so stored numbers stay stable; Mazovia1 and
 * Mazovia2 are marked obsolete in favour of Mazovia, and Mazovia3 in favour of Default.
 */
using System;

namespace quabeRia.Entities
{
    public enum CodePage
    {
        Default = 0,
        [Obsolete("Nie należy używać tego parametru poczynając od wresji 2 konfiguracji (wersja programu 2.3.9). Używaj Mazovia zamiast tego")]
        Mazovia1 = 1,
        [Obsolete("Nie należy używać tego parametru poczynając od wresji 2 konfiguracji (wersja programu 2.3.9). Używaj Mazovia zamiast tego")]
        Mazovia2 = 2,
        [Obsolete("Nie należy używać tego parametru poczynając od wresji 2 konfiguracji (wersja programu 2.3.9). Używaj Default zamiast tego")]
        Mazovia3 = 3,
        Latin = 4,
        Mazovia = 5
    }
}
