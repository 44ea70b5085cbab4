/*
 * Maps each view template kind to a template name, taking names from a comma-separated config file
 * and falling back to built-in defaults. The defaults live in a static dictionary that the first
 * instance fills and all later ones share. The per-instance dictionary holds only what the file
 * supplied. ViewTempleteName checks the file entries first, then the defaults, then returns an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UserFamilyAssembly
{
    public class ModifyViewTempleteManager
    {
        /// <summary>
        /// Stays empty when the file is missing, so every lookup then falls through to the
        /// defaults.
        /// </summary>
        private Dictionary<EnumViewTempleteType, string> viewTempleteType = new Dictionary<EnumViewTempleteType, string>();
        private static Dictionary<EnumViewTempleteType, string> viewDefaultTempleteType;

        public ModifyViewTempleteManager(string strFile)
        {
            // Runs before the file check so the defaults exist even when no file is given.
            SetDefaultData();
            if (string.IsNullOrWhiteSpace(strFile) || !File.Exists(strFile))
            {
                return;
            }

            if (viewTempleteType != null)
            {
                viewTempleteType.Clear();
            }
            ReadData(strFile);
        }

        public string ViewTempleteName(EnumViewTempleteType eType)
        {
            if (!viewTempleteType.ContainsKey(eType))
            {
                if (viewDefaultTempleteType != null && viewDefaultTempleteType.ContainsKey(eType))
                {
                    return viewDefaultTempleteType[eType];
                }
                return "";
            }
            return viewTempleteType[eType];
        }

        private void ReadData(string strFile)
        {
            // The first line holds the entry count after an equals sign, for example Count=5 gives
            // 5. A line with no value or a non-number throws into the catch, and no entries load.
            FileStream BrbStream = new FileStream(strFile, FileMode.OpenOrCreate);
            StreamReader BRBReader = new StreamReader(BrbStream, Encoding.Default);
            try
            {
                string strLine = BRBReader.ReadLine();
                if (string.IsNullOrEmpty(strLine))
                {
                    throw new Exception();
                }

                var vType = strLine.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (vType.Count() < 2)
                {
                    throw new Exception();
                }

                int nViewCount = Convert.ToInt32(vType[1]);

                //读取视图参数数据
                for (int i = 0; i < nViewCount; i++)
                {
                    strLine = BRBReader.ReadLine();
                    // An empty line, fewer than three fields or a blank field ends the read early;
                    // entries before it stay loaded.
                    if (string.IsNullOrEmpty(strLine))
                    {
                        break;
                    }

                    //0,ETemplate , 1
                    vType = strLine.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (vType.Count() < 3)
                    {
                        break;
                    }

                    // Field 0 is ignored; field 1 names the kind and field 2 the template.
                    string strType = vType[1].Trim();
                    string strTemplate = vType[2].Trim();
                    if (string.IsNullOrWhiteSpace(strType) || string.IsNullOrWhiteSpace(strTemplate))
                    {
                        break;
                    }

                    // Fields are trimmed, so spaces around them, as in the sample line, still match.
                    if (strType.Equals(EnumViewTempleteType.ETemplate.ToString()))
                    {
                        // A second line for the same kind makes Add throw; the catch absorbs it,
                        // the read stops there and the first name is kept.
                        viewTempleteType.Add(EnumViewTempleteType.ETemplate, strTemplate);
                    }
                    else if (strType.Equals(EnumViewTempleteType.EBeanDrawing.ToString()))
                    {
                        viewTempleteType.Add(EnumViewTempleteType.EBeanDrawing, strTemplate);
                    }
                    else if (strType.Equals(EnumViewTempleteType.EColumnDrawing.ToString()))
                    {
                        viewTempleteType.Add(EnumViewTempleteType.EColumnDrawing, strTemplate);
                    }
                    else if (strType.Equals(EnumViewTempleteType.EWallDrawing.ToString()))
                    {
                        viewTempleteType.Add(EnumViewTempleteType.EWallDrawing, strTemplate);
                    }
                    else if (strType.Equals(EnumViewTempleteType.EFloorDrawing.ToString()))
                    {
                        // Matching against the enum member names is case-sensitive; a kind that
                        // matches none falls through every branch and is skipped without stopping
                        // the read.
                        viewTempleteType.Add(EnumViewTempleteType.EFloorDrawing, strTemplate);
                    }
                }
            }
            catch { }
            BRBReader.Close();
            BrbStream.Close();
        }

        private void SetDefaultData()
        {
            // The static defaults are built once; this null check makes later instances reuse
            // them.
            if (viewDefaultTempleteType != null)
            {
                return;
            }
            viewDefaultTempleteType = new Dictionary<EnumViewTempleteType, string>();
            viewDefaultTempleteType.Add(EnumViewTempleteType.ETemplate, "结构-BIM建模视图设置样板");
            viewDefaultTempleteType.Add(EnumViewTempleteType.EBeanDrawing, "结构-BIM建模视图设置样板");
            viewDefaultTempleteType.Add(EnumViewTempleteType.EColumnDrawing, "建筑-BIM建模视图设置样板");
            viewDefaultTempleteType.Add(EnumViewTempleteType.EWallDrawing, "建筑-BIM建模视图设置样板");
            viewDefaultTempleteType.Add(EnumViewTempleteType.EFloorDrawing, "结构-BIM建模视图设置样板");
        }
    }
}
