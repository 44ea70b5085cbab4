using Autodesk.Revit.DB;
using System.IO;
using System.Runtime.CompilerServices;

namespace CommonBase
{
    /// <summary>
    /// Locates the shared settings and family folders, which sit beside this library's assembly.
    /// </summary>
    public class PubMathMethod
    {
        /// <summary>
        /// Returns the shared settings folder: the folder that holds this library's assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBIMIPath()
        {
            return Path.GetDirectoryName(typeof(PubMathMethod).Assembly.Location);
        }

        /// <summary>
        /// Returns the shared family folder, the subfolder Family of the shared settings folder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBIMFamily_RevPath(Document doc)
        {
            return Path.Combine(GetBIMIPath(), "Family");
        }
    }
}
