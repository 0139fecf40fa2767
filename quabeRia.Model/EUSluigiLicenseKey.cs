// The vendor's licence key can't be had. This RSA key pair was generated once for this build and
// only its public half is kept here; the private half was kept nowhere, so no licence file
// verifies against this key and the program stays unlicensed.
namespace quabeRia.Model
{
    /// <summary>
    /// Public key, in XML form, that licence files are verified with.
    /// </summary>
    internal static class EUSluigiLicenseKey
    {
        public const string PublicKey = "<RSAKeyValue><Modulus>ni49NudZ5QHbcmwru76PrFmxSVjEpZazAvYBfEQXDkYUEPJwu2Y+SM6gMzGkhLqbJKtm9GnqnwnZyqThXiZYc83UHTIEu6RosEU7Fy6M5eNPt9mdQodo2QyFjqNZYKUjApMLqrujLMThalSYVL3sFGBAlWT70SPZR7MCxiZE6FKDRZD4/AJ34cOID6q14pqh/NafsnSVuRr303Ss0XJ40Mr/+KnpkJaJ102rfu13MJFtncw/GnqP4F/ha3d19kwCe9dMrXQqKktghYaxITlhhh0VDx7aDVsGAPAb2YfuW7B3cxvLaL/sPfzsj1a5bcsrpqVcFW79sSBMudC4giaBQQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    }
}
