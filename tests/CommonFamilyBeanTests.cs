/*
 * Builds settings files in a temp folder of its own for each test and checks what
 * CommonFamilyBean's managers return for them. MakeDocument writes an optional family file named
 * 22 and an optional naming file named 56 into the document's project folder, then returns a
 * Document pointing beside that folder. GroupFile wraps entry lines in the two-line header both
 * formats share. The tests cover project settings taking precedence over shared settings, zero
 * meaning no prefix or suffix, files replaced through SetNewFile, switching documents, and readers
 * stopping at a malformed line.
 */
using Autodesk.Revit.DB;
using CommonBase;
using System;
using System.IO;
using UserFamilyAssembly;
using Xunit;

// The beans keep static caches, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UserFamilyAssemblyTests
{
    /// <summary>
    /// Each test gets its own temp folder holding documents and their "name0" project folders.
    /// </summary>
    public class CommonFamilyBeanTests : IDisposable
    {
        /// <summary>
        /// Format N gives 32 hex digits without hyphens, and xUnit creates a new instance for each
        /// test, so every test gets a distinct root that Dispose then deletes recursively.
        /// </summary>
        private readonly string strRoot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(strRoot, true);
        }

        /// <summary>
        /// Returns a document at strRoot/name.rvt, writing each given settings file into its project
        /// folder first.
        /// </summary>
        private Document MakeDocument(string strName, string strFamily = null, string strNaming = null)
        {
            // The folder is the document name plus 0. For example, A gives strRoot/A0 beside
            // strRoot/A.rvt, and the tests expect settings there to be read for that document.
            string strFolder = Path.Combine(strRoot, strName + "0");
            Directory.CreateDirectory(strFolder);
            if (strFamily != null)
            {
                File.WriteAllText(Path.Combine(strFolder, "22"), strFamily);
            }
            if (strNaming != null)
            {
                File.WriteAllText(Path.Combine(strFolder, "56"), strNaming);
            }
            // Only the path of the .rvt is set; that file is never written.
            return new Document { PathName = Path.Combine(strRoot, strName + ".rvt") };
        }

        private string WriteFile(string strName, string strText)
        {
            string strFile = Path.Combine(strRoot, strName);
            File.WriteAllText(strFile, strText);
            return strFile;
        }

        /// <summary>
        /// A family or naming file: the header, then one group holding the given family lines.
        /// </summary>
        private static string GroupFile(int nFamilies, string strLines)
        {
            // For example, GroupFile(2, lines) yields "结构\t[1]\n梁\t[2]\n" followed by the lines.
            // The last bracket gives how many family entries follow.
            return "结构\t[1]\n梁\t[" + nFamilies + "]\n" + strLines;
        }

        [Fact]
        public void Instance_MapsFamiliesFromProjectFolderBeforeSharedFolder()
        {
            // The document is ignored here, so null works. This shared folder outlives the test,
            // which is why finally deletes only the file written into it.
            string strShared = PubMathMethod.GetBIMFamily_RevPath(null);
            Directory.CreateDirectory(strShared);
            File.WriteAllText(Path.Combine(strShared, "22"), GroupFile(1, "矩形梁\t[0]\tBIM_Family/矩形梁.rfa\t[Familys/共享梁.rfa]\n"));
            try
            {
                // In the family format, an entry's bracketed number counts the parameter lines
                // after it: 矩形梁 [2] is followed by b and h.
                Document vDoc = MakeDocument("A", GroupFile(2,
                    "矩形梁\t[2]\tBIM_Family/矩形梁.rfa\t[Familys/我的梁.rfa]\nb\t[宽度]\nh\t[高度]\n" +
                    "柱\t[0]\tBIM_Family/柱.rfa\t[/abs/我的柱.rfa]\n"));
                UserFamilyManager vManager = CommonFamilyBean.Instance(vDoc);

                Assert.Equal("我的梁", vManager.GetUserFamilyName("矩形梁"));
                // Relative paths are expected under the shared family folder even when the entry
                // comes from the project folder.
                Assert.Equal(Path.Combine(strShared, "BIM_Family/矩形梁.rfa"), vManager.GetSystemFamilyPath("矩形梁"));
                Assert.Equal(Path.Combine(strShared, "Familys/我的梁.rfa"), vManager.GetUserFamilyPath("矩形梁"));
                // An absolute path is expected back unchanged.
                Assert.Equal("/abs/我的柱.rfa", vManager.GetUserFamilyPath("柱"));
                Assert.Equal("宽度", vManager.GetUserParamBySystem("矩形梁", "b"));
                // This lookup takes the user family name, while GetUserParamBySystem takes the
                // system name.
                Assert.Equal("高度", vManager.GetUserParamName("我的梁", "h"));
                Assert.Equal("矩形梁", vManager.GetSystemFamilyName("我的梁"));
                Assert.Equal("未知", vManager.GetUserFamilyName("未知"));

                // Document B has no file 22, and an empty PathName has no project folder. Both are
                // expected to fall back to the shared file's entry.
                Assert.Equal("共享梁", CommonFamilyBean.Instance(MakeDocument("B")).GetUserFamilyName("矩形梁"));
                Assert.Equal("共享梁", CommonFamilyBean.Instance(new Document { PathName = "" }).GetUserFamilyName("矩形梁"));
            }
            finally
            {
                File.Delete(Path.Combine(strShared, "22"));
            }
        }

        [Fact]
        public void FSName_GivesPrefixAndSuffixWithZeroAsNone()
        {
            // The prefix is the fourth tab field and the suffix the ninth; a field of 0 reads back
            // as an empty string.
            Document vDoc = MakeDocument("A", strNaming: GroupFile(2,
                "梁\t矩形梁\t1\tKL-\t0\t0\t0\t0\t-A\n梁\t圆柱\t1\t0\t0\t0\t0\t0\t0\n"));
            MatchFSNameManager vManager = CommonFamilyBean.FSName(vDoc);

            Assert.Equal("KL-", vManager.GetPrefix("矩形梁"));
            Assert.Equal("-A", vManager.GetSuffix("矩形梁"));
            Assert.Equal("", vManager.GetPrefix("圆柱"));
            Assert.Equal("", vManager.GetSuffix("圆柱"));
        }

        [Fact]
        public void SetNewFile_ReplacesOnlyItsKindAndIgnoresMissingFile()
        {
            Document vDocA = MakeDocument("A", strNaming: GroupFile(1, "梁\t矩形梁\t1\tKL-\t0\t0\t0\t0\t0\n"));
            Document vDocB = MakeDocument("B", strNaming: GroupFile(1, "梁\t矩形梁\t1\tBL-\t0\t0\t0\t0\t0\n"));
            // Loading A's naming first makes the calls for B a document switch.
            CommonFamilyBean.FSName(vDocA);

            CommonFamilyBean.SetNewFile(true, WriteFile("family", GroupFile(1, "矩形梁\t[0]\tBIM_Family/矩形梁.rfa\t[Familys/新梁.rfa]\n")), vDocB);
            // A missing file is expected to leave the previous replacement in place. Naming for B
            // still comes from B's own folder, giving BL-.
            CommonFamilyBean.SetNewFile(true, Path.Combine(strRoot, "missing"), vDocB);
            Assert.Equal("新梁", CommonFamilyBean.Instance(vDocB).GetUserFamilyName("矩形梁"));
            Assert.Equal("BL-", CommonFamilyBean.FSName(vDocB).GetPrefix("矩形梁"));

            // Passing false replaces only the naming data, and it too survives a missing file.
            CommonFamilyBean.SetNewFile(false, WriteFile("naming", GroupFile(1, "梁\t矩形梁\t1\tNL-\t0\t0\t0\t0\t0\n")), vDocB);
            CommonFamilyBean.SetNewFile(false, Path.Combine(strRoot, "missing"), vDocB);
            Assert.Equal("NL-", CommonFamilyBean.FSName(vDocB).GetPrefix("矩形梁"));
        }

        [Fact]
        public void Lookups_EachNoticeADocumentSwitch()
        {
            Document vDocA = MakeDocument("A", strNaming: GroupFile(1, "梁\t矩形梁\t1\tKL-\t0\t0\t0\t0\t0\n"));
            Document vDocB = MakeDocument("B", strNaming: GroupFile(1, "梁\t矩形梁\t1\tBL-\t0\t0\t0\t0\t0\n"));

            CommonFamilyBean.Instance(vDocA);
            Assert.Equal("KL-", CommonFamilyBean.FSName(vDocA).GetPrefix("矩形梁"));
            // The naming lookup must follow a switch made through Instance as well as through
            // FSName.
            CommonFamilyBean.Instance(vDocB);
            Assert.Equal("BL-", CommonFamilyBean.FSName(vDocB).GetPrefix("矩形梁"));
        }

        [Fact]
        public void Readers_KeepEntriesBeforeABadLine()
        {
            // 柱 is malformed in both files: its count is [x], and its naming line has only eight
            // fields. The entries before it are kept, while it and every entry after it are
            // dropped. Dropped names then come back unchanged for families and as empty prefixes
            // for naming.
            Document vDoc = MakeDocument("A",
                GroupFile(3, "矩形梁\t[0]\tBIM_Family/矩形梁.rfa\t[我的梁.rfa]\n" +
                    "柱\t[x]\tBIM_Family/柱.rfa\t[我的柱.rfa]\n墙\t[0]\tBIM_Family/墙.rfa\t[我的墙.rfa]\n"),
                GroupFile(3, "梁\t矩形梁\t1\tKL-\t0\t0\t0\t0\t0\n梁\t柱\t1\tKZ-\t0\t0\t0\t0\n梁\t墙\t1\tQ-\t0\t0\t0\t0\t0\n"));
            UserFamilyManager vFamily = CommonFamilyBean.Instance(vDoc);
            MatchFSNameManager vNaming = CommonFamilyBean.FSName(vDoc);

            Assert.Equal("我的梁", vFamily.GetUserFamilyName("矩形梁"));
            Assert.Equal("柱", vFamily.GetUserFamilyName("柱"));
            Assert.Equal("墙", vFamily.GetUserFamilyName("墙"));
            Assert.Equal("KL-", vNaming.GetPrefix("矩形梁"));
            Assert.Equal("", vNaming.GetPrefix("柱"));
            Assert.Equal("", vNaming.GetPrefix("墙"));
        }
    }
}
