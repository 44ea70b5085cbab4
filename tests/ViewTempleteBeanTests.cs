using System;
using System.IO;
using UserFamilyAssembly;
using Xunit;

namespace UserFamilyAssemblyTests
{
    public class ViewTempleteBeanTests
    {
        /// <summary>
        /// Starts with a missing file before any manager in the run has read one, so the built-in
        /// defaults must not depend on an earlier manager.
        /// </summary>
        [Fact]
        public void SetNewData_FileNamesOverDefaultsAndSkipsUnknownTypes()
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cfg");
            ViewTempleteBean.SetNewData(strFile);
            Assert.Equal("结构-BIM建模视图设置样板", ViewTempleteBean.Instance().ViewTempleteName(EnumViewTempleteType.ETemplate));

            File.WriteAllText(strFile, "ViewTemplete=4\n0,ETemplate,我的样板\n1,EPlan,平面样板\n2,ESection,剖面样板\n3, EFloorDrawing , 楼板样板\n");
            try
            {
                ViewTempleteBean.SetNewData(strFile);
                ModifyViewTempleteManager vManager = ViewTempleteBean.Instance();

                Assert.Equal("我的样板", vManager.ViewTempleteName(EnumViewTempleteType.ETemplate));
                Assert.Equal("楼板样板", vManager.ViewTempleteName(EnumViewTempleteType.EFloorDrawing));
                Assert.Equal("建筑-BIM建模视图设置样板", vManager.ViewTempleteName(EnumViewTempleteType.EColumnDrawing));
            }
            finally
            {
                File.Delete(strFile);
            }
        }
    }
}
