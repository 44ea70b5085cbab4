// Stand-in for Revit's Autodesk.Revit.DB.Document. Revit is the host program and does not run
// here, so this holds only the member the library reads: the document's path.
namespace Autodesk.Revit.DB
{
    public class Document
    {
        /// <summary>
        /// Full path of the document file; empty while the document is unsaved.
        /// </summary>
        public string PathName { get; set; }
    }
}
