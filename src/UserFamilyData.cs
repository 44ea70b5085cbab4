/*
 * Holds one family-mapping row: system and user family names and paths, plus a map from system
 * parameter names to user parameter names.
 */
using System.Collections.Generic;

namespace UserFamilyAssembly
{
    public class UserFamilyData
    {
        private Dictionary<string, string> User_SysBrbParamDic;

        public string Family { get; set; }

        public string SystemPath { get; set; }

        public string Users { get; set; }

        public string UserPath { get; set; }

        public UserFamilyData()
        {
            this.User_SysBrbParamDic = new Dictionary<string, string>();
        }

        /// <summary>
        /// Setting an existing name overwrites it, so the last parameter line read wins.
        /// </summary>
        public void SetParam(string strParam, string strUserParam)
        {
            if (User_SysBrbParamDic.ContainsKey(strParam))
            {
                User_SysBrbParamDic[strParam] = strUserParam;
                return;
            }
            this.User_SysBrbParamDic.Add(strParam, strUserParam);
        }

        /// <summary>
        /// An unknown parameter gives an empty string rather than the name passed in.
        /// </summary>
        public string GetParam(string strParam)
        {
            if (User_SysBrbParamDic.ContainsKey(strParam))
            {
                return User_SysBrbParamDic[strParam];
            }
            return string.Empty;
        }
    }
}
