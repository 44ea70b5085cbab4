/*
 * Keeps one family-mapping manager and one naming-rule manager in static fields and rebuilds each
 * when the Revit document it was built for changes. Instance and FSName each ask a private locator
 * for the config path. The locator records the document path it saw and reports whether it differs
 * from the last one. A new path or an empty cache builds a new manager. The locators prefer a file
 * in a folder beside the document and otherwise use a shared folder. SetNewFile swaps in a file
 * the caller chooses and records the path, so the next lookup keeps it.
 */
using Autodesk.Revit.DB;
using CommonBase;
using Core.Security.Hashing;
using System.IO;
using System;
using System.Runtime.CompilerServices;

namespace UserFamilyAssembly
{
    public class CommonFamilyBean
    {
        /// <summary>
        /// Config file names come from resource strings 22 and 56 when the type initializes; both
        /// locators join them onto a folder.
        /// </summary>
        private static string UserFamilyConfig = CryptoHelper.LoadResourceString(22);
        private static string FSNameFormatConfig = CryptoHelper.LoadResourceString(56);
        /// <summary>
        /// Path of the last document each lookup saw: curDocPath for the family map, curFSNameDocPath
        /// for the naming rules, so each lookup notices a document switch by itself.
        /// </summary>
        private static string curDocPath = string.Empty;
        private static string curFSNameDocPath = string.Empty;
        /// <summary>
        /// Cached managers are replaced whole and never edited, so a caller holding an older
        /// instance keeps reading the old data.
        /// </summary>
        private static UserFamilyManager userFamilyManager = null;
        private static MatchFSNameManager matchFSNameManager = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UserFamilyManager Instance(Document curDoc)
        {
            string userFamilyFile = string.Empty;
            // The locator must run before the null check because it updates curDocPath even when a
            // manager already exists, so the next call for the same document gets false. A null
            // document yields an empty path and false, which builds an empty manager only if none
            // is cached.
            bool isNewDoc = GetBIMUserFamilyConfigFile(curDoc, out userFamilyFile);
            // isNewDoc is true when the document changed, so switching projects forces a reload
            // even though a manager already exists.
            if (userFamilyManager == null || isNewDoc)
            {
                userFamilyManager = new UserFamilyManager(userFamilyFile, curDoc);
            }
            return userFamilyManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetNewFile(bool bUserFamily, string strSettingFile, Document curDoc)
        {
            // An unsaved document or a missing file leaves both cached managers and both recorded
            // paths as they were.
            if (curDoc == null || string.IsNullOrWhiteSpace(curDoc.PathName) ||
                string.IsNullOrEmpty(strSettingFile) || !File.Exists(strSettingFile))
            {
                return;
            }

            // Recording the path for the replaced kind only stops its next call from treating this
            // document as new and overwriting the file just set; the other kind still reloads.
            if (bUserFamily)
            {
                curDocPath = curDoc.PathName;
                userFamilyManager = new UserFamilyManager(strSettingFile, curDoc);
            }
            else
            {
                curFSNameDocPath = curDoc.PathName;
                matchFSNameManager = new MatchFSNameManager(strSettingFile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MatchFSNameManager FSName(Document curDoc)
        {
            string fsNameFile = string.Empty;
            // An unsaved document gets an empty path and false here, so a cached manager survives
            // and a first call builds an empty one.
            bool isNewDoc = GetBIMConfigFileAll(curDoc, out fsNameFile);

            if (matchFSNameManager == null || isNewDoc)
            {
                matchFSNameManager = new MatchFSNameManager(fsNameFile);
            }
            return matchFSNameManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetBIMUserFamilyConfigFile(Document doc, out string strCfgFile)
        {
            if (doc == null)
            {
                strCfgFile = string.Empty;
                return false;
            }

            string strDocPath = doc.PathName;
            // The switch is tracked before the path is checked. An unsaved document counts as new
            // only when a saved one came before it, and because curDocPath starts empty, a first
            // unsaved call reports false.
            bool isNewDoc = !curDocPath.Equals(strDocPath);
            curDocPath = strDocPath;
            // The project file sits in a folder named after the document plus the suffix from
            // resource 0; an unsaved document has none, so the shared folder answers.
            string strBRBFile = string.IsNullOrWhiteSpace(strDocPath) ? string.Empty : Path.Combine(Path.Combine(Path.GetDirectoryName(strDocPath), Path.GetFileNameWithoutExtension(strDocPath) + CryptoHelper.LoadResourceString(0)), UserFamilyConfig);
            if (!File.Exists(strBRBFile))
            {
                // This shared path is built even if no file exists there either; UserFamilyManager
                // then finds no file and stays empty.
                strCfgFile = Path.Combine(PubMathMethod.GetBIMFamily_RevPath(doc), UserFamilyConfig);
                return isNewDoc;
            }
            strCfgFile = strBRBFile;
            return isNewDoc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetBIMConfigFileAll(Document doc, out string strCfgFile)
        {
            if (doc == null)
            {
                strCfgFile = string.Empty;
                return false;
            }

            string strDocPath = doc.PathName;
            if (string.IsNullOrWhiteSpace(strDocPath))
            {
                strCfgFile = string.Empty;
                return false;
            }
            bool isNewDoc = !curFSNameDocPath.Equals(strDocPath);
            curFSNameDocPath = strDocPath;
            // Example: a document at P\Tower.rvt looks in P\Tower plus the resource 0 suffix.
            // Unlike the family map, the fallback below is the shared GetBIMIPath folder, not the
            // per-document family folder.
            string strBRBFile = Path.Combine(Path.Combine(Path.GetDirectoryName(strDocPath), Path.GetFileNameWithoutExtension(strDocPath) + CryptoHelper.LoadResourceString(0)), FSNameFormatConfig);
            if (!File.Exists(strBRBFile))
            {
                strCfgFile = Path.Combine(PubMathMethod.GetBIMIPath(), FSNameFormatConfig);
                return isNewDoc;
            }
            strCfgFile = strBRBFile;
            return isNewDoc;
        }

        /// <summary>
        /// Returns strDocFile if it exists. Otherwise, for a saved document, copies the shared
        /// naming config there and returns the path whether or not the copy worked, since copy
        /// errors are swallowed. Empty input or an unsaved document returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string AddDocHasFile(string strDocFile, Document curDoc)
        {
            if (string.IsNullOrEmpty(strDocFile))
            {
                return "";
            }
            if (File.Exists(strDocFile))
            {
                return strDocFile;
            }

            if (curDoc == null || string.IsNullOrWhiteSpace(curDoc.PathName))
            {
                return "";
            }

            var strPath = Path.Combine(PubMathMethod.GetBIMIPath(), FSNameFormatConfig);
            try
            {
                File.Copy(strPath, strDocFile);
            }
            catch { }

            return strDocFile;
        }
    }
}
