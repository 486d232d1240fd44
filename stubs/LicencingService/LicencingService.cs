// Stand-in for the maker's licence library, which cannot be had: it always refuses. The program
// stays in demonstration mode, no full licence is granted, no key verifies and none is read.
namespace LicencingService
{
    public static class LicencingService
    {
        public static bool IsAuthorizedToConnectedInDemonstrationTheApplication
        {
            get { return true; }
        }

        public static bool IsAuthorizedToConnectedInTheApplication
        {
            get { return false; }
        }

        public static bool Verify(string publicKey)
        {
            return false;
        }

        /// <summary>
        /// Returns the value as given, so that stored values stay readable.
        /// </summary>
        public static string Encrypt(string value, bool isEncrypted)
        {
            return value;
        }
    }

    public static class KeyManagements
    {
        /// <summary>
        /// No key.
        /// </summary>
        public static string ReadPublicKey()
        {
            return null;
        }
    }
}
