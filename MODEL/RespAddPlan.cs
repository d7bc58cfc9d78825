/*
 * Holds a reply with a success flag, error text and a list of GUID strings, and builds one from a
 * JSON string through Dornelor.JsonHelper.
 */
using System;
using System.Collections.Generic;
using Model;
using Dornelor;

namespace MODEL
{
    public class RespAddPlan
    {
        /// <summary>
        /// Has no initializer, so this flag defaults to false.
        /// </summary>
        private bool _result;
        public List<String> SuccGUIDList{get;set;}
        public bool Result
        {
            get { return _result; }
            set { _result = value; }
        }

        private string _errorString = null;
        public string ErrorString
        {
            get { return _errorString; }
            set { _errorString = value; }
        }

        public static RespAddPlan ToObj(string json)
        {
            return Dornelor.JsonHelper.DeserializeJsonToObject<RespAddPlan>(json);
        }
    }
}
