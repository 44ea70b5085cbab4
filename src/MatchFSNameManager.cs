/*
 * Loads per-family naming rules, a prefix and a suffix, from a text file split on tabs and
 * brackets into a dictionary keyed by family name, then answers prefix and suffix lookups. The
 * constructor reads the file once, and lookups never touch it again. A missing file leaves the
 * dictionary empty. A malformed line leaves only the rows parsed before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UserFamilyAssembly
{
    public class MatchFSNameManager
    {
        private string configFile;
        /// <summary>
        /// Keyed by the family name field; the first row for a name wins and later duplicates are
        /// skipped.
        /// </summary>
        private Dictionary<string, FSNameData> fsNameDataDic;

        public MatchFSNameManager(string strFile)
        {
            configFile = string.Empty;
            fsNameDataDic = new Dictionary<string, FSNameData>();
            if (string.IsNullOrWhiteSpace(strFile))
            {
                return;
            }

            if (!File.Exists(strFile))
            {
                return;
            }
            configFile = strFile;
            ReadBoundingData();
        }

        public string GetPrefix(string strFamilyName)
        {
            // Unknown names and rules stored as 0 in the file both come back as an empty string.
            if (!fsNameDataDic.ContainsKey(strFamilyName))
            {
                return "";
            }
            return fsNameDataDic[strFamilyName].Prefix;
        }

        public string GetSuffix(string strFamilyName)
        {
            if (!fsNameDataDic.ContainsKey(strFamilyName))
            {
                return "";
            }
            return fsNameDataDic[strFamilyName].Suffix;
        }

        private void ReadBoundingData()
        {
            // The file is read with the system default encoding. Every malformed line or
            // non-numeric count ends in an exception that the empty catch absorbs, so reading
            // stops at the first bad line and keeps what it has.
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

                // Splitting on tab and both brackets with empties removed turns a header such as
                // A\t[3] into A and 3, so the count is taken from the second token.
                var vType = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                if (vType.Count() < 2)
                {
                    throw new Exception();
                }
                //具体专业数量
                int nSpecificType = Convert.ToInt32(vType[1]);

                //读取具体专业
                for (int i = 0; i < nSpecificType; i++)
                {
                    strLine = BRBReader.ReadLine();
                    if (string.IsNullOrEmpty(strLine))
                    {
                        throw new Exception();
                    }

                    //1- [5]
                    vType = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                    if (vType.Count() < 2)
                    {
                        throw new Exception();
                    }

                    //SameType
                    int nSameType = Convert.ToInt32(vType[1]);

                    //族类型
                    for (int j = 0; j < nSameType; j++)
                    {
                        strLine = BRBReader.ReadLine();
                        if (string.IsNullOrEmpty(strLine))
                        {
                            throw new Exception();
                        }
                        var vFamilys = strLine.Split(new char[] { '\t', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                        // A rule row needs at least nine tokens because the suffix is token 8;
                        // token 0 is the group, token 1 the family name and token 3 the prefix.
                        if (vFamilys.Count() < 9)
                        {
                            throw new Exception();
                        }
                        Parse_Read_FamilyData(vFamilys);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                BRBReader.Close();
                BrbStream.Close();
            }
        }

        /// <summary>
        /// Returns false for a blank family name and true otherwise, including for a skipped
        /// duplicate; ReadBoundingData ignores the result.
        /// </summary>
        private bool Parse_Read_FamilyData(string[] vFamilys)
        {
            string strFamilys = vFamilys[1];
            if (string.IsNullOrWhiteSpace(strFamilys))
            {
                return false;
            }

            if (fsNameDataDic.ContainsKey(strFamilys))
            {
                return true;
            }

            FSNameData fsNameData = new FSNameData();
            fsNameData.SpecificType = vFamilys[0];
            fsNameData.FamilyName = vFamilys[1];
            // A literal 0 means no prefix or suffix; for example, token 3 = 0 and token 8 = _B
            // give an empty prefix and the suffix _B.
            fsNameData.Prefix = vFamilys[3].Equals("0") ? "" : vFamilys[3];
            fsNameData.Suffix = vFamilys[8].Equals("0") ? "" : vFamilys[8];

            fsNameDataDic.Add(strFamilys, fsNameData);
            return true;
        }
    }
}
