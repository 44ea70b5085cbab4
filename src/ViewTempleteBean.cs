/*
 * Holds one shared view-template manager, built lazily from a fixed file name in the shared folder
 * or replaced on demand by SetNewData.
 */
using CommonBase;
using System.IO;
using System.Runtime.CompilerServices;

namespace UserFamilyAssembly
{
    public class ViewTempleteBean
    {
        private static string ViewTempleteConfigureFile = "视图可变参数.cfg";
        private static ModifyViewTempleteManager viewTempleteManager = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModifyViewTempleteManager Instance()
        {
            if (viewTempleteManager == null)
            {
                string viewTemplateFile = Path.Combine(PubMathMethod.GetBIMIPath(), ViewTempleteConfigureFile);
                // When the file is missing this returns null and caches nothing, so each later
                // call checks again.
                if (string.IsNullOrWhiteSpace(viewTemplateFile) || !File.Exists(viewTemplateFile))
                {
                    return null;
                }
                viewTempleteManager = new ModifyViewTempleteManager(viewTemplateFile);
            }
            return viewTempleteManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetNewData(string strFile)
        {
            // Replaces the cached manager unconditionally; a blank or missing path yields one that
            // answers only the built-in defaults.
            viewTempleteManager = new ModifyViewTempleteManager(strFile);
        }
    }
}
