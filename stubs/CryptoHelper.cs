// Stand-in for the helper that hides the library's own resource strings. By the project's rule
// nothing is decoded: each number answers with its own digits, so resource 0 is "0", 22 is "22"
// and 56 is "56".
namespace Core.Security.Hashing
{
    public static class CryptoHelper
    {
        /// <summary>
        /// Returns the resource number itself as its string.
        /// </summary>
        public static string LoadResourceString(int id)
        {
            return id.ToString();
        }
    }
}
