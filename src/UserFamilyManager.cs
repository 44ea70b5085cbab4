/*
 * Reads a nested, count-prefixed text file that maps system families to user families and their
 * parameter names, and answers lookups in both directions. The constructor keeps the document only
 * to resolve relative family paths later. It reads the file once into a dictionary keyed by system
 * family name. Lookups fall back to the name they were given when a family is unknown, so callers
 * can use the result unchanged. GetUserParamName goes through GetSystemFamilyName to turn a user
 * family name back into a key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UserFamilyAssembly
{
    public class UserFamilyManager
    {
        /// <summary>
        /// Null when the constructor returned early; path lookups use it only after finding an
        /// entry, which needs a completed read.
        /// </summary>
        private Autodesk.Revit.DB.Document curDoc;
        private string configFile;
        private static readonly string userFamilyFolder = @"Familys";
        private static readonly string systemFamilyFolder = @"BIM_Family";
        /// <summary>
        /// Keyed by the system family's file name without extension; for example, a system path
        /// BIM_Family\Beam.rfa gives the key Beam.
        /// </summary>
        private Dictionary<string, UserFamilyData> userFamilyDic;

        public UserFamilyManager(string strFile, Autodesk.Revit.DB.Document curDoc)
        {
            this.configFile = string.Empty;
            this.userFamilyDic = new Dictionary<string, UserFamilyData>();

            if (string.IsNullOrWhiteSpace(strFile) || curDoc == null)
            {
                return;
            }

            if (!File.Exists(strFile))
            {
                return;
            }

            this.configFile = strFile;
            this.curDoc = curDoc;
            ReadBoundingData();
        }

        /// <summary>
        /// A path whose directory is exactly the standard family folder is relative to the
        /// document's family root. Other paths are returned as written.
        /// </summary>
        public string GetSystemFamilyPath(string strFamilyName)
        {
            if (!userFamilyDic.ContainsKey(strFamilyName))
            {
                return string.Empty;
            }
            // Example: BIM_Family\Beam.rfa has the directory BIM_Family and is joined to the
            // family root. BIM_Family\Sub\Beam.rfa or a bare Beam.rfa is returned unchanged
            // because its directory differs.
            string strRel = Path.GetDirectoryName(userFamilyDic[strFamilyName].SystemPath);
            if (strRel.Equals(systemFamilyFolder))
            {
                return Path.Combine(CommonBase.PubMathMethod.GetBIMFamily_RevPath(curDoc), userFamilyDic[strFamilyName].SystemPath);
            }
            return userFamilyDic[strFamilyName].SystemPath;
        }

        /// <summary>
        /// Unlike the system path, both family folder names count as relative here.
        /// </summary>
        public string GetUserFamilyPath(string strFamilyName)
        {
            if (!userFamilyDic.ContainsKey(strFamilyName))
            {
                return string.Empty;
            }
            string strRel = Path.GetDirectoryName(userFamilyDic[strFamilyName].UserPath);
            if (strRel.Equals(systemFamilyFolder) || strRel.Equals(userFamilyFolder))
            {
                return Path.Combine(CommonBase.PubMathMethod.GetBIMFamily_RevPath(curDoc), userFamilyDic[strFamilyName].UserPath);
            }
            return userFamilyDic[strFamilyName].UserPath;
        }

        /// <summary>
        /// Unknown names map to themselves. Known ones map to the user family name, which equals
        /// the system name when the file gave no user path.
        /// </summary>
        public string GetUserFamilyName(string strFamilyName)
        {
            if (!userFamilyDic.ContainsKey(strFamilyName))
            {
                return strFamilyName;
            }
            return userFamilyDic[strFamilyName].Users;
        }

        public string GetUserParamName(string strUserFamily, string strParamName)
        {
            string strFamily = GetSystemFamilyName(strUserFamily);
            if (string.IsNullOrWhiteSpace(strFamily))
            {
                return strParamName;
            }

            if (!userFamilyDic.ContainsKey(strFamily))
            {
                return strParamName;
            }

            // A known family with an unmapped parameter yields an empty string, unlike the
            // unknown-family cases above, which return strParamName.
            return userFamilyDic[strFamily].GetParam(strParamName);
        }

        public string GetUserParamBySystem(string strFamilyName, string strParamName)
        {
            if (!userFamilyDic.ContainsKey(strFamilyName))
            {
                return strParamName;
            }
            return userFamilyDic[strFamilyName].GetParam(strParamName);
        }

        /// <summary>
        /// Searches every entry in turn, comparing user names. When several system families share a
        /// user name, the first in enumeration order is returned. No match returns the input, which
        /// still works as a key when user and system names coincide.
        /// </summary>
        public string GetSystemFamilyName(string strUserFamily)
        {
            foreach (var strFamilyName in userFamilyDic.Keys)
            {
                if (string.IsNullOrWhiteSpace(strFamilyName))
                {
                    continue;
                }
                if (userFamilyDic[strFamilyName].Users.Equals(strUserFamily))
                {
                    return strFamilyName;
                }
            }
            return strUserFamily;
        }

        private void ReadBoundingData()
        {
            // Layout: a header whose second token is the group count, then per group a line whose
            // second token is its row count. Each row line holds a parameter count, a system path
            // and an optional user path, and is followed by that many parameter lines.
            FileStream BrbStream = new FileStream(configFile, FileMode.OpenOrCreate);
            StreamReader BRBReader = new StreamReader(BrbStream, Encoding.Default);
            try
            {
                //tool 2- [16]
                string strLine = BRBReader.ReadLine();
                if (string.IsNullOrEmpty(strLine))
                {
                    throw new Exception();
                }
                var vType = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                if (vType.Count() < 2)
                {
                    throw new Exception();
                }

                int nSpecificType = Convert.ToInt32(vType[1]);

                //读取具体专业
                for (int i = 0; i < nSpecificType; i++)
                {
                    strLine = BRBReader.ReadLine();
                    if (string.IsNullOrEmpty(strLine))
                    {
                        break;
                    }

                    //1- [5]
                    vType = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                    if (vType.Count() < 2)
                    {
                        break;
                    }
                    //SameType
                    int nSameType = Convert.ToInt32(vType[1]);

                    //族类型
                    for (int j = 0; j < nSameType; j++)
                    {
                        strLine = BRBReader.ReadLine();
                        if (string.IsNullOrEmpty(strLine))
                        {
                            // Break leaves only the innermost loop, so a short or empty line ends
                            // the current group and the outer loop reads on. A non-number or a
                            // duplicate key throws instead, and the catch ends the whole read.
                            break;
                        }
                        var vFamilys = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                        if (vFamilys.Count() < 3)
                        {
                            break;
                        }
                        UserFamilyData userFamilyData = new UserFamilyData();
                        userFamilyData.Family = Path.GetFileNameWithoutExtension(vFamilys[2]);
                        userFamilyData.SystemPath = vFamilys[2];
                        // A user path that is blank or the literal 0 means the system family is
                        // used under its own name.
                        if (vFamilys.Count() > 3)
                        {
                            if (!string.IsNullOrWhiteSpace(vFamilys[3]) && !vFamilys[3].Equals("0"))
                            {
                                userFamilyData.Users = Path.GetFileNameWithoutExtension(vFamilys[3]);
                                userFamilyData.UserPath = vFamilys[3];
                            }
                            else
                            {
                                userFamilyData.Users = Path.GetFileNameWithoutExtension(vFamilys[2]);
                                userFamilyData.UserPath = vFamilys[2];
                            }
                        }
                        else
                        {
                            userFamilyData.Users = Path.GetFileNameWithoutExtension(vFamilys[2]);
                            userFamilyData.UserPath = vFamilys[2];
                        }

                        // Token 1 of the row is the parameter count; its parameter lines follow at
                        // once, before the next row.
                        int nParamCount = Convert.ToInt32(vFamilys[1]);

                        //读取控制参数
                        for (int k = 0; k < nParamCount; k++)
                        {
                            strLine = BRBReader.ReadLine();
                            if (string.IsNullOrEmpty(strLine))
                            {
                                break;
                            }
                            var vParams = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                            if (vParams.Count() < 1)
                            {
                                break;
                            }
                            // A one-token parameter line maps the name to itself: Width alone
                            // gives Width to Width, while Width and W gives Width to W.
                            var param = vParams.Count() > 1 ? vParams[1] : vParams[0];
                            userFamilyData.SetParam(vParams[0], param);
                        }
                        // Added only after its parameters are read; a second row with the same key
                        // throws here, and rows already added stay.
                        userFamilyDic.Add(userFamilyData.Family, userFamilyData);
                    }
                }
            }
            catch { }
            BRBReader.Close();
            BrbStream.Close();
        }
    }
}
