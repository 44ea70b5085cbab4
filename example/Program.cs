/*
 * Reads a document path, a family name and a parameter name from the command line and prints what
 * the library returns for them. It builds a Document from the path and gets a family manager and a
 * naming manager from CommonFamilyBean for that document. It also gets a view template manager
 * from ViewTempleteBean, which takes no document. When that manager is null, the loop is skipped.
 */
using Autodesk.Revit.DB;
using System;
using UserFamilyAssembly;

namespace Example
{
    /// <summary>
    /// Prints what the library answers for one document, family and parameter.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: <document path> <family> <parameter>");
                return;
            }
            Document curDoc = new Document { PathName = args[0] };
            string strFamily = args[1];

            UserFamilyManager userFamilyManager = CommonFamilyBean.Instance(curDoc);
            string strUserFamily = userFamilyManager.GetUserFamilyName(strFamily);
            Console.WriteLine(strUserFamily);
            Console.WriteLine(userFamilyManager.GetSystemFamilyPath(strFamily));
            Console.WriteLine(userFamilyManager.GetUserFamilyPath(strFamily));
            Console.WriteLine(userFamilyManager.GetUserParamBySystem(strFamily, args[2]));
            // The user family name printed above is fed back here, so this line shows whether the
            // mapping leads back to the system name given in args[1].
            Console.WriteLine(userFamilyManager.GetSystemFamilyName(strUserFamily));

            MatchFSNameManager fsNameManager = CommonFamilyBean.FSName(curDoc);
            Console.WriteLine(fsNameManager.GetPrefix(strFamily));
            Console.WriteLine(fsNameManager.GetSuffix(strFamily));

            ModifyViewTempleteManager viewTempleteManager = ViewTempleteBean.Instance();
            if (viewTempleteManager == null)
            {
                Console.WriteLine("no view settings");
                return;
            }
            // Enum.GetValues yields every member of EnumViewTempleteType in the order of their
            // underlying values, so each template type gets one output line.
            foreach (EnumViewTempleteType eType in Enum.GetValues(typeof(EnumViewTempleteType)))
            {
                Console.WriteLine(eType + ": " + viewTempleteManager.ViewTempleteName(eType));
            }
        }
    }
}
